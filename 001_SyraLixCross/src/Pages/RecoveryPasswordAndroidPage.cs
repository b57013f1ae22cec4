namespace SyraLix.Cross.Pages
{
    /// <summary>
    /// The password recovery page that NavigationService opens on Android: the same form.
    /// </summary>
    public class RecoveryPasswordAndroidPage : RecoveryPasswordPage
    {
    }
}
