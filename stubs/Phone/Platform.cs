using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Garlatix.Phone
{
    /// <summary>
    /// The part of a Xamarin.Forms platform that shared code calls: the main thread, timers and
    /// sizes. There is no screen to draw on, so sizes are nominal and animations do not tick.
    /// </summary>
    sealed class PlatformServices : IPlatformServices
    {
        readonly MainThread _main;

        public PlatformServices(MainThread main)
        {
            _main = main;
        }

        public bool IsInvokeRequired => !_main.IsCurrent;
        /// <summary>
        /// Always Light in this stub, while a real phone reports the system's current theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            _main.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            // Animations never advance here, because this ticker's timer methods do nothing,
            // unlike a platform ticker that fires every frame.
            return new StillTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 18;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("El teléfono de prueba no descarga imágenes");
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("El teléfono de prueba no tiene almacenamiento aislado");
        }

        /// <summary>
        /// Does nothing in this stub, while a real platform opens the URI in another app.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _main.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures 100 by 20 here, unlike a platform that measures its native
            // control.
            return new SizeRequest(new Size(100, 20));
        }

        sealed class StillTicker : Ticker
        {
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }

    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
