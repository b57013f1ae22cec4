using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// An image loaded from ImageUrl by the platform's image loader and tinted with ImageColor
    /// (Color.Default: no tint).
    /// </summary>
    public class ExtendedImage : Image
    {
        public static readonly BindableProperty ImageUrlProperty =
            BindableProperty.Create(nameof(ImageUrl), typeof(string), typeof(ExtendedImage), default(string));

        public static readonly BindableProperty ImageColorProperty =
            BindableProperty.Create(nameof(ImageColor), typeof(Color), typeof(ExtendedImage), Color.Default);

        public string ImageUrl
        {
            get { return (string)this.GetValue(ImageUrlProperty); }
            set { this.SetValue(ImageUrlProperty, value); }
        }

        public Color ImageColor
        {
            get { return (Color)this.GetValue(ImageColorProperty); }
            set { this.SetValue(ImageColorProperty, value); }
        }
    }
}
