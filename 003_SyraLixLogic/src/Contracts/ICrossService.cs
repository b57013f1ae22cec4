/*
 * Platform actions that shared code needs: dialing a number, opening a URL, running work on the UI
 * thread, and iOS detection.
 */
using System;
using System.Threading.Tasks;

namespace SyraLix.Logic.Contracts
{
    public interface ICrossService
    {
        void Call(string phoneNumber);

        void OpenUrl(string url);

        Task RunOnUIThread(Action action);

        bool IsiOS { get; }
    }
}
