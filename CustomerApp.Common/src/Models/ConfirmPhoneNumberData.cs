namespace CustomerApp.Common.Models
{
    /// <summary>
    /// The code the user was sent to confirm the phone number.
    /// </summary>
    public class ConfirmPhoneNumberData
    {
        public string Code { get; set; }
    }
}
