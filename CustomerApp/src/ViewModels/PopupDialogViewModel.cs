/*
 * Backs a two-button confirm popup whose answer goes back through MessagingCenter: cancel sends
 * "response" with false and accept sends it with true, both with this view model as sender. Init
 * fills the texts from PopupDialogParameters and derives the visibility flags from them, so the
 * message and accept button appear only when their texts are non-empty. The commands are created
 * once in the constructor and cannot be replaced.
 */
using System;
using System.Windows.Input;
using CustomerApp.Common;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class PopupDialogViewModel : BaseViewModel
    {
        #region Fields

        private string _titleText;
        private string _messageText;
        private string _cancelButtonText;
        private bool _showMessageText;
        private string _acceptButtonText;
        private bool _showAcceptButton;

        #endregion // Fields

        #region Constructors
        public PopupDialogViewModel() : base()
        {
            // Both commands are get-only, so the constructor is the only place they are assigned.
            this.CancelCommand = new Command(ExecuteCancelCommand);
            this.AcceptCommand = new Command(ExecuteAcceptCommand);
        }

        #endregion // Constructors

        #region Properties

        public string TitleText
        {
            get => this._titleText;
            set
            {
                // The ordinal comparison skips the notification when the text is unchanged,
                // including when null is assigned over null.
                if (string.Equals(this._titleText, value, StringComparison.Ordinal))
                    return;

                this._titleText = value;
                RaisePropertyChanged(() => TitleText);
            }
        }

        public string MessageText
        {
            get => this._messageText;
            set
            {
                if (string.Equals(this._messageText, value, StringComparison.Ordinal))
                    return;

                this._messageText = value;
                RaisePropertyChanged(() => MessageText);
            }
        }

        public string CancelButtonText
        {
            get => this._cancelButtonText;
            set
            {
                if (string.Equals(this._cancelButtonText, value, StringComparison.Ordinal))
                    return;

                this._cancelButtonText = value;
                RaisePropertyChanged(() => CancelButtonText);
            }
        }

        public bool ShowMessageText
        {
            get => this._showMessageText;
            set
            {
                if (this._showMessageText == value)
                    return;

                this._showMessageText = value;
                RaisePropertyChanged(() => ShowMessageText);
            }
        }

        public ICommand CancelCommand { get; }

        public string AcceptButtonText
        {
            get => this._acceptButtonText;
            set
            {
                if (string.Equals(this._acceptButtonText, value, StringComparison.Ordinal))
                    return;

                this._acceptButtonText = value;
                RaisePropertyChanged(() => AcceptButtonText);
            }
        }

        public bool ShowAcceptButton
        {
            get => this._showAcceptButton;
            set
            {
                if (this._showAcceptButton == value)
                    return;

                this._showAcceptButton = value;
                RaisePropertyChanged(() => ShowAcceptButton);
            }
        }

        public ICommand AcceptCommand { get; }

        #endregion // Properties

        #region Methods

        public override void Init(object initData)
        {
            base.Init(initData);

            // Init data of any other type leaves every property at its default: null texts and
            // both flags false.
            if (initData is PopupDialogParameters popupDialogParameters)
            {
                this.TitleText = popupDialogParameters.TitleText;
                this.MessageText = popupDialogParameters.MessageText;
                this.CancelButtonText = popupDialogParameters.CancelButtonText;
                this.AcceptButtonText = popupDialogParameters.AcceptButtonText;
                // Null or "" hides the message area.
                this.ShowMessageText = string.IsNullOrEmpty(popupDialogParameters.MessageText) ? false : true;
                // For example, AcceptButtonText "OK" shows the accept button, while null or ""
                // hides it and leaves a cancel-only dialog.
                this.ShowAcceptButton = string.IsNullOrEmpty(popupDialogParameters.AcceptButtonText) ? false : true;
            }
        }

        private void ExecuteCancelCommand()
        {
            // Subscribers must use bool as the argument type to receive this false; a subscription
            // without an argument type does not match.
            MessagingCenter.Send(this, "response", false);
        }

        private void ExecuteAcceptCommand()
        {
            // Sends true as the positive answer under the same message name that cancel uses.
            MessagingCenter.Send(this, "response", true);
        }

        #endregion // Methods
    }
}
