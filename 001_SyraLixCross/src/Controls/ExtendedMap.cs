/*
 * Adds tap reporting and follow-the-location centring to the Forms map. Taps reach subscribers
 * through OnTap; a new CurrentLocation recentres the map, and ZoomDistance is read at that moment.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// A map that reports taps (the renderer calls OnTap) and centres itself on CurrentLocation,
    /// showing ZoomDistance kilometres around it.
    /// </summary>
    public class ExtendedMap : Map
    {
        /// <summary>
        /// The callback fires only when the value actually changes, so setting the same position
        /// again does not recentre the map.
        /// </summary>
        public static readonly BindableProperty CurrentLocationProperty =
            BindableProperty.Create(nameof(CurrentLocation), typeof(Position), typeof(ExtendedMap), default(Position),
                propertyChanged: OnCurrentLocationChanged);

        /// <summary>
        /// Changing only this value does not re-zoom; it is read on the next CurrentLocation
        /// change.
        /// </summary>
        public static readonly BindableProperty ZoomDistanceProperty =
            BindableProperty.Create(nameof(ZoomDistance), typeof(double), typeof(ExtendedMap), 1.0);

        public ExtendedMap()
        {
        }

        public ExtendedMap(MapSpan region) : base(region)
        {
        }

        public event EventHandler<TapEventArgs> Tap;

        public Position CurrentLocation
        {
            get { return (Position)this.GetValue(CurrentLocationProperty); }
            set { this.SetValue(CurrentLocationProperty, value); }
        }

        /// <summary>
        /// Radius in kilometres shown around CurrentLocation.
        /// </summary>
        public double ZoomDistance
        {
            get { return (double)this.GetValue(ZoomDistanceProperty); }
            set { this.SetValue(ZoomDistanceProperty, value); }
        }

        /// <summary>
        /// Public so that the platform side can raise Tap; with no subscribers nothing happens.
        /// </summary>
        public void OnTap(Position position)
        {
            this.Tap?.Invoke(this, new TapEventArgs { Position = position });
        }

        private static void OnCurrentLocationChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var map = (ExtendedMap)bindable;
            // Example: with ZoomDistance 2, the map shows a span of 2 km radius around the new
            // position.
            map.MoveToRegion(MapSpan.FromCenterAndRadius((Position)newValue, Distance.FromKilometers(map.ZoomDistance)));
        }
    }

    public class TapEventArgs : EventArgs
    {
        public Position Position { get; set; }
    }
}
