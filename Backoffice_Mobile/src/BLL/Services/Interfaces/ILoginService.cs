/*
 * Login and logout calls: LoginAsync sends a LoginModel and returns a Row of LoginResult, and
 * LogoutAsync returns a Row of Dummy.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Models;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using System.Threading.Tasks;

namespace Backoffice_Mobile.BLL.Services.Interfaces
{
    public interface ILoginService
    {
        void Dispose();
        void UpdateToken(string value);
        Task<Row<LoginResult>> LoginAsync(LoginModel Model);
        Task<Row<Dummy>> LogoutAsync();
    }
}
