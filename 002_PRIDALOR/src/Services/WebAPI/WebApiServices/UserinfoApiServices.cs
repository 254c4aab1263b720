/*
 * Static helpers that POST a JObject as a UTF-8 JSON body to a caller-supplied URL and deserialize
 * the reply into a model, such as login details, notifications, a common save response or
 * AllMastersDataModel. Each POST helper creates an HttpClient, awaits PostAsync, checks the
 * status, reads the whole body and runs JsonConvert. A non-success status or a body that won't
 * deserialize yields null, while exceptions from the request itself reach the caller.
 * DeleteALLTables is the only local step: it stores a connection obtained from DependencyService
 * in the shared APIConstants._gbconnection field and empties twelve SQLite tables in sequence.
 */
using PRIDALOR.PCLUtils;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.Services.WebAPI.WebApiInterfaces;
using PRIDALOR.SQLite;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using PRIDALOR.Models;
using System.IO;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace PRIDALOR.Services.WebAPI.WebApiServices
{
   public class UserinfoApiServices : IUserinfoApiServices
    {


        /// <summary>
        /// Posts the login payload and returns UserLogindetailsModel, or null. A null jobjuser
        /// throws on ToString before any request is sent, and network errors from PostAsync are not
        /// caught here. Example: a 401 reply returns null without reading the body; a 200 reply
        /// whose body is an HTML error page makes DeserializeObject throw, which the catch turns
        /// into null; a 200 reply of JSON null also yields null, so callers cannot tell these cases
        /// apart.
        /// </summary>
        public static async Task<UserLogindetailsModel> GettingLoginDetails(JObject jobjuser, string posturl)
        {

            HttpClient client = new HttpClient();
            // The JObject's JSON text becomes the body with an application/json content type, so
            // the server receives exactly the keys the caller built.
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            // Only a 2xx status reaches the body; any other status returns null before the content
            // is read.
            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        // Reading and deserializing both sit inside the try, so a failed read and
                        // malformed JSON are handled alike; the using blocks dispose the reader
                        // and stream after the return value is built.
                        try
                        {
                            return JsonConvert.DeserializeObject<UserLogindetailsModel>(await streamReader.ReadToEndAsync());
                        }
                        catch (Exception ex)
                        {
                            string strerr = ex.Message.ToString();
                            // The exception ends here and the caller only receives null.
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

        /// <summary>
        /// Same POST-and-deserialize sequence as GettingLoginDetails, but the body maps to
        /// NotificationsDetailsModel; a non-2xx status or a body that fails to deserialize gives
        /// null, and request exceptions propagate.
        /// </summary>
        public static async Task<NotificationsDetailsModel> GettingNotifications(JObject jobjuser, string posturl)
        {

            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<NotificationsDetailsModel>(await streamReader.ReadToEndAsync());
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


        /// <summary>
        /// Clears the local SQLite cache table by table and returns true only if all twelve
        /// DeleteAllAsync calls finish without throwing. Each delete is awaited separately, so a
        /// failure part way leaves earlier tables empty and later ones untouched. For example, if
        /// the CropAdvisoryDetails delete throws, the four tables before it are already empty, the
        /// seven after it keep their rows, and the method returns false. FCMTokenModel and
        /// InfoScreenModal rows are not among the tables cleared.
        /// </summary>
        public static async Task<bool> DeleteALLTables()
        {

            // Starts false so every exception path returns false; it becomes true only after the
            // last delete.
            bool Response = false;
            try
            {

                // The connection is written to the shared static APIConstants._gbconnection,
                // replacing what it held, so later readers of that field use this connection. If
                // no ISQLite implementation is registered, DependencyService.Get returns null and
                // the call throws into the catch.
                APIConstants._gbconnection = DependencyService.Get<ISQLite>().GetConnection();


                //Weather Forecast
                await APIConstants._gbconnection.DeleteAllAsync<Weatherforecast_report>();

                //User Login Details
                await APIConstants._gbconnection.DeleteAllAsync<UserLoginDetails>();

                //Current Language
                await APIConstants._gbconnection.DeleteAllAsync<CurrentLanguage>();

                //Last Refresh Api
                await APIConstants._gbconnection.DeleteAllAsync<LastRefreshApi>();

                //Crop Advicory Details
                await APIConstants._gbconnection.DeleteAllAsync<CropAdvisoryDetails>();

                //Crop Advicory Image
                await APIConstants._gbconnection.DeleteAllAsync<CropAdvisoryImage>();

                //Crop Advicory Crops
                await APIConstants._gbconnection.DeleteAllAsync<CropAdvisoryCrop>();

                //NotificationsDetails
                await APIConstants._gbconnection.DeleteAllAsync<NotificationsDetails>();

                //Delete WeatherForecastLocation
                await APIConstants._gbconnection.DeleteAllAsync<WeatherForecastLocation>();

                //Delete Weather current location data
                await APIConstants._gbconnection.DeleteAllAsync<WeatherCurrentLocation>();

                //Delete crop advisory current location data
                await APIConstants._gbconnection.DeleteAllAsync<CropAdvisoryCurrentDetails>();

                //Delete CropAdvisoryAudio
                await APIConstants._gbconnection.DeleteAllAsync<CropAdvisoryAudio>();


                Response = true;
            }
            catch (Exception ex)
            {
                string strerr = ex.Message.ToString();
                // Any failure, including one from the connection lookup, yields false; the
                // exception goes no further.
                Response = false;
            }

            return Response;

        }


        //Service to Save User Details
        public static async Task<WebAPICommonResponse> SaveUserDetails(JObject jobjuser, string posturl)
        {
            // Posts the user's details and returns the server's WebAPICommonResponse. Only this
            // method and SaveUserProfile pass a deserialize failure to PridalorErrorLogging.Write
            // with the method name before returning null; a non-2xx status returns null without
            // logging.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<WebAPICommonResponse>(await streamReader.ReadToEndAsync());
                        }
                        catch (Exception ex)
                        {
                            // The exception is logged and then swallowed, so the caller sees null
                            // just as for a bad status.
                            PridalorErrorLogging.Write(ex,
                  "D:\\Work\\Meghdoot\\Code\\PRIDALOR_APP\\PRIDALOR\\PRIDALOR\\Services\\WebAPI\\WebApiServices\\UserinfoApiServices.cs", "SaveUserDetails", 159, "");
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


        //Update profile
        public static async Task<WebAPICommonResponse> SaveUserProfile(JObject jobjuser, string posturl)
        {
            // Profile-update counterpart of SaveUserDetails: the same request, the same
            // WebAPICommonResponse model and the same logging of deserialize failures under its
            // own method name; a non-2xx status gives null unlogged.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<WebAPICommonResponse>(await streamReader.ReadToEndAsync());
                        }
                        catch (Exception ex)
                        {
                            PridalorErrorLogging.Write(ex,
                  "D:\\Work\\Meghdoot\\Code\\PRIDALOR_APP\\PRIDALOR\\PRIDALOR\\Services\\WebAPI\\WebApiServices\\UserinfoApiServices.cs", "SaveUserProfile", 189, "");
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


        // Get All Master data from API
        public static async Task<AllMastersDataModel> GetAllMaster(JObject jobjuser, string posturl)
        {
            // Fetches master data in one POST and maps it into AllMastersDataModel; which lists
            // come back depends on the URL and payload the caller passes, since the code does not
            // inspect the result. A non-2xx status or a body Newtonsoft cannot map returns null,
            // and the error message is discarded.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<AllMastersDataModel>(await streamReader.ReadToEndAsync());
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

        //Title Master data
        public static async Task<AllMastersDataModel> GetTitleMastersAPI(JObject jobjuser, string posturl)
        {
            // Same request and AllMastersDataModel result as GetAllMaster; only the caller's URL
            // and payload make this the title call, and the reply is mapped the same way whatever
            // endpoint is given.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<AllMastersDataModel>(await streamReader.ReadToEndAsync());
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

        //Language Master data
        public static async Task<AllMastersDataModel> GetLanguageMastersAPI(JObject jobjuser, string posturl)
        {
            // Language list call; the reply is read into the shared AllMastersDataModel, so a
            // reply of JSON null and a non-2xx status both reach the caller as null.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<AllMastersDataModel>(await streamReader.ReadToEndAsync());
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
        
        //Gender Mastser
       public static async Task<AllMastersDataModel> GetGenderMastersAPI(JObject jobjuser, string posturl)
        {
            // Gender list call with the GetAllMaster sequence; because the result type is shared,
            // properties the reply does not carry keep their default values after deserialization.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<AllMastersDataModel>(await streamReader.ReadToEndAsync());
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


        //State data
        public static async Task<AllMastersDataModel> GetStateMastersAPI(JObject jobjuser, string posturl)
        {
            // State list call; an exception thrown by PostAsync, such as a network failure, is not
            // caught here and surfaces from the awaited task.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<AllMastersDataModel>(await streamReader.ReadToEndAsync());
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

        //District Data
        public static async Task<AllMastersDataModel> GetDistrictMastersAPI(JObject jobjuser, string posturl)
        {
            // District list call; the request body is exactly jobjuser's JSON text, so any
            // selection criteria must already be in it.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<AllMastersDataModel>(await streamReader.ReadToEndAsync());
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

        //Block Data
        public static async Task<AllMastersDataModel> GetBlockMastersAPI(JObject jobjuser, string posturl)
        {
            // Block list call; a 2xx reply with an empty body deserializes to null rather than
            // throwing, so it also comes back as null.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<AllMastersDataModel>(await streamReader.ReadToEndAsync());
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

        //ASD Data
        public static async Task<AllMastersDataModel> GetASDMastersAPI(JObject jobjuser, string posturl)
        {
            // ASD master call, built like the other methods returning AllMastersDataModel; a new
            // HttpClient is created for this request alone.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(posturl, http_);


            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<AllMastersDataModel>(await streamReader.ReadToEndAsync());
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

        //Delete UserLocation
        public static async Task<WebAPICommnonResponse> DeleteUserLocation(JObject jobjLocation, string postUrl)
        {


            // Posts jobjLocation to postUrl and maps the reply into WebAPICommnonResponse, a
            // different type from the WebAPICommonResponse used by the save methods, so callers
            // handle it as that type. Only the remote call happens here; no SQLite table is
            // touched. Non-2xx or undeserializable replies return null.
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjLocation.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(postUrl, http_);
          

            if (response.IsSuccessStatusCode)
            {
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<WebAPICommnonResponse>(await streamReader.ReadToEndAsync());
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
