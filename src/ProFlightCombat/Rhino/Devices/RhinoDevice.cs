using System;
using System.Collections.Generic;
using Zalvazo.Devices;
using Zalvazo.Devices.BulkDevice;

namespace ProFlightCombat.Rhino.Devices
{
    /// <summary>
    /// The stick or the throttle as the program sees it: its HID control endpoint, which takes
    /// feature reports and sends input reports and axis values, and its bulk endpoint, which takes
    /// response tables.
    /// </summary>
    public class RhinoDevice
    {
        public const string StickProductName = "Stick";
        public const string ThrottleProductName = "Throttle";

        /// <summary>
        /// Opens the attached device with that product name; when none is attached, the device
        /// has no endpoints and is not complete.
        /// </summary>
        public RhinoDevice(string productName)
            : this(HidHardware.Find(productName))
        {
        }

        public RhinoDevice(HidHardware hardware)
        {
            if (hardware == null)
            {
                return;
            }
            Control = hardware.Control;
            Bulk = hardware.Bulk;
            Control.InputReportReceived += (sender, e) => HidControlData?.Invoke(this, e);
            Control.ValueReported += (sender, e) => HidReportData?.Invoke(this, e);
        }

        /// <summary>
        /// Each input report of the control endpoint.
        /// </summary>
        public event EventHandler<HidDataEventArgs> HidControlData;

        /// <summary>
        /// Each axis value the device reports, after its response table.
        /// </summary>
        public event EventHandler<HidControlEventArgs> HidReportData;

        public HidControlEndpointDevice Control { get; private set; }

        public DataBulkEndpointDevice Bulk { get; private set; }

        public bool IsComplete
        {
            get { return Control != null && Bulk != null; }
        }

        public IList<HidAxis> Axes
        {
            get { return Control != null ? Control.Axes : new HidAxis[0]; }
        }
    }
}
