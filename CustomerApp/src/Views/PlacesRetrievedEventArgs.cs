/*
 * Defines the handler signature for events that carry a places autocomplete result.
 */
namespace CustomerApp.Views
{
	using CustomerApp.Common.Places;

	public delegate void PlacesRetrievedEventHandler(
		object sender,
		AutoCompleteResult result);
}
