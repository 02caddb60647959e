/*
 * Calls the REST catalog service over HTTP. The constructor reads the base URL and an auth token
 * from app settings into static fields. Three generic helpers send the requests: ServiceCall does
 * a GET and reads JSON. ServicePost does a POST and reads the body as text through
 * Utility.Deserialize. ServicePostWithJsonResponse does a POST and reads JSON. The typed methods
 * at the end pick a helper and a result type; the caller supplies the relative service path. Every
 * failure leaves a helper as an EcatServiceException.
 */
using Newtonsoft.Json;
using PMT.NgModel;
using Pmt.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;

namespace PMT.Data
{
    internal class NgEcatDL
    {
        /// <summary>
        /// Static, so every instance shares the same values. They are set by whichever constructor
        /// ran last, and the helpers read them on each call.
        /// </summary>
        private static string BaseAddress;
        private static string AuthToken;
        /// <summary>
        /// Both settings must be present and non-empty. A missing URL throws code 400 and a missing
        /// token throws code 401, before either field is used by a request.
        /// </summary>
        public NgEcatDL()
        {
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NgEcatServiceUrl"]))
            {
                BaseAddress = ConfigurationManager.AppSettings["NgEcatServiceUrl"];
            }
            else
            {
                throw new EcatServiceException { ErrorCode = 400, ErrorDescription = "Service Path Not Configured.", HttpStatus = System.Net.HttpStatusCode.BadRequest, ErrorType = "Service Path Missing." };
            }

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AuthToken"]))
            {
                AuthToken = ConfigurationManager.AppSettings["AuthToken"];
            }
            else
            {
                throw new EcatServiceException { ErrorCode = 401, ErrorDescription = "Valid Authentication Token For Ecat Service Call Missing.", HttpStatus = System.Net.HttpStatusCode.Unauthorized, ErrorType = "Ecat Service Authenticaation Error" };
            }
        }


        /// <summary>
        /// EntityObj is never read; it only lets the compiler infer T from the caller's variable.
        /// Each call builds and disposes its own HttpClient with the shared base address and
        /// headers.
        /// </summary>
        internal async Task<T> ServiceCall<T>(T EntityObj, string serviceName)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(BaseAddress);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The configured AuthToken travels in a custom XUsername header on every
                    // request.
                    client.DefaultRequestHeaders.Add("XUsername", AuthToken);
                    // Blocks on .Result for the send. Only the body read afterwards is awaited.
                    HttpResponseMessage response = client.GetAsync(serviceName).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        // ReadAsAsync comes from System.Net.Http.Formatting and picks a formatter
                        // by the response content type. This is how JSON becomes T.
                        return await response.Content.ReadAsAsync<T>();
                    }
                    else
                    {
                        // The service's error detail is used only when the content is an
                        // ObjectContent carrying a value. Otherwise a fixed "Error Connecting Ecat
                        // Services" description is used.
                        var content = response.Content as ObjectContent;
                        if (content != null)
                        {
                            var error = content.Value;
                            LogHelper.WriteDebugLog("Service Status:" + response.StatusCode + "  Content:" + error.ToString() + "Url:" + BaseAddress + serviceName);
                            throw new EcatServiceException { ErrorCode = (int)response.StatusCode, ErrorDescription = error.ToString(), HttpStatus = response.StatusCode, ErrorType = response.ReasonPhrase };
                        }
                        else
                        {
                            LogHelper.WriteDebugLog("Service Status:" + response.StatusCode + "  Content:" + response.ReasonPhrase + "," + response.RequestMessage + "Url:" + BaseAddress + serviceName);
                            throw new EcatServiceException { ErrorCode = (int)response.StatusCode, ErrorDescription = "Error Connecting Ecat Services", HttpStatus = response.StatusCode, ErrorType = response.ReasonPhrase };
                        }
                    }

                }
            }
            catch (Exception aex) when (!(aex is EcatServiceException))
            {
                // Any other failure is reported with code 400, and the description becomes the
                // inner exception's message or else the exception's own message.
                LogHelper.WriteDebugLog(aex.InnerException + "  Url:" + BaseAddress + serviceName);
                throw new EcatServiceException { ErrorCode = 400, ErrorDescription = aex.InnerException != null ? aex.InnerException.Message : aex.Message, HttpStatus = System.Net.HttpStatusCode.BadRequest, ErrorType = aex.GetType().ToString() };
            }

        }

        /// <summary>
        /// Same flow as ServiceCall, but sends postBody as UTF-8 JSON with a POST.
        /// </summary>
        internal async Task<T> ServicePost<T>(T EntityObj, string serviceName, string postBody)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(BaseAddress);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("XUsername", AuthToken);

                    //Content-Type:application/Json; charset=utf-8                                      
                    HttpResponseMessage response = client.PostAsync(serviceName, new StringContent(postBody, Encoding.UTF8, "application/json")).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        //Get Response
                        string _resultText = await response.Content.ReadAsStringAsync();
                        // The success body is read as text and handed to Utility.Deserialize<T>,
                        // the same helper LegacyDL applies to XML replies, rather than to the JSON
                        // formatter.
                        return Utility.Deserialize<T>(_resultText);
                    }
                    else
                    {

                        var content = response.Content as ObjectContent;
                        if (content != null)
                        {
                            var error = content.Value;
                            LogHelper.WriteDebugLog("Service Status:" + response.StatusCode + "  Content:" + error.ToString() + "Url:" + BaseAddress + serviceName);
                            throw new EcatServiceException { ErrorCode = (int)response.StatusCode, ErrorDescription = error.ToString(), HttpStatus = response.StatusCode, ErrorType = response.ReasonPhrase };
                        }
                        else
                        {
                            LogHelper.WriteDebugLog("Service Status:" + response.StatusCode + "  Content:" + response.ReasonPhrase + "," + response.RequestMessage + "Url:" + BaseAddress + serviceName);
                            throw new EcatServiceException { ErrorCode = (int)response.StatusCode, ErrorDescription = "Error Connecting Ecat Services", HttpStatus = response.StatusCode, ErrorType = response.ReasonPhrase };
                        }
                    }

                }

            }
            catch (Exception aex) when (!(aex is EcatServiceException))
            {
                LogHelper.WriteDebugLog(aex.InnerException + "  Url:" + BaseAddress + serviceName);
                throw new EcatServiceException { ErrorCode = 400, ErrorDescription = aex.InnerException != null ? aex.InnerException.Message : aex.Message, HttpStatus = System.Net.HttpStatusCode.BadRequest, ErrorType = aex.GetType().ToString() };
            }

        }

        /// <summary>
        /// POSTs like ServicePost but reads the success body with ReadAsAsync&lt;T&gt;. Its error
        /// descriptions include the service name and reason phrase.
        /// </summary>
        internal async Task<T> ServicePostWithJsonResponse<T>(T EntityObj, string serviceName, string postBody)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(BaseAddress);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("XUsername", AuthToken);

                    //Content-Type:application/Json; charset=utf-8                                      
                    HttpResponseMessage response = client.PostAsync(serviceName, new StringContent(postBody, Encoding.UTF8, "application/json")).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        //Get Response
                        return await response.Content.ReadAsAsync<T>();
                    }
                    else
                    {
                        var content = response.Content as ObjectContent;
                        if (content != null)
                        {
                            var error = content.Value;
                            LogHelper.WriteDebugLog("Service Status:" + response.StatusCode + "  Content:" + error.ToString() + "Url:" + BaseAddress + serviceName);
                            throw new EcatServiceException { ErrorCode = (int)response.StatusCode, ErrorDescription = "Error Calling Ecat Services ,(" + serviceName + ")  Detail:" + response.ReasonPhrase + ", " + error.ToString(), HttpStatus = response.StatusCode, ErrorType = response.ReasonPhrase };
                        }
                        else
                        {
                            throw new EcatServiceException { ErrorCode = (int)response.StatusCode, ErrorDescription = "Error Calling Ecat Services ,(" + serviceName + ")  Detail:" + response.ReasonPhrase, HttpStatus = response.StatusCode, ErrorType = response.ReasonPhrase };
                        }
                    }

                }
            }
            catch (SerializationException sex)
            {

                // A SerializationException gets its own description and an empty ErrorType, but
                // still code 400.
                throw new EcatServiceException { ErrorCode = 400, ErrorDescription = "SerializationException\r\n Detail:" + sex.Message, HttpStatus = System.Net.HttpStatusCode.BadRequest, ErrorType = "" };
            }
            catch (Exception aex) when (!(aex is EcatServiceException))
            {
                // Any other failure is reported with code 400. Its message is prefixed with
                // "Error Connecting To Ecat. ".
                throw new EcatServiceException { ErrorCode = 400, ErrorDescription = "Error Connecting To Ecat. " + aex.Message, HttpStatus = System.Net.HttpStatusCode.BadRequest, ErrorType = aex.GetType().ToString() };
            }

        }

        /// <summary>
        /// The null starting value only fixes T as List&lt;Project&gt; for ServiceCall; it is
        /// replaced by the deserialized list.
        /// </summary>
        internal async Task<List<Project>> GetProjects(string serviceName)
        {
            List<Project> entObj = null;
            entObj = await ServiceCall(entObj, serviceName);
            return entObj;
        }

        internal async Task<List<Tag>> GetTags(string serviceName)
        {
            List<Tag> entObj = new List<Tag>();
            // The tag list is fetched by POST with this fixed key/value filter as the JSON body.
            // The starting empty list is discarded, like the null in GetProjects.
            string postBody = "{\"Key\": \"IsSAPSupported\" , \"Value\": \"TRUE\"}";
            entObj = await ServicePostWithJsonResponse(entObj, serviceName, postBody);
            return entObj;
        }

        internal async Task<TagInformation> GetTagInformation(string serviceName)
        {
            TagInformation entObj = null;
            entObj = await ServiceCall(entObj, serviceName);
            return entObj;
        }

        internal async Task<TagConfiguration> GetTagConfiguration(string serviceName)
        {
            TagConfiguration entObj = null;
            entObj = await ServiceCall(entObj, serviceName);
            return entObj;
        }

        /// <summary>
        /// Unlike the GETs, this result is parsed by Utility.Deserialize through ServicePost, not
        /// by the JSON formatter.
        /// </summary>
        public async Task<HybrisEntity> GetHybrisXmlByTags(string serviceName, string postBody)
        {
            HybrisEntity entObj = null;
            entObj = await ServicePost(entObj, serviceName, postBody);
            return entObj;
        }

    }
}
