// Stand-in for the Acr.DeviceInfo and PushNotification.Plugin packages, which are not served:
// only the members App calls. DeviceInfo gives a simulated iPhone's values, which a caller may set;
// CrossPushNotification records that registration was asked.
namespace Acr.DeviceInfo
{
    public static class DeviceInfo
    {
        public static HardwareInfo Hardware { get; } = new HardwareInfo();
        public static AppInfo App { get; } = new AppInfo();
    }

    public class HardwareInfo
    {
        public int ScreenHeight { get; set; } = 1334;
        public int ScreenWidth { get; set; } = 750;
        public string DeviceId { get; set; } = "6F9619FF-8B86-D011-B42D-00C04FC964FF";
        public bool IsTablet { get; set; }
        public string Manufacturer { get; set; } = "Apple";
        public string OS { get; set; } = "iOS";
        public string OperatingSystem { get; set; } = "10.3";
    }

    public class AppInfo
    {
        public string Version { get; set; } = "1.0";
        public string LocaleString { get; set; } = "en-US";
    }
}

namespace PushNotification.Plugin
{
    public class CrossPushNotification
    {
        public static CrossPushNotification Current { get; } = new CrossPushNotification();
        public bool Registered { get; private set; }
        public void Register() { Registered = true; }
    }
}
