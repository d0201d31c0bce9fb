/*
 * A WPF radio button that carries a flag image and a language label as dependency properties, so
 * its themed template can bind to them. The static constructor registers both properties and
 * redirects the default style key to this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;

// The theme style that gives LanguageRadioButton its template is in this assembly's
// themes/generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Zalvazo.Branding.ProFlightCombat
{
    public class LanguageRadioButton : RadioButton
    {
        [Category("Language Selection")]
        public static readonly DependencyProperty FlagImageProperty;

        [Category("Language Selection")]
        public static readonly DependencyProperty LanguageTextProperty;


        static LanguageRadioButton()
        {
            // Both properties are registered without metadata, so FlagImage and LanguageText read
            // as null until something sets them.
            FlagImageProperty = DependencyProperty.Register("FlagImage", typeof(ImageSource), typeof(LanguageRadioButton));
            LanguageTextProperty = DependencyProperty.Register("LanguageText", typeof(string), typeof(LanguageRadioButton));

            // Without this override the control would keep RadioButton's default style instead of
            // picking up its own themed template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LanguageRadioButton), new FrameworkPropertyMetadata(typeof(LanguageRadioButton)));
        }

        [Category("Language Selection")]
        public ImageSource FlagImage
        {
            // The wrappers only forward to the dependency property store, so values set by
            // bindings or styles show up here too.
            get { return (ImageSource)GetValue(FlagImageProperty); }
            set { SetValue(FlagImageProperty, value); }
        }

        [Category("Language Selection")]
        public string LanguageText
        {
            get { return (string)GetValue(LanguageTextProperty); }
            set { SetValue(LanguageTextProperty, value); }
        }
    }
}
