// Stand-in for the Plugin.Media package (Xam.Plugin.Media: camera and photo gallery), which no
// registry serves here. The phone's camera and gallery are a folder: the Pictures folder of the phone's
// data folder, which is the environment variable TALVAFEN_PHONE_DATA, or else "talvafen-phone" under
// the user's local application data (the same folder stubs/Phone uses). Taking a photo gives the
// newest picture file there; picking one gives the same. With no picture there, both answer null, as
// the real plugin does when the user cancels.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
	public enum CameraDevice
	{
		Rear,
		Front
	}

	/// <summary>
	/// What the caller asks of the camera. The folder camera keeps these values but has nothing to
	/// apply them to: the photo is the file as it lies in the folder.
	/// </summary>
	public class StoreCameraMediaOptions
	{
		public string Directory { get; set; }
		public string Name { get; set; }
		public bool SaveToAlbum { get; set; }
		public int CompressionQuality { get; set; } = 100;
		public int CustomPhotoSize { get; set; } = 100;
		public CameraDevice DefaultCamera { get; set; }
		public bool AllowCropping { get; set; }
	}

	/// <summary>
	/// A photo: its file path and a way to open it. After Dispose, GetStream throws, as in the real
	/// plugin; Path stays readable.
	/// </summary>
	public sealed class MediaFile : IDisposable
	{
		readonly Func<Stream> _streamGetter;
		bool _disposed;

		public MediaFile(string path, Func<Stream> streamGetter)
		{
			Path = path;
			_streamGetter = streamGetter;
		}

		public string Path { get; }

		public Stream GetStream()
		{
			if (_disposed)
				throw new ObjectDisposedException(nameof(MediaFile));
			return _streamGetter();
		}

		public void Dispose()
		{
			_disposed = true;
		}
	}

	public interface IMedia
	{
		Task<bool> Initialize();
		bool IsCameraAvailable { get; }
		bool IsTakePhotoSupported { get; }
		bool IsPickPhotoSupported { get; }
		Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
		Task<MediaFile> PickPhotoAsync();
	}
}

namespace Plugin.Media
{
	/// <summary>
	/// The plugin's entry point.
	/// </summary>
	public static class CrossMedia
	{
		static readonly Lazy<IMedia> _current = new Lazy<IMedia>(() => new FolderMedia());

		public static IMedia Current => _current.Value;
	}

	/// <summary>
	/// Camera and gallery backed by the phone's Pictures folder.
	/// </summary>
	class FolderMedia : IMedia
	{
		static readonly string[] PictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".webp" };

		static string PicturesFolder
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable("TALVAFEN_PHONE_DATA");
				if (string.IsNullOrEmpty(folder))
					folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "talvafen-phone");
				return Path.Combine(folder, "Pictures");
			}
		}

		/// <summary>
		/// Makes sure the Pictures folder exists.
		/// </summary>
		public Task<bool> Initialize()
		{
			Directory.CreateDirectory(PicturesFolder);
			return Task.FromResult(true);
		}

		/// <summary>The phone has a camera: the folder.</summary>
		public bool IsCameraAvailable => true;

		public bool IsTakePhotoSupported => true;

		/// <summary>The phone's gallery: the folder.</summary>
		public bool IsPickPhotoSupported => true;

		public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
		{
			if (options == null)
				throw new ArgumentNullException(nameof(options));
			return Task.FromResult(NewestPicture());
		}

		public Task<MediaFile> PickPhotoAsync() => Task.FromResult(NewestPicture());

		/// <summary>
		/// The most recently written picture file in the folder, or null when there is none.
		/// </summary>
		static MediaFile NewestPicture()
		{
			var folder = new DirectoryInfo(PicturesFolder);
			if (!folder.Exists)
				return null;
			FileInfo newest = folder.EnumerateFiles()
				.Where(f => PictureExtensions.Contains(f.Extension.ToLowerInvariant()))
				.OrderByDescending(f => f.LastWriteTimeUtc)
				.FirstOrDefault();
			if (newest == null)
				return null;
			string path = newest.FullName;
			return new MediaFile(path, () => File.OpenRead(path));
		}
	}
}
