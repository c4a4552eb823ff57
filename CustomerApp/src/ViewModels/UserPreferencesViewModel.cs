using System.Linq;
using CustomerApp.Common.Interfaces;
using CustomerApp.Resx;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// User profile that contains user preferences from the app settings
    /// </summary>
    public class UserPreferencesViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Bool that represents whether or not to show the user safety modal on touring page load
        /// </summary>
        public bool ShowUserSafetyModal
        {
            get
            {
                // None of these toggles keeps its own copy. Each reads and writes _Preferences
                // directly, so the value is whatever the preferences object holds when it is read.
                return _Preferences.ShowUserSafetyModal;
            }
            set
            {
                // Skipping an equal value avoids a redundant write to preferences and a needless
                // change notification. The other two toggles follow the same pattern.
                if (ShowUserSafetyModal == value)
                {
                    return;
                }

                _Preferences.ShowUserSafetyModal = value;

                RaisePropertyChanged(nameof(ShowUserSafetyModal));
            }
        }

        /// <summary>
        /// Bool that represents whether or not to show the user agent instant access modal on touring page load
        /// </summary>
        public bool ShowAgentInstantAccessModal
        {
            get
            {
                return _Preferences.ShowAgentInstantAccessModal;
            }
            set
            {
                if (ShowAgentInstantAccessModal == value)
                {
                    return;
                }

                _Preferences.ShowAgentInstantAccessModal = value;

                RaisePropertyChanged(nameof(ShowAgentInstantAccessModal));
            }
        }

        /// <summary>
        /// Bool that represents whether or not to auto show the feedback notification popup after a propspect client home has been visited
        /// </summary>
        public bool ShowFeedbackNotificationPopup
        {
            get 
            { 
                return _Preferences.ShowFeedbackNotificationPopup;
            }
            set
            {
                if (ShowFeedbackNotificationPopup == value)
                    return;

                _Preferences.ShowFeedbackNotificationPopup = value;

                RaisePropertyChanged(nameof(ShowFeedbackNotificationPopup));
            }
        }

        #endregion
    }
}
