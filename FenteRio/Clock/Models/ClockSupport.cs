namespace FenteRio.Data.Models.Base.WebApiModel
{
	using FenteRio.Data.Enumerations;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// What a server operation answered: the answer, or (Answer null) the error code and its text.
	/// </summary>
	public partial class WebApiResult
	{
		public JObject Answer { get; set; }
		public ErrorCodes Code { get; set; } = ErrorCodes.OK;
		public string Message { get; set; } = "";

		public void Deconstruct(out JObject pAnswer, out ErrorCodes pCode, out string pMessage)
		{
			pAnswer = Answer;
			pCode = Code;
			pMessage = Message;
		}
	}
}

namespace FenteRio.Data.Interfaces
{
	using System.Threading.Tasks;

	/// <summary>
	/// The device's position, where the device has a location service (registered with DependencyService).
	/// </summary>
	public interface IDeviceLocation
	{
		/// <summary>
		/// "latitude,longitude" in invariant numbers, or null without a fix.
		/// </summary>
		Task<string> GetLocationAsync();
	}
}

namespace FenteRio.Data.Helpers
{
	using System;

	/// <summary>
	/// Distances on the earth's surface.
	/// </summary>
	public static class GeoDistance
	{
		/// <summary>
		/// Meters between two positions (haversine).
		/// </summary>
		public static double Meters(double pLat1, double pLon1, double pLat2, double pLon2)
		{
			double rad = Math.PI / 180;
			double dLat = (pLat2 - pLat1) * rad;
			double dLon = (pLon2 - pLon1) * rad;
			double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(pLat1 * rad) * Math.Cos(pLat2 * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
			return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
		}
	}
}

namespace FenteRio.DataAccess.Utils
{
	using System;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Text;

	/// <summary>
	/// Salted password hashes "S2$salt$hash": SHA-256 over salt and password, then 9999 more rounds
	/// over salt and hash. The web server keeps its passwords the same way.
	/// </summary>
	public static class PasswordHash
	{
		public static string Create(string pPassword)
		{
			byte[] salt = new byte[16];
			using (var random = RandomNumberGenerator.Create())
			{
				random.GetBytes(salt);
			}
			return "S2$" + Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(Hash(salt, pPassword ?? ""));
		}

		public static bool Verify(string pPassword, string pHash)
		{
			string[] parts = (pHash ?? "").Split('$');
			if (parts.Length != 3 || parts[0] != "S2" || pPassword == null)
			{
				return false;
			}
			return Convert.ToBase64String(Hash(Convert.FromBase64String(parts[1]), pPassword)) == parts[2];
		}

		static byte[] Hash(byte[] pSalt, string pPassword)
		{
			using (var sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(pSalt.Concat(Encoding.UTF8.GetBytes(pPassword)).ToArray());
				for (int i = 1; i < 10000; i++)
				{
					hash = sha.ComputeHash(pSalt.Concat(hash).ToArray());
				}
				return hash;
			}
		}
	}
}
