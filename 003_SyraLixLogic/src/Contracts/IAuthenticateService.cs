/*
 * Abstracts external sign-in: a provider login that returns a string, a Facebook flow that reports
 * through callbacks, and logout.
 */
using SyraLix.Logic.Models;
using System;
using System.Threading.Tasks;

namespace SyraLix.Logic.Contracts
{
    public interface IAuthenticateService
    {
        Task<string> LoginAsync(string url, string provider);

        void LoginFacebook(Authenticator authenticator, Action<string> successAction, Action cancelAction = null);

        void Logout();
    }
}
