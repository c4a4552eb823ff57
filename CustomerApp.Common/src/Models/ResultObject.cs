/*
 * Lets a value type flow through Result<T>, which only accepts reference types, by wrapping it in
 * ResultObject<T>. Create returns the non-null wrapper, so the implicit conversion always marks it
 * successful.
 */
namespace CustomerApp.Common.Models
{
    public class ResultObject<T> where T : struct
    {
        public readonly T Value;

        public ResultObject(T obj)
        {
            Value = obj;
        }
    }

    public static class ResultObject
    {
        public static Result<ResultObject<T>> Create<T>(T obj) where T : struct
        {
            return new ResultObject<T>(obj);
        }
    }
}
