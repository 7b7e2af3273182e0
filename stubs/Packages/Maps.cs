// Stand-in for the Xamarin.Forms.Maps package, which draws through the device's map service (Google
// Maps on Android) and is not served here. The types keep what is set on them and do the arithmetic
// the real ones do (positions, spans, distances). The map draws nothing. There is no geocoding
// service on this machine, so Geocoder answers each position with its coordinates written as text.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
	/// <summary>
	/// A point on the earth; latitude is clamped to [-90, 90] and longitude to [-180, 180], as the
	/// real type does.
	/// </summary>
	public struct Position
	{
		public Position(double latitude, double longitude)
		{
			Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
			Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
		}

		public double Latitude { get; }
		public double Longitude { get; }
	}

	/// <summary>
	/// A length, kept in meters.
	/// </summary>
	public struct Distance
	{
		const double MetersPerMile = 1609.344;

		public Distance(double meters)
		{
			Meters = meters;
		}

		public double Meters { get; }
		public double Kilometers => Meters / 1000.0;

		public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
	}

	/// <summary>
	/// The region a map shows: a center and the height and width of the region in degrees.
	/// </summary>
	public sealed class MapSpan
	{
		/// <summary>Kilometers in one degree of latitude (earth's circumference 40,075 km / 360).</summary>
		const double KilometersPerDegree = 40075.0 / 360.0;

		public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
		{
			Center = center;
			LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 8.993216059187306E-06), 90.0);
			LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 8.993216059187306E-06), 180.0);
		}

		public Position Center { get; }
		public double LatitudeDegrees { get; }
		public double LongitudeDegrees { get; }

		/// <summary>
		/// The span that holds a circle of the given radius around center: twice the radius in
		/// latitude degrees, and in longitude degrees widened by 1/cos(latitude).
		/// </summary>
		public static MapSpan FromCenterAndRadius(Position center, Distance radius)
		{
			double latitudeDegrees = radius.Kilometers / KilometersPerDegree;
			double longitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180.0);
			return new MapSpan(center, 2 * latitudeDegrees, 2 * longitudeDegrees);
		}
	}

	public enum PinType
	{
		Generic,
		Place,
		SavedPin,
		SearchResult
	}

	/// <summary>
	/// A marker on the map.
	/// </summary>
	public class Pin
	{
		public PinType Type { get; set; }
		public Position Position { get; set; }
		public string Label { get; set; }
		public string Address { get; set; }
	}

	/// <summary>
	/// The map view. It keeps its pins and the region last moved to; it draws nothing.
	/// </summary>
	public class Map : View
	{
		readonly ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();

		public IList<Pin> Pins => _pins;

		/// <summary>The region last given to MoveToRegion, or null before the first move.</summary>
		public MapSpan VisibleRegion { get; private set; }

		public void MoveToRegion(MapSpan mapSpan)
		{
			VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
			OnPropertyChanged(nameof(VisibleRegion));
		}
	}

	/// <summary>
	/// Turns positions into addresses. With no geocoding service here, the one address given for a
	/// position is its coordinates, "latitude, longitude" in invariant digits.
	/// </summary>
	public class Geocoder
	{
		public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
		{
			string address = position.Latitude.ToString("0.######", CultureInfo.InvariantCulture) + ", "
				+ position.Longitude.ToString("0.######", CultureInfo.InvariantCulture);
			return Task.FromResult<IEnumerable<string>>(new[] { address });
		}
	}
}
