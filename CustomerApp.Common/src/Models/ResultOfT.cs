/*
 * Pairs a value with a Result and forwards ErrorMessage, Successful, Reload and ResultType to that
 * inner Result. Implicit conversions let a method return a bare value, which is checked for null,
 * or a bare Result, which carries no value. They also let a Result<T> be used where a Result is
 * expected. ResultValue is null in a default instance of the struct, so the forwarding properties
 * rely on a constructor having run.
 */
using System.Collections.Generic;
using CustomerApp.Common.Extensions;

namespace CustomerApp.Common.Models
{

    public struct Result<T> : IResult<T>
        where T : class
    {

        #region Constructors

        static string GetClassNullMessage()
        {
            return $"The object `{typeof(T).Name}` was null.";
        }

        /// <summary>
        /// A non-null value gets Result.Valid. Null gets an error naming the type, for example "The
        /// object `String` was null." for Result&lt;string&gt;.
        /// </summary>
        private Result(T @class)
        {
            bool isSpecified = @class.IsNotNull();
            string errorMessage = isSpecified ? null : GetClassNullMessage();

            if (isSpecified)
                ResultValue = Result.Valid();
            else
                ResultValue = Result.Error(errorMessage);

            Value = @class;
        }

        private Result(Result result)
        {
            ResultValue = result;
            Value = default(T);
        }

        /// <summary>
        /// Every branch keeps the given result. The value is kept only when it is non-null and the
        /// result succeeded; otherwise Value is default, so Create(user, Result.Error("x")) drops
        /// user.
        /// </summary>
        private Result(T @class, Result result)
        {
            bool isNull = @class.IsNull();

            if (!isNull && result.Successful)
            {
                ResultValue = result;
                Value = @class;
            }
            else if (isNull && !result.Successful && !string.IsNullOrEmpty(result.ErrorMessage))
            {
                ResultValue = result;
                Value = default(T);
            }
            else
            {
                ResultValue = result;
                Value = default(T);
            }
        }

        #endregion

        #region Properties

        public T Value { get; private set; }

        public string ErrorMessage { get { return ResultValue.ErrorMessage; } }

        public bool Successful { get { return ResultValue.Successful; } }

        public bool Reload { get { return ResultValue.Reload; } }

        public ResultTypes ResultType { get { return ResultValue.ResultType; } }

        public Result ResultValue { get; }

        #endregion

        #region Public Methods

        public static Result<T> Create(T @class, Result result)
        {
            return new Result<T>(@class, result);
        }

        public static Result<IEnumerable<S>> From<S>(IEnumerable<S> list)
        {
            return new Result<IEnumerable<S>>(list);
        }

        public static implicit operator Result<T>(Result result)
        {
            return new Result<T>(result);
        }

        public static implicit operator Result<T>(T @class)
        {
            return new Result<T>(@class);
        }

        /// <summary>
        /// Unwraps to the inner Result, discarding Value.
        /// </summary>
        public static implicit operator Result(Result<T> result)
        {
            return result.ResultValue;
        }

        #endregion
    }
}
