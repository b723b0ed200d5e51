/*
 * Login view model: user name and password properties, an async LoginUser returning bool, and a
 * settable success flag.
 */
using System.Threading.Tasks;

namespace TelvoFen.Shared.ViewModels
{
    public interface ILoginViewModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool LoginWasSuccesful { get; set; }

        Task<bool> LoginUser();
    }
}
