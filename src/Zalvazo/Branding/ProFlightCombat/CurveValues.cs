using Zalvazo.Helpers;
using Zalvazo.WPF_ControlLib;

namespace Zalvazo.Branding.ProFlightCombat
{
    /// <summary>
    /// One axis's response curve settings as the device keeps them, each attribute from 0 to
    /// MaxAttributeValue.
    /// </summary>
    public class CurveValues
    {
        public const ushort MaxAttributeValue = 1000;

        /// <summary>
        /// The bytes Serialize writes: HidId (4), Curve (1), XSaturation, YSaturation, Deadband,
        /// Curvature and CenterIndex (2 each), every number most significant byte first.
        /// </summary>
        public const int SerializedLength = 15;

        /// <summary>
        /// A straight J-curve: full saturation, no deadband, no curvature.
        /// </summary>
        public CurveValues()
            : this(0, AxisResponseCurve.CurveType.JCurve, MaxAttributeValue, MaxAttributeValue, 0, MaxAttributeValue / 2, 0)
        {
        }

        public CurveValues(uint hidId, AxisResponseCurve.CurveType curve, ushort xSaturation, ushort ySaturation, ushort deadband, ushort curvature, ushort centerIndex)
        {
            HidId = hidId;
            Curve = curve;
            XSaturation = xSaturation;
            YSaturation = ySaturation;
            Deadband = deadband;
            Curvature = curvature;
            CenterIndex = centerIndex;
        }

        public uint HidId { get; set; }
        public AxisResponseCurve.CurveType Curve { get; set; }
        public ushort XSaturation { get; set; }
        public ushort YSaturation { get; set; }
        public ushort Deadband { get; set; }
        public ushort Curvature { get; set; }

        /// <summary>
        /// The raw axis value at rest, where an S-curve is centred.
        /// </summary>
        public ushort CenterIndex { get; set; }

        public double XSaturationForCalculator
        {
            get { return (double)XSaturation / MaxAttributeValue; }
        }

        public double YSaturationForCalculator
        {
            get { return (double)YSaturation / MaxAttributeValue; }
        }

        public double DeadbandForCalculator
        {
            get { return (double)Deadband / MaxAttributeValue; }
        }

        /// <summary>
        /// MaxAttributeValue / 2 is a straight line (0); 0 gives -1 and MaxAttributeValue gives 1.
        /// </summary>
        public double CurvatureForCalculator
        {
            get { return (double)(Curvature - MaxAttributeValue / 2) / (MaxAttributeValue / 2); }
        }

        /// <summary>
        /// Compares every curve attribute and CenterIndex; HidId is left out, so a preset, which
        /// has none, matches an axis with the same curve.
        /// </summary>
        public bool EqualTo(CurveValues other)
        {
            return Curve == other.Curve
                && XSaturation == other.XSaturation
                && YSaturation == other.YSaturation
                && Deadband == other.Deadband
                && Curvature == other.Curvature
                && CenterIndex == other.CenterIndex;
        }

        public byte[] Serialize()
        {
            byte[] data = new byte[SerializedLength];
            data[0] = (byte)(HidId >> 24);
            data[1] = (byte)(HidId >> 16);
            data[2] = (byte)(HidId >> 8);
            data[3] = (byte)HidId;
            data[4] = (byte)Curve;
            WriteUInt16(data, 5, XSaturation);
            WriteUInt16(data, 7, YSaturation);
            WriteUInt16(data, 9, Deadband);
            WriteUInt16(data, 11, Curvature);
            WriteUInt16(data, 13, CenterIndex);
            return data;
        }

        /// <summary>
        /// Reads the layout Serialize writes, starting at offset.
        /// </summary>
        public void Deserialize(byte[] data, int offset)
        {
            HidId = (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
            Curve = (AxisResponseCurve.CurveType)data[offset + 4];
            XSaturation = ReadUInt16(data, offset + 5);
            YSaturation = ReadUInt16(data, offset + 7);
            Deadband = ReadUInt16(data, offset + 9);
            Curvature = ReadUInt16(data, offset + 11);
            CenterIndex = ReadUInt16(data, offset + 13);
        }

        private static void WriteUInt16(byte[] data, int offset, ushort value)
        {
            GeneralHelpers.ToBigEndianByteArray(value).CopyTo(data, offset);
        }

        private static ushort ReadUInt16(byte[] data, int offset)
        {
            return (ushort)(data[offset] << 8 | data[offset + 1]);
        }
    }
}
