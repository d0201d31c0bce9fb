/*
 * Keeps a backlight brightness percentage, read from device data and written back into command
 * bytes.
 */
namespace ProFlightCombat.Rhino.Devices.Features
{
    public class LedBrightnessFeature : FeatureBase
    {
        private const byte CommandValueRequest = 2;
        private const byte FeatureOutLedBackLightPercent = 2;

        private byte m_brightness;

        public byte Brightness
        {
            get { return m_brightness; }
            // Values above 100 are stored as 100, so 150 becomes 100.
            set { m_brightness = value > 100 ? (byte)100 : value; }
        }

        public override void ProcessCommand(RhinoDevice sender, byte[] data)
        {
            // The brightness is byte 4 of the incoming data, and the setter clamps it before
            // listeners are notified.
            Brightness = data[4];
            FireChangedCommand(sender);
        }

        public override object GetValue()
        {
            return Brightness;
        }

        public override byte[] GetCommand(byte commandType, byte instructionType)
        {
            // A value request sends only the three header bytes. Any other instruction adds the
            // current brightness as a fourth byte.
            switch (instructionType)
            {
                case CommandValueRequest:
                    return new[] { commandType, instructionType, FeatureOutLedBackLightPercent };
                default:
                    return new[] { commandType, instructionType, FeatureOutLedBackLightPercent, Brightness };
            }
        }
    }
}
