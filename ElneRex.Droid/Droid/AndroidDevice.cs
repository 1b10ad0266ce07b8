namespace ElneRex.Droid
{
    /// <summary>
    /// Android's IDevice: the whole query string, with the URL-encoded ANDROID_ID.
    /// </summary>
    public class AndroidDevice : IDevice
    {
        public string GetIdentifier()
        {
            string deviceId = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId).ToString();
            return "?app_mode=1&deviceid=" + App.Api.UrlEncode(deviceId);
        }
    }
}
