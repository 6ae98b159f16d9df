using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Garlatix.Xam.Helpers
{
    public static class HttpHelper
    {
        static readonly HttpClient _client = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// Sends json with the given method and waits for the answer. On success sresponse holds
        /// the body and serror is left as it was; on a failure sresponse is "" and serror says why.
        /// </summary>
        public static void GenericHttpRequest(string smethod, string surl, string sjson, ref string sresponse, ref string serror)
        {
            sresponse = "";
            try
            {
                HttpRequestMessage _request = new HttpRequestMessage(new HttpMethod(smethod), surl)
                {
                    Content = new StringContent(sjson, Encoding.UTF8, "application/json")
                };
                using (HttpResponseMessage _response = _client.SendAsync(_request).GetAwaiter().GetResult())
                {
                    string sbody = _response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (_response.IsSuccessStatusCode)
                    {
                        sresponse = sbody;
                    }
                    else
                    {
                        serror = "El servicio respondió con el error " + (int)_response.StatusCode + " " + _response.ReasonPhrase;
                    }
                }
            }
            catch (TaskCanceledException)
            {
                serror = "El servicio no respondió a tiempo";
            }
            catch (Exception ex)
            {
                serror = "No se pudo conectar con el servicio: " + ex.Message;
            }
        }
    }
}
