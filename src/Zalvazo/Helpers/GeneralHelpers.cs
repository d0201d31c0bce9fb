namespace Zalvazo.Helpers
{
    public static class GeneralHelpers
    {
        /// <summary>
        /// Most significant byte first, so 0x1234 gives { 0x12, 0x34 }.
        /// </summary>
        public static byte[] ToBigEndianByteArray(ushort value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }
    }
}
