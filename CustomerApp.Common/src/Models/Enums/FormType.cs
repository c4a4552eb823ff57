/*
 * Form kinds numbered implicitly from ClosedSurvey = 0 in declaration order.
 */
namespace CustomerApp.Common.Models.Enums
{
    public enum FormType
    {
        ClosedSurvey,
        PostInspectionSurvey,
        RequestInfo,
        BuyLandingInterest,
        MarketingLandingInterest,
        InterestListing
    }
}
