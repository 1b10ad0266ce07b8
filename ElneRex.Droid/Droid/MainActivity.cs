/*
 * Android entry point for a Xamarin.Forms app, plus the Firebase services and a shared-preferences
 * helper that link push messages to the server. The messaging service records a received message's
 * id under "Messageid" and flags "Notificationreceived"; on a later start MainActivity reports
 * that id as seen through AppService and clears both keys. The instance-id service saves each
 * refreshed token under "Tokken". On start, MainActivity uses that stored token, or starts token
 * generation if none exists. Phones are held to portrait, while tablets follow the user's
 * rotation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using Xamarin.Forms.Platform.Android;
using Firebase.Iid;
using System;
using Firebase.Messaging;
using Android.Widget;
using Android.Graphics;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Threading;
using ElneRex.Droid;
using Android;
using Android.Provider;
using System.Collections.Generic;
using ElneRex.Services;
using static ElneRex.ApiResponses;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

[assembly: Dependency(typeof(AppService))]
[assembly: Dependency(typeof(AndroidDevice))]

namespace ElneRex.Droid
{
    /// <summary>
    /// Declaring Orientation and ScreenSize changes makes rotation call OnConfigurationChanged
    /// instead of recreating the activity, so OnCreate does not run again on a turn.
    /// </summary>
    [Activity(MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class MainActivity : FormsApplicationActivity
    {
        public static Android.Content.Context AppContext;
        /// <summary>
        /// Every MySharedPreferences instance reads the same default preferences, so this object
        /// sees the keys written by the Firebase services below.
        /// </summary>
        MySharedPreferences objMySharedPreferences = new MySharedPreferences();
        AppService objAppService = new AppService();
        FCMNotificationClass objFCMNotificationClass;

        protected override void OnCreate(Bundle bundle)
        {
            // Idioms other than phone and tablet fall through and keep the manifest's orientation;
            // this runs before base.OnCreate so the first layout already uses it.
            switch (Xamarin.Forms.Device.Idiom)
            {
                case TargetIdiom.Phone:
                    RequestedOrientation = ScreenOrientation.Portrait;
                    break;
                case TargetIdiom.Tablet:
                    RequestedOrientation = ScreenOrientation.User;
                    break;
            }

            base.OnCreate(bundle);
            Xamarin.Forms.Forms.Init(this, bundle);

            // Initialize the App class
            LoadApplication(new App());


            /////////////////Delivary Notification Status Update////////////////
            if (objMySharedPreferences.GetStringData("Notificationreceived") != null)
            {
                // This is the time the app starts and reports, not the time the message arrived.
                DateTime ReceiveTime = DateTime.Now;
                string status = "seen";
                // Only "true" triggers a report; writing "false" afterwards keeps later starts
                // from sending the same id twice.
                if (objMySharedPreferences.GetStringData("Notificationreceived") == "true")
                {
                    if (objMySharedPreferences.GetStringData("Messageid") != null)
                    {
                        var param = new Dictionary<string, object>
                        {
                            {"status", status},
                            {"responsemsgid", objMySharedPreferences.GetStringData("Messageid")},
                            {"receive_time", ReceiveTime}
                        };
                        // The returned task is not awaited, so the keys below are cleared whether
                        // or not the server call succeeds.
                        objAppService.SendApiRequestAsync<SendTokenResponse>("api/token/notification_status/", param, "POST");
                        objMySharedPreferences.SaveStringData("Notificationreceived", "false");
                        // Storing null removes the key, so GetStringData returns null for it until
                        // the next message arrives.
                        objMySharedPreferences.SaveStringData("Messageid", null);
                    }
                }
            }
            /////////////////Delivary Notification Status Update Completed////////////////

            if (objMySharedPreferences.GetStringData("Tokken") == null)
            {
                // With no stored token, FCMNotificationClass is not created on this start; the
                // token is saved later by OnTokenRefresh in MyFirebaseIIDService.
                FCMTokkenGenerateion();
            }
            else
            {
                string tokken = objMySharedPreferences.GetStringData("Tokken");
                string deviceId = GetDeviceId();
                objFCMNotificationClass = new FCMNotificationClass(tokken, deviceId);
            }
        }
        public string GetDeviceId()
        {
            // Reads Settings.Secure.AndroidId; MyFirebaseIIDService uses an identical copy so both
            // report the same device id.
            return Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId).ToString();
        }

        /// Fire Base Code
        private void FCMTokkenGenerateion()
        {
            try
            {
                // DeleteInstanceId and GetToken are blocking network calls, so they run on a
                // thread-pool thread instead of the UI thread.
                Task.Run(() =>
                {
                    var instanceId = FirebaseInstanceId.Instance;
                    instanceId.DeleteInstanceId();
                    // GetToken with the sender id from resources and the messaging scope requests
                    // a new token after the deletion above; the result is only written to the
                    // console.
                    Console.WriteLine("{0} {1}", instanceId.Token, instanceId.GetToken(GetString(Resource.String.gcm_defaultSenderId), Firebase.Messaging.FirebaseMessaging.InstanceIdScope));
                });
            }
            catch (Exception ex)
            {
                var msgi = ex.Message;
            }
        }
        public override void OnBackPressed()
        {
            // Back closes the activity outright instead of going to Forms page navigation.
            Finish();
        }
        /// <summary>
        /// When Screen Roatated.
        /// </summary>
        /// <param name="newConfig"></param>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Both orientations relock a phone to portrait; tablets match no case here and keep
            // rotating freely.
            switch (newConfig.Orientation)
            {
                case Android.Content.Res.Orientation.Landscape:
                    switch (Xamarin.Forms.Device.Idiom)
                    {
                        case TargetIdiom.Phone:
                            LockRotation(Android.Content.Res.Orientation.Portrait);
                            break;
                    }
                    break;
                case Android.Content.Res.Orientation.Portrait:
                    switch (Xamarin.Forms.Device.Idiom)
                    {
                        case TargetIdiom.Phone:
                            LockRotation(Android.Content.Res.Orientation.Portrait);
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// Lock Permanent Protrait View Mode.
        /// </summary>
        /// <param name="orientation"></param>
        private void LockRotation(Android.Content.Res.Orientation orientation)
        {
            // Orientation values other than portrait and landscape leave RequestedOrientation
            // unchanged.
            switch (orientation)
            {
                case Android.Content.Res.Orientation.Portrait:
                    RequestedOrientation = ScreenOrientation.Portrait;
                    break;
                case Android.Content.Res.Orientation.Landscape:
                    RequestedOrientation = ScreenOrientation.Landscape;
                    break;
            }
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";
        MySharedPreferences objMySharedPreferences = new MySharedPreferences();
        FCMNotificationClass objFCMNotificationClass;
        public override void OnTokenRefresh()
        {
            // The token is read when it refreshes and stored, so MainActivity's next OnCreate
            // takes the stored-token branch.
            string refreshedToken = FirebaseInstanceId.Instance.Token;
            objMySharedPreferences.SaveStringData("Tokken", refreshedToken);
            string deviceId = GetDeviceId();
            objFCMNotificationClass = new FCMNotificationClass(refreshedToken, deviceId);
        }

        public string GetDeviceId()
        {
            return Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId).ToString();
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    class MyFireMessagingService : FirebaseMessagingService
    {
        MySharedPreferences objMySharedPreferences = new MySharedPreferences();
        AppService objAppService = new AppService();
        //I use Custom Notification 
        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);
            var map = message.Data;
            // MainActivity reports the message as seen on its next start.
            objMySharedPreferences.SaveStringData("Notificationreceived", "true");
            // Each message overwrites the id, so only the most recent message before the next
            // start is reported.
            objMySharedPreferences.SaveStringData("Messageid", message.MessageId);
            // GetNotification returns null for data-only messages, which show no notification.
            if (message.GetNotification() != null)
            {
                SendNotificatios(message.GetNotification().Body, message.GetNotification().Title);
            }
        }

        public void SendNotificatios(string body, string Header)
        {
            var builder = new Notification.Builder(this);
            builder.SetSmallIcon(Resource.Drawable.gogologo);
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop brings an existing MainActivity to the front and removes any activities
            // above it, instead of stacking a second copy.
            intent.AddFlags(ActivityFlags.ClearTop);
            // Request code 0 and flags 0 mean every notification reuses the same pending intent.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, 0);
            builder.SetContentIntent(pendingIntent);
            builder.SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.gogologo));
            builder.SetContentTitle(Header);
            builder.SetContentText(body);
            builder.SetDefaults(NotificationDefaults.Sound);
            builder.SetAutoCancel(true);

            NotificationManager notificationManager = (NotificationManager)GetSystemService(Android.App.Service.NotificationService);
            // The fixed id 1 makes each new notification replace the one before it, so at most one
            // is shown.
            notificationManager.Notify(1, builder.Build());
        }
    }

    public class MySharedPreferences
    {
        public MySharedPreferences() { }
        /// <summary>
        /// Store Application Data In Share Prefrences.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        public void SaveStringData(string key, string data)
        {
            // Uses the application context's default preferences file, so the activity and both
            // services share the same keys.
            var sharedPreferences = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            var sharedPreferencesEditor = sharedPreferences.Edit();
            sharedPreferencesEditor.PutString(key, data);
            // Apply writes to disk in the background, but a GetStringData right after it already
            // returns the new value.
            sharedPreferencesEditor.Apply();
        }
        /// <summary>
        /// Get Application Data From Share Prefrences.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetStringData(string key)
        {
            // A key that was never saved, or was saved as null, gives null, which OnCreate checks
            // for.
            return Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).GetString(key, null);
        }
    }
}
