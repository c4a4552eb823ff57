/*
 * Holds state for a dismissible modal: Init decides whether a checkbox is offered, and the close
 * command saves an opt-out when StopShowing is true, logs, then sends a "response" message.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
	public class AgentInstantAccessModalViewModel : BaseViewModel
	{
		bool stopShowing;
		bool showCheckbox;

		public AgentInstantAccessModalViewModel()
        {
			CloseCommand = new Command(ExecuteCloseCommand);
		}

		public ICommand CloseCommand { get; }
		public bool StopShowing
		{
			get => stopShowing;
			set
			{
				if (stopShowing == value)
					return;
				stopShowing = value;
				RaisePropertyChanged();
			}
		}
		public bool ShowCheckbox
		{
			get => showCheckbox;
			set
			{
				if (showCheckbox == value)
					return;
				showCheckbox = value;
				RaisePropertyChanged();
			}
		}

		public override void Init(object initData)
		{
			base.Init(initData);

			// Only a bool payload sets ShowCheckbox; null or other types leave it unchanged.
			if (initData is bool result)
			{
				ShowCheckbox = result;
			}
		}
		void ExecuteCloseCommand()
		{
			// An unchecked box leaves the stored preference as it was.
			if (StopShowing)
            {
				_Preferences.ShowAgentInstantAccessModal = false;
            }

			_Logger.Log("InstantAccess_AgentAccessAttempt", null);
			// Sent last, so subscribers see the saved preference.
			MessagingCenter.Send(this, "response");
		}
	}
}
