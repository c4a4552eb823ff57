/*
 * Backs a popup that describes one verification step. Init copies a title, a formatted
 * description, an image URL and a command out of a VerifyIdentificationStepModalData.
 * CloseModalCommand only closes the popup. UploadAndCloseModalCommand closes it and then runs the
 * supplied step command, so the step's action runs after the popup is gone.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class VerifyIdentificationStepModalViewModel : BaseViewModel
    {
        public VerifyIdentificationStepModalViewModel()
        {
            // Command wraps async lambdas. ICommand.Execute therefore returns without waiting for
            // the popup to close.
            CloseModalCommand = new Command(async () => await ExecuteCloseModalCommand());
            UploadAndCloseModalCommand = new Command(async () => await ExecuteUploadAndCloseModalCommand());
        }

        #region Bindable Fields

        string _modalTitle;
        FormattedString _modalDescription;
        string _modalImageUrl;
        ICommand _stepCommand;

        #endregion Bindable Fields


        #region Properties

        public string ModalTitle
        {
            get => _modalTitle;
            set
            {
                // Ordinal comparison means only an exact character match skips the notification.
                // Case or culture differences still notify.
                if (string.Equals(_modalTitle, value, StringComparison.Ordinal))
                    return;

                _modalTitle = value;
                RaisePropertyChanged();
            }
        }
        public FormattedString ModalDescription
        {
            get => _modalDescription;
            set
            {
                // Object.Equals(a, b) handles null on either side, so clearing or setting from
                // null never throws.
                if (Equals(_modalDescription, value))
                    return;

                _modalDescription = value;
                RaisePropertyChanged();
            }
        }
        public string ModalImageUrl
        {
            get => _modalImageUrl;
            set
            {
                if (string.Equals(_modalImageUrl, value, StringComparison.Ordinal))
                    return;

                _modalImageUrl = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Supplied by the opener through Init. UploadAndCloseModalCommand runs it after closing
        /// the popup.
        /// </summary>
        public ICommand StepCommand
        {
            get => _stepCommand;
            set
            {
                if (Equals(_stepCommand, value))
                    return;

                _stepCommand = value;
                RaisePropertyChanged();
            }
        }

        #endregion Properties

        #region Commands

        public ICommand CloseModalCommand { get; }
        public ICommand UploadAndCloseModalCommand { get; }

        #endregion Commands

        #region Init

        public override void Init(object initData)
        {
            base.Init(initData);

            // Any other initData, including null, leaves all four properties unchanged. On a fresh
            // instance they are null.
            if (initData is VerifyIdentificationStepModalData verifyIdentificationStepModalData)
            {
                ModalTitle = verifyIdentificationStepModalData.Title;
                ModalDescription = verifyIdentificationStepModalData.Description;
                ModalImageUrl = verifyIdentificationStepModalData.ImageUrl;
                StepCommand = verifyIdentificationStepModalData.Command;
            }
        }

        #endregion Init

        async Task ExecuteCloseModalCommand()
        {
            await _PopupService.ClosePopup();
        }

        async Task ExecuteUploadAndCloseModalCommand()
        {
            // Without a step command this press does nothing, and the popup stays open.
            if (StepCommand == null) return;

            // The popup closes before the step command runs. The step command gets a null
            // parameter.
            await _PopupService.ClosePopup();
            StepCommand.Execute(null);
        }
    }

    /// <summary>
    /// Payload the opener passes to Init. Each field maps one-to-one onto a bindable property
    /// above.
    /// </summary>
    public class VerifyIdentificationStepModalData
    {
        public string Title { get; set; }
        public FormattedString Description { get; set; }
        public string ImageUrl { get; set; }
        public ICommand Command { get; set; }
    }
}
