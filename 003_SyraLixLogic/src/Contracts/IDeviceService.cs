/*
 * Exposes a single call that returns the current version number as an integer.
 */
namespace SyraLix.Logic.Contracts
{
    public interface IDeviceService
    {
        int CurrentVersion();
    }
}
