/*
 * Keeps one CurveValues record in step with a response-curve widget, four numeric text boxes, two
 * sliders, J and S curve radio buttons and a grid of preset radio buttons. Assigning Values pushes
 * the record out through UpdateCurve. Dragging on the curve runs the Event_ResponseCurve handlers,
 * which scale the widget's fractions back to integers, update the text and the record, clear the
 * preset selection and raise ValueChanged. Typing runs the TextChanged handlers, which clamp the
 * number and push its calculator form into the curve. Presets keep their settings in their Tag as
 * five separated fields, which GetAttributeValuesFromString parses.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pr0fileEditorForms;
using Zalvazo.WPF_ControlLib;

namespace Zalvazo.Branding.ProFlightCombat
{
	/// <summary>
	/// Interaction logic for AxisResponseCurveControl.xaml
	/// </summary>
	public partial class AxisResponseCurveControl : UserControl
	{
		/// <summary>
		/// Reused by the Return key handler to move focus to the first focusable element in the
		/// control.
		/// </summary>
		private TraversalRequest	m_traveralRequest		= new TraversalRequest( FocusNavigationDirection.First );
		/// <summary>
		/// Preset radio button currently marked as matching Values; it is null until a preset is
		/// clicked or matched, and it is the only one UncheckDefaultCurveProfile clears.
		/// </summary>
		private RadioButton			m_selectedDefaultCurveProfile = null;
		/// <summary>
		/// Backing record for Values; the handlers below change its fields in place, so a caller
		/// holding the instance from the getter sees edits without reassigning.
		/// </summary>
		private CurveValues         m_curveValues			= new CurveValues();

		public AxisResponseCurveControl()
		{
			InitializeComponent();
			// These curve-widget events are the path from dragging on the graph back into
			// m_curveValues.
			w_curveEditor.w_responseCurve.CurvatureChanged                += new RoutedEventHandler( Event_ResponseCurve_CurvatureChanged );
			w_curveEditor.w_responseCurve.DeadbandChanged                 += new RoutedEventHandler( Event_ResponseCurve_DeadbandChanged );
			w_curveEditor.w_responseCurve.SaturationYChanged              += new RoutedEventHandler( Event_ResponseCurve_SaturationYChanged );
			w_curveEditor.w_responseCurve.SaturationXChanged              += new RoutedEventHandler( Event_ResponseCurve_SaturationXChanged );
			w_curveEditor.w_responseCurve.CurveTypeChanged                += new RoutedEventHandler( Event_ResponseCurve_CurveTypeChanged );
		}

		public event EventHandler ValueChanged;

		/// <summary>
		/// Setting replaces the record and redraws everything from it through UpdateCurve.
		/// </summary>
		public CurveValues Values
		{
			get
			{
				return m_curveValues;
			}
			set
			{
				m_curveValues = value;
				UpdateCurve();
			}
		}

		public AxisResponseCurveEditor CurveEditor
		{
			get
			{
				return w_curveEditor;
			}
		}

		public void ApplyLocalizationStrings()
		{
			w_attributeTitle.Content = Pr0fileEditorForms.Localize.AttributeValue.ToUpper() + " //";
			w_attributeLabel.Content = Pr0fileEditorForms.Localize.Attribute.ToUpper();
			w_attributeValueLabel.Content = Pr0fileEditorForms.Localize.Value.ToUpper();
			w_deadbandLabel.Content = Pr0fileEditorForms.Localize.Deadband.ToUpper();
			w_curvatureLabel.Content = Pr0fileEditorForms.Localize.Curvature.ToUpper();
			w_deadbandSliderLabel.Content = Pr0fileEditorForms.Localize.Deadband.ToUpper();
			w_curvatureSliderLabel.Content = Pr0fileEditorForms.Localize.Curvature.ToUpper();
			w_curveProfileTitle.Content = Pr0fileEditorForms.Localize.CurveProfiles.ToUpper() + " //";
			w_xSaturationLabel.Content = ( "X - " + Pr0fileEditorForms.Localize.SaturationShort ).ToUpper();
			w_ySaturationLabel.Content = ( "Y - " + Pr0fileEditorForms.Localize.SaturationShort ).ToUpper();
		}

		/// <summary>
		/// Order: the curve widget gets the calculator forms first, then the text boxes get the raw
		/// integers, then the J or S radio is set, then the presets are re-tested. Curve types
		/// other than J and S leave both radios as they are.
		/// </summary>
		public void UpdateCurve()
		{
			w_curveEditor.w_responseCurve.CurveType	  = Values.Curve;
			w_curveEditor.w_responseCurve.SaturationX = Values.XSaturationForCalculator;
			w_curveEditor.w_responseCurve.SaturationY = Values.YSaturationForCalculator;
			w_curveEditor.w_responseCurve.Deadband    = Values.DeadbandForCalculator;
			w_curveEditor.w_responseCurve.Curvature   = Values.CurvatureForCalculator;
			w_xSaturationValue.Text = Values.XSaturation.ToString();
			w_ySaturationValue.Text = Values.YSaturation.ToString();
			w_deadbandValue.Text    = Values.Deadband.ToString();
			w_curvatureValue.Text   = Values.Curvature.ToString();

			switch ( Values.Curve )
			{
				case AxisResponseCurve.CurveType.JCurve:
					w_jCurveRadio.IsChecked = true;
					break;

				case AxisResponseCurve.CurveType.SCurve:
					w_sCurveRadio.IsChecked = true;
					break;
			}

			// Clears the old preset check before re-marking every preset whose Tag matches the new
			// values.
			UncheckDefaultCurveProfile();
			UpdateDefaultCurveProfileCheckStatus();
		}

		/// <summary>
		/// Returns 0 for a null box, empty text or unparsable text, and clears unparsable text.
		/// Numbers above MaxAttributeValue are clamped and the box text is rewritten to the
		/// maximum. Rewriting Text raises TextChanged again, so the calling handler runs a second
		/// time with the corrected text. E.g. "99999" fails ushort parsing because it exceeds 65535
		/// and is cleared, while a value above the maximum but within ushort becomes the maximum.
		/// </summary>
		private static ushort RangeCheckNumberBox( TextBox control )
		{
			ushort value = 0;
			if( control == null )
			{
				return value;
			}
			if( string.IsNullOrEmpty( control.Text ) )
			{
				return value;
			}
			if( ushort.TryParse( control.Text, out value ) )
			{
				if( value < 0 )
				{
					control.Text = String.Empty;
					value = 0;
				}
				if( value > CurveValues.MaxAttributeValue )
				{
					control.Text = CurveValues.MaxAttributeValue.ToString();
					value = CurveValues.MaxAttributeValue;
				}
			}
			else
			{
				control.Text = String.Empty;
			}
			return value;
		}

		private void UncheckDefaultCurveProfile()
		{
			if( m_selectedDefaultCurveProfile != null )
			{
				m_selectedDefaultCurveProfile.IsChecked = false;
			}
			UpdateDefaultCurveProfileCheckStatus();
		}

		/// <summary>
		/// Marks each preset whose parsed Tag equals the current Values; the parsed preset takes
		/// the current center index first, since a Tag has no field for it. Non-matching presets
		/// are not unchecked here, and when several match, the last in grid order becomes
		/// m_selectedDefaultCurveProfile.
		/// </summary>
		private void UpdateDefaultCurveProfileCheckStatus()
		{
			foreach( var child in w_curveProfileGrid.Children )
			{
				if( child is RadioButton )
				{
					var radioButton = child as RadioButton;
					var curveValues = GetAttributeValuesFromString( radioButton.Tag as string );
					curveValues.CenterIndex = Values.CenterIndex;
					if( curveValues.EqualTo( Values ) )
					{
						radioButton.IsChecked = true;
						m_selectedDefaultCurveProfile = radioButton;
					}
				}
			}
		}

		/// <summary>
		/// Applies a preset while keeping the axis's own center index and HidId, which the preset
		/// string does not carry; going through the Values setter redraws the control.
		/// </summary>
		private void SetAttributeValuesFromString( string valueString )
		{
			ushort centerIndex = Values.CenterIndex;
			uint hidId         = Values.HidId;

			var curveValues = GetAttributeValuesFromString( valueString );

			curveValues.CenterIndex = centerIndex;
			curveValues.HidId       = hidId;

			Values = curveValues;
		}

		/// <summary>
		/// Expects exactly five fields, in order X saturation, Y saturation, deadband, curvature
		/// and curve-type name, split on single spaces or commas. Any other field count returns a
		/// default record; this includes ", ", which splits into an extra empty field. A
		/// non-numeric field or an unknown curve-type name throws.
		/// </summary>
		private CurveValues GetAttributeValuesFromString( string valueString )
		{
			CurveValues curveValues = new CurveValues();

			if( string.IsNullOrEmpty( valueString ) )
			{
				return curveValues;
			}

			string[] values = valueString.Split( new char[] { ' ', ',' } );
			if( values.Length == 5 )
			{
				curveValues.XSaturation = ushort.Parse( values[0] );
				curveValues.YSaturation = ushort.Parse( values[1] );
				curveValues.Deadband    = ushort.Parse( values[2] );
				curveValues.Curvature   = ushort.Parse( values[3] );
				curveValues.Curve       = (AxisResponseCurve.CurveType)Enum.Parse( typeof( AxisResponseCurve.CurveType ), values[4] );
			}
			return curveValues;
		}

		/// <summary>
		/// Sends null event args, so handlers must not read them.
		/// </summary>
		private void FireValueChanged()
		{
			if( ValueChanged != null )
			{
				ValueChanged( this, null );
			}
		}

		private void Event_ResponseCurve_CurveTypeChanged( object sender, RoutedEventArgs e )
		{
			m_curveValues.Curve = w_curveEditor.w_responseCurve.CurveType;
			FireValueChanged();
		}

		private void Event_ResponseCurve_SaturationXChanged( object sender, RoutedEventArgs e )
		{
			// The curve widget works in fractions and the record in integers up to
			// MaxAttributeValue; the cast truncates, e.g. with a maximum of 1000 a fraction of
			// 0.4567 becomes 456.
			ushort saturation = (ushort)( w_curveEditor.w_responseCurve.SaturationX * CurveValues.MaxAttributeValue );
			w_xSaturationValue.Text = saturation.ToString();
			m_curveValues.XSaturation = saturation;
			// The edited curve no longer matches the preset it came from, so its check is cleared
			// before the presets are re-tested.
			UncheckDefaultCurveProfile();
			FireValueChanged();
		}

		private void Event_ResponseCurve_SaturationYChanged( object sender, RoutedEventArgs e )
		{
			ushort saturation = (ushort)( w_curveEditor.w_responseCurve.SaturationY * CurveValues.MaxAttributeValue );
			w_ySaturationValue.Text = saturation.ToString();
			m_curveValues.YSaturation = saturation;
			UncheckDefaultCurveProfile();
			FireValueChanged();
		}

		private void Event_ResponseCurve_DeadbandChanged( object sender, RoutedEventArgs e )
		{
			ushort deadband = (ushort)( w_curveEditor.w_responseCurve.Deadband * CurveValues.MaxAttributeValue );
			w_deadbandValue.Text = deadband.ToString();
			// Keeps the slider on the same fraction as the curve.
			w_deadbandSlider.Value = w_curveEditor.w_responseCurve.Deadband;
			m_curveValues.Deadband = deadband;
			UncheckDefaultCurveProfile();
			FireValueChanged();
		}

		private void Event_ResponseCurve_CurvatureChanged( object sender, RoutedEventArgs e )
		{
			// Maps curvature onto 0..MaxAttributeValue around the midpoint: with a maximum of
			// 1000, -1 gives 0, 0 gives 500 and 0.5 gives 750. Halving uses integer division, so
			// with an odd maximum, 1 gives one less than the maximum.
			ushort curvature = (ushort)(( w_curveEditor.w_responseCurve.Curvature * ( CurveValues.MaxAttributeValue / 2 ) ) + ( CurveValues.MaxAttributeValue / 2 ));
			w_curvatureValue.Text = curvature.ToString();
			w_curveatureSlider.Value = w_curveEditor.w_responseCurve.Curvature;
			m_curveValues.Curvature = curvature;
			UncheckDefaultCurveProfile();
			FireValueChanged();
		}

		/// <summary>
		/// Filters keystrokes in the numeric boxes. Once the text has four or more characters, only
		/// Backspace, Delete and the arrow keys pass. Otherwise digits from either row also pass,
		/// and every other key is swallowed. Return moves focus to the first element of the
		/// control, even when it was already marked handled at four characters.
		/// </summary>
		private void Event_PreviewKeyDown_DigitsOnly( object sender, System.Windows.Input.KeyEventArgs e )
		{
			TextBox control = sender as TextBox;
			if( control != null )
			{
				if( control.Text.Length >= 4 )
				{
					switch( e.Key )
					{
						case Key.Back:
						case Key.Left:
						case Key.Right:
						case Key.Delete:
							break;

						default:
							e.Handled = true;
							break;
					}
				}
			}

			switch( e.Key )
			{
				case Key.Back:
				case Key.Left:
				case Key.Right:
				case Key.Delete:
					break;

				case Key.Return:
					MoveFocus( m_traveralRequest );
					break;

				case Key.D0:
				case Key.D1:
				case Key.D2:
				case Key.D3:
				case Key.D4:
				case Key.D5:
				case Key.D6:
				case Key.D7:
				case Key.D8:
				case Key.D9:
				case Key.NumPad0:
				case Key.NumPad1:
				case Key.NumPad2:
				case Key.NumPad3:
				case Key.NumPad4:
				case Key.NumPad5:
				case Key.NumPad6:
				case Key.NumPad7:
				case Key.NumPad8:
				case Key.NumPad9:
					break;

				default:
					e.Handled = true;
					break;
			}
		}

		private void Event_DeadBandValue_TextChanged( object sender, System.Windows.Controls.TextChangedEventArgs e )
		{
			// A typed value updates the record and the curve directly; this path neither clears
			// the preset check nor raises ValueChanged.
			m_curveValues.Deadband = RangeCheckNumberBox( sender as TextBox );
			w_curveEditor.w_responseCurve.Deadband = m_curveValues.DeadbandForCalculator;
		}

		private void Event_CurvatureValue_TextChanged( object sender, System.Windows.Controls.TextChangedEventArgs e )
		{
			m_curveValues.Curvature = RangeCheckNumberBox( sender as TextBox );
			w_curveEditor.w_responseCurve.Curvature = m_curveValues.CurvatureForCalculator;
		}

		private void Event_XSaturationValue_TextChanged( object sender, System.Windows.Controls.TextChangedEventArgs e )
		{
			m_curveValues.XSaturation = RangeCheckNumberBox( sender as TextBox );
			w_curveEditor.w_responseCurve.SaturationX = m_curveValues.XSaturationForCalculator;
		}

		private void Event_YSaturationValue_TextChanged( object sender, System.Windows.Controls.TextChangedEventArgs e )
		{
			m_curveValues.YSaturation = RangeCheckNumberBox( sender as TextBox );
			w_curveEditor.w_responseCurve.SaturationY = m_curveValues.YSaturationForCalculator;
		}

		/// <summary>
		/// On a click on a J-curve preset, checks the J radio, applies the preset's Tag, then
		/// records the clicked button as the selected preset, replacing whatever
		/// UpdateDefaultCurveProfileCheckStatus picked.
		/// </summary>
		private void Event_JCurve_Click( object sender, RoutedEventArgs e )
		{
			w_jCurveRadio.IsChecked = true;

			FrameworkElement radioButton = sender as FrameworkElement;
			SetAttributeValuesFromString( radioButton.Tag as string );
			m_selectedDefaultCurveProfile = sender as RadioButton;
		}

		private void Event_SCurve_Click( object sender, RoutedEventArgs e )
		{
			w_sCurveRadio.IsChecked = true;

			FrameworkElement radioButton = sender as FrameworkElement;
			SetAttributeValuesFromString( radioButton.Tag as string );
			m_selectedDefaultCurveProfile = sender as RadioButton;
		}

		/// <summary>
		/// Radio checks change only the curve widget; the record follows through
		/// Event_ResponseCurve_CurveTypeChanged when the widget raises CurveTypeChanged.
		/// </summary>
		private void Event_SCurve_Checked( object sender, RoutedEventArgs e )
		{
			w_curveEditor.w_responseCurve.CurveType = AxisResponseCurve.CurveType.SCurve;
		}

		private void Event_JCurve_Checked( object sender, RoutedEventArgs e )
		{
			w_curveEditor.w_responseCurve.CurveType = AxisResponseCurve.CurveType.JCurve;
		}

		/// <summary>
		/// Picking a type by hand departs from any preset.
		/// </summary>
		private void Event_JCurve_Clicked( object sender, RoutedEventArgs e )
		{
			UncheckDefaultCurveProfile();
		}

		private void Event_SCurve_Clicked( object sender, RoutedEventArgs e )
		{
			UncheckDefaultCurveProfile();
		}

		/// <summary>
		/// Sliders already hold the curve's fraction, so no scaling is needed here.
		/// </summary>
		private void Event_DeadbandSlider_ValueChanged( object sender, RoutedEventArgs e )
		{
			w_curveEditor.w_responseCurve.Deadband = w_deadbandSlider.Value;
		}

		private void Event_CurvatureSlider_ValueChanged( object sender, RoutedEventArgs e )
		{
			w_curveEditor.w_responseCurve.Curvature = w_curveatureSlider.Value;
		}
	}
}
