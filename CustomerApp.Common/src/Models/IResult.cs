/*
 * Results expose success, an error message, a reload flag and a ResultTypes. The generic form adds
 * a covariant, class-typed Value.
 */
namespace CustomerApp.Common.Models
{
    public interface IResult
    {
        string ErrorMessage { get; }
        bool Successful { get; }
        bool Reload { get; }

        ResultTypes ResultType { get;  }
    }

    public interface IResult<out T> : IResult
        where T : class
    {
        T Value { get;  }
    }
}
