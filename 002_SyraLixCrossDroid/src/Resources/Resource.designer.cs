namespace SyraLix.Cross.Droid
{
    /// <summary>
    /// Ids of the resources under Resources/ that the code names.
    /// </summary>
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int ic_add_alert_white_24dp = 0x7f020000;
            public const int icon = 0x7f020001;
        }

        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f040000;
            public const int Theme_Splash = 0x7f040001;
        }
    }
}
