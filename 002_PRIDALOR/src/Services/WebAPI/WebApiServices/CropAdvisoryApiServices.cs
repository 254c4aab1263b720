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
    /// Advisory calls in the form of UserinfoApiServices: the JSON body is posted to the caller's URL
    /// and the reply parsed; a non-success status or an unparseable body gives null.
    /// </summary>
    public class CropAdvisoryApiServices
    {
        // Advisories (top values, by location, for one crop, attachments)
        public static async Task<CropAdvisoryDetailsModel> GetCropAdvisoryDetails(JObject jobjuser, string posturl)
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
                            return JsonConvert.DeserializeObject<CropAdvisoryDetailsModel>(await streamReader.ReadToEndAsync());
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

        // The user's favourite advisories (ObjCropAdvisoryFavList): the same post and reply as the advisories
        public static Task<CropAdvisoryDetailsModel> GetCropAdvisoryFavoriteList(JObject jobjuser, string posturl) => GetCropAdvisoryDetails(jobjuser, posturl);
    }
}
