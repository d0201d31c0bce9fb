/*
 * Draws a response curve as a polyline with one point per pixel column, recomputing the whole
 * table through AxisResponseCurve on each render. Each of the five curve settings is a dependency
 * property that affects rendering and binds two-way by default. A change redraws the control and
 * raises that property's bubbling routed event, so a parent can watch any curve control inside it.
 * A size change also forces a redraw, since the number of points follows the width.
 */
using System.Windows;
using System.Windows.Media;

namespace Zalvazo.WPF_ControlLib
{
    /// <summary>
    /// Draws the response curve that AxisResponseCurve computes from this control's properties,
    /// across its whole area, with the lowest output at the bottom. Each property raises its own
    /// routed event when it changes.
    /// </summary>
    public class AxisResponseCurveControl : FrameworkElement
    {
        /// <summary>
        /// Declared before the properties because static fields are initialised in order, and
        /// RegisterProperty takes each event as it stands then. If these came after the properties,
        /// the properties would get null, and raising the event would fail.
        /// </summary>
        public static readonly RoutedEvent CurveTypeChangedEvent = RegisterChangedEvent("CurveTypeChanged");
        public static readonly RoutedEvent DeadbandChangedEvent = RegisterChangedEvent("DeadbandChanged");
        public static readonly RoutedEvent CurvatureChangedEvent = RegisterChangedEvent("CurvatureChanged");
        public static readonly RoutedEvent SaturationXChangedEvent = RegisterChangedEvent("SaturationXChanged");
        public static readonly RoutedEvent SaturationYChangedEvent = RegisterChangedEvent("SaturationYChanged");

        /// <summary>
        /// The defaults give a J-curve with no deadband, no curvature and full saturation, which
        /// draws a straight diagonal.
        /// </summary>
        public static readonly DependencyProperty CurveTypeProperty = RegisterProperty("CurveType", typeof(AxisResponseCurve.CurveType), AxisResponseCurve.CurveType.JCurve, CurveTypeChangedEvent);
        public static readonly DependencyProperty DeadbandProperty = RegisterProperty("Deadband", typeof(double), 0.0, DeadbandChangedEvent);
        public static readonly DependencyProperty CurvatureProperty = RegisterProperty("Curvature", typeof(double), 0.0, CurvatureChangedEvent);
        public static readonly DependencyProperty SaturationXProperty = RegisterProperty("SaturationX", typeof(double), 1.0, SaturationXChangedEvent);
        public static readonly DependencyProperty SaturationYProperty = RegisterProperty("SaturationY", typeof(double), 1.0, SaturationYChangedEvent);

        /// <summary>
        /// Drawn in the system's window text colour, two units wide.
        /// </summary>
        private readonly Pen m_pen = new Pen(SystemColors.WindowTextBrush, 2.0);

        public event RoutedEventHandler CurveTypeChanged
        {
            add { AddHandler(CurveTypeChangedEvent, value); }
            remove { RemoveHandler(CurveTypeChangedEvent, value); }
        }

        public event RoutedEventHandler DeadbandChanged
        {
            add { AddHandler(DeadbandChangedEvent, value); }
            remove { RemoveHandler(DeadbandChangedEvent, value); }
        }

        public event RoutedEventHandler CurvatureChanged
        {
            add { AddHandler(CurvatureChangedEvent, value); }
            remove { RemoveHandler(CurvatureChangedEvent, value); }
        }

        public event RoutedEventHandler SaturationXChanged
        {
            add { AddHandler(SaturationXChangedEvent, value); }
            remove { RemoveHandler(SaturationXChangedEvent, value); }
        }

        public event RoutedEventHandler SaturationYChanged
        {
            add { AddHandler(SaturationYChangedEvent, value); }
            remove { RemoveHandler(SaturationYChangedEvent, value); }
        }

        public AxisResponseCurve.CurveType CurveType
        {
            get { return (AxisResponseCurve.CurveType)GetValue(CurveTypeProperty); }
            set { SetValue(CurveTypeProperty, value); }
        }

        public double Deadband
        {
            get { return (double)GetValue(DeadbandProperty); }
            set { SetValue(DeadbandProperty, value); }
        }

        public double Curvature
        {
            get { return (double)GetValue(CurvatureProperty); }
            set { SetValue(CurvatureProperty, value); }
        }

        public double SaturationX
        {
            get { return (double)GetValue(SaturationXProperty); }
            set { SetValue(SaturationXProperty, value); }
        }

        public double SaturationY
        {
            get { return (double)GetValue(SaturationYProperty); }
            set { SetValue(SaturationYProperty, value); }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The curve has one point per pixel column, so a new width needs a new table rather
            // than a scaled old one.
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            int width = (int)ActualWidth;
            int height = (int)ActualHeight;
            // Width 0 would leave no value to start the figure from. Width 1 leaves a single point
            // whose position is 0 / 0, which is NaN.
            if (width < 2 || height < 2)
            {
                return;
            }

            AxisResponseCurve curve = new AxisResponseCurve();
            curve.Curve = CurveType;
            curve.DeadBand = Deadband;
            curve.Curvature = Curvature;
            curve.SaturationX = SaturationX;
            curve.SaturationY = SaturationY;
            // For width 200 and height 100 this yields 200 values from 0 to 99, one per column; an
            // S-curve is centred at column 99.5.
            int[] values = curve.GetResponseCurve(0, width, 0, height);

            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                // Flips each value, since screen y grows downward. With height 100, value 0 lands
                // on row 99, the bottom, and value 99 lands on row 0.
                context.BeginFigure(new Point(0, height - 1 - values[0]), false, false);
                for (int x = 1; x < values.Length; ++x)
                {
                    // Each segment is stroked, and the figure is neither filled nor closed, so
                    // only the line shows.
                    context.LineTo(new Point(x, height - 1 - values[x]), true, false);
                }
            }
            // Once frozen, the geometry can no longer change, so WPF need not track changes to it
            // while rendering.
            geometry.Freeze();
            drawingContext.DrawGeometry(null, m_pen, geometry);
        }

        private static RoutedEvent RegisterChangedEvent(string name)
        {
            // Bubbling, so handlers on any ancestor element receive the change.
            return EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AxisResponseCurveControl));
        }

        /// <summary>
        /// A change redraws the curve and raises changedEvent from this control.
        /// </summary>
        private static DependencyProperty RegisterProperty(string name, System.Type type, object defaultValue, RoutedEvent changedEvent)
        {
            // The callback raises the event for every change of value, whether it was set in code
            // or through a binding.
            return DependencyProperty.Register(name, type, typeof(AxisResponseCurveControl),
                new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((AxisResponseCurveControl)d).RaiseEvent(new RoutedEventArgs(changedEvent))));
        }
    }
}
