/*
 * Names pan states pairing a positive or negative maximum with finger down or up; Undefinied is
 * the default zero value.
 */
namespace CustomerApp.CustomControls
{
	public enum AxisPanState
	{
		Undefinied,
		MaxPositiveFingerDown,
		MaxNegativeFingerDown,
		MaxPositiveFingerUp,
		MaxNegativeFingerUp	
	}
}
