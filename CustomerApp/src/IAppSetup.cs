namespace CustomerApp
{
    /// <summary>
    /// The app's set-up steps: PreInit before the XAML loads, Init for the registrations, then
    /// the lifecycle calls.
    /// </summary>
    public interface IAppSetup
    {
        void PreInit();

        void Init(string environmentArgs = null);

        void OnStart();

        void OnResume();

        void OnSleep();
    }
}
