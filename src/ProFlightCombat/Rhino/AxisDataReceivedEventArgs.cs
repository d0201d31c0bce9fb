/*
 * Carries the CurveValues read back from the device to AxisDataReceived listeners; the values are
 * set once at construction.
 */
using System;
using Zalvazo.Branding.ProFlightCombat;
using Zalvazo.Devices.BulkDevice;

namespace ProFlightCombat.Rhino
{
    public class AxisDataReceivedEventArgs : EventArgs
    {
        public AxisDataReceivedEventArgs(CurveValues value)
        {
            Values = value;
        }

        public CurveValues Values { get; private set; }
    }
}
