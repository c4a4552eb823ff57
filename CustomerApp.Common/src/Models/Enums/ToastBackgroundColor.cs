using System.ComponentModel;

namespace CustomerApp.Common.Models.Enums
{
    /// <summary>
    /// Colours are held as hex strings in Description attributes. Each alias equals a base member
    /// and repeats its string; for example, Positive = Success carries "#55a552".
    /// </summary>
    public enum ToastBackgroundColor
    {
        // blue
        [Description("#2c7aa0")]
        Info = 0,
        // red
        [Description("#a55258")]
        Error = 1,
        // green
        [Description("#55a552")]
        Success = 2,
        [Description("#000000")]
        Black = 3,

        // Other names the screens use for the same colours.
        [Description("#2c7aa0")]
        NeutralColor = Info,
        /// <summary>
        /// Red and Negative both equal Error (1), so the Description read for that value is the
        /// same whichever name set it.
        /// </summary>
        [Description("#a55258")]
        Red = Error,
        [Description("#a55258")]
        Negative = Error,
        [Description("#55a552")]
        Green = Success,
        [Description("#55a552")]
        Positive = Success,
        [Description("#55a552")]
        ToastGood = Success
    }
}
