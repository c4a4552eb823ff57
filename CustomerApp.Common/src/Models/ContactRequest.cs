namespace CustomerApp.Common.Models
{
    /// <summary>
    /// A request to be contacted about a listing. DispositionId holds the numeric id of a Crmls
    /// listing and -1 otherwise; SyberixId holds the id of a Syberix listing and null otherwise.
    /// The submission coordinates stay 0 when the user's position is unknown.
    /// </summary>
    public class ContactRequest
    {
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public double DispositionId { get; set; }
        public string SyberixId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public bool WorkingWithRealtor { get; set; }
        public bool ConsideringMakingAnOffer { get; set; }
        public bool InterestedInSelling { get; set; }
        public string Platform { get; set; }
        public string PlatformVersion { get; set; }
        public string Device { get; set; }
        public double SubmissionCoordinatesLatitude { get; set; }
        public double SubmissionCoordinatesLongitude { get; set; }
    }
}
