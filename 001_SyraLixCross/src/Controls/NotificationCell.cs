using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// A notification's row (NotificationViewModel: its time and its text), built in code so the
    /// platform can recycle it.
    /// </summary>
    public class NotificationCell : FastCell
    {
        public NotificationCell()
        {
            // Built at once, so the row shows on platforms without the recycling renderer too.
            this.PrepareCell();
        }

        protected override void InitializeCell()
        {
            var time = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.Black };
            time.SetBinding(Label.TextProperty, "StartingDate", stringFormat: "{0:HH:mm}");
            var content = new Label { TextColor = Color.Black, LineBreakMode = LineBreakMode.WordWrap };
            content.SetBinding(Label.TextProperty, "Content");
            this.View = new StackLayout { Padding = 5, Children = { time, content } };
        }
    }
}
