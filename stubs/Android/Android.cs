// Stand-in for the Android OS and the Mono.Android members that the app calls: contexts,
// activities, services, intents, notifications, preferences, resources and views. The state lives
// in Android.Phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Java.Lang
{
    /// <summary>
    /// Android state comes from Phone.Current and resources from the Resources folder beside the
    /// app assembly, found by the resource constant's field name; calls finish synchronously, and
    /// Android's lifecycle and threading rules are not enforced.
    /// </summary>
    public class Object { }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1 }

    public static class Extensions
    {
        public static T JavaCast<T>(this Java.Lang.Object instance) where T : class => (T)(object)instance;
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public class Configuration
    {
        public Orientation Orientation { get; set; }
    }

    public class Resources { }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000 }

    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";

        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public Resources Resources { get; } = new Resources();

        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            LayoutInflaterService => new LayoutInflater(this),
            NotificationService => Phone.Current.NotificationManager,
            _ => null,
        };

        /// <summary>
        /// An id with no matching string element throws InvalidOperationException from First, where
        /// Android throws Resources.NotFoundException.
        /// </summary>
        public string GetString(int resId) => Phone.Current.ReadResources("values", "*.xml")
            .SelectMany(file => XDocument.Load(file).Root.Elements("string"))
            .First(e => (string)e.Attribute("name") == Phone.Current.ResourceName(resId)).Value;
    }

    public class ContentResolver { }

    public class Intent
    {
        public Intent(Context packageContext, Type type) { Component = type; }
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }

    public class SharedPreferences
    {
        public string GetString(string key, string defValue) => Phone.Current.Preferences.TryGetValue(key, out var value) ? value : defValue;
        /// <summary>
        /// Edit returns this object and PutString writes at once, so Apply does nothing; on Android
        /// an editor's changes show only after Apply or Commit.
        /// </summary>
        public SharedPreferences Edit() => this;

        public SharedPreferences PutString(string key, string value)
        {
            if (value == null)
                Phone.Current.Preferences.TryRemove(key, out _);
            else
                Phone.Current.Preferences[key] = value;
            return this;
        }

        public void Apply() { }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static SharedPreferences GetDefaultSharedPreferences(Context context) => new SharedPreferences();
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// Any name other than android_id gives null, while Android returns that setting's
            /// value.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Phone.Current.AndroidId : null;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public class Application : Context
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }
        public static Context Context { get; internal set; }
        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public bool IsFinishing { get; private set; }
        public List<View> ContentViews { get; } = new List<View>();

        internal void Create(Bundle bundle) => OnCreate(bundle);
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnBackPressed() => Finish();
        public void Finish() => IsFinishing = true;

        public void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            ContentViews.Add(view);
        }
    }

    public class Service : Context { }

    public enum NotificationDefaults { Sound = 1 }

    public class Notification
    {
        public string Title, Text;
        public int SmallIcon;
        public Bitmap LargeIcon;
        public PendingIntent ContentIntent;
        public NotificationDefaults Defaults;
        public bool AutoCancel;

        public class Builder
        {
            readonly Notification notification = new Notification();
            public Builder(Context context) { }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Builder SetLargeIcon(Bitmap icon) { notification.LargeIcon = icon; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetDefaults(NotificationDefaults defaults) { notification.Defaults = defaults; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Notification Build() => notification;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public SortedDictionary<int, Notification> Shown { get; } = new SortedDictionary<int, Notification>();
        public void Notify(int id, Notification notification) { lock (Shown) Shown[id] = notification; }
    }

    public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }

    public class PendingIntent
    {
        readonly Intent intent;
        PendingIntent(Intent intent) { this.intent = intent; }
        /// <summary>
        /// requestCode and flags are ignored and each call wraps a new object, unlike Android,
        /// which matches pending intents by intent and request code.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
        public void Send() => Phone.Current.StartActivity(intent);
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        internal Bitmap(string name) { Name = name; }
        public string Name { get; }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// The bitmap holds only the resource name; Single throws unless exactly one png of that
        /// name exists.
        /// </summary>
        public static Bitmap DecodeResource(Resources res, int id)
        {
            var name = Phone.Current.ResourceName(id);
            Phone.Current.ReadResources("drawable", name + ".png").Single();
            return new Bitmap(name);
        }
    }
}

namespace Android.Views
{
    public enum GravityFlags { Bottom = 0x50 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; internal set; }
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public T FindViewById<T>(int id) where T : View =>
            Id == id ? this as T : (this as ViewGroup)?.Children.Select(c => c.FindViewById<T>(id)).FirstOrDefault(v => v != null);

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        internal void Layout(int width, int height) => OnLayout(true, 0, 0, width, height);
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
        public List<View> Children { get; } = new List<View>();

        /// <summary>
        /// No check that the child already has a parent, whereas Android throws
        /// IllegalStateException.
        /// </summary>
        public void AddView(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public void RemoveView(View view)
        {
            if (Children.Remove(view))
                view.Parent = null;
        }

        public class LayoutParams
        {
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }

        /// <summary>
        /// Always returns the inflated view; Android returns root when root is given and
        /// attachToRoot is true, and otherwise takes layout parameters from root.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var file = Phone.Current.ReadResources("layout", Phone.Current.ResourceName(resource) + ".axml").Single();
            var view = Build(XDocument.Load(file).Root);
            if (root != null && attachToRoot)
                root.AddView(view);
            return view;
        }

        View Build(XElement element)
        {
            var name = element.Name.LocalName.Contains('.') ? element.Name.LocalName : "Android.Widget." + element.Name.LocalName;
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(t => t != null);
            var view = (View)Activator.CreateInstance(type, context);
            var id = (string)element.Attribute(android + "id");
            if (id != null)
                view.Id = Phone.Current.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Build(child));
            return view;
        }
    }
}

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public GravityFlags Gravity { get; set; }
            public int BottomMargin { get; set; }
            public int LeftMargin { get; set; }
        }
    }
}
