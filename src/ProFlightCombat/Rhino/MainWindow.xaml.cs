/*
 * Runs the main window. At construction it lets the user pick the stick or the throttle only when
 * that device was found with both endpoints, and it registers for language changes and for the
 * curve manager's results. Picking a device rebuilds one AxisControl per axis and asks for each
 * axis's stored curve. Each answer is matched back by HidId and fills that axis's stored values
 * and an editable copy. Device axis reports are marshalled to the window's thread to move the
 * checked axis's crosshair, and uploads and recalibration each end by replacing an axis's stored
 * values.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Framework;
using Pr0fileEditorForms;
using ProFlightCombat.Rhino.Devices;
using ProFlightCombat.Rhino.Pages;
using Zalvazo.Branding.ProFlightCombat;
using Zalvazo.Devices;
using Zalvazo.Helpers;
using Zalvazo.WPF_ControlLib;

namespace ProFlightCombat.Rhino
{
    /// <summary>
    /// Opens the stick and the throttle, shows the picked device's axes with their curves, places
    /// the crosshair from the device's axis values, and uploads and recalibrates the curves.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Built together with the window, so it captures the SynchronizationContext of the thread
        /// that constructs it; device reports then run on that thread, or directly on the reporting
        /// thread if there was no context.
        /// </summary>
        private readonly Threading m_threadHelper = new Threading();
        private readonly RhinoDevice m_stick = new RhinoDevice(RhinoDevice.StickProductName);
        private readonly RhinoDevice m_throttle = new RhinoDevice(RhinoDevice.ThrottleProductName);
        private readonly AxisCurveManager m_axesManager = new AxisCurveManager();
        private readonly List<AxisControl> m_axes = new List<AxisControl>();
        /// <summary>
        /// The axis whose button is checked. It is null right after a device is picked, until a
        /// button is checked, and each handler that uses it returns early on null.
        /// </summary>
        private AxisControl m_checkedAxis;
        /// <summary>
        /// Set by the upload click and read by UploadFinished, which needs them to know which axis,
        /// and which values, the device now holds.
        /// </summary>
        private AxisControl m_uploadingAxis;
        private CurveValues m_uploadingValues;

        public MainWindow()
        {
            InitializeComponent();

            w_selectDevice.IsStickEnabled = m_stick.IsComplete;
            w_selectDevice.IsThrottleEnabled = m_throttle.IsComplete;
            w_supportPage.SoftwareVersion = typeof(MainWindow).Assembly.GetName().Version.ToString();
            w_supportPage.DriverVersion = typeof(HidControlEndpointDevice).Assembly.GetName().Version.ToString();

            m_axesManager.AxisDataReceived += Event_AxesManager_AxisDataReceived;
            m_axesManager.UploadFinished += Event_AxesManager_UploadFinished;

            ApplyLocalizationStrings();
            // The handler ignores its NoArgs and reapplies every text; Broadcast calls the
            // registered handlers in order of registration.
            EventsInstance.Events.LanguageChanged.Register(args => ApplyLocalizationStrings());
        }

        private void ApplyLocalizationStrings()
        {
            w_languageSelection.ApplyLocalizationStrings();
            w_supportPage.ApplyLocalizationStrings();
            w_curveControl.ApplyLocalizationStrings();
            // ToUpper uses the calling thread's current culture, the one Language.SetCulture sets.
            w_calibrateButton.Content = Localize.CalibrateAxes.ToUpper();
        }

        /// <summary>
        /// Lists the device's axes, one AxisControl and button each, and asks the device for each
        /// axis's stored curve.
        /// </summary>
        private void SelectDevice(RhinoDevice device)
        {
            // Detaching the previous device first means only the picked device moves the
            // crosshair. Picking the same device again detaches and then reattaches it, so its
            // handler is never attached twice.
            if (m_axesManager.Device != null)
            {
                m_axesManager.Device.HidReportData -= Event_Device_HidReportData;
            }
            m_axesManager.Device = device;
            device.HidReportData += Event_Device_HidReportData;

            // Cleared so that reports and upload clicks are ignored until one of the new buttons
            // is checked.
            m_checkedAxis = null;
            m_axes.Clear();
            w_axisPanel.Children.Clear();
            foreach (HidAxis axis in device.Axes)
            {
                AxisControl control = new AxisControl();
                control.HidId = axis.Id;
                control.BitCount = axis.BitCount;
                control.UserControl = new ProgressRadioButtton { Content = axis.Name };
                // control is declared inside the loop, so each lambda captures its own
                // AxisControl.
                control.UserControl.Checked += (sender, e) => ShowAxis(control);
                m_axes.Add(control);
                w_axisPanel.Children.Add(control.UserControl);
                // The answer comes later through AxisDataReceived and is matched back to this
                // control by HidId.
                m_axesManager.GetAxisCurveValues(axis.Id);
            }
            w_uploadButton.IsEnabled = true;
            w_calibrateButton.IsEnabled = true;
        }

        private void ShowAxis(AxisControl axis)
        {
            m_checkedAxis = axis;
            // If the device has not answered yet, the curve control keeps its previous values;
            // SetAxisValues shows them once they arrive for the checked axis.
            if (axis.CurrentValues != null)
            {
                w_curveControl.Values = axis.CurrentValues;
            }
        }

        /// <summary>
        /// The device's values become the axis's stored ones, and a copy its current ones, which
        /// the curve control edits.
        /// </summary>
        private void SetAxisValues(AxisControl axis, CurveValues values)
        {
            axis.StoredValues = values;
            // Two separate objects, so changing the edited values leaves the stored ones as the
            // device last reported them.
            axis.CurrentValues = Copy(values);
            axis.UpdateProgressRadioButttonState();
            if (axis == m_checkedAxis)
            {
                w_curveControl.Values = axis.CurrentValues;
            }
        }

        private static CurveValues Copy(CurveValues values)
        {
            // Copies every field, HidId included.
            return new CurveValues(values.HidId, values.Curve, values.XSaturation, values.YSaturation, values.Deadband, values.Curvature, values.CenterIndex);
        }

        private void PlaceCrossHair(params object[] args)
        {
            // MakeThreadSafe passes its arguments as one array, and the event args are its first
            // element.
            HidControlEventArgs e = (HidControlEventArgs)args[0];
            AxisControl axis = m_checkedAxis;
            // Drops reports for other axes and for an axis whose stored values have not arrived
            // yet.
            if (axis == null || axis.HidId != e.Id || axis.StoredValues == null)
            {
                return;
            }
            double x, y;
            axis.GetCrossHairPositionPercentage(e.Value, out x, out y);
            w_curveControl.CurveEditor.UpdateCrossHairPosition(x, y);
        }

        private void Event_SelectDevice_StickSelected(object sender, RoutedEventArgs e)
        {
            SelectDevice(m_stick);
        }

        private void Event_SelectDevice_ThrottleSelected(object sender, RoutedEventArgs e)
        {
            SelectDevice(m_throttle);
        }

        private void Event_AxesManager_AxisDataReceived(object sender, AxisDataReceivedEventArgs e)
        {
            AxisControl axis = m_axes.Find(control => control.HidId == e.Values.HidId);
            if (axis != null)
            {
                SetAxisValues(axis, e.Values);
            }
        }

        private void Event_CurveControl_ValueChanged(object sender, EventArgs e)
        {
            if (m_checkedAxis == null)
            {
                return;
            }
            m_checkedAxis.CurrentValues = w_curveControl.Values;
            m_checkedAxis.UpdateProgressRadioButttonState();
        }

        /// <summary>
        /// Uploads a copy of the checked axis's current values, so that edits made during the
        /// upload are not stored as uploaded.
        /// </summary>
        private void Event_UploadButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_checkedAxis == null)
            {
                return;
            }
            m_uploadingAxis = m_checkedAxis;
            m_uploadingValues = Copy(m_checkedAxis.CurrentValues);
            m_axesManager.UploadAxisResponseCurve(m_uploadingAxis.HidId, m_uploadingAxis.BitCount, m_uploadingValues);
        }

        private void Event_AxesManager_UploadFinished(object sender, EventArgs e)
        {
            // Both fields are set only by the upload click, so this handler needs an upload to
            // have been started there.
            m_uploadingAxis.StoredValues = m_uploadingValues;
            m_uploadingAxis.UpdateProgressRadioButttonState();
        }

        private void Event_Device_HidReportData(object sender, HidControlEventArgs e)
        {
            // Send blocks the reporting thread until PlaceCrossHair has run on the window's
            // thread.
            m_threadHelper.MakeThreadSafe(PlaceCrossHair, e);
        }

        private void Event_CalibrateButton_Click(object sender, RoutedEventArgs e)
        {
            RecalibrationWindow window = new RecalibrationWindow(m_axesManager.Device);
            foreach (AxisControl axis in m_axes)
            {
                // The label is the axis name that SelectDevice placed as the button's content. The
                // stored values are copied, so the window's work on them leaves this axis
                // untouched until AxisCalibrated.
                window.AddCalibrationAxis(new RecalibrationWindow.CalibrationAxis((string)axis.UserControl.Content, axis.HidId, axis.BitCount, Copy(axis.StoredValues)));
            }
            window.AxisCalibrated += Event_Recalibration_AxisCalibrated;
            // Modal, so this handler returns only after the recalibration window closes.
            window.ShowDialog();
        }

        private void Event_Recalibration_AxisCalibrated(object sender, RecalibrationWindow.AxisCalibratedEventArgs e)
        {
            AxisControl axis = m_axes.Find(control => control.HidId == e.Axis.HidId);
            // Replaces both the stored values and the edited copy, so edits on that axis that were
            // not uploaded are discarded.
            SetAxisValues(axis, e.Axis.CurrentCurveValues);
        }
    }
}
