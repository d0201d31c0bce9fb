/*
 * Exchanges axis response-curve data with a RhinoDevice through HID feature reports and its bulk
 * endpoint. GetAxisCurveValues sends a retrieve report. The reply arrives through the device's
 * HidControlData event and passes through the Threading helper; if it carries the axis data store
 * id, it is deserialized into CurveValues and raised as AxisDataReceived. An upload announces the
 * table with one feature report, streams the computed table over the bulk endpoint, and on
 * completion sends a finish report followed by the serialized curve parameters. The pending upload
 * is kept in shared fields for one axis, and the bulk handlers stay attached only while that
 * upload runs.
 */
using System;
using Zalvazo.Helpers;
using ProFlightCombat.Rhino.Devices;
using Zalvazo.Devices.BulkDevice;
using Zalvazo.Branding.ProFlightCombat;


namespace ProFlightCombat.Rhino
{
    public class AxisCurveManager
    {
        #region Constants

        /// <summary>
        /// Outgoing reports are laid out as store id, command and a two-byte HID id, and any
        /// command data starts at this offset.
        /// </summary>
        const int TransmitDataHeaderSize = 4;
        /// <summary>
        /// Incoming axis data is deserialized from this offset onward.
        /// </summary>
        const int ReceiveDataHeaderSize = 5;
        const byte AxisDataStoreId = 0x0B;
		const byte StoreDataCommand = 0x01;
        const byte RetrieveDataCommand = 0x02;
        const byte AxisResponseTableUpdate = 0x03;
        const byte AxisResponseTableUpdateFinished = 0x04;

        #endregion

        #region Variables

        Threading m_threadHelper = new Threading();
        RhinoDevice m_device;
        /// <summary>
        /// These hold the pending upload's axis and parameters for the finish handler. Starting a
        /// second upload before the first finishes overwrites them.
        /// </summary>
        uint m_updatingAxis;
        CurveValues m_updatingValues;
        

        #endregion

        #region Constructors

        public AxisCurveManager()
        {

        }

        /// <summary>
        /// Assigns through the Device setter so that the HID data handler gets attached.
        /// </summary>
        public AxisCurveManager(RhinoDevice device)
        {
            Device = device;
        }

        #endregion

        #region Events Delegates

        public event EventHandler<AxisDataReceivedEventArgs> AxisDataReceived;
        public event EventHandler UploadStarted;
        public event EventHandler<ProgressEventArgs> UploadProgressUpdated;
        public event EventHandler<System.IO.ErrorEventArgs> UploadFailed;
        public event EventHandler UploadFinished;


        #endregion

        #region Properties

        public RhinoDevice Device
        {
            get
            {
                return m_device;
            }
            set
            {
                // Detaching from the previous device stops its replies from raising
                // AxisDataReceived here. Assigning null only detaches.
                if (m_device != null)
                {
                    m_device.HidControlData -= Event_ControlReader_HidDataReceived;
                }
                m_device = value;
                if (m_device != null)
                {
                    m_device.HidControlData += Event_ControlReader_HidDataReceived;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Requires Device to be set. The table is computed locally from the curve parameters for
        /// the given bit count and centre index. If SetFeature for the start report does not return
        /// 0, nothing is uploaded and no event is raised.
        /// </summary>
        public void UploadAxisResponseCurve(uint hidId, int bitCount, CurveValues values)
        {
            byte[] data;

            Zalvazo.WPF_ControlLib.AxisResponseCurve curve = new Zalvazo.WPF_ControlLib.AxisResponseCurve();
            curve.Curve = values.Curve;
            curve.Curvature = values.CurvatureForCalculator;
            curve.DeadBand = values.DeadbandForCalculator;
            curve.SaturationX = values.XSaturationForCalculator;
            curve.SaturationY = values.YSaturationForCalculator;
            data = curve.GetResponseCurveData(bitCount, values.CenterIndex);

            // Start the upload
            if (m_device.Control.SetFeature(BuildSetFeaturePacket(AxisDataStoreId, AxisResponseTableUpdate, (ushort)hidId)) == 0)
            {
                // The handlers are attached before UploadData so the bulk start event is not
                // missed. The axis and values are recorded for Event_Bulk_UploadFinished.
                AddUploadEvents(m_device.Bulk);
                m_updatingAxis = hidId;
                m_updatingValues = values;
                m_device.Bulk.UploadData(data);
            }
        }

        private byte[] BuildSetFeaturePacket(byte id, byte command, ushort hidId)
        {
            return BuildSetFeaturePacket(id, command, hidId, null);
        }

        private byte[] BuildSetFeaturePacket(byte id, byte command, ushort hidId, byte[] commandData)
        {
            // The buffer has the device's feature report length, so unused bytes stay zero.
            // Callers cast hidId to ushort, so only its low 16 bits are sent.
            byte[] data = new byte[m_device.Control.Capabilities.FeatureReportByteLength];
            data[0] = id;
            data[1] = command;
            byte[] hidData= Zalvazo.Helpers.GeneralHelpers.ToBigEndianByteArray(hidId);
            Array.Copy(hidData, 0, data, 2, hidData.Length);

            // Add command data if there is some
            if (commandData != null)
            {
                // Command data must fit in the report after the four header bytes, otherwise
                // Array.Copy throws.
                Array.Copy(commandData, 0, data, TransmitDataHeaderSize, commandData.Length);
            }

            return data;
        }

        public void GetAxisCurveValues(uint hidId)
        {
            SendReceiveAxisDataStore(hidId);
        }

        #endregion

        #region Upload Methods

        private void AddUploadEvents(DataBulkEndpointDevice bulk)
        {
            bulk.UploadStarted += Event_Bulk_UploadStarted;
            bulk.UploadProgressUpdated += Event_Bulk_UploadProgressUpdated;
            bulk.UploadFailed += Event_Bulk_UploadFailed;
            bulk.UploadFinished += Event_Bulk_UploadFinished;
        }

        private void RemoveUploadEvents(DataBulkEndpointDevice bulk)
        {
            bulk.UploadStarted -= Event_Bulk_UploadStarted;
            bulk.UploadProgressUpdated -= Event_Bulk_UploadProgressUpdated;
            bulk.UploadFailed -= Event_Bulk_UploadFailed;
            bulk.UploadFinished -= Event_Bulk_UploadFinished;
        }

        private void FireUploadStartedEvent()
        {
            if (UploadStarted != null)
            {
                UploadStarted(this, null);
            }
        }

        /// <summary>
        /// Both forwarding methods take their event args as args[0], which is how the
        /// ThreadSafeDelegate callbacks receive them here.
        /// </summary>
        private void FireUploadFailedEvent(object[] args)
        {
            System.IO.ErrorEventArgs errorArgs = args[0] as System.IO.ErrorEventArgs;

            if (UploadFailed != null)
            {
                UploadFailed(this, errorArgs);
            }
        }

        private void FireUploadProgressUpdatedEvent(object[] args)
        {
            ProgressEventArgs progressArgs = args[0] as ProgressEventArgs;

            if (UploadProgressUpdated != null)
            {
                UploadProgressUpdated(this, progressArgs);
            }
        }

        private void FireUploadFinishedEvent()
        {
            if (UploadFinished != null)
            {
                UploadFinished(this, null);
            }
        }

        #endregion

        #region Get Data Methods

        private void SendReceiveAxisDataStore(uint hidId)
        {
            // Does nothing when there is no device or the device is not yet IsComplete, so no
            // AxisDataReceived follows in those cases.
            if (m_device == null )
            {
                return;
            }

            if (!m_device.IsComplete)
            {
                return;
            }
            m_device.Control.SetFeature(BuildSetFeaturePacket(AxisDataStoreId,
                                                             RetrieveDataCommand,
                                                             (ushort)hidId));
        }

        private void ProcessNewHidData(object[] args)
        {
            Zalvazo.Devices.HidDataEventArgs hidArgs = args[0] as Zalvazo.Devices.HidDataEventArgs;
            // Reports whose second byte is not the axis data store id are ignored. args[0] must be
            // a HidDataEventArgs.
            if (hidArgs.Data[1] == AxisDataStoreId)
            {
                CurveValues vals = new CurveValues();
                vals.Deserialize(hidArgs.Data, ReceiveDataHeaderSize);

                if (AxisDataReceived != null)
                {
                    AxisDataReceived(this, new AxisDataReceivedEventArgs(vals));
                }
            }
        }

        #endregion

        #region HID Event Handlers

        private void Event_ControlReader_HidDataReceived(object sender, Zalvazo.Devices.HidDataEventArgs e)
        {
            // Hands the report to ProcessNewHidData through the Threading helper instead of
            // raising AxisDataReceived directly from the device callback.
            m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegate(ProcessNewHidData), e);
        }

        #endregion

        #region Upload Event Handlers

        void Event_Bulk_UploadStarted(object sender, EventArgs e)
        {
            m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegateNoArgs(FireUploadStartedEvent));
        }

        void Event_Bulk_UploadProgressUpdated(object sender, ProgressEventArgs e)
        {
            m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegate(FireUploadProgressUpdatedEvent), e);
        }

        void Event_Bulk_UploadFinished(object sender, EventArgs e)
        {
            // Detaching first means later bulk events on this endpoint no longer reach this
            // manager.
            RemoveUploadEvents(m_device.Bulk);

            // The finish report goes out before the parameters are stored, and listeners are
            // notified only after both reports have been sent.
            m_device.Control.SetFeature(BuildSetFeaturePacket(AxisDataStoreId,
                                              AxisResponseTableUpdateFinished,
                                              (ushort)m_updatingAxis));

            byte[] data = m_updatingValues.Serialize();
            m_device.Control.SetFeature(BuildSetFeaturePacket(AxisDataStoreId,
                                              StoreDataCommand,
                                              (ushort)m_updatingAxis,
                                              data));

            m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegateNoArgs(FireUploadFinishedEvent));
        }

        void Event_Bulk_UploadFailed(object sender, System.IO.ErrorEventArgs e)
        {
            // On failure neither the finish report nor the store report is sent, so the new
            // parameters are not stored for this axis.
            RemoveUploadEvents(m_device.Bulk);
            m_threadHelper.MakeThreadSafe(new Threading.ThreadSafeDelegate(FireUploadFailedEvent), e);
        }

        #endregion
    }
}
