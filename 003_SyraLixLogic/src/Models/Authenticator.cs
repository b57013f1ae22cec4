/*
 * Settings handed to IAuthenticateService.LoginFacebook: client id, authorize and redirect URIs,
 * and the requested scope.
 */
using System;

namespace SyraLix.Logic.Models
{
    public class Authenticator
    {
        public string ClientId { get; set; }

        public Uri AuthorizeUrl { get; set; }

        public Uri RedirectUrl { get; set; }
    
        public string Scope { get; set; }

        public Authenticator()
        {
        }
    }
}
