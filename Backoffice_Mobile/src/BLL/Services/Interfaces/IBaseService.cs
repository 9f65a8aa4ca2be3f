/*
 * Gives a service the IRestClient that it sends its HTTP requests through.
 */
namespace Backoffice_Mobile.BLL.Services.Interfaces
{
    public interface IBaseService
    {
        IRestClient RestClient { get; }
    }
}
