using SyraLix.Logic.Enumerations;
using System;

namespace SyraLix.Logic.Models
{
    /// <summary>
    /// A shop client as the backend stores it; OpenId links an external sign-in.
    /// </summary>
    public class Client : ModelBase
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string PhoneNumber { get; set; }

        public DateTime BirthDate { get; set; }

        public string OpenId { get; set; }

        public Gender Gender { get; set; }

        public string GenderId { get; set; }

        public string SupplierId { get; set; }
    }
}
