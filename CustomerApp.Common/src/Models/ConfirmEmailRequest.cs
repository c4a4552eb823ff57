/*
 * Plain data holders: one confirms an email with a code plus success and failure URLs, and the
 * other carries an email and a link URL.
 */
namespace CustomerApp.Common.Models
{
    public class ConfirmEmailRequest
    {
        public string Email { get; set; }
        public string Code { get; set; }
        public string SuccessUrl { get; set; }
        public string FailureUrl { get; set; }
    }
    public class ForgotPasswordRequest
    {
        public string Email { get; set; }
        public string LinkUrl { get; set; }
    }
}
