/*
 * Holds the file names of the image and vector graphics the app shows, such as the offline
 * picture, the ID and selfie capture graphics, and the instant access icons.
 */
namespace CustomerApp.Common.Constants
{
    public static class MediaConstants
    {
        public const string NoCloudSvgFileName = "NoCloud.svg";

        public const string BackSideOfIdFileName = "backside_of_id_graphic.png";

        public const string FrontSideOfIdFileName = "frontside_of_id_graphic.png";

        public const string SelfieFileName = "selfie_graphic.png";

        /// <summary>
        /// The IA_ entries are the set of vector icons, while the three entries above them are
        /// bitmap graphics for the same ID capture steps.
        /// </summary>
        public const string IA_House = "house.svg";

        public const string IA_Key = "key.svg";

        public const string IA_Shield = "shield.svg";

        public const string IA_License_Front = "license_front.svg";

        public const string IA_License_Back = "license_back.svg";

        public const string IA_Selfie = "selfie.svg";
    }
}
