namespace CustomerApp.ViewModels
{
    public class OnboardingViewModel : BaseViewModel
    {
    }
}
