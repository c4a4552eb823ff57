namespace CustomerApp.Helpers
{
    /// <summary>
    /// The credentials the UI tests hand to the login backdoor, as JSON.
    /// </summary>
    public class BackdoorLoginRequest
    {
        public string Email { get; set; }

        public string Password { get; set; }
    }
}
