// Stand-in for the Xamarin.Forms.Maps package: plain Xamarin.Forms views and values that hold what
// is set on them (no map is drawn here; the Android head's map renderer works on them).
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            // Values are stored as given; Xamarin.Forms.Maps clamps latitude to -90..90 and
            // longitude to -180..180.
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public struct Distance
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers => Meters / 1000;

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);

        public static Distance FromMeters(double meters) => new Distance(meters);
    }

    public class MapSpan
    {
        private const double MetersPerDegree = 111320;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        public Distance Radius => new Distance(LatitudeDegrees * MetersPerDegree / 2);

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Meters / MetersPerDegree;
            var longitudeDegrees = latitudeDegrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 0.0001);
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }

    public class Pin
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }
    }

    public class Map : View
    {
        public Map()
        {
        }

        public Map(MapSpan region)
        {
            LastMoveToRegion = region;
        }

        public MapType MapType { get; set; }

        public bool IsShowingUser { get; set; }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public MapSpan LastMoveToRegion { get; private set; }

        /// <summary>
        /// This stub only echoes the last requested region, unlike Xamarin.Forms.Maps, where the
        /// renderer reports the region shown and the value is null until it does.
        /// </summary>
        public MapSpan VisibleRegion => LastMoveToRegion;

        public void MoveToRegion(MapSpan region)
        {
            LastMoveToRegion = region;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
