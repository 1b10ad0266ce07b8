// Stand-in for the phone that runs the app: one process's worth of Android state (preferences,
// ANDROID_ID, notifications, the activity shown) and the launcher, touches and pushes that
// stubs/Phone and the tests drive it with.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Firebase.Iid;
using Firebase.Messaging;

namespace Android
{
    /// <summary>
    /// Each new Phone becomes Current, so stub calls after it read that phone's state; Launch must
    /// run before Tap, Rotate or Back, which use the shown activity.
    /// </summary>
    public class Phone
    {
        public static Phone Current { get; private set; }

        public Phone(Assembly app, bool tablet = false)
        {
            App = app;
            IsTablet = tablet;
            AndroidId = Guid.NewGuid().ToString("N").Substring(0, 16);
            Xamarin.Forms.Device.SetIdiom(Xamarin.Forms.TargetIdiom.Unsupported);
            Current = this;
        }

        public Assembly App { get; }
        public bool IsTablet { get; }
        public string AndroidId { get; }
        /// <summary>
        /// Width and Height stay 1080 by 1920 after Rotate, while a real phone swaps them in
        /// landscape.
        /// </summary>
        public int Width => 1080;
        public int Height => 1920;
        public Orientation Orientation { get; private set; } = Orientation.Portrait;
        public ConcurrentDictionary<string, string> Preferences { get; } = new ConcurrentDictionary<string, string>();
        public NotificationManager NotificationManager { get; } = new NotificationManager();
        public Activity Activity { get; private set; }
        internal Application Application;
        internal FirebaseInstanceId InstanceId;

        /// <summary>Starts the app as the launcher does: the application once, then the MainLauncher activity.</summary>
        public Activity Launch()
        {
            if (Application == null)
            {
                var type = App.GetTypes().Single(t => t.IsDefined(typeof(ApplicationAttribute)));
                Android.App.Application.Context = Application = (Application)Activator.CreateInstance(type, IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer);
                Application.OnCreate();
            }
            var launcher = App.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return StartActivity(new Intent(Application, launcher));
        }

        internal Activity StartActivity(Intent intent)
        {
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && Activity?.GetType() == intent.Component)
                Activity.Finish();
            Activity = (Activity)Activator.CreateInstance(intent.Component);
            Activity.Create(null);
            return Activity;
        }

        /// <summary>Hands an event to each [Service] of the app whose [IntentFilter] lists the action.</summary>
        internal void Deliver<T>(string action, Action<T> handler)
        {
            foreach (var type in App.GetTypes().Where(t => t.IsDefined(typeof(ServiceAttribute)) && typeof(T).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action))))
                handler((T)Activator.CreateInstance(type, true));
        }

        public void Tap(int tag) => Activity.ContentViews.OfType<SatelliteMenu.SatelliteMenuButton>().Single().Click(tag);

        public RemoteMessage Push(string title, string body) => Push(new Dictionary<string, string>(), new RemoteMessage.Notification(title, body));

        /// <summary>A push message that carries data and no notification.</summary>
        public RemoteMessage Push(IDictionary<string, string> data) => Push(data, null);

        RemoteMessage Push(IDictionary<string, string> data, RemoteMessage.Notification notification)
        {
            var message = new RemoteMessage(Guid.NewGuid().ToString("N"), data, notification);
            Deliver<FirebaseMessagingService>("com.google.firebase.MESSAGING_EVENT", s => s.OnMessageReceived(message));
            return message;
        }

        /// <summary>Opens the newest notification: sends its content intent, and drops it if it cancels itself.</summary>
        public void Open()
        {
            Notification notification;
            lock (NotificationManager.Shown)
            {
                var shown = NotificationManager.Shown.Last();
                notification = shown.Value;
                if (notification.AutoCancel)
                    NotificationManager.Shown.Remove(shown.Key);
            }
            notification.ContentIntent.Send();
        }

        public void Rotate()
        {
            Orientation = Orientation == Orientation.Portrait ? Orientation.Landscape : Orientation.Portrait;
            // OnConfigurationChanged is called whatever the activity declares; Android instead
            // recreates an activity that does not list orientation and screen size in its
            // configuration changes.
            Activity.OnConfigurationChanged(new Configuration { Orientation = Orientation });
        }

        public void Back() => Activity.OnBackPressed();

        internal IEnumerable<string> ReadResources(string folder, string pattern) =>
            Directory.GetFiles(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(App.Location), "Resources", folder), pattern);

        IEnumerable<FieldInfo> ResourceFields(string kind) => App.GetTypes()
            .Where(t => t.DeclaringType?.Name == "Resource" && (kind == null || t.Name == kind))
            .SelectMany(t => t.GetFields());

        public string ResourceName(int id) => ResourceFields(null).First(f => (int)f.GetValue(null) == id).Name;
        internal int ResourceId(string kind, string name) => (int)ResourceFields(kind).Single(f => f.Name == name).GetValue(null);
    }
}
