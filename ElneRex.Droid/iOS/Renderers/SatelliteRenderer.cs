using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ElneRex.iOS.Renderers;
using SatelliteMenu;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ElneRex.WebWrapper), typeof(SatelliteRenderer))]

namespace ElneRex.iOS.Renderers
{
    /// <summary>
    /// This renderer natively renders the SatelliteMenu (Radiation Menu) on the application. It determines the requested menu items from the
    /// App.MenuLinks property.
    /// </summary>
    public class SatelliteRenderer : PageRenderer
    {
        private SatelliteMenuButton button;
        bool AddedMenu;

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            Activity activity = Context as Activity;
            // The button is added once, on the first layout that reports a change; later layouts
            // skip it so the view is not added twice.
            if (!AddedMenu && changed)
            {
                // Width and height are the page's right and bottom edges, with the button anchored
                // to the bottom-left by the margins below.
                var param = new FrameLayout.LayoutParams(r, b, GravityFlags.Bottom);
                param.BottomMargin = 30;
                param.LeftMargin = 30;
                // The button is added to the activity's content, not to the page, which is why
                // OnElementChanged detaches it from its inflated parent first.
                activity.AddContentView(button, param);
                AddedMenu = true;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            var mainView = Context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>().Inflate(Resource.Layout.SatelliteRenderer, null, false) as FrameLayout;

            button = mainView.FindViewById<SatelliteMenuButton>(Resource.Id.Satellite);
            if (button != null)
            {
                List<SatelliteMenuButtonItem> menuItems = new List<SatelliteMenuButtonItem>();

                //Add items in order
                foreach (MenuItem link in App.WebWrapper1.MenuLinks.OrderByDescending(m => m.sort))
                {
                    // The sort value doubles as the item's tag, so the click handler finds the
                    // link by it; two links with the same sort make the click go to the first
                    // match.
                    menuItems.Add(new SatelliteMenuButtonItem(link.sort, getImage(link.imageName)));
                }
                button.AddItems(menuItems.ToArray());
                button.MenuItemClick += (object sender, SatelliteMenuItemEventArgs e1) =>
                {
                    //Figure out what was clicked based on its tag
                    var url = App.WebWrapper1.MenuLinks.Where(m => m.sort == e1.MenuItem.Tag).FirstOrDefault();
                    // If no link matches the tag, url is null and this throws.
                    App.WebWrapper1.GoToUrl(url.Url);
                    return;
                };
                //Need to remove the button because it is automatically added to the Page. Must be added on layout manually in order
                //to position it appropriately.
                mainView.RemoveView(button);
            }
        }

        /// <summary>
        /// Gets the image based on supplied name. The image will be provided from within the app and not from the calling server
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="name">Name.</param>
        private int getImage(string name)
        {

            switch (name)
            {
                // Unknown names fall back to the logo image, so a new name from the server still
                // shows a button.
                case "pizza": //Pizza button image
                    return Resource.Drawable.pizza;
                case "login": //Login button image
                    return Resource.Drawable.login;
                case "logout": //LogOut button image
                    return Resource.Drawable.logout;
                case "cart":
                    return Resource.Drawable.cart;
                case "checkout": //No checkout image; uses cart instead
                    return Resource.Drawable.cart;
                case "gps": //GPS button image
                    return Resource.Drawable.gps;
                case "default": //Default button image
                    return Resource.Drawable.gogologo;
                default: //Default button image
                    return Resource.Drawable.gogologo;
            }
        }
    }
}
