/*
 * A latitude and longitude pair held as plain doubles, with no range checks and no change
 * notification.
 */
namespace SyraLix.Logic.ViewModels
{
    public class LocationViewModel
    {
        #region Properties
        public double Latitude { get; set; }

        public double Longitude { get; set; }
        #endregion


        #region Constructors
        public LocationViewModel()
        {
        }

        #endregion
    }
}
