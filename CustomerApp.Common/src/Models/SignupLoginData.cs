/*
 * Carries an origin string and a flag for whether onboarding is for instant access.
 */
namespace CustomerApp.Common.Models
{
    public class SignupLoginData
    {
        public string Origin { get; set; }
        public bool IsOnboardingInstantAccess { get; set; }
    }
}
