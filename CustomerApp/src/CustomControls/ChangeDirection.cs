/*
 * Names the sign of a change; Undefined is the default zero value.
 */
namespace CustomerApp.CustomControls
{
	public enum ChangeDirection
	{
		Undefined,
		Positive,
		Negative
	}
}
