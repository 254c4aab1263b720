using PRIDALOR.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace PRIDALOR.Services.WebAPI.WebApiServices
{
    /// <summary>
    /// Crop, favourite, feedback and saved-place calls in the form of UserinfoApiServices: the JSON
    /// body is posted to the caller's URL; a non-success status or an unparseable body gives null.
    /// </summary>
    public class CropCategoryApiServices
    {
        // Saves a favourite or a feedback rating, whichever URL the caller gives; NewID is the new row's id
        public static async Task<WebAPICommnonResponse> SavetoFavoriteListAPI(JObject jobjuser, string posturl)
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

        // Saves a place to the user's locations: the same post and reply as a favourite
        public static Task<WebAPICommnonResponse> SaveLocationAPI(JObject jobjuser, string posturl) => SavetoFavoriteListAPI(jobjuser, posturl);

        // All crops (ObjCropAdvisoryCropMappList)
        public static async Task<GetCropModel> GetCropsDetails(JObject jobjuser, string posturl)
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
                            return JsonConvert.DeserializeObject<GetCropModel>(await streamReader.ReadToEndAsync());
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
