/*
 * Holds one axis's settings and maps raw readings onto its response curve for display. Assigning
 * StoredValues copies the curve parameters into an AxisResponseCurve and caches a 2048-entry
 * lookup table, which GetCrossHairPositionPercentage reads, so StoredValues must be set before a
 * crosshair position is requested. BitCount sets MaxAxisValue, which scales raw readings into the
 * table's range. UpdateProgressRadioButttonState compares the stored values with CurrentValues and
 * marks the bound button as in sync or out of sync.
 */
using Zalvazo.WPF_ControlLib;
using Zalvazo.Branding.ProFlightCombat;
using ProFlightCombat.Rhino.Devices;
using Zalvazo.Devices.BulkDevice;
using System.Windows;

namespace ProFlightCombat.Rhino
{
    public class AxisControl
    {
        private AxisResponseCurve m_curve = new AxisResponseCurve();
        /// <summary>
        /// This is both the table length and its output range, and the crosshair coordinates are
        /// divided by it to give fractions.
        /// </summary>
        private const int CurveLookupArraySize = 2048;
        private int m_bitCount;
        /// <summary>
        /// UpdateCurve fills this, so it stays null until StoredValues is first assigned.
        /// </summary>
        private int[] m_curveValues;
        private CurveValues m_storedValues;

        public AxisControl()
        {

        }

        public ProgressRadioButtton UserControl { get; set; }

        public uint HidId { get; set; }

        public bool IsReversed { get; set; }

        public int BitCount
        {
            get
            {
                return m_bitCount;
            }
            set
            {
                m_bitCount = value;
                // The loop builds a mask of value one-bits and then subtracts one, so MaxAxisValue
                // ends as 2^value - 2. For a 10-bit axis the loop gives 1023 and the result is
                // 1022.
                MaxAxisValue = 0;
                for (int count = 0; count < value; ++count)
                {
                    MaxAxisValue <<= 1;
                    MaxAxisValue |= 1;
                }

                MaxAxisValue -= 1;
            }
        }

        public int MaxAxisValue { get; private set; }

        public CurveValues StoredValues 
        { 
            get 
            { 
                return m_storedValues;
            }
            set 
            { 
                m_storedValues = value;
                // Every assignment rebuilds the lookup table, so edits to fields of the same
                // object are not picked up until it is assigned again.
                UpdateCurve(); 
            }
        }

        public CurveValues CurrentValues { get; set; }

        /// <summary>
        /// Needs UserControl and StoredValues to be non-null.
        /// </summary>
        public ProgressRadioButtton.State UpdateProgressRadioButttonState()
        {
            if (StoredValues.EqualTo(CurrentValues))
            {
                UserControl.DataState = ProgressRadioButtton.State.Got;

            }
            else
            {
                UserControl.DataState = ProgressRadioButtton.State.Out_Of_Sync;
            }

            return UserControl.DataState;

        }

        public void UpdateCurve()
        {
                m_curve.Curvature = m_storedValues.CurvatureForCalculator;
                m_curve.Curve = m_storedValues.Curve;                
                m_curve.DeadBand = m_storedValues.DeadbandForCalculator;
                m_curve.SaturationX = m_storedValues.XSaturationForCalculator;
                m_curve.SaturationY = m_storedValues.YSaturationForCalculator;
                m_curveValues = m_curve.GetResponseCurve(0, CurveLookupArraySize, 0, CurveLookupArraySize);
        }

        public void GetCrossHairPositionPercentage(int value, out double x, out double y)
        {

            // Scales the reading into table units. For example, 511 out of a maximum of 1022 gives
            // 1024.
            int returnValue = (int) (((double) value / MaxAxisValue) * CurveLookupArraySize);

            int index;
            int rangeStart = -1;
            int rangeEnd = -1;
            // A curve whose first output is greater than its last is treated as falling, so the
            // search looks for outputs at or below the target instead of at or above it.
            bool inverted = (m_curveValues[0] > m_curveValues[CurveLookupArraySize - 1]);
            for (index = 0; index < CurveLookupArraySize; index++)
            {
                if (inverted)
                {
                    // The first matching entry opens the range and the target snaps to that
                    // entry's output, so the range then spans the flat run of equal outputs. The
                    // first different output closes the range.
                    if (m_curveValues[index] <= returnValue)
                    {
                        if (rangeStart == -1)
                        {
                            rangeStart = index;
                            returnValue = m_curveValues[index];
                        }
                        else if (m_curveValues[index] != returnValue)
                        {
                            rangeEnd = index;
                            break;
                        }
                    }
                }
                else
                {
                    if (m_curveValues[index] >= returnValue)
                    {
                        if (rangeStart == -1)
                        {
                            rangeStart = index;
                            returnValue = m_curveValues[index];
                        }
                        else if (m_curveValues[index] != returnValue)
                        {
                            rangeEnd = index;
                            break;
                        }
                    }
                }
            }

            // Correct for end of range
            if (inverted)
            {
                if (rangeStart == -1)
                {
                    rangeStart = index - 1;
                }
                if (rangeEnd == -1)
                {
                    rangeEnd = CurveLookupArraySize - 1;
                }
            }
            else
            {
                if (rangeStart == -1)
                {
                    rangeStart = CurveLookupArraySize - 1;
                }
                if (rangeEnd == -1)
                {
                    rangeEnd = index - 1;
                }
            }

            // Sanity Check
            if (rangeStart > rangeEnd)
            {
                int temp = rangeStart;
                rangeStart= rangeEnd;
                rangeEnd = temp;
            }

            // Count the steps required to put the crosshair directly between the two points
            int count = rangeEnd - rangeStart;
            // Takes the middle of the flat run, so a range from 1000 to 1010 gives index 1005 and
            // a reading on a plateau places the crosshair at its centre.
            index = rangeStart + (count / 2);

            // x comes from the input position and y from the curve's output at that position, both
            // as fractions of the table size.
            x = (double)index/CurveLookupArraySize;
            y = (double)m_curveValues[index] / CurveLookupArraySize;
        }
    }
}
