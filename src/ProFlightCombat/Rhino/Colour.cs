/*
 * Holds an RGB colour as three byte channels, which can also be read or written as a three-byte
 * array in red, green, blue order.
 */
using System;
using Zalvazo.Branding.ProFlightCombat;
using ProFlightCombat.Rhino.Devices;

namespace ProFlightCombat.Rhino
{
    public class Colour
    {
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }

        public byte[] Rgb
        {
            get
            {
                return new byte[3] { Red, Green, Blue };
            }
            set
            {
                // An array of any length other than three throws before any channel changes.
                if (value.Length != 3)
                {
                    throw new ArgumentException("Rgb values out of range");
                }
                Red     = value[0];
                Green   = value[1];
                Blue    = value[2];
            }
        }
    }
}
