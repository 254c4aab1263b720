/*
 * Sends push-token registrations and removals as JSON POSTs, and fetches or clears a user
 * profile's notifications with GETs. Every reply is read as the server's ServiceResponse envelope.
 * The two token methods share PostMobileToken and the two list methods share GetNotifications;
 * each pair differs only in the URL it passes. ClearNotificationsAPI repeats the same steps
 * inline. Each method builds its own HttpClient and keeps no state, so the calls can be made in
 * any order.
 */
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace PRIDALOR.Services.WebAPI.WebApiServices
{
    /// <summary>
    /// Push-token and notification calls. Their URLs are fixed in APIConstants; the replies come in
    /// the ServiceResponse envelope. A non-success status or an unparseable body gives null.
    /// </summary>
    public class NotificationServices
    {
        // Registers the device token for the user profile
        public static Task<ServiceResponse<NotificationResponse>> AddOrUpdateMobileTokenAPI(NotificationModel notificationModel) => PostMobileToken(notificationModel, APIConstants.AddorUpdateMobileToken);

        // Removes the device token of the user profile
        public static Task<ServiceResponse<NotificationResponse>> DeleteMobileTokenAPI(NotificationModel notificationModel) => PostMobileToken(notificationModel, APIConstants.DeleteMobileToken);

        static async Task<ServiceResponse<NotificationResponse>> PostMobileToken(NotificationModel notificationModel, string posturl)
        {
            HttpClient client = new HttpClient();
            // The model is serialized with Newtonsoft's default settings, so the JSON property
            // names are the model's member names unless its JSON attributes rename them.
            HttpContent http_ = new StringContent(JsonConvert.SerializeObject(notificationModel), Encoding.UTF8, "application/json");
            // Only the status code and deserialization failures are handled. An exception thrown
            // by PostAsync itself, such as an unreachable host, is not caught here and faults the
            // returned task.
            var response = await client.PostAsync(posturl, http_);


            // Any status outside 200–299 skips the body and gives null, so callers cannot tell an
            // HTTP error from an unreadable body.
            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            // A body that does not fit the envelope type throws and is turned into
                            // null by the catch. A body holding the JSON literal null also yields
                            // null.
                            return JsonConvert.DeserializeObject<ServiceResponse<NotificationResponse>>(await streamReader.ReadToEndAsync());
                        }
                        catch (Exception ex)
                        {
                            string strerr = ex.Message.ToString();
                            return null;
                        }

                    }
                }

            }
            else
            {
                return null;
            }
        }

        // The valid nowcasts of the user profile's places (the id goes on the query string)
        public static Task<List<UserNotifications>> NowCastAPI(int userProfileId) => GetNotifications(APIConstants.NowCastAPI + userProfileId);

        // The user profile's notifications
        public static Task<List<UserNotifications>> UserNotificationsAPI(int userProfileId) => GetNotifications(APIConstants.UserNotificationAPI + userProfileId);

        /// <summary>
        /// The url already ends with the profile id. Unlike the token calls, this method unwraps
        /// the envelope and returns only its data.
        /// </summary>
        static async Task<List<UserNotifications>> GetNotifications(string url)
        {
            HttpClient client = new HttpClient();
            var response = await client.GetAsync(url);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            // The ?. makes a null envelope give null rather than throw. Null
                            // therefore means no usable reply, not an empty list.
                            return JsonConvert.DeserializeObject<ServiceResponse<List<UserNotifications>>>(await streamReader.ReadToEndAsync())?.data;
                        }
                        catch (Exception ex)
                        {
                            string strerr = ex.Message.ToString();
                            return null;
                        }

                    }
                }

            }
            else
            {
                return null;
            }
        }

        // Clears the user profile's notifications
        public static async Task<ServiceResponse<NotificationResponse>> ClearNotificationsAPI(int userProfileId)
        {
            HttpClient client = new HttpClient();
            // The id is appended as decimal text with no separator, so id 42 adds "42" to the end
            // of the constant. The reply then gets the same status check and envelope parse as
            // PostMobileToken.
            var response = await client.GetAsync(APIConstants.ClearNotificationUrl + userProfileId);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<ServiceResponse<NotificationResponse>>(await streamReader.ReadToEndAsync());
                        }
                        catch (Exception ex)
                        {
                            string strerr = ex.Message.ToString();
                            return null;
                        }

                    }
                }

            }
            else
            {
                return null;
            }
        }
    }
}
