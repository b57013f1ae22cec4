using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// A button whose Padding the Android renderer applies to the native button.
    /// </summary>
    public class ExtendedButton : Button
    {
    }
}
