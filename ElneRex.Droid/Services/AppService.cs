using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;
using System.Net;
using System.Linq;
using System.Web;
using static ElneRex.ApiResponses;

namespace ElneRex.Services
{    
    /// <summary>
    /// This class will provide all services relating to the application such as api request and responses
    /// </summary>
    public class AppService : iApiService
    {
        /// <summary>
        /// This method sends an API request and returns a response
        /// </summary>
        /// <returns>The ap irequest async.</returns>
        /// <param name="resource">Resource.</param>
        /// <param name="body">Body.</param>
        /// <param name="method">Method.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public Task<T> SendApiRequestAsync<T>(string resource, Dictionary<string, object> body, string method) where T : new()
        {
            // The task is completed from RestSharp's callback, so callers await it rather than the
            // request itself; if the callback never runs, the task never completes.
            var taskCompletionSource = new TaskCompletionSource<T>();
            var restClient = new RestClient();
            restClient.BaseUrl = new Uri(App.BaseApiUrl);
            // POST is the default; any method string other than GET, PUT or DELETE, including null
            // or lower case, is sent as POST.
            var restRequest = new RestRequest(resource, Method.POST);
            switch (method)
            {
                case "GET":
                    restRequest.Method = Method.GET;
                    break;
                case "PUT":
                    restRequest.Method = Method.PUT;
                    break;
                case "DELETE":
                    restRequest.Method = Method.DELETE;
                    break;
            }
            //Add body parameters if available
            if(body != null)
            {
                foreach (KeyValuePair<string, object> item in body)
                {
                    // Values are sent as their ToString text, so a DateTime goes in the current
                    // culture's format and a null value goes empty.
                    restRequest.AddParameter(item.Key, item.Value?.ToString());
                }
            }

            restClient.ExecuteAsync<T>(restRequest, response =>
            {
                // The body is deserialized directly from response.Content; an empty body gives
                // null, and a body that is not JSON faults the task with the deserializer's error.
                try
                {
                    taskCompletionSource.SetResult(JsonConvert.DeserializeObject<T>(response.Content));
                }
                catch (Exception ex)
                {
                    taskCompletionSource.SetException(ex);
                }
            });
            return taskCompletionSource.Task;
        }
        /// <summary>
        /// This method URLs encode the provided string
        /// </summary>
        /// <returns>The encode.</returns>
        /// <param name="encoded">Encoded.</param>
        public string UrlEncode(string encoded)
        {
            return HttpUtility.UrlEncode(encoded);
        }

        /// <summary>
        /// This method gets the menu from the URL.
        /// </summary>
        /// <returns>The menu.</returns>
        /// <param name="url">URL.</param>
        public List<Menu> GetMenu(string url)
        {
            try
            {
                HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(new Uri(url));
                using HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;
                // The menu is carried in the "app_nav" response header as JSON, not in the body; a
                // response without it falls through to null.
                if (httpResponse.Headers.AllKeys.Contains("app_nav"))
                {
                    return JsonConvert.DeserializeObject<List<Menu>>(httpResponse.Headers["app_nav"]);
                }
            }
            catch (Exception ex)
            {

            }
            // Null covers both a missing header and any exception, so callers cannot tell a failed
            // request from an absent menu.
            return null;
        }
    }
}
