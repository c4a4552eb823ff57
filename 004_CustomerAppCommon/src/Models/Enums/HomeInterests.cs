using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum HomeInterests
    {
        [Display(Name = "Very Interested")]
        VeryInterested = 0,
        [Display(Name = "Somewhat Interested")]
        SomewhatInterested = 1,
        /// <summary>
        /// The member Nope is shown to users as Not Interested.
        /// </summary>
        [Display(Name = "Not Interested")]
        Nope = 2
    }
}
