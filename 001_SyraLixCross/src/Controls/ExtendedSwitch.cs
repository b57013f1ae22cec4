/*
 * Adds two bindable texts to Switch; toggling itself is left to the base Switch.
 */
using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// A switch with the texts the platform shows for its on and off states.
    /// </summary>
    public class ExtendedSwitch : Switch
    {
        /// <summary>
        /// Both texts start as null, and nothing here ties either one to IsToggled; each is stored
        /// exactly as it is given.
        /// </summary>
        public static readonly BindableProperty TextOnProperty =
            BindableProperty.Create(nameof(TextOn), typeof(string), typeof(ExtendedSwitch), default(string));

        public static readonly BindableProperty TextOffProperty =
            BindableProperty.Create(nameof(TextOff), typeof(string), typeof(ExtendedSwitch), default(string));

        public string TextOn
        {
            get { return (string)this.GetValue(TextOnProperty); }
            set { this.SetValue(TextOnProperty, value); }
        }

        public string TextOff
        {
            get { return (string)this.GetValue(TextOffProperty); }
            set { this.SetValue(TextOffProperty, value); }
        }
    }
}
