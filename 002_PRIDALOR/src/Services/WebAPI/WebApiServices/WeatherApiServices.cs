/*
 * Posts a JSON request to a caller-supplied URL and deserializes the reply into
 * WeatherForcastModel, returning null when the reply cannot be mapped.
 */
using PRIDALOR.Models;
using PRIDALOR.Services.WebAPI.WebApiInterfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace PRIDALOR.Services.WebAPI.WebApiServices
{
    public class WeatherApiServices : IWeatherApiServices
    {
        public static async Task<WeatherForcastModel> GetWeatherForastDetails(JObject jobjuser, string posturl)
        {
            HttpClient client = new HttpClient();
            HttpContent http_ = new StringContent(jobjuser.ToString(), Encoding.UTF8, "application/json");
            // The post is awaited, so the caller thread is not blocked while it runs,
            // and a failure surfaces as the original exception.
            var response = await client.PostAsync(posturl, http_);
            


            // Only a null response is rejected; the status code is not tested, so a 4xx or 5xx
            // reply also has its body deserialized, giving a model if that body parses and null if
            // it doesn't.
            if (response != null)
            {
                using (System.IO.Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream))
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<WeatherForcastModel>(await streamReader.ReadToEndAsync());
                        }
                        catch (Exception ex)
                        {
                            string strerr = ex.Message.ToString();
                            // Malformed JSON ends here as null; exceptions from PostAsync itself
                            // reach the caller.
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
