// Stand-in for Xamarin.Forms' Android platform: the main thread, timers, named sizes and the system
// resources that Forms.Init would give on the device. It draws nothing; PhoneScreen shows pages as text.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs.Phone
{
	/// <summary>
	/// The main thread is whoever calls Pump or RunUntil (the command loop); everything posted with
	/// BeginInvokeOnMainThread, timers and await continuations run there, one at a time.
	/// </summary>
	public class PhonePlatform : IPlatformServices
	{
		readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
		Thread _mainThread;
		readonly PhoneSynchronizationContext _context;

		public PhonePlatform()
		{
			_context = new PhoneSynchronizationContext(this);
		}

		public void Post(Action action) => _queue.Add(action);

		/// <summary>
		/// Makes the calling thread the main thread.
		/// </summary>
		public void BecomeMainThread()
		{
			_mainThread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(_context);
		}

		/// <summary>
		/// Runs what is queued until nothing but timer ticks has come for the given quiet time, or for
		/// at most two seconds.
		/// </summary>
		public void Pump(TimeSpan quiet)
		{
			BecomeMainThread();
			DateTime end = DateTime.UtcNow.AddSeconds(2), work = DateTime.UtcNow;
			TimeSpan wait;
			while (DateTime.UtcNow < end && (wait = work + quiet - DateTime.UtcNow) > TimeSpan.Zero && _queue.TryTake(out Action action, wait))
			{
				Run(action);
				if (!(action.Target is Tick))
					work = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// A timer's tick: it keeps the queue busy but is not work that the screen waits for.
		/// </summary>
		sealed class Tick
		{
			public Action Action;
			public void Run() => Action();
		}

		void PostTick(Action action) => Post(new Tick { Action = action }.Run);

		/// <summary>
		/// Runs what is queued until the time is up.
		/// </summary>
		public void RunFor(TimeSpan time)
		{
			BecomeMainThread();
			DateTime end = DateTime.UtcNow + time;
			while (true)
			{
				TimeSpan left = end - DateTime.UtcNow;
				if (left <= TimeSpan.Zero)
					break;
				if (_queue.TryTake(out Action action, left))
					Run(action);
			}
		}

		/// <summary>
		/// Runs what is queued until the condition holds or the time is up; gives the condition.
		/// </summary>
		public bool RunUntil(Func<bool> condition, TimeSpan timeout)
		{
			BecomeMainThread();
			DateTime end = DateTime.UtcNow + timeout;
			while (!condition())
			{
				TimeSpan left = end - DateTime.UtcNow;
				if (left <= TimeSpan.Zero)
					return condition();
				if (_queue.TryTake(out Action action, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50)))
					Run(action);
			}
			return true;
		}

		static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[phone] unhandled: " + e.GetType().Name + ": " + e.Message);
			}
		}

		public bool IsInvokeRequired => Thread.CurrentThread != _mainThread;

		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public string RuntimePlatform => Device.Android;

		public void BeginInvokeOnMainThread(Action action) => Post(action);

		public Ticker CreateTicker() => new PhoneTicker(this);

		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input)
		{
			using (var md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// Android's sizes for the named font sizes, in scaled pixels.
		/// </summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Large: return 22;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Title: return 24;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Body: return 16;
				default: return 18;
			}
		}

		public Color GetNamedColor(string name) => Color.Default;

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			using (var client = new System.Net.Http.HttpClient())
			{
				var response = await client.GetAsync(uri, cancellationToken);
				return await response.Content.ReadAsStreamAsync();
			}
		}

		public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("isolated storage");

		public void OpenUriAction(Uri uri) => Console.WriteLine("[phone] open " + uri);

		/// <summary>
		/// Repeats the callback on the main thread while it returns true.
		/// </summary>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => PostTick(() =>
			{
				if (!callback())
					timer.Dispose();
				else
					timer.Change(interval, Timeout.InfiniteTimeSpan);
			}), null, interval, Timeout.InfiniteTimeSpan);
		}

		public void QuitApplication() => Environment.Exit(0);

		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

		class PhoneTicker : Ticker
		{
			readonly PhonePlatform _platform;
			Timer _timer;

			public PhoneTicker(PhonePlatform platform) { _platform = platform; }

			protected override void EnableTimer() => _timer = new Timer(_ => _platform.PostTick(() => SendSignals()), null, 16, 16);

			protected override void DisableTimer() => _timer?.Dispose();
		}
	}

	/// <summary>
	/// Sends await continuations back to the main thread.
	/// </summary>
	public class PhoneSynchronizationContext : SynchronizationContext
	{
		readonly PhonePlatform _platform;

		public PhoneSynchronizationContext(PhonePlatform platform) { _platform = platform; }

		public override void Post(SendOrPostCallback d, object state) => _platform.Post(() => d(state));

		public override SynchronizationContext CreateCopy() => this;
	}

	/// <summary>
	/// The system styles that Forms asks for when an Application starts.
	/// </summary>
	public class PhoneSystemResources : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources() => new ResourceDictionary();
	}

	public class PhoneDeviceInfo : DeviceInfo
	{
		public override Size PixelScreenSize => new Size(720, 1280);
		public override Size ScaledScreenSize => new Size(360, 640);
		public override double ScalingFactor => 2;
	}
}
