// Stand-in for the Parse .NET SDK (and the Parse server it talks to): a latitude and longitude
// pair kept in an object's field.
namespace Parse
{
    public struct ParseGeoPoint
    {
        public double Latitude { get; }
        public double Longitude { get; }

        public ParseGeoPoint(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
