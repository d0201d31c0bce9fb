/*
 * Calibrates a device's axes in a dialog that runs the whole procedure on a worker thread. Each
 * registered axis first gets a baseline response curve uploaded. The resting position of every
 * axis is then averaged from HID reports over a fixed sampling window and written into that axis's
 * curve values as its centre index. Those curves are uploaded, and AxisCalibrated is raised for
 * each axis that succeeds. Uploads are made synchronous by pairing a reset event with the curve
 * manager's finished and failed events, and the window closes itself when the sequence ends or any
 * upload fails.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zalvazo.Branding.ProFlightCombat;
using Zalvazo.Devices;
using Zalvazo.Devices.BulkDevice;
using Zalvazo.Helpers;
using Zalvazo.WPF_ControlLib;
using ProFlightCombat.Rhino.Devices;
using Pr0fileEditorForms;

namespace ProFlightCombat.Rhino.Pages
{
    public partial class RecalibrationWindow : Window
    {
        /// <summary>
        /// Holds the identity and bit width of one axis, plus the curve values that calibration
        /// updates in place and uploads.
        /// </summary>
        public class CalibrationAxis
        {
            public CalibrationAxis(string name, uint hidId, int bitCount, CurveValues currentCurveValues)
            {
                Name = name;
                HidId = hidId;
                BitCount = bitCount;
                CurrentCurveValues = currentCurveValues;
            }
            public String Name { get; private set; }
            public CurveValues CurrentCurveValues { get; private set; }
            public uint HidId { get; private set; }
            public int BitCount { get; private set; }
        };

        public class AxisCalibratedEventArgs : EventArgs
        {
            public AxisCalibratedEventArgs(CalibrationAxis axis)
            {
                Axis = axis;
            }
            public CalibrationAxis Axis { get; private set; }
        };
         
        /// <summary>
        /// Accumulates HID values for a single HID id so a resting position can be averaged after
        /// sampling stops.
        /// </summary>
        class AxisSampler
        {
            public AxisSampler(uint hidId)
            {
                m_hidId = hidId;
            }

            public void Reset()
            {
                m_totalCount = 0;
                m_numberOfSamples = 0;
            }

            /// <summary>
            /// Uses integer division, so the average truncates: readings 100, 101 and 103 give 304
            /// / 3 = 101. With no samples the result is 0.
            /// </summary>
            public UInt16 Result()
            {
                if (m_numberOfSamples == 0)
                {
                    return 0;
                }
                return (UInt16)(m_totalCount / m_numberOfSamples);
            }
            /// <summary>
            /// Subscribed to the device's report event, it ignores reports for other controls.
            /// Every sampler sees every report, so this filter keeps each axis's average separate.
            /// </summary>
            public void HidReportDataReceiver(object sender, HidControlEventArgs e)
            {
                if (e.Id != m_hidId)
                {
                    return;
                }
                ++m_numberOfSamples;
                m_totalCount += e.Value;
            }

            int m_numberOfSamples;
            int m_totalCount;
            uint m_hidId;
        }

        /// <summary>
        /// Upload events are wired before any upload can start, so the worker thread's wait on
        /// m_uploadFinished can be released by them.
        /// </summary>
        public RecalibrationWindow(RhinoDevice device)
        {
            InitializeComponent();

            m_axesManager.Device = device;
            m_axesManager.UploadFailed += Event_AxesManager_UploadFailed;
            m_axesManager.UploadFinished += Event_AxesManager_UploadFinished;
            m_axesManager.UploadProgressUpdated += Event_AxesManager_UploadProgressUpdated;
            m_axesManager.UploadStarted += Event_AxesManager_UploadStarted;

            w_progressBar.Foreground = Brushes.Green;
            w_progressBar.Background = Brushes.Yellow;
            Title = Pr0fileEditorForms.Localize.CalibrateAxes.ToUpper();
            // Uses the application's first window as owner, so the dialog opens centred over it.
            Owner = Application.Current.Windows[0];
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Raised once per axis whose final upload succeeded, in list order, through
        /// m_threadHelper.
        /// </summary>
        public event EventHandler<AxisCalibratedEventArgs> AxisCalibrated;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            w_titleLabel.Content = Pr0fileEditorForms.Localize.CalibrateAxes.ToUpper() + " //";
        }

        /// <summary>
        /// Takes the same lock the worker thread holds for its whole run. Axes added after the
        /// window is shown may therefore wait until calibration ends and are never calibrated.
        /// </summary>
        public void AddCalibrationAxis(CalibrationAxis axis)
        {
            lock (m_calibrationAxisList)
            {
                m_calibrationAxisList.Add(axis);
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Starts calibration as soon as the window has a native handle. Axes must be
            // registered before the window is shown.
            new System.Threading.Thread(Thread_Calibration).Start();
        }

        /// <summary>
        /// Rebuilds the three status messages from localized formats for the named axis, replacing
        /// the field initial text before it is displayed.
        /// </summary>
        void UpdateStringForAxis(String name)
        {
            m_uploadingAxisString = string.Format(Pr0fileEditorForms.Localize.UploadingDefaultAxisConfiguration, name).ToUpper();
            m_samplingDataString = Pr0fileEditorForms.Localize.SamplingAxisPosition.ToUpper();
            m_uploadingUserAxisString = string.Format(Pr0fileEditorForms.Localize.ReconfiguringAxis, name).ToUpper();
        }



        
        /// <summary>
        /// Runs three passes in a fixed order: baseline uploads, sampling, then final uploads.
        /// Sampling happens only after every axis holds the baseline curve. A failed upload closes
        /// the window and skips all later axes.
        /// </summary>
        void Thread_Calibration()
        {
            lock (m_calibrationAxisList)
            {
                foreach (CalibrationAxis axis in m_calibrationAxisList)
                {
                    UpdateStringForAxis(axis.Name);
                    m_threadHelper.MakeThreadSafe(UpdateText, m_uploadingAxisString);
                    if (!UploadAxisData(axis, m_initalValues))
                    {
                        m_threadHelper.MakeThreadSafe(Close);
                        return;
                    }
                }

                // Keyed by axis so the samplers can be unsubscribed and read after the sleep.
                Dictionary<CalibrationAxis, AxisSampler> map = new Dictionary<CalibrationAxis,AxisSampler>();
                
                m_threadHelper.MakeThreadSafe(UpdateText, m_samplingDataString);     
                // Sampling has no upload progress to report, so the bar is hidden. The next
                // UploadStarted event shows it again.
                m_threadHelper.MakeThreadSafe(SetProgressBarVisibility, Visibility.Collapsed);
                
                foreach (CalibrationAxis axis in m_calibrationAxisList)
                {
                    AxisSampler sampler = new AxisSampler(axis.HidId);               
                    m_axesManager.Device.HidReportData += sampler.HidReportDataReceiver;
                    map[axis] = sampler;
                }

                // Blocks the worker for SAMPLE_TIMEOUT milliseconds while the samplers collect
                // reports.
                Thread.Sleep(SAMPLE_TIMEOUT);

                foreach (CalibrationAxis axis in m_calibrationAxisList)
                {
                    AxisSampler sampler = map[axis];
                    // Unsubscribes before reading, so no further reports change the sum while
                    // Result is computed.
                    m_axesManager.Device.HidReportData -= sampler.HidReportDataReceiver;
                    // Overwrites the centre index in the axis's own CurveValues object. The caller
                    // sees the new value through the event args and through its own reference.
                    axis.CurrentCurveValues.CenterIndex = sampler.Result();
                }

                foreach (CalibrationAxis axis in m_calibrationAxisList)
                {
                    UpdateStringForAxis(axis.Name);
                    m_threadHelper.MakeThreadSafe(UpdateText, m_uploadingUserAxisString);

                    if (!UploadAxisData(axis, axis.CurrentCurveValues))
                    {
                        m_threadHelper.MakeThreadSafe(Close);
                        return;
                    }
                    m_threadHelper.MakeThreadSafe(FireAxisCalibrated, axis);
                }
            }
            
            // Reached only when every final upload succeeded.
            m_threadHelper.MakeThreadSafe(Close);
          
        }
        /// <summary>
        /// Receives the axis as the first element of args, matching the MakeThreadSafe call in
        /// Thread_Calibration.
        /// </summary>
        void FireAxisCalibrated(params object[] args)
        {
            if (AxisCalibrated == null)
            {
                return;
            }
            AxisCalibrated(this, new AxisCalibratedEventArgs(args[0] as CalibrationAxis));
        }

        

        /// <summary>
        /// Turns the manager's event-driven upload into a blocking call. It returns false when
        /// UploadFailed fired before the wait ended.
        /// </summary>
        bool UploadAxisData(CalibrationAxis axis, CurveValues values)
        {
            m_uploadError = false;
            // Cleared before the upload starts, so a signal left from the previous axis cannot end
            // this wait early.
            m_uploadFinished.Reset();
            m_axesManager.UploadAxisResponseCurve(axis.HidId, axis.BitCount, values);
            m_uploadFinished.WaitOne();
            return !m_uploadError;
        }

        void UpdateProgressRadioButttonState(params object[] args)
        {
            AxisControl control = args[0] as AxisControl;
            control.UpdateProgressRadioButttonState();
        }
        

        void UpdateText(params object[] args)
        {   
            w_text.Text = args[0] as string;
        }

        void SetProgressBarVisibility(params object[] args)
        {        
            w_progressBar.Visibility = (Visibility)args[0];
        }

        void SetProgressBarValue(params object[] args)
        {
            w_progressBar.Value = (double)args[0];
        }

        void Event_AxesManager_UploadStarted(object sender, EventArgs e)
        {         
            m_threadHelper.MakeThreadSafe(SetProgressBarVisibility, Visibility.Visible);
        }

        void Event_AxesManager_UploadProgressUpdated(object sender, ProgressEventArgs e)
        {
            m_threadHelper.MakeThreadSafe(SetProgressBarValue, e.Percent);
        }

        void Event_AxesManager_UploadFinished(object sender, EventArgs e)
        {
            m_uploadFinished.Set();
        }

        /// <summary>
        /// Sets the error flag before signalling, so UploadAxisData reads the flag only after it is
        /// set.
        /// </summary>
        void Event_AxesManager_UploadFailed(object sender, System.IO.ErrorEventArgs e)
        {
            m_uploadError = true;
            m_uploadFinished.Set();
        }

        /// <summary>
        /// Length of the sampling window, in milliseconds, passed to Thread.Sleep.
        /// </summary>
        const int                                   SAMPLE_TIMEOUT = 2000;

        Threading                                   m_threadHelper = new Threading();
        List<CalibrationAxis>                       m_calibrationAxisList = new List<CalibrationAxis>();

        AxisCurveManager                            m_axesManager = new AxisCurveManager();

        ManualResetEvent                            m_uploadFinished = new ManualResetEvent(false);
        bool                                        m_uploadError;

        /// <summary>
        /// These initial messages are replaced by UpdateStringForAxis before each use.
        /// </summary>
        String                                      m_uploadingAxisString = "Uploading the default X-Axis configuration.";
        String                                      m_samplingDataString = "Recording sample data, please do not touch the stick.";
        String                                      m_uploadingUserAxisString = "Reconfiguring the X-Axis data.";
        /// <summary>
        /// The baseline curve uploaded to every axis before sampling. The same instance is shared
        /// by all axes and is not modified.
        /// </summary>
        CurveValues                                 m_initalValues = new CurveValues(0, default(AxisResponseCurve.CurveType), CurveValues.MaxAttributeValue, CurveValues.MaxAttributeValue, 0, CurveValues.MaxAttributeValue / 2, 0);
    }
}
