/*
 * Contract for the API service resolved through DependencyService: requests whose responses become
 * a T, URL encoding, and fetching menu entries from a URL.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElneRex.Services
{
    public interface iApiService
    {
         Task<T> SendApiRequestAsync<T>(string resource, Dictionary<string, object> body, string method) where T : new();
         string UrlEncode(string encoded);
         List<ApiResponses.Menu> GetMenu(String url);
         
    }
}
