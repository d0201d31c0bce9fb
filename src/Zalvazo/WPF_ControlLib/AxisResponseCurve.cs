using System;

namespace Zalvazo.WPF_ControlLib
{
    /// <summary>
    /// Computes an axis response curve: the output for each input position.
    /// A J-curve holds its lowest output across the deadband at the start of the input range,
    /// then rises to SaturationY of the output range, reaches it at SaturationX of the input range
    /// and holds it after. An S-curve has that shape on each side of its centre, mirrored, with
    /// the deadband around the centre. Curvature bends the rising part: 0 is a straight line,
    /// above 0 it starts flatter and ends steeper, below 0 the other way round.
    /// Device table layout (GetResponseCurveData): one entry per raw input, 0 to 2^bitCount - 1
    /// in order, each an unsigned 16-bit output in the same 0 to 2^bitCount - 1 range, most
    /// significant byte first.
    /// </summary>
    public class AxisResponseCurve
    {
        public enum CurveType
        {
            JCurve,
            SCurve
        }

        // At full curvature the rising part follows position^3, at -1 position^(1/3).
        private const double CurvatureExponentBase = 3.0;

        public CurveType Curve { get; set; }

        /// <summary>
        /// -1 to 1.
        /// </summary>
        public double Curvature { get; set; }

        /// <summary>
        /// 0 to 1, each a fraction of the input or output range.
        /// </summary>
        public double DeadBand { get; set; }
        public double SaturationX { get; set; }
        public double SaturationY { get; set; }

        /// <summary>
        /// One output per input from xMin up to, not including, xMax; the outputs span yMin up to
        /// yMax - 1, so a straight line gives each input back.
        /// </summary>
        public int[] GetResponseCurve(int xMin, int xMax, int yMin, int yMax)
        {
            int count = xMax - xMin;
            return Calculate(count, (count - 1) / 2.0, yMin, yMax - yMin - 1);
        }

        /// <summary>
        /// The table a bitCount-bit axis keeps, in the layout the class summary gives; an S-curve
        /// is centred on centerIndex, the axis's resting position.
        /// </summary>
        public byte[] GetResponseCurveData(int bitCount, int centerIndex)
        {
            int count = 1 << bitCount;
            int[] values = Calculate(count, centerIndex, 0, count - 1);
            byte[] data = new byte[count * 2];
            for (int index = 0; index < count; ++index)
            {
                data[index * 2] = (byte)(values[index] >> 8);
                data[index * 2 + 1] = (byte)values[index];
            }
            return data;
        }

        private int[] Calculate(int count, double centre, int yMin, int ySpan)
        {
            int[] values = new int[count];
            double last = count - 1;
            for (int index = 0; index < count; ++index)
            {
                double output = 0.5;
                if (Curve == CurveType.JCurve)
                {
                    output = Shape(index / last);
                }
                else if (index < centre)
                {
                    output = 0.5 - 0.5 * Shape((centre - index) / centre);
                }
                else if (index > centre)
                {
                    output = 0.5 + 0.5 * Shape((index - centre) / (last - centre));
                }
                values[index] = yMin + (int)Math.Round(output * ySpan);
            }
            return values;
        }

        /// <summary>
        /// The J shape for a position from 0 to 1, giving 0 to SaturationY.
        /// </summary>
        private double Shape(double position)
        {
            if (position <= DeadBand)
            {
                return 0;
            }
            if (position >= SaturationX)
            {
                return SaturationY;
            }
            double rise = (position - DeadBand) / (SaturationX - DeadBand);
            return SaturationY * Math.Pow(rise, Math.Pow(CurvatureExponentBase, Curvature));
        }
    }
}
