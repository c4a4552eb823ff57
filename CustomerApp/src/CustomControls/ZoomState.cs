/*
 * Names whether a view is zoomed; Undefined is the default zero value.
 */
namespace CustomerApp.CustomControls
{
	public enum ZoomState
	{
		Undefined,
		NotZoomed,
		Zoomed
	}
}
