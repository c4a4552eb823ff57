/*
 * Holds a password change's inputs: the account email, a code, and the old and new passwords.
 */
namespace CustomerApp.Common.Models
{
    public class ChangePasswordRequest
    {
        public string Email { get; set; }
        public string Code { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
