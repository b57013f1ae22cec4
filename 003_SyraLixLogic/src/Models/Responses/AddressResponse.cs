/*
 * Holds a single Address and an Address list beside the raw HTTP response.
 */
using System.Collections.Generic;

namespace SyraLix.Logic.Models.Responses
{
    public class AddressResponse : ResponseBase
    {
        public Address Address { get; set; }

        public List<Address> Addresses { get; set; }

    }
}
