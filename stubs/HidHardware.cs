// Stand-in for the flight stick and throttle hardware, which these machines lack: each is
// simulated here with its axes, a position per axis that a caller can set, the axis data store
// and the response tables it keeps, behind the same HID control and bulk endpoints that the
// program opens on a real device.
using System.Collections.Generic;
using System.Threading;
using Zalvazo.Branding.ProFlightCombat;
using Zalvazo.Devices.BulkDevice;
using Zalvazo.WPF_ControlLib;

namespace Zalvazo.Devices
{
    /// <summary>
    /// One axis of the simulated device.
    /// </summary>
    public class HidAxis
    {
        private int m_position;

        public HidAxis(uint id, string name, int bitCount)
        {
            Id = id;
            Name = name;
            BitCount = bitCount;
            Table = new ushort[1 << bitCount];
            for (int index = 0; index < Table.Length; ++index)
            {
                Table[index] = (ushort)index;
            }
            m_position = (Table.Length - 1) / 2;
            Settings = new CurveValues(id, AxisResponseCurve.CurveType.JCurve, CurveValues.MaxAttributeValue, CurveValues.MaxAttributeValue, 0, CurveValues.MaxAttributeValue / 2, (ushort)m_position).Serialize();
        }

        public uint Id { get; private set; }
        public string Name { get; private set; }
        public int BitCount { get; private set; }

        /// <summary>
        /// The raw position of the axis, from 0 to 2^BitCount - 1; it starts at rest in the
        /// middle, and a value past either end stops there.
        /// </summary>
        public int Position
        {
            get { return m_position; }
            set { m_position = value < 0 ? 0 : value >= Table.Length ? Table.Length - 1 : value; }
        }

        /// <summary>
        /// The response table, one output per raw position; a straight line until one is
        /// uploaded.
        /// </summary>
        internal ushort[] Table { get; set; }

        /// <summary>
        /// The bytes the axis data store keeps for this axis; at first the straight curve centred
        /// on the rest position.
        /// </summary>
        internal byte[] Settings { get; set; }
    }

    /// <summary>
    /// A simulated stick or throttle. While it exists it reports every axis's position, passed
    /// through that axis's table, every ReportInterval milliseconds.
    /// </summary>
    public class HidHardware
    {
        private const int ReportInterval = 20;

        private static readonly HidHardware[] s_attached =
        {
            new HidHardware("Stick", new HidAxis(0x30, "X-Axis", 10), new HidAxis(0x31, "Y-Axis", 10), new HidAxis(0x35, "Rz-Axis", 8)),
            new HidHardware("Throttle", new HidAxis(0x32, "Z-Axis", 10), new HidAxis(0x33, "Rx-Axis", 8), new HidAxis(0x34, "Ry-Axis", 8))
        };

        public HidHardware(string productName, params HidAxis[] axes)
        {
            ProductName = productName;
            Axes = axes;
            Control = new HidControlEndpointDevice(this);
            Bulk = new DataBulkEndpointDevice(this);
            new Thread(Thread_Report) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The attached device with that product name, or null.
        /// </summary>
        public static HidHardware Find(string productName)
        {
            foreach (HidHardware hardware in s_attached)
            {
                if (hardware.ProductName == productName)
                {
                    return hardware;
                }
            }
            return null;
        }

        public string ProductName { get; private set; }
        public IList<HidAxis> Axes { get; private set; }
        public HidControlEndpointDevice Control { get; private set; }
        public DataBulkEndpointDevice Bulk { get; private set; }

        /// <summary>
        /// The axis whose table upload is open, or null. Guarded by locking this object.
        /// </summary>
        internal HidAxis UploadAxis { get; set; }

        internal HidAxis FindAxis(uint id)
        {
            foreach (HidAxis axis in Axes)
            {
                if (axis.Id == id)
                {
                    return axis;
                }
            }
            return null;
        }

        private void Thread_Report()
        {
            while (true)
            {
                foreach (HidAxis axis in Axes)
                {
                    Control.ReportValue(axis.Id, axis.Table[axis.Position]);
                }
                Thread.Sleep(ReportInterval);
            }
        }
    }
}
