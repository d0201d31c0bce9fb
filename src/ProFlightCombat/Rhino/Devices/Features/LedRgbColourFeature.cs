/*
 * Keeps the backlight RGB colour, read from three bytes of device data and written back as command
 * bytes.
 */
namespace ProFlightCombat.Rhino.Devices.Features
{
    public class LedRgbColourFeature : FeatureBase
    {
        private const byte CommandValueRequest = 2;
        private const byte FeatureOutLedBackLightRgb = 3;

        Colour m_colour;

        public LedRgbColourFeature()       
        {
            m_colour = new Colour();
        }

        public Colour ColourValue
        {
            get { return m_colour; }
            set { m_colour = value; }
        }

        public override void ProcessCommand(RhinoDevice sender, byte[] data)
        {

            // Bytes 4, 5 and 6 hold red, green and blue, so data must be at least seven bytes
            // long. The existing Colour object is updated in place before listeners are notified.
            ColourValue.Rgb = new[] { data[4], data[5], data[6] };
            FireChangedCommand(sender);
        }


        public override object GetValue()
        {
            return ColourValue.Rgb;
        }


        public override byte[] GetCommand(byte commandType, byte instructionType)
        {
            // A request carries only the three header bytes. Any other instruction adds red, green
            // and blue, giving six bytes in all.
            switch (instructionType)
            {
                case CommandValueRequest:
                    return new[] { commandType, instructionType, FeatureOutLedBackLightRgb };
                default:
                    return new[] 
                { 
                    commandType, 
                    instructionType, 
                    FeatureOutLedBackLightRgb, 
                    ColourValue.Red, 
                    ColourValue.Green, 
                    ColourValue.Blue 
                };
            }
        }
    }
}
