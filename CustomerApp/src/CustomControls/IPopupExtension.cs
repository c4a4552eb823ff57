/*
 * Declares asynchronous operations for pushing and popping popup pages, chosen by view-model type,
 * view-model instance or a ready-built page, with optional data and animation.
 */
namespace CustomerApp.CustomControls
{
	using System.Threading.Tasks;
	using FreshMvvmExtended;
	using Rg.Plugins.Popup.Pages;

	public interface IPopupExtension
	{
		Task PopAllPopups();

		Task PopPopupPageModel(bool animate = true);

		Task PushPopupPageModel< T >(object data = null, bool animate = true)
			where T : FreshBaseViewModel;

		/// <summary>
		/// TPopupPage lets the caller name the page type alongside the view-model type T.
		/// </summary>
		Task PushPopupPageModel< T, TPopupPage >(object data = null, bool animate = true)
			where T : FreshBaseViewModel
			where TPopupPage : PopupPage;

		Task PushPopupPageModel(System.Type pageModelType, bool animate = true);

		Task PushPopupPageModel(System.Type pageModelType, object data = null, bool animate = true);

		Task PushPopupPageModel(FreshBaseViewModel pageModel, object data = null, bool animate = true);

		Task PushPopupPageModel(PopupPage page, bool animate = true);
	}
}
