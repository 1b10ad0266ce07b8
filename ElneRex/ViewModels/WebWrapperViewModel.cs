/*
 * Exposes the site's base address with App.defaultQueryString appended, captured once when the
 * view model is constructed.
 */
using System.Runtime.CompilerServices;

namespace ElneRex.ViewModels
{
	public class WebWrapperViewModel : BaseViewModel
	{
        private string baseUrl = "https://www.slicestreet.example" + App.defaultQueryString;
        public string BaseUrl { get {     return baseUrl;    } }
    }
}
