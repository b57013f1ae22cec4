/*
 * Holds an address as plain settable properties, tied to a client and a zone by string ids and
 * placed by latitude and longitude.
 */
namespace SyraLix.Logic.Models
{
    public class Address : ModelBase
    {
        public string MainAddress { get; set; }

        public string LandMark { get; set; }

        public string Notes { get; set; }

        public string PhoneNumber { get; set; }

        public string Type { get; set; }

        public string ContactName { get; set; }

        public string ClientId { get; set; }

        public string ZoneId { get; set; }

        /// <summary>
        /// Both coordinates are doubles, so an unset location reads as 0,0 rather than null.
        /// </summary>
        public double Latitude { get; set; }

        public double Longitude { get; set; }

    }
}
