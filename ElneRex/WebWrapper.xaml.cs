/*
 * Builds the main web page. It binds a WebWrapperViewModel and asks the API service for menu
 * entries from its base URL. It turns those entries into MenuItem objects, appending
 * App.defaultQueryString to each link. If the service returns null, a fixed four-entry list is
 * used instead. An exception anywhere in setup is swallowed, which can leave MenuLinks null.
 * GoToUrl points the page's web view at a given address.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ElneRex
{
	public partial class WebWrapper : ContentPage
	{
		private ViewModels.WebWrapperViewModel viewModel;

		public List<MenuItem> MenuLinks { get; set; }

		public WebWrapper()
		{
			InitializeComponent();            
			try
			{
				viewModel = new ViewModels.WebWrapperViewModel();

				BindingContext = viewModel;
				this.Title = "Slice Street";

				var MenuList = DependencyService.Get<Services.iApiService>().GetMenu(viewModel.BaseUrl);
				// Only null selects the fallback; an empty list from the service yields an empty
				// MenuLinks.
				if (MenuList != null)
				{
					MenuLinks = new List<MenuItem>();
					// Sort numbers follow the service's order starting at 1, so three entries get
					// 1, 2, 3.
					int sortOrder = 1;

					foreach (var link in MenuList)
					{
							MenuLinks.Add(new MenuItem
							{
								sort = sortOrder,
								title = link.title,
								Url = link.url +App.defaultQueryString,
								imageName = link.icon,
							});
							sortOrder++;
					}
				}
				else
				{
					MenuLinks = new List<MenuItem>{

					new MenuItem {
						// The fixed sort values are 1, 2, 4 and 5; no entry uses 3.
						sort = 1,
						title = "Log In" , 
						Url = "https://www.slicestreet.example/login" +App.defaultQueryString,
						imageName = "login"
					},

					new MenuItem {
						sort = 2,
						title = "Menu", 
						Url = "https://www.slicestreet.example/menu" +App.defaultQueryString,
						imageName = "pizza"
					},

					new MenuItem {
						sort = 4,
						title = "Checkout" , 
						Url = "https://www.slicestreet.example/checkout/checkout" +App.defaultQueryString,
						imageName = "checkout"
					},

					new MenuItem { 
						sort = 5,
						title = "Log Out" , 
						Url = "https://www.slicestreet.example/logout" +App.defaultQueryString,
						imageName = "logout"
					},
				};
				}
			}
			catch (Exception)
			{
			}
		}

		public void GoToUrl(string url) {
			WebView1.Source = url;
		}
	}
}
