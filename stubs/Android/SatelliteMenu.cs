// Stand-in for the SatelliteMenu component: a button that holds its items and raises MenuItemClick
// when an item is tapped (Android.Phone.Tap).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace SatelliteMenu
{
    /// <summary>
    /// Click finds the item by tag; a tag matching no item, or several, throws from Single.
    /// </summary>
    public class SatelliteMenuButton : View
    {
        public SatelliteMenuButton(Context context) : base(context) { }
        public List<SatelliteMenuButtonItem> Items { get; } = new List<SatelliteMenuButtonItem>();
        public event EventHandler<SatelliteMenuItemEventArgs> MenuItemClick;

        public void AddItems(SatelliteMenuButtonItem[] items) => Items.AddRange(items);

        internal void Click(int tag) => MenuItemClick?.Invoke(this, new SatelliteMenuItemEventArgs(Items.Single(i => i.Tag == tag)));
    }

    public class SatelliteMenuButtonItem
    {
        public SatelliteMenuButtonItem(int tag, int imgResourceId) { Tag = tag; ImgResourceId = imgResourceId; }
        public int Tag { get; }
        public int ImgResourceId { get; }
    }

    public class SatelliteMenuItemEventArgs : EventArgs
    {
        public SatelliteMenuItemEventArgs(SatelliteMenuButtonItem menuItem) { MenuItem = menuItem; }
        public SatelliteMenuButtonItem MenuItem { get; }
    }
}
