// Stand-in for Firebase (FirebaseApp, the instance id that issues push tokens, and messaging):
// tokens are random and kept per phone; services get their events through Android.Phone.
using System;
using Android;
using Android.App;
using Android.Content;

namespace Firebase
{
    /// <summary>
    /// Each phone gets one random push token, made on first request and cleared by
    /// DeleteInstanceId; issuing one calls OnTokenRefresh on matching services at once.
    /// </summary>
    public class FirebaseApp
    {
        public static FirebaseApp InitializeApp(Context context)
        {
            Phone.Current.InstanceId ??= new Iid.FirebaseInstanceId();
            return new FirebaseApp();
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        string token;

        public static FirebaseInstanceId Instance => Phone.Current.InstanceId
            ?? throw new InvalidOperationException("Default FirebaseApp is not initialized in this process.");

        public string Token => GetToken(null, null);

        /// <summary>
        /// authorizedEntity and scope are ignored, so all senders share one token, unlike Firebase.
        /// </summary>
        public string GetToken(string authorizedEntity, string scope)
        {
            string issued;
            lock (this)
            {
                if (token != null)
                    return token;
                issued = token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=');
            }
            Phone.Current.Deliver<FirebaseInstanceIdService>("com.google.firebase.INSTANCE_ID_EVENT", s => s.OnTokenRefresh());
            return issued;
        }

        public void DeleteInstanceId()
        {
            lock (this)
                token = null;
        }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging
    {
        public const string InstanceIdScope = "FCM";
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    public class RemoteMessage
    {
        public RemoteMessage(string messageId, System.Collections.Generic.IDictionary<string, string> data, Notification notification)
        {
            MessageId = messageId;
            Data = data;
            this.notification = notification;
        }

        readonly Notification notification;

        public string MessageId { get; }
        public System.Collections.Generic.IDictionary<string, string> Data { get; }
        /// <summary>The notification payload; null for a message that carries data alone.</summary>
        public Notification GetNotification() => notification;

        public class Notification
        {
            internal Notification(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }
    }
}
