/*
 * Uses a token refresh at initialization to decide whether an email confirmation took effect, and
 * exposes the outcome through IsConfirmed for binding. InitAsync runs the base setup and then
 * HandleEmailConfirmation, which keeps the busy flag set for the whole attempt. Only a non-null,
 * non-error refresh response counts as confirmed, and it is recorded both on IsConfirmed and on
 * the authentication service. A null or error response, or any exception, leaves IsConfirmed
 * false. ReturnToAppCommand does not depend on that result and hands navigation back to the
 * navigation service.
 */
using System;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Interfaces;
using CustomerApp.Views;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// Class EmailConfirmedViewModel.
    /// Extends the <see cref="BaseViewModel" />
    /// </summary>
    /// <seealso cref="BaseViewModel" />
    public class EmailConfirmedViewModel : BaseViewModel
    {
        #region Data Members

        /// <summary>
        /// The authentication service
        /// </summary>
        private readonly IAuthenticationService _AuthenticationService;

        #endregion Data Members


        #region Bindable Properties

        // Boolean indicating if email was confirmed
        private bool _isConfirmedValue;

        /// <summary>
        /// Private wrapper around the stored flag. A real change notifies listeners of IsConfirmed
        /// as well as of this member's own name, so bindings refresh whichever of the two is
        /// assigned.
        /// </summary>
        private bool _isConfirmed
        {
            get => _isConfirmedValue;

            set
            {
                if (_isConfirmedValue == value) return;
                _isConfirmedValue = value;
                RaisePropertyChanged(nameof(IsConfirmed));
                RaisePropertyChanged(nameof(_isConfirmed));
            }
        }
        
        public bool IsConfirmed
        {
            get => _isConfirmed;

            set
            {
                // Compares through the getter, so assigning the current value raises nothing.
                if (IsConfirmed == value) return;
                _isConfirmed = value;
                RaisePropertyChanged(nameof(IsConfirmed));
            }
        }

        #endregion Bindable Properties

        public EmailConfirmedViewModel(IAuthenticationService authService)
        {
            _AuthenticationService = authService ?? throw new ArgumentNullException(nameof(authService));

            ReturnToAppCommand = new AsyncCommand(ExecuteReturnToAppCommand);
        }
        
        #region Command Properties

        /// <summary>
        /// Gets the return to app command
        /// </summary>
        /// <value>The return to app command.</value>
        public IAsyncCommand ReturnToAppCommand { get; }

        #endregion Command Properties


        #region Overrides of BaseViewModel

        /// <inheritdoc />
        public override async Task InitAsync(object initData)
        {
            // Base initialization completes before the token refresh starts.
            await base.InitAsync(initData);
            await HandleEmailConfirmation();
        }

        #endregion Overrides of BaseViewModel
        
        #region Methods 

        private async Task HandleEmailConfirmation()
        {
            SetBusyFlag();
            try
            {
                var tokenResponse = await _AuthenticationService.RefreshToken();
                // A null response is treated the same as an error response, and the confirmation
                // counts as failed.
                if (tokenResponse == null || tokenResponse.IsError)
                {
                    IsConfirmed = false;
                    return;
                }

                IsConfirmed = true;
                // If this call throws, the catch block resets IsConfirmed to false even though it
                // was just set to true.
                _AuthenticationService.SetEmailConfirmed();
            }
            catch(Exception ex)
            {
                IsConfirmed = false;
                _Logger.Error("Error refreshing access token and returning to app.", ex);
            }
            finally
            {
                // Runs on every path, including the early return after a failed response, so the
                // busy flag is cleared each time.
                SetBusyFlag(false);
            }
        }

        #endregion Methods



        #region Command Handlers

        /// <summary>
        /// Executes the return to app command.
        /// </summary>
        /// <returns>The return to app command.</returns>
        private async Task ExecuteReturnToAppCommand()
        {
            await _NavigationService.HandleNavigationAfterDeepLinkAsync();
        }
        #endregion Command Handlers
    }
}
