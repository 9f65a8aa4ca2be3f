/*
 * Declares two Entry subclasses for use in XAML. CustomEntry adds nothing to Entry. StandardEntry
 * adds four bindable properties for corner radius, border thickness, border colour and padding.
 * Each is backed by a static BindableProperty, so styles and bindings can set it.
 */
using Xamarin.Forms;

namespace Backoffice_Mobile.CustomRenderers
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        {
        }
    }

    public sealed class StandardEntry : Entry
    {

        /// <summary>
        /// Defaults are no rounding and no border (0), 5 units of padding on every side and a
        /// transparent border colour; the wrappers below only read and write these stored values.
        /// </summary>
        public static BindableProperty CornerRadiusProperty =
            BindableProperty.Create("CornerRadius", typeof(int), typeof(StandardEntry), 0);

        public static BindableProperty BorderThicknessProperty =
            BindableProperty.Create("BorderThickness", typeof(int), typeof(StandardEntry), 0);

        public static BindableProperty PaddingProperty =
            BindableProperty.Create("Padding", typeof(Thickness), typeof(StandardEntry), new Thickness(5));

        public static BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor", typeof(Color), typeof(StandardEntry), Color.Transparent);

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public int BorderThickness
        {
            get { return (int)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }


        public StandardEntry()
        {
        }
    }
}
