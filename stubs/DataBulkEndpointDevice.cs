// Stand-in for the bulk endpoint of the flight stick and throttle, which these machines lack; it
// writes response tables into the simulated device in HidHardware.cs.
using System;
using System.IO;
using System.Threading;

namespace Zalvazo.Devices.BulkDevice
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(double percent)
        {
            Percent = percent;
        }

        /// <summary>
        /// 0 to 100.
        /// </summary>
        public double Percent { get; private set; }
    }

    /// <summary>
    /// Takes the response table for the axis whose upload the control endpoint opened, in the
    /// layout AxisResponseCurve.GetResponseCurveData writes, on a worker thread.
    /// </summary>
    public class DataBulkEndpointDevice
    {
        private const int PacketSize = 64;

        private readonly HidHardware m_hardware;

        internal DataBulkEndpointDevice(HidHardware hardware)
        {
            m_hardware = hardware;
        }

        public event EventHandler UploadStarted;
        public event EventHandler<ProgressEventArgs> UploadProgressUpdated;
        public event EventHandler<ErrorEventArgs> UploadFailed;
        public event EventHandler UploadFinished;

        public void UploadData(byte[] data)
        {
            new Thread(() => Thread_Upload(data)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Fails, keeping the old table, when no upload is open or the table does not fit the axis.
        /// </summary>
        private void Thread_Upload(byte[] data)
        {
            HidAxis axis;
            lock (m_hardware)
            {
                axis = m_hardware.UploadAxis;
            }
            if (axis == null || data.Length != axis.Table.Length * 2)
            {
                UploadFailed?.Invoke(this, new ErrorEventArgs(new InvalidOperationException("The device has no open table upload for this data.")));
                return;
            }

            UploadStarted?.Invoke(this, EventArgs.Empty);
            ushort[] table = new ushort[axis.Table.Length];
            for (int sent = 0; sent < data.Length; sent += PacketSize)
            {
                int end = Math.Min(sent + PacketSize, data.Length);
                for (int index = sent; index < end; index += 2)
                {
                    table[index / 2] = (ushort)(data[index] << 8 | data[index + 1]);
                }
                UploadProgressUpdated?.Invoke(this, new ProgressEventArgs(100.0 * end / data.Length));
            }
            axis.Table = table;
            UploadFinished?.Invoke(this, EventArgs.Empty);
        }
    }
}
