/*
 * Wraps the list of ServiceAvailability entries with the raw HTTP response.
 */
using System.Collections.Generic;

namespace SyraLix.Logic.Models.Responses
{
    public class ServiceAvailabilityResponse : ResponseBase
    {
        public List<ServiceAvailability> ServiceAvailabilities { get; set; }
    }
}
