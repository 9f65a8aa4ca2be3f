/*
 * Carries the raw body and failure state from HttpProcessor. Get<T> deserializes the body with
 * Newtonsoft.Json and returns null when the request failed or the body is empty.
 */
using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System.Net;
using static Backoffice_Mobile.Classes.Enums;

namespace Backoffice_Mobile.BLL.Util
{
    public class RawApiResponse
    {
        public string Body { get; set; }
        public bool Failed { get; set; }
        public HttpFailedError_Enum HttpFailedError { get; set; }

        public T Get<T>() where T : class
        {
            if (Failed)
            {
                return null;
            }

            T rp = null;

            // Both pre-send failures overwrite Body with a serialized BaseRow holding BadRequest
            // and a message, so T receives that message if it maps those fields. The overwrite
            // persists for later calls.
            if (HttpFailedError == HttpFailedError_Enum.EmptyBody)
            {
                Body = JsonConvert.SerializeObject(new BaseRow { HttpStatus = HttpStatusCode.BadRequest, Message = "Please Change Any Value In Order To Update."}) ;
            }
            else if (HttpFailedError == HttpFailedError_Enum.NoInternet)
            {
                Body = JsonConvert.SerializeObject(new BaseRow { HttpStatus = HttpStatusCode.BadRequest, Message = "Please Check Your Network Connection." });

            }

            if (!string.IsNullOrEmpty(Body))
            {
                rp = JsonConvert.DeserializeObject<T>(Body, new JsonSerializerSettings { Formatting = Formatting.Indented});
            }

            return rp;
        }
    }
}
