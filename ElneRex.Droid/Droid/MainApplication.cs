using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Firebase;

namespace ElneRex.Droid
{
    [Application]
    public class MainApplication : Application
    {
        /// <summary>
        /// Set in OnCreate and shared by every caller of getInstance.
        /// </summary>
        static MainApplication instance;

        public MainApplication(IntPtr handle, JniHandleOwnership transer) : base(handle, transer)
        {
        }

        /// <summary>
        /// Holds whatever token a caller stores through the property; this class never assigns it
        /// itself.
        /// </summary>
        private string registeredTokken;
        public string RegisteredTokken
        {
            get { return registeredTokken; }
            set { registeredTokken = value; }
        }


        public override void OnCreate()
        {
            base.OnCreate();
            // Assigned before Firebase setup, so getInstance returns this object from here on;
            // before OnCreate runs, getInstance returns null.
            instance = this;
            FirebaseApp.InitializeApp(this);

        }
        public static MainApplication getInstance()
        {
            return instance;
        }

    }
}
