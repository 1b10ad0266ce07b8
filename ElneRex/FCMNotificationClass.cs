/*
 * Registers a device's push token with the backend: the constructor immediately sends a PUT to
 * api/token/users/ carrying the device id, the token and a fixed platform value "g".
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using static ElneRex.ApiResponses;
namespace ElneRex
{
    public class FCMNotificationClass
    {
        public FCMNotificationClass(string _tokken,string deviceid)
        {
            FCMRegistration(_tokken, deviceid);
        }
        public void FCMRegistration(string tokken, string deviceid) 
        {
            try
            {
                var request = DependencyService.Get<Services.iApiService>();
                var resource = "api/token/users/";
                Dictionary<string, object> dictionary = new Dictionary<string, object>
                {
                    { "DeviceId", deviceid },
                    { "Token", tokken },
                    { "Platform", "g" }
                };

                // The task is kept but not awaited, so the call returns before the request
                // completes; the catch sees only exceptions raised synchronously.
                var result = request.SendApiRequestAsync<SendTokenResponse>(
                 resource ,
                 dictionary, "PUT");
            }
            catch(Exception ex)
            {
                var Error = ex.Message;
            }
        }
    }
}
