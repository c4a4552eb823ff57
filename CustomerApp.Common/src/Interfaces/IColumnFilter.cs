/*
 * Names the column a filter applies to. T is covariant and is not used by any member.
 */
namespace CustomerApp.Common.Interfaces
{
    public interface IColumnFilter<out T>
    {
        string Column { get; }
    }
}
