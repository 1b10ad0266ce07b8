/*
 * Drives the app end to end through Phone, which loads the Android assembly and launches
 * MainActivity, then checks what lands in Forms' static state: the main page, the web view and
 * menu links of App.WebWrapper1, and App.defaultQueryString. Tests that need the site start a
 * SliceStreetServer through Serve and read back the users and reports it records. Token
 * registration and seen reports arrive asynchronously, so those tests poll with Until before
 * asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Acr.DeviceInfo;
using Android;
using Android.Content.PM;
using ElneRex;
using ElneRex.Droid;
using PushNotification.Plugin;
using Xamarin.Forms;
using Xunit;

// Forms keeps static state (the app, its services, the platform), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElneRex.Tests
{
    /// <summary>
    /// The app's features, driven as the stand-in phone starts the app. Runs under
    /// stubs/slicestreet-net, which points both Slice Street hosts at this machine.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// The tablet flag selects the tablet form factor, which the rotation test needs to see a
        /// non-portrait orientation.
        /// </summary>
        static Phone Start(bool tablet = false)
        {
            var phone = new Phone(typeof(MainActivity).Assembly, tablet);
            phone.Launch();
            return phone;
        }

        /// <summary>
        /// The casts throw if the wrapper's content is not a WebView or its source is not a URL
        /// source.
        /// </summary>
        static string WebViewUrl => ((UrlWebViewSource)((WebView)App.WebWrapper1.Content).Source).Url;

        /// <summary>
        /// Polls every 50 ms and fails once 20000 ms of sleeps add up, i.e. after 400 false checks;
        /// a condition already true returns without sleeping.
        /// </summary>
        static void Until(Func<bool> condition)
        {
            for (var waited = 0; !condition(); waited += 50)
            {
                Assert.True(waited < 20000, "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// A null menuFile makes the server run without a menu file; the caller disposes the
        /// returned application to stop it.
        /// </summary>
        static Microsoft.AspNetCore.Builder.WebApplication Serve(SliceStreetServer server, string menuFile = "app_nav.json") =>
            server.Start(menuFile == null ? null : System.IO.Path.Combine(AppContext.BaseDirectory, menuFile));

        [Fact]
        public void StartShowsTheSiteWithTheAndroidQueryStringAndFixedLinks()
        {
            var phone = Start();

            var navigation = (NavigationPage)Xamarin.Forms.Application.Current.MainPage;
            Assert.Equal("Slice Street", navigation.CurrentPage.Title);
            Assert.Equal(Color.FromRgb(237, 27, 36), navigation.BarBackgroundColor);
            Assert.Equal(Color.White, navigation.BarTextColor);
            // On Android the query string carries only app_mode and the phone's Android id as
            // deviceid.
            Assert.Equal("https://www.slicestreet.example?app_mode=1&deviceid=" + phone.AndroidId, WebViewUrl);
            // With no menu from the site, the app keeps its built-in links, sorted 1, 2, 4 and 5.
            Assert.Equal(new[] { 1, 2, 4, 5 }, App.WebWrapper1.MenuLinks.Select(m => m.sort));
        }

        [Fact]
        public void SiteMenuBecomesTheLinksWithTheirImagesAndFallsBackWithoutHeader()
        {
            var server = new SliceStreetServer();
            using (Serve(server))
            {
                var phone = Start();
                var links = App.WebWrapper1.MenuLinks;
                // With the served menu, the links take the site's order, URLs and images.
                Assert.Equal(new[] { 1, 2, 3, 4 }, links.Select(m => m.sort));
                Assert.Equal("https://www.slicestreet.example/stores" + App.defaultQueryString, links[0].Url);
                Assert.Equal(new[] { "gps", "pizza", "cart", "deals" }, links.Select(m => m.imageName));
                var button = phone.Activity.ContentViews.OfType<SatelliteMenu.SatelliteMenuButton>().Single();
                // The button lists the links in reverse order, and the fourth link's "deals" image
                // appears as "gogologo".
                Assert.Equal(new[] { "gogologo", "cart", "pizza", "gps" }, button.Items.Select(i => phone.ResourceName(i.ImgResourceId)));
            }
            // The same server started without a menu file makes the app fall back to its built-in
            // links.
            using (Serve(server, null))
            {
                Start();
                Assert.Equal(new[] { 1, 2, 4, 5 }, App.WebWrapper1.MenuLinks.Select(m => m.sort));
            }
        }

        [Fact]
        public void SatelliteMenuShowsTheLinksAndOpensTheTappedOne()
        {
            var phone = Start();

            var button = phone.Activity.ContentViews.OfType<SatelliteMenu.SatelliteMenuButton>().Single();
            // Each item's tag is its link's sort value, highest first.
            Assert.Equal(new[] { "5 logout", "4 cart", "2 pizza", "1 login" }, button.Items.Select(i => $"{i.Tag} {phone.ResourceName(i.ImgResourceId)}"));
            // Tag 2 is the pizza link, so the web view moves to the menu page.
            phone.Tap(2);
            Assert.Equal("https://www.slicestreet.example/menu" + App.defaultQueryString, WebViewUrl);
        }

        [Fact]
        public void PushTokenIsRegisteredOnceAndSentAgainOnTheNextStart()
        {
            var server = new SliceStreetServer();
            using (Serve(server))
            {
                var phone = Start();
                Until(() => server.Users.ContainsKey(phone.AndroidId));
                var token = server.Users[phone.AndroidId]["Token"];
                Assert.Equal("g", server.Users[phone.AndroidId]["Platform"]);
                // The registered token is also kept in the phone's preferences under "Tokken".
                Assert.Equal(token, phone.Preferences["Tokken"]);

                // Clearing the server's users and relaunching shows that the stored token is sent
                // again on the next start.
                server.Users.Clear();
                phone.Launch();
                Until(() => server.Users.ContainsKey(phone.AndroidId));
                Assert.Equal(token, server.Users[phone.AndroidId]["Token"]);
                Assert.Equal(token, phone.Preferences["Tokken"]);

                // A body that is not JSON (here the site's page) faults the request's task.
                var page = App.Api.SendApiRequestAsync<ApiResponses.SendTokenResponse>("", null, "GET");
                // Wait wraps the task's fault in an AggregateException, so ThrowsAny accepts it.
                Assert.ThrowsAny<Exception>(() => page.Wait(20000));
            }
        }

        [Fact]
        public void PushMessageShowsANotificationWhoseOpeningIsReportedSeenOnce()
        {
            var server = new SliceStreetServer();
            using (Serve(server))
            {
                var phone = Start();
                var message = phone.Push("Hot pizza", "Your order is on its way");
                // The notification is expected under id 1.
                var notification = phone.NotificationManager.Shown[1];
                Assert.Equal(("Hot pizza", "Your order is on its way"), (notification.Title, notification.Text));

                phone.Open();
                // Opening the notification sends one "seen" report carrying the message id and a
                // receive time, and the notification is removed.
                Until(() => server.Reports.Count == 1);
                var report = server.Reports.Single();
                Assert.Equal(("seen", message.MessageId), (report["status"], report["responsemsgid"]));
                Assert.NotEmpty(report["receive_time"]);
                Assert.Empty(phone.NotificationManager.Shown);

                server.Users.Clear();
                phone.Launch();
                Until(() => server.Users.ContainsKey(phone.AndroidId));
                // The pause gives the relaunch time to send a second report, which must not
                // happen.
                Thread.Sleep(500);
                Assert.Single(server.Reports);

                // A push carrying only data, with no title or text, shows no notification.
                phone.Push(new Dictionary<string, string> { { "order", "42" } });
                Assert.Empty(phone.NotificationManager.Shown);
            }
        }

        [Fact]
        public void PhoneLocksPortraitTabletRotatesAndBackCloses()
        {
            var phone = Start();
            phone.Rotate();
            // On a phone, rotating keeps portrait; Back then finishes the activity.
            Assert.Equal(ScreenOrientation.Portrait, phone.Activity.RequestedOrientation);
            phone.Back();
            Assert.True(phone.Activity.IsFinishing);

            var tablet = Start(tablet: true);
            tablet.Rotate();
            Assert.NotEqual(ScreenOrientation.Portrait, tablet.Activity.RequestedOrientation);
        }

        [Fact]
        public void OnIOSTheQueryStringCarriesTheEncodedDeviceInfoAndPushIsRegistered()
        {
            // The phone is built only to set up the platform; Forms is then re-initialised with
            // iOS services and an Apple manufacturer before App is created, so App reads iOS
            // device info.
            new Phone(typeof(MainActivity).Assembly);
            Xamarin.Forms.Forms.Init(null, null);
            Device.PlatformServices = new PlatformServices(Device.iOS);
            DeviceInfo.Hardware.Manufacturer = "Apple Inc.";

            new App();

            // The space in the manufacturer is form-encoded as "+".
            Assert.Equal("?app_mode=1&screenheight=1334&screenwidth=750&deviceid=6F9619FF-8B86-D011-B42D-00C04FC964FF&istablet=False"
                + "&manufacturer=Apple+Inc.&os=iOS&osversion=10.3&appversion=1.0&locale=en-US", App.defaultQueryString);
            Assert.True(CrossPushNotification.Current.Registered);
        }
    }
}
