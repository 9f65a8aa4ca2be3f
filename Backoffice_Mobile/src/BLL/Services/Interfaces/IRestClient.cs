/*
 * The HTTP verbs behind the services: Get takes only a URL, while Post, Put and Delete also send a
 * data string; each resolves to a RawApiResponse, and CheckEmptyBody is false unless passed.
 */
using Backoffice_Mobile.BLL.Util;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Services.Interfaces
{
    public interface IRestClient
    {
        Task<RawApiResponse> Get(string url, bool CheckEmptyBody = false);
        Task<RawApiResponse> Post(string url, string data, bool CheckEmptyBody = false);
        Task<RawApiResponse> Put(string url, string data, bool CheckEmptyBody = false);
        Task<RawApiResponse> Delete(string url, string data, bool CheckEmptyBody = false);
        void Dispose();
        void UpdateToken(string value);
    }
}
