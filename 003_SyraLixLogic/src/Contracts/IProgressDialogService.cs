namespace SyraLix.Logic.Contracts
{
    /// <summary>
    /// This interface is responsible for showing a progress dialog.
    /// </summary>
    public interface IProgressDialogService
    {
        /// <summary>
        /// Shows this instance.
        /// </summary>
        void Show();
        
        /// <summary>
        /// Hides this instance.
        /// </summary>
        void Hide();
    }
}
