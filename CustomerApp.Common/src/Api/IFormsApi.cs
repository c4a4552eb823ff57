/*
 * Refit endpoints that post a Form to the base address or fetch one by connection ID and form
 * type, both returning raw responses.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using Refit;

namespace CustomerApp.Common.Api
{
    public interface IFormsApi
    {
        [Post("/")]
        Task<HttpResponseMessage> SubmitForm(Form form, CancellationToken cancellationToken = default(CancellationToken));

        [Get("/{connectionId}/{formType}")]
        Task<HttpResponseMessage> GetForm(string connectionId, string formType, CancellationToken cancellationToken = default(CancellationToken));
    }
}
