/*
 * Builds success and failure outcomes through static factories over private constructors. Each
 * outcome carries a success flag, a ResultType, an ErrorMessage, an optional Messages list and a
 * Reload flag. The factory decides whether Messages is a list or null: Valid, Create(bool),
 * Error(string) and NotFound leave it null, while the list-based and exception factories fill it.
 * From<T> hands a sequence to Result<T> for a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CustomerApp.Common.Extensions;

namespace CustomerApp.Common.Models
{

    public class Result : IResult
    {
        #region Constructors

        private Result()
        {
        }

        /// <summary>
        /// Chains to the list constructor with a null list and type Other; the field initializer
        /// runs there and gives Messages a new empty list. This body then overwrites Messages with
        /// null and picks Error or Other from the flag. For example, Error("Bad input") yields
        /// Successful false, ResultType Error, ErrorMessage "Bad input" and Messages null.
        /// </summary>
        private Result(
            bool successful,
            string errorMessage = null,
            bool reload = false)
            :this(successful, ResultTypes.Other, null, reload)
        {
            Successful = successful;
            Messages = null;
            Reload = reload;
            ResultType = successful ? ResultTypes.Other : ResultTypes.Error;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// With ResultType Error, any non-empty list, even one item, replaces ErrorMessage with a
        /// fixed pointer to Messages. An empty list gets the still-null ErrorMessage appended,
        /// leaving one null entry. A null list is fine only for other types, because Count is read
        /// only after the Error check.
        /// </summary>
        private Result(
            bool successful,
            ResultTypes resultType,
            List<string> messages,
            bool reload = false)
        {
            Successful = successful;
            ResultType = resultType;
            if (messages.IsNotNull())
                Messages = messages;
            Reload = reload;

            if (resultType == ResultTypes.Error && messages.Count > 0)
                ErrorMessage = "Multiple Errors Found. Please check the messages property.";
            if (resultType == ResultTypes.Error && messages.Count == 0)
                Messages.Add(ErrorMessage);
        }

        /// <summary>
        /// Takes ErrorMessage from the outer exception and appends the ToString of it and of each
        /// inner exception, outermost first. A two-level chain therefore yields two Messages
        /// entries.
        /// </summary>
        private Result(
            Exception exception,
            bool reload = false)
        {
            Successful = false;
            ResultType = ResultTypes.Error;
            ErrorMessage = exception.Message;
            Messages.Add(exception.ToString());
            while (exception.InnerException != null)
            {
                exception = exception.InnerException;
                Messages.Add(exception.ToString());
            }
            Reload = reload;
        }

        /// <summary>
        /// Used by NotFound and ValidationError: sets the given type and message directly, with
        /// Messages null and Reload false.
        /// </summary>
        private Result(bool successful, ResultTypes resultType, string errorMessage)
        {
            Successful = successful;
            Messages = null;
            Reload = false;
            ResultType = resultType;
            ErrorMessage = errorMessage;
        }

        #endregion

        #region Properties

        public List<string> Messages { get; private set; } = new List<string>();
        public bool Successful { get; protected set; }
        public string ErrorMessage { get; protected set; }
        public bool Reload { get; private set; }
        public ResultTypes ResultType { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// A null sequence becomes an empty one, and ToList copies it, so later changes to the
        /// caller's sequence do not reach Messages.
        /// </summary>
        public static Result Create(bool successful, ResultTypes resultType, IEnumerable<string> messages, bool reload = false)
        {
            messages = messages ?? new List<string>();

            return new Result(successful, resultType, messages.ToList(), reload);
        }

        public static Result Create(bool successful)
        {
            return new Result(successful);
        }

        public static Result Valid()
        {
            return new Result(true);
        }

        public static Result Error(string errorMessage = null, bool reload = false)
        {
            return new Result(false, errorMessage, reload);
        }

        public static Result Error(IEnumerable<string> messages, bool reload = false)
        {
            return Create(false, ResultTypes.Error, messages, reload);
        }

        /// <summary>
        /// Counts as successful. The message goes into Messages, and ErrorMessage stays null
        /// because the type is not Error.
        /// </summary>
        public static Result Ignored(string message, bool reload = false)
        {
            return Create(true, ResultTypes.Ignored, new List<string> { message }, reload);
        }

        public static Result Error(Exception exception, bool reload = false)
        {
            return new Result(exception, reload);
        }

        /// <summary>
        /// Failed with the message in Messages. ErrorMessage stays null because the type is
        /// NotImplemented, not Error.
        /// </summary>
        public static Result NotImplmented(string message)
        {
            return Create(false, ResultTypes.NotImplemented, new List<string> { message }, false);
        }

        public static Result NotFound(string message = null)
        {
            return new Result(false, ResultTypes.NotFound, message);
        }

        /// <summary>
        /// Throws ArgumentException for null, empty or whitespace text.
        /// </summary>
        public static Result ValidationError(string message)
        {
            if (String.IsNullOrWhiteSpace(message))
                throw new ArgumentException($"'{nameof(message)}' requires content.");

            return new Result(false, ResultTypes.ValidationError, message);
        }

        /// <summary>
        /// Succeeds when the sequence is non-null. A null sequence gives an error whose message
        /// names the sequence type.
        /// </summary>
        public static Result<IEnumerable<T>> From<T>(IEnumerable<T> list)
        {
            return Result<IEnumerable<T>>.From(list);
        }

        #endregion

    }

}
