using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Requests;

namespace CustomerApp.Common.Interfaces
{
    public interface IFormsApiService
    {
        /// <summary>
        /// Check ResponseCode before trusting submitResult; no cancellation token is accepted.
        /// </summary>
        Task<(ResponseCode response, string submitResult)> SubmitForm(
            SubmitFormRequest request);
    }
}
