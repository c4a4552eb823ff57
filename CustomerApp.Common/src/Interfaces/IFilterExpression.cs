/*
 * Turns a model into a filter string. The model is passed with in, which is a read-only reference.
 */
namespace CustomerApp.Common.Interfaces
{
    public interface IFilterExpression<T>
    {
        string ToFilterString(in T model);
    }
}
