/*
 * Forwards taps on the native Google map of an ExtendedMap to the control as a Position. On each
 * element change the old click subscription is removed first. The MapView is then asked for its
 * GoogleMap asynchronously, and OnMapReady subscribes the handler.
 */
using SyraLix.Cross.Controls;
using Android.Gms.Maps;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Maps.Android;
using Android.Runtime;
using Xamarin.Forms.Maps;

[assembly: ExportRenderer(typeof(ExtendedMap), typeof(SyraLix.Cross.Droid.Controls.ExtendedMapRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    public class ExtendedMapRenderer : MapRenderer, IOnMapReadyCallback
    {
        /// <summary>
        /// Set by OnMapReady; it is kept so the click handler can be detached on the next element
        /// change.
        /// </summary>
        GoogleMap map;

        public ExtendedMapRenderer()
        {
        }

        #region IOnMapReadyCallback implementation

        public void OnMapReady(GoogleMap googleMap)
        {
            map = googleMap;
            if (map != null)
            {
                map.MapClick += googleMap_MapClick;
            }
        }

        #endregion

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            if (map != null)
            {
                map.MapClick -= googleMap_MapClick;
            }

            base.OnElementChanged(e);

            if (Control != null)
            {
                ((MapView)Control).GetMapAsync(this);
            }
        }

        private void googleMap_MapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            ((ExtendedMap)Element).OnTap(new Position(e.Point.Latitude, e.Point.Longitude));
        }
    }
}
