/*
 * Sets up the app at startup: resolves the API service, sets the base API address, builds a
 * device-describing query string, then creates the web wrapper page inside a red navigation bar as
 * the main page. The order matters, because the view model and page read App.defaultQueryString
 * while they are built. On iOS the string is built from DeviceInfo values, each URL-encoded
 * through the API service. On Android it comes whole from IDevice.GetIdentifier. Any exception is
 * swallowed, leaving the string unset, and null concatenates as empty.
 */
using System;
using Acr.DeviceInfo;
using Xamarin.Forms;
namespace ElneRex
{
    public class App : Application
    {
        public static WebWrapper WebWrapper1;
        public static Services.iApiService Api;
        HelperClass objHelperClass = new HelperClass();
        public App()
		{
			
			// This must come first because the iOS branch below calls Api.UrlEncode.
			Api = DependencyService.Get<Services.iApiService>();
			BaseApiUrl = "https://app-4.slicestreet.example/";
			try
			{
				if (Device.OS == TargetPlatform.iOS)
				{
					defaultQueryString = "?app_mode=1" +
					"&screenheight=" + Api.UrlEncode(DeviceInfo.Hardware.ScreenHeight.ToString()) +
					"&screenwidth=" + Api.UrlEncode(DeviceInfo.Hardware.ScreenWidth.ToString()) +
					"&deviceid=" + Api.UrlEncode(DeviceInfo.Hardware.DeviceId.ToString()) +
					"&istablet=" + Api.UrlEncode(DeviceInfo.Hardware.IsTablet.ToString()) +
					"&manufacturer=" + Api.UrlEncode(DeviceInfo.Hardware.Manufacturer.ToString()) +
					"&os=" + Api.UrlEncode(DeviceInfo.Hardware.OS.ToString()) +
					"&osversion=" + Api.UrlEncode(DeviceInfo.Hardware.OperatingSystem.ToString()) +
					"&appversion=" + Api.UrlEncode(DeviceInfo.App.Version.ToString()) +
					"&locale=" + Api.UrlEncode(DeviceInfo.App.LocaleString.ToString());
				}
				else if (Device.OS == TargetPlatform.Android)
				{
					defaultQueryString = DependencyService.Get<IDevice>().GetIdentifier();
				}
			}
			catch (Exception)
			{
			}
			// This must follow the query-string step, since the page's menu links append
			// defaultQueryString.
			WebWrapper1 = new WebWrapper();
			if (Device.OS == TargetPlatform.iOS)
			{
				PushNotification.Plugin.CrossPushNotification.Current.Register();
			}

			var navPage = new NavigationPage(WebWrapper1) 
			{ BarBackgroundColor = Color.FromRgb(237, 27, 36), BarTextColor = Color.White };
			MainPage = navPage;
		}
		public static string BaseApiUrl { get; set; }
		public static string defaultQueryString { get; set; }
        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
          // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
