/*
 * Backs a single-button alert popup. Init copies the title, message and button text from
 * PopupDialogParameters, and the message area is shown only when there is message text. The close
 * command reports dismissal by sending a "response" message through MessagingCenter, with this
 * view model as sender and no argument.
 */
using System;
using System.Windows.Input;
using CustomerApp.Common;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class PopupDialogAlertViewModel : BaseViewModel
    {
        #region Fields

        private string _titleText;
        private string _messageText;
        private string _cancelButtonText;
        private bool _showMessageText;
        private ICommand _closeCommand;

        #endregion // Fields

        #region Constructors
        public PopupDialogAlertViewModel() : base()
        {
             // CloseCommand is set once here; its setter raises a change notification only if a
             // different command is assigned later.
             this.CloseCommand = new Command(ExecuteCloseCommand);
        }

        #endregion // Constructors

        #region Properties

        public string TitleText
        {
            get => this._titleText;
            set
            {
                // The ordinal comparison makes the setter skip the notification when the text is
                // unchanged, including when null is assigned over null.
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

        public ICommand CloseCommand
        {
            get => this._closeCommand;
            set
            {
                if (Equals(this._closeCommand, value))
                    return;

                this._closeCommand = value;
                RaisePropertyChanged(() => CloseCommand);
            }
        }
        #endregion // Properties

        #region Methods

        public override void Init(object initData)
        {
            base.Init(initData);

            // Init data of any other type is ignored, leaving the texts null and ShowMessageText
            // false.
            if (initData is PopupDialogParameters popupDialogParameters)
            {
                this.TitleText = popupDialogParameters.TitleText;
                this.MessageText = popupDialogParameters.MessageText;
                this.CancelButtonText = popupDialogParameters.CancelButtonText;
                // Null or "" gives false, so the message area is hidden when there is no text to
                // show.
                this.ShowMessageText = string.IsNullOrEmpty(popupDialogParameters.MessageText) ? false : true;
            }
        }

        private void ExecuteCloseCommand()
        {
            // To receive this message, a listener must subscribe for this sender type and the
            // "response" name without an argument type.
            MessagingCenter.Send(this, "response");
        }

        #endregion // Methods
    }
}
