/*
 * Models the JSON for one offer request's details, with Json.NET attributes mapping each JSON key
 * to a C# property. The top-level OfferRequestDetails holds offer state flags, dates and costs
 * kept as text, nullable scores, and nested objects for the property, the seller's submitted form,
 * sellers, images, events and two consultant contacts. The computed read-only properties (price,
 * size, pool and spa text, default image and seller, agent name, status flags) hold no state and
 * recompute from the current property values on every read. IsActive, IsExpired and IsClosed feed
 * StatusGroup, which checks them in that order.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;

namespace CustomerApp.Common.Models
{
    /// <summary>
    /// The answers a seller gave about the home and the sale, one property per JSON key. Many
    /// answers that look numeric or yes/no are kept as strings, so any parsing is left to the
    /// reader. A missing key leaves a plain bool at false, the same as an explicit no, while a
    /// bool? stays null and keeps "not answered" apart from "no".
    /// </summary>
    public class OfferRequestDetailsRequest
    {
        [JsonProperty("closingPeriod")]
        public string ClosingPeriod { get; set; }

        [JsonProperty("referral")]
        public string Referral { get; set; }

        /// <summary>
        /// Nullable, so an absent answer stays distinguishable from false.
        /// </summary>
        [JsonProperty("flexClose")]
        public bool? FlexClose { get; set; }

        /// <summary>
        /// The agent contact fields below go with this flag, and AgentFullName on this class is
        /// built from the first and last name.
        /// </summary>
        [JsonProperty("listedByAgent")]
        public bool ListedByAgent { get; set; }

        [JsonProperty("agentEmail")]
        public string AgentEmail { get; set; }

        [JsonProperty("agentPhone")]
        public string AgentPhone { get; set; }

        [JsonProperty("agentFirstName")]
        public string AgentFirstName { get; set; }

        [JsonProperty("agentLastName")]
        public string AgentLastName { get; set; }

        [JsonProperty("agentLicenseNumber")]
        public string AgentLicenseNumber { get; set; }

        [JsonProperty("contactMethod")]
        public string ContactMethod { get; set; }

        [JsonProperty("housePlan")]
        public string HousePlan { get; set; }

        /// <summary>
        /// Kept as text, so a value such as "1998" is not checked or converted here.
        /// </summary>
        [JsonProperty("year")]
        public string Year { get; set; }

        /// <summary>
        /// The only numeric size field; a missing or null value leaves it at 0.
        /// </summary>
        [JsonProperty("squareFootage")]
        public int SquareFootage { get; set; }

        /// <summary>
        /// Text, unlike the int SquareFootage above, so it can be summed with that field only after
        /// parsing.
        /// </summary>
        [JsonProperty("addedSquareFootage")]
        public string AddedSquareFootage { get; set; }

        [JsonProperty("bedrooms")]
        public string Bedrooms { get; set; }

        [JsonProperty("bathrooms")]
        public string Bathrooms { get; set; }

        [JsonProperty("parking")]
        public string Parking { get; set; }

        [JsonProperty("roof")]
        public string Roof { get; set; }

        [JsonProperty("roofAge")]
        public string RoofAge { get; set; }

        [JsonProperty("vaultedCeilings")]
        public bool VaultedCeilings { get; set; }

        /// <summary>
        /// The C# name and the JSON key differ. Renaming the property only changes code, but
        /// editing the attribute string changes the key that is matched on the wire.
        /// </summary>
        [JsonProperty("tenFtCeilings")]
        public bool TenFootCeilings { get; set; }

        [JsonProperty("basement")]
        public string Basement { get; set; }

        /// <summary>
        /// A string despite the Is prefix, so it is compared as text and not tested as a flag.
        /// </summary>
        [JsonProperty("isWalkOutBasement")]
        public string IsWalkOutBasement { get; set; }

        [JsonProperty("coolingSystem")]
        public string CoolingSystem { get; set; }

        [JsonProperty("coolingSystemAge")]
        public string CoolingSystemAge { get; set; }

        [JsonProperty("hasHOA")]
        public bool HasHOA { get; set; }

        [JsonProperty("inAdultCommunity")]
        public bool IsInAdultCommunity { get; set; }

        [JsonProperty("inGatedCommunity")]
        public bool IsInGatedCommunity { get; set; }

        /// <summary>
        /// These three well answers are nullable and independent, so nothing ties IsWellShared or
        /// HasWellAgreement to HasWell being true.
        /// </summary>
        [JsonProperty("hasWell")]
        public bool? HasWell { get; set; }

        [JsonProperty("isWellShared")]
        public bool? IsWellShared { get; set; }

        [JsonProperty("hasWellAgreement")]
        public bool? HasWellAgreement { get; set; }

        [JsonProperty("kitchenFlooring")]
        public string KitchenFlooring { get; set; }

        [JsonProperty("livingFlooring")]
        public string LivingFlooring { get; set; }

        [JsonProperty("livingFlooringUpgraded")]
        public bool? LivingFlooringUpgraded { get; set; }

        [JsonProperty("wastewaterSystem")]
        public string WasteWaterSystem { get; set; }

        [JsonProperty("awareOfSinkholes")]
        public bool? IsAwareOfSinkholes { get; set; }

        [JsonProperty("solarPanels")]
        public string SolarPanels { get; set; }

        [JsonProperty("leasedSolarPanels")]
        public string LeasedSolarPanels { get; set; }

        [JsonProperty("popcornCeilings")]
        public bool? PopcornCeilings { get; set; }

        [JsonProperty("crownMoldings")]
        public bool? CrownMoldings { get; set; }

        [JsonProperty("eightFtDoors")]
        public bool? EightFootDoors { get; set; }

        [JsonProperty("recessedInteriorDoors")]
        public bool? RecessedInteriorDoors { get; set; }

        [JsonProperty("plantationShutters")]
        public bool PlantationShutters { get; set; }

        [JsonProperty("twoInchBlinds")]
        public bool TwoInchBlinds { get; set; }

        /// <summary>
        /// Each bathroom flooring type is a separate flag, so several can be true at once and none
        /// is required. AreBathroomsOther below holds free text rather than a flag.
        /// </summary>
        [JsonProperty("bathroomsCeramicTile")]
        public bool AreBathroomsCeramicTile { get; set; }

        [JsonProperty("bathroomsNewWoodTile")]
        public bool AreBathroomsNewWoodTile { get; set; }

        [JsonProperty("bathroomsTravertineTile")]
        public bool AreBathroomsTravertineTile { get; set; }

        [JsonProperty("bathroomsSaltilloTile")]
        public bool AreBathroomsSaltilloTile { get; set; }

        [JsonProperty("bathroomsHardwood")]
        public bool AreBathroomsHardwood { get; set; }

        [JsonProperty("bathroomsLaminate")]
        public bool AreBathroomsLaminate { get; set; }

        [JsonProperty("bathroomsLinoleum")]
        public bool AreBathroomsLinoleum { get; set; }

        [JsonProperty("bathroomsConcrete")]
        public bool AreBathroomsConcrete { get; set; }

        [JsonProperty("bathroomsCarpet")]
        public bool AreBathroomsCarpet { get; set; }

        [JsonProperty("bathroomsOther")]
        public string AreBathroomsOther { get; set; }

        /// <summary>
        /// Same layout as the bathroom flags: independent bools plus a free-text "Other" string.
        /// </summary>
        [JsonProperty("bedroomsCeramicTile")]
        public bool AreBedroomsCeramicTile { get; set; }

        [JsonProperty("bedroomsNewWoodTile")]
        public bool AreBedroomsNewWoodTile { get; set; }

        [JsonProperty("bedroomsTravertineTile")]
        public bool AreBedroomsTravertineTile { get; set; }

        [JsonProperty("bedroomsSaltilloTile")]
        public bool AreBedroomsSaltilloTile { get; set; }

        [JsonProperty("bedroomsHardwood")]
        public bool AreBedroomsHardwood { get; set; }

        [JsonProperty("bedroomsLaminate")]
        public bool AreBedroomsLaminate { get; set; }

        [JsonProperty("bedroomsLinoleum")]
        public bool AreBedroomsLinoleum { get; set; }

        [JsonProperty("bedroomsConcrete")]
        public bool AreBedroomsConcrete { get; set; }

        [JsonProperty("bedroomsCarpet")]
        public bool AreBedroomsCarpet { get; set; }

        [JsonProperty("bedroomsOther")]
        public string AreBedroomsOther { get; set; }

        [JsonProperty("backyardLandscaping")]
        public bool HasBackyardLandscaping { get; set; }

        /// <summary>
        /// A string although its name reads like a yes/no, as with IsPoolMaintained further down.
        /// </summary>
        [JsonProperty("landscapingMaintained")]
        public string IsLandscapingMaintained { get; set; }

        [JsonProperty("backyardFenced")]
        public bool? IsBackyardFenced { get; set; }

        [JsonProperty("frontYardLandscaping")]
        public bool HasFrontYardLandcaping { get; set; }

        [JsonProperty("backPowerLinesOrMainStreet")]
        public bool BacksToPowerlinesOrMainStreet { get; set; }

        [JsonProperty("inGroundPool")]
        public bool HasInGroundPool { get; set; }

        [JsonProperty("poolMaintained")]
        public string IsPoolMaintained { get; set; }

        [JsonProperty("poolCondition")]
        public string PoolCondition { get; set; }

        [JsonProperty("inGroundSpa")]
        public bool HasInGroundSpa { get; set; }

        [JsonProperty("countertops")]
        public string Countertops { get; set; }

        [JsonProperty("appliances")]
        public string Appliances { get; set; }

        [JsonProperty("kitchenCabinetsCondition")]
        public string KitchenCabinetsCondition { get; set; }

        [JsonProperty("cabinetsAge")]
        public string KitchenCabinetsAge { get; set; }

        [JsonProperty("walkInPantry")]
        public bool HasWalkInPantry { get; set; }

        [JsonProperty("doubleOven")]
        public bool HasDoubleOven { get; set; }

        [JsonProperty("builtInMicrowave")]
        public bool HasBuiltInMicrowave { get; set; }

        [JsonProperty("separateCookTop")]
        public bool HasSeparateCooktop { get; set; }

        [JsonProperty("builtInWallOven")]
        public bool HasBuiltInWallOven { get; set; }

        [JsonProperty("firepit")]
        public bool HasFirepit { get; set; }

        [JsonProperty("rvGate")]
        public bool HasRVGate { get; set; }

        [JsonProperty("coveredPatio")]
        public bool HasCoveredPatio { get; set; }

        [JsonProperty("builtInBBQ")]
        public bool HasBuiltInBBQ { get; set; }

        [JsonProperty("pavers")]
        public bool HasPavers { get; set; }

        [JsonProperty("sportCourt")]
        public bool HasSportCourt { get; set; }

        [JsonProperty("sprinklerDripSystem")]
        public bool HasSprinklerDripSystem { get; set; }

        [JsonProperty("ramadaGazebo")]
        public bool HasRamadaOrGazebo { get; set; }

        /// <summary>
        /// Main-area flooring flags whose JSON keys lack the "main area" wording. The attribute
        /// strings must match the sender exactly, for example "tavertineTile" for
        /// IsMainAreaTravertine.
        /// </summary>
        [JsonProperty("ceramicPorcelainTile")]
        public bool IsMainAreaCeramicPorcelainTile { get; set; }

        [JsonProperty("carpet")]
        public bool IsMainAreaCarpet { get; set; }

        [JsonProperty("laminateWood")]
        public bool IsMainAreaLaminate { get; set; }

        [JsonProperty("tavertineTile")]
        public bool IsMainAreaTravertine { get; set; }

        [JsonProperty("woodFlooring")]
        public bool IsMainAreaHardwood { get; set; }

        [JsonProperty("linoleum")]
        public bool IsMainAreaLinoleum { get; set; }

        [JsonProperty("houseCondition")]
        public string HouseCondition { get; set; }

        [JsonProperty("recentUpgrades")]
        public string RecentUpgrades { get; set; }

        [JsonProperty("needRepairs")]
        public string NeedsRepairs { get; set; }

        /// <summary>
        /// The JSON key is "ip"; the value is kept as unparsed text.
        /// </summary>
        [JsonProperty("ip")]
        public string IPAddress { get; set; }

        [JsonProperty("imageComments")]
        public string ImageComments { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("imageUploadStatus")]
        public string ImageUploadStatus { get; set; }

        [JsonProperty("imageRequestStatus")]
        public string ImageRequestStatus { get; set; }

        [JsonProperty("listedOnMLS")]
        public string ListedOnMLS { get; set; }

        [JsonProperty("opPayTitleEscrow")]
        public bool IsOPPayingTitleEscrow { get; set; }

        /// <summary>
        /// Nullable, so an unanswered choice stays null rather than reading as false.
        /// </summary>
        [JsonProperty("sendTextWhenOfferReady")]
        public bool? SendTextWhenOfferReady { get; set; }

        [JsonProperty("gaClientId")]
        public string GAClientId { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        /// <summary>
        /// Null when there is no first name; a missing last name still yields a trailing space,
        /// e.g. "Ann ".
        /// </summary>
        public string AgentFullName => string.IsNullOrEmpty(AgentFirstName) ? null : AgentFirstName + " " + AgentLastName;
    }

    /// <summary>
    /// One seller's name parts. FullName uses only first and last, so MiddleName is carried but not
    /// shown by it.
    /// </summary>
    public class OfferRequestDetailsSeller
    {
        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("middleName")]
        public string MiddleName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// Concatenating a null part gives an empty piece, so a seller with no last name yields
        /// "Ann " and one with neither yields " ".
        /// </summary>
        public string FullName => FirstName + " " + LastName;
    }

    /// <summary>
    /// An image entry. DefaultImage on OfferRequestDetails reads the URL of the first one.
    /// </summary>
    public class OfferRequestDetailsImage
    {
        [JsonProperty("url")]
        public string URL { get; set; }

        [JsonProperty("id")]
        public int ID { get; set; }
    }

    /// <summary>
    /// A named dated entry. Json.NET converts the JSON date text to DateTime, and its settings
    /// decide how zone information is handled.
    /// </summary>
    public class OfferRequestDetailsEvent
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Formatted with the current culture's short date pattern, so the text differs by device
        /// locale.
        /// </summary>
        public string FormattedDate => Date.ToShortDateString();
    }

    /// <summary>
    /// Contact card for the consultant stored in HomeOwnerConsultant. Only ID carries a
    /// JsonProperty attribute.
    /// </summary>
    public class OfferRequestDetailsSolutionsAdvisor
    {
        [JsonProperty("id")]
        public int ID { get; set; }
        /// <summary>
        /// Without JsonProperty these names serialize as written in PascalCase; deserializing in
        /// Json.NET still matches names case-insensitively.
        /// </summary>
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Present on this class but not on the home marketing consultant type, which is otherwise
        /// the same shape.
        /// </summary>
        public string PhoneExtension { get; set; }
        public string SchedulingLink { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// A stored value taken from the data, not computed from FirstName and LastName, so it can
        /// differ from them.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// Contact card for HomeMarketingConsultant, with the same members as the advisor type except
    /// PhoneExtension.
    /// </summary>
    public class OfferRequestDetailsHomeMarketingConsultant
    {
        [JsonProperty("id")]
        public int ID { get; set; }
        /// <summary>
        /// Like the advisor fields, these have no JsonProperty, so they are written in PascalCase
        /// and matched to JSON case-insensitively on read.
        /// </summary>
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string SchedulingLink { get; set; }
        public string ImageUrl { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>
    /// The top-level offer record. It combines the raw status inputs (Status, Expired, IsLost),
    /// nested objects that can be absent, and computed display properties that read them.
    /// </summary>
    public class OfferRequestDetails
    {
        /// <summary>
        /// Raw flag. IsExpired combines it with Status and IsLost, so a closed or lost offer is not
        /// reported as expired even when this is true.
        /// </summary>
        [JsonProperty("expired")]
        public bool Expired { get; set; }

        [JsonProperty("accepted")]
        public bool Accepted { get; set; }

        [JsonProperty("isFinalOffer")]
        public bool IsFinalOffer { get; set; }

        [JsonProperty("inProgress")]
        public bool InProgress { get; set; }

        /// <summary>
        /// Separate from Status. StatusGroup and the Is* flags read Status only, not this text.
        /// </summary>
        [JsonProperty("friendlyStatus")]
        public string FriendlyStatus { get; set; }

        [JsonProperty("isLost")]
        public bool IsLost { get; set; }

        [JsonProperty("viewOnly")]
        public bool ViewOnly { get; set; }

        [JsonProperty("currentStep")]
        public string CurrentStep { get; set; }
        
        [JsonProperty("isSample")]
        public bool IsSample { get; set; }

        [JsonProperty("hasCounterWithImages")]
        public bool HasCounterWithImages { get; set; }
        
        [JsonProperty("hasCounteroffer")]
        public bool HasCounterOffer { get; set; }

        /// <summary>
        /// Reads the same JSON key as ListedByAgent on the nested request; the two copies are
        /// filled independently and can differ.
        /// </summary>
        [JsonProperty("listedByAgent")]
        public bool IsListedByAgent { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// Compared with "Closed" using ordinal, case-sensitive equality, so "closed" counts as
        /// open.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// Numeric text parsed by FormattedPrice with the invariant culture, so the decimal
        /// separator must be "." whatever the device locale.
        /// </summary>
        [JsonProperty("price")]
        public string Price { get; set; }

        [JsonProperty("hasHOA")]
        public bool HasHOA { get; set; }

        [JsonProperty("market")]
        public string Market { get; set; }
        
        [JsonProperty("isPartner")]
        public bool IsPartner { get; set; }

        [JsonProperty("counterofferNotes")]
        public string CounterOfferNotes { get; set; }

        /// <summary>
        /// These date fields and their local variants are kept as unparsed strings side by side;
        /// nothing in this class converts between them.
        /// </summary>
        [JsonProperty("acceptedDateTime")]
        public string AcceptedDateTime { get; set; }

        [JsonProperty("localAcceptedDateTime")]
        public string LocalAcceptedDateTime { get; set; }

        [JsonProperty("expirationDateTime")]
        public string ExpirationDateTime { get; set; }

        [JsonProperty("localExpirationDateTime")]
        public string LocalExpirationDateTime { get; set; }

        [JsonProperty("closeDateTime")]
        public string CloseDateTime { get; set; }

        [JsonProperty("localCloseDateTime")]
        public string LocalCloseDateTime { get; set; }

        [JsonProperty("freeMove")]
        public string FreeMove { get; set; }

        [JsonProperty("calendarStartDate")]
        public string CalendarStartDate { get; set; }

        [JsonProperty("calendarEndDate")]
        public string CalendarEndDate { get; set; }

        [JsonProperty("defaultCloseDate")]
        public string DefaultCloseDate { get; set; }

        /// <summary>
        /// The nested objects below have no JsonProperty and match their JSON keys by name. Any of
        /// them can be null when the key is missing.
        /// </summary>
        public OfferRequestDetailsProperty Property { get; set; }
        
        /// <summary>
        /// Read by SquareFootageFormatted and the pool and spa text through ?., so a null spec
        /// gives fallback text instead of an exception.
        /// </summary>
        public OfferRequestDetailsPropertySpec PropertySpec { get; set; }

        public OfferRequestDetailsMarketSummary MarketSummary { get; set; }

        public OfferRequestDetailsRequest Request { get; set; }

        /// <summary>
        /// DefaultSeller reads only the first entry; the others are not shown by any computed
        /// property here.
        /// </summary>
        public OfferRequestDetailsSeller[] Sellers { get; set; }

        /// <summary>
        /// Nullable scores, so a missing score stays null and is not confused with a real score of
        /// 0.
        /// </summary>
        [JsonProperty("lotPlacementScore")]
        public int? LotPlacementScore { get; set; }

        [JsonProperty("locationScore")]
        public int? LocationScore { get; set; }

        [JsonProperty("demandScore")]
        public int? DemandScore { get; set; }

        [JsonProperty("riskScore")]
        public int? RiskScore { get; set; }

        [JsonProperty("titleAndEscrow")]
        public string TitleAndEscrow { get; set; }

        [JsonProperty("feesAndCommissions")]
        public string FeesAndCommissions { get; set; }

        [JsonProperty("experience")]
        public string Experience { get; set; }

        [JsonProperty("monthlyOwnership")]
        public string MonthlyOwnership { get; set; }

        [JsonProperty("movingCosts")]
        public string MovingCosts { get; set; }

        /// <summary>
        /// The only decimal amount here; the cost fields above it are strings.
        /// </summary>
        [JsonProperty("opTotal")]
        public decimal? OPTotal { get; set; }

        /// <summary>
        /// Plain URL strings kept apart from Images. DefaultImage reads only Images, so entries
        /// here do not affect it.
        /// </summary>
        public string[] PropertyImages { get; set; }

        public OfferRequestDetailsImage[] Images { get; set; }

        public OfferRequestDetailsEvent[] Events { get; set; }

        [JsonProperty("acquisitionId")]
        public int? AcquisitionID { get; set; }

        [JsonProperty("offerId")]
        public int? OfferID { get; set; }

        [JsonProperty("isUnderContract")]
        public bool? IsUnderContract { get; set; }

        /// <summary>
        /// Typed with the advisor class under a different JSON key, so the key name and the type
        /// name do not match.
        /// </summary>
        [JsonProperty("homeOwnerConsultant")]
        public OfferRequestDetailsSolutionsAdvisor HomeOwnerConsultant { get; set; }

        [JsonProperty("homeMarketingConsultant")]
        public OfferRequestDetailsHomeMarketingConsultant HomeMarketingConsultant { get; set; }

        [JsonProperty("lanvilioContactEmail")]
        public string LanvilioContactEmail { get; set; }

        [JsonProperty("lanvilioContactPhoneNumber")]
        public string LanvilioContactPhoneNumber { get; set; }

        /// <summary>
        /// Falls back to a fixed placeholder image URL when there are no images, so callers always
        /// get a non-null string unless the first image's URL is itself null.
        /// </summary>
        public string DefaultImage => (Images == null || Images.Length == 0) ? "https://via.placeholder.com/500x600.png" : Images.First<OfferRequestDetailsImage>().URL;
       
        /// <summary>
        /// A missing spec shows as "0 sqft" rather than failing.
        /// </summary>
        public string SquareFootageFormatted => $"{PropertySpec?.SquareFootage ?? 0} sqft";

        /// <summary>
        /// Convert.ToBoolean(null) is false, so a missing spec reads "No"; the ?? "" can never
        /// apply because the conditional always yields a string.
        /// </summary>
        public string InGroundPoolFormatted => (Convert.ToBoolean(PropertySpec?.InGroundPool) ? "Yes" : "No") ?? "";

        /// <summary>
        /// Same pattern as InGroundPoolFormatted, reading InGroundSpa; a null spec gives "No".
        /// </summary>
        public string InGroundSpaFormatted => (Convert.ToBoolean(PropertySpec?.InGroundSpa) ? "Yes" : "No") ?? "";

        /// <summary>
        /// Null when there are no sellers; otherwise the first seller's name, with any middle name
        /// left out.
        /// </summary>
        public string DefaultSeller => (Sellers == null || Sellers.Length == 0) ? null : Sellers.First<OfferRequestDetailsSeller>().FullName;

        /// <summary>
        /// Unlike the same property on the request class, this dereferences Request without a null
        /// check, so it throws when Request is null.
        /// </summary>
        public string AgentFullName => string.IsNullOrEmpty(Request.AgentFirstName) ? null : Request.AgentFirstName + " " + Request.AgentLastName;

        /// <summary>
        /// Price arrives as text and is shown as whole currency in the current culture, e.g.
        /// "249999.6" becomes 250000 (Convert.ToInt64 rounds half to even) and then "$250,000"
        /// under en-US.
        /// </summary>
        public string FormattedPrice
        {
            // Formats on each read without caching, so reassigning Price changes the next result.
            get
            {
                // A null or empty Price is returned as it is, so callers get null back for null
                // and "" back for "".
                if (string.IsNullOrEmpty(Price))
                {
                    return Price;
                }

                // Parses the text as double (the invariant culture accepts "," as a thousands
                // separator), converts it to long with banker's rounding, then formats with no
                // decimals. For example, "1,234.5" becomes 1234.5, then 1234 because the tie goes
                // to the even number, then "$1,234" under en-US. Non-numeric text throws
                // FormatException, and a value beyond the long range throws OverflowException.
                return string.Format("{0:C0}", Convert.ToInt64(Convert.ToDouble(Price, CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Active, expired and closed are meant to be exclusive: Closed or lost overrides the
        /// expired flag, and an empty status is none of them.
        /// </summary>
        public bool IsActive => !string.IsNullOrEmpty(Status) && !Expired && !IsLost && Status != "Closed";
        /// <summary>
        /// Example: with Status "Open", Expired true and IsLost false, this is true and IsActive is
        /// false. With Status "Closed" and Expired true, this is false and IsClosed is true.
        /// </summary>
        public bool IsExpired => !string.IsNullOrEmpty(Status) && Status != "Closed" && !IsLost && Expired;
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a lost offer counts as closed even when Status is
        /// null or empty.
        /// </summary>
        public bool IsClosed => !string.IsNullOrEmpty(Status) && Status == "Closed" || IsLost;

        /// <summary>
        /// Checked in this order; a record with no status and not lost matches none of the three
        /// and still groups as "Active".
        /// </summary>
        public string StatusGroup
        {
            // Reads the three flags on every access, so it reflects the current Status, Expired
            // and IsLost values.
            get
            {
                // Tested first. Since IsActive and IsExpired both require a non-empty Status, at
                // most one of them can be true.
                if (IsActive)
                {
                    return "Active";
                }
                else if (IsExpired)
                {
                    return "Expired";
                }
                else if (IsClosed)
                {
                    return "Closed";
                }

                // Example: Status null, Expired true and IsLost false make all three flags false,
                // because IsActive and IsExpired need a status and IsClosed needs "Closed" or
                // lost. The result is "Active" even though Expired is set.
                return "Active";
            }
        }
    }
}
