// Stand-in for Xamarin.Forms' Android platform (Forms.Init, FormsApplicationActivity, PageRenderer,
// ExportRenderer): it gives Forms' core its platform services and shows the app's page through the
// renderer registered for it.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    /// <summary>
    /// Sets up a single-threaded platform and the ExportRenderer handlers; LoadApplication then
    /// renders the start page once at full phone size, so later navigation or page changes reach no
    /// renderer.
    /// </summary>
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices(Device.Android);
            Device.SetIdiom(Phone.Current.IsTablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Runs everything on the calling thread; reports the platform it is given.</summary>
    public class PlatformServices : IPlatformServices
    {
        public PlatformServices(string runtimePlatform) { RuntimePlatform = runtimePlatform; }
        public string RuntimePlatform { get; }
        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => action();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// Tickers, hashing, streams, storage, URIs, timers and quitting throw
        /// NotSupportedException, so Device.StartTimer fails here.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class FormsApplicationActivity : global::Android.App.Activity
    {
        Application application;

        /// <summary>Keeps the app and shows its page (a NavigationPage's current page) through its renderer.</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            var page = application.MainPage is NavigationPage navigation ? navigation.CurrentPage : application.MainPage;
            var rendererType = Registrar.Registered.GetHandlerType(page.GetType());
            // A page with no registered renderer shows nothing, where Forms would fall back to its
            // default page renderer.
            if (rendererType == null)
                return;
            var renderer = (PageRenderer)Activator.CreateInstance(rendererType);
            renderer.Context = this;
            renderer.SetElement(page);
            renderer.Layout(Phone.Current.Width, Phone.Current.Height);
        }
    }

    public class PageRenderer : global::Android.Views.ViewGroup
    {
        public PageRenderer() : base(null) { }

        internal void SetElement(Page page) => OnElementChanged(new ElementChangedEventArgs<Page>(null, page));
        protected virtual void OnElementChanged(ElementChangedEventArgs<Page> e) { }
    }
}
