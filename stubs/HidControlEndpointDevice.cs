// Stand-in for the HID control endpoint of the flight stick and throttle, which these machines
// lack; it answers from the simulated device in HidHardware.cs.
using System;
using System.Collections.Generic;

namespace Zalvazo.Devices
{
    public class HidDataEventArgs : EventArgs
    {
        public HidDataEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }

    public class HidControlEventArgs : EventArgs
    {
        public HidControlEventArgs(uint id, int value)
        {
            Id = id;
            Value = value;
        }

        public uint Id { get; private set; }
        public int Value { get; private set; }
    }

    public class HidCapabilities
    {
        public int FeatureReportByteLength { get; set; }
    }

    /// <summary>
    /// Takes the axis data store's feature reports: byte 0 = AxisDataStoreId, byte 1 = the
    /// command, bytes 2-3 = the HID id of the axis, most significant byte first, and the command's
    /// data from byte 4. SetFeature returns 0 when the device takes the report.
    /// </summary>
    public class HidControlEndpointDevice
    {
        private const int ReportLength = 64;
        private const byte AxisDataStoreId = 0x0B;
        private const byte StoreDataCommand = 0x01;
        private const byte RetrieveDataCommand = 0x02;
        private const byte AxisResponseTableUpdate = 0x03;
        private const byte AxisResponseTableUpdateFinished = 0x04;
        private const int RequestHeaderSize = 4;
        private const int ReplyHeaderSize = 5;
        private const int Refused = 1;

        private readonly HidHardware m_hardware;

        internal HidControlEndpointDevice(HidHardware hardware)
        {
            m_hardware = hardware;
            Capabilities = new HidCapabilities { FeatureReportByteLength = ReportLength };
        }

        /// <summary>
        /// Each input report: the axis data store answers a retrieve with byte 1 = AxisDataStoreId,
        /// byte 2 = the command, bytes 3-4 = the HID id, and the kept settings from byte 5.
        /// </summary>
        public event EventHandler<HidDataEventArgs> InputReportReceived;

        /// <summary>
        /// Each axis value the device reports.
        /// </summary>
        public event EventHandler<HidControlEventArgs> ValueReported;

        public HidCapabilities Capabilities { get; private set; }

        public IList<HidAxis> Axes
        {
            get { return m_hardware.Axes; }
        }

        public int SetFeature(byte[] data)
        {
            HidAxis axis = m_hardware.FindAxis((uint)(data[2] << 8 | data[3]));
            if (data[0] != AxisDataStoreId || axis == null)
            {
                return Refused;
            }

            byte[] reply = null;
            lock (m_hardware)
            {
                switch (data[1])
                {
                    case AxisResponseTableUpdate:
                        m_hardware.UploadAxis = axis;
                        break;

                    case AxisResponseTableUpdateFinished:
                        m_hardware.UploadAxis = null;
                        break;

                    case StoreDataCommand:
                        axis.Settings = new byte[data.Length - RequestHeaderSize];
                        Array.Copy(data, RequestHeaderSize, axis.Settings, 0, axis.Settings.Length);
                        break;

                    case RetrieveDataCommand:
                        reply = new byte[ReportLength];
                        Array.Copy(data, 0, reply, 1, RequestHeaderSize);
                        Array.Copy(axis.Settings, 0, reply, ReplyHeaderSize, Math.Min(axis.Settings.Length, ReportLength - ReplyHeaderSize));
                        break;

                    default:
                        return Refused;
                }
            }

            if (reply != null)
            {
                InputReportReceived?.Invoke(this, new HidDataEventArgs(reply));
            }
            return 0;
        }

        internal void ReportValue(uint id, int value)
        {
            ValueReported?.Invoke(this, new HidControlEventArgs(id, value));
        }
    }
}
