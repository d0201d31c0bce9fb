/*
 * Surrounds the response curve with a crosshair and two saturation guide lines, each placed by
 * setting its margin inside the curve's area. The vertical and horizontal lines follow the X and Y
 * saturation controls through their ValueChanged handlers. They are first positioned on Loaded,
 * once layout has given the curve a real size. Callers move the crosshair through
 * UpdateCrossHairPosition.
 */
using System.Windows;
using System.Windows.Controls;
using Zalvazo.WPF_ControlLib;
using System.Windows.Media.Animation;

namespace Zalvazo.Branding.ProFlightCombat
{
	/// <summary>
	/// Interaction logic for AxisResponseCurveEditor.xaml
	/// </summary>
	public partial class AxisResponseCurveEditor : UserControl
	{
		public AxisResponseCurveEditor()
		{
			InitializeComponent();
			this.Loaded += new RoutedEventHandler( Event_AxisResponseCurveEditor_Loaded );
		}

		/// <summary>
		/// Exposes the crosshair's visibility under a designer category.
		/// </summary>
		[System.ComponentModel.Category( "Curve Editor" )]
		public Visibility CrosshairVisibility
		{
			get
			{
				return w_crossHair.Visibility;
			}
			set
			{
				w_crossHair.Visibility = value;
			}
		}
		/// <summary>
		/// When true, UpdateCrossHairPosition mirrors both axes, e.g. 0.2 becomes 0.8.
		/// </summary>
		[System.ComponentModel.Category( "Curve Editor" )]
		public bool ReverseCrosshairDirection { get; set; }

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}

		/// <summary>
		/// Takes fractions of the curve's current width and height, measures y up from the bottom
		/// edge, and centres the crosshair on that point by subtracting half its size. E.g. 0.5 and
		/// 0.5 on a 200 by 100 curve with a 10 by 10 crosshair gives Left 95 and Bottom 45.
		/// </summary>
		public void UpdateCrossHairPosition( double xPercent, double yPercent )
		{
			if( w_crossHair == null )
			{
				return;
			}

			if( ReverseCrosshairDirection )
			{
				xPercent = 1 - xPercent;
				yPercent = 1 - yPercent;
			}
			Thickness margin = w_crossHair.Margin;
			double x = w_responseCurve.ActualWidth * xPercent;
			double y = w_responseCurve.ActualHeight * yPercent;
			margin.Left   = x - ( w_crossHair.Width / 2.0 );
			margin.Bottom = y - ( w_crossHair.Height / 2.0 );
			margin.Top    = 0.0;
			margin.Right  = 0.0;
			w_crossHair.Margin = margin;
		}

		private void UpdateHorizontalLinePosition()
		{
			if( w_horizontalLine == null )
			{
				return;
			}
			Thickness margin = w_horizontalLine.Margin;
			// Uses the height minus the line's own thickness, so a line at the maximum stays
			// inside the curve.
			margin.Bottom = CalculatePosition( w_ySaturation.Minimum, w_ySaturation.Maximum, w_responseCurve.ActualHeight - w_horizontalLine.ActualHeight, w_ySaturation.Value );
			w_horizontalLine.Margin = margin;
		}

		private void UpdateVerticalLinePosition()
		{
			if( w_verticalLine == null )
			{
				return;
			}
			Thickness margin = w_verticalLine.Margin;
			margin.Left = CalculatePosition( w_xSaturation.Minimum, w_xSaturation.Maximum, w_responseCurve.ActualWidth - w_verticalLine.ActualWidth, w_xSaturation.Value );
			w_verticalLine.Margin = margin;
		}

		/// <summary>
		/// Maps value linearly from min..max onto 0..width, e.g. min 0, max 1, width 200 and value
		/// 0.25 give 50.
		/// </summary>
		private double CalculatePosition( double min, double max, double width, double value )
		{
			double range = max - min;
			double percentPer = 1.0 / range;
			double valueInRange = value - min;
			double percentInRange = percentPer * valueInRange;
			return  width * percentInRange;			
		}

		/// <summary>
		/// ActualWidth and ActualHeight are zero before layout, so the lines are first positioned
		/// here.
		/// </summary>
		private void Event_AxisResponseCurveEditor_Loaded( object sender, RoutedEventArgs e )
		{
			UpdateVerticalLinePosition();
			UpdateHorizontalLinePosition();
		}

		private void Event_XSaturation_ValueChanged( object sender, RoutedEventArgs e )
		{
			UpdateVerticalLinePosition();
		}

		private void Event_YSaturation_ValueChanged( object sender, RoutedEventArgs e )
		{
			UpdateHorizontalLinePosition();
		}
	}
}
