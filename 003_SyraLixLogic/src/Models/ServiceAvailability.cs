/*
 * Gives, for one date and time, the available and assigned effort points as integers.
 */
using System;

namespace SyraLix.Logic.Models
{
    public class ServiceAvailability
    {
        public DateTime DateTime { get; set; }
        public int AvailableEffortPoints { get; set; }
        public int AssignedEffortPoints { get; set; }
    }
}
