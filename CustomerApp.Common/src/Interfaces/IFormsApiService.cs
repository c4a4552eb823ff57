using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Requests;

namespace CustomerApp.Common.Interfaces
{
    public interface IFormsApiService
    {
        /// <summary>
        /// Check responseCode before trusting message; no cancellation token is accepted.
        /// </summary>
        Task<(ResponseCode responseCode, string message)> SubmitForm(
            SubmitFormRequest request);
    }
}
