// Stand-in backend: the account API (/api/customer-auth/v2): token endpoint, register, user info,
// profile, password reset, e-mail and phone confirmation, licence check, deletion request.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CustomerApi
{
    internal static class AccountRoutes
    {
        const string Base = "/api/customer-auth/v2";
        const int MinimumPasswordLength = 6;

        sealed class SignupBody
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string Password { get; set; }
            public bool Agent { get; set; }
            public string AgentId { get; set; }
            public string PhoneNumber { get; set; }
            public bool SendEmailConfirmation { get; set; }
            public bool SendPhoneNumberConfirmation { get; set; }
            public string ConfirmEmailSuccessUrl { get; set; }
            public string ConfirmEmailFailureUrl { get; set; }
        }

        sealed class UserInfoBody
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string PhoneNumber { get; set; }
            public string Agent { get; set; }
            public string AgentId { get; set; }
        }

        sealed class ForgotBody
        {
            public string Email { get; set; }
            public string LinkUrl { get; set; }
        }

        sealed class ResetBody
        {
            public string Email { get; set; }
            public string Code { get; set; }
            public string OldPassword { get; set; }
            public string NewPassword { get; set; }
        }

        sealed class ConfirmEmailBody
        {
            public string SuccessUrl { get; set; }
            public string FailureUrl { get; set; }
        }

        sealed class CodeBody
        {
            public string Code { get; set; }
        }

        public static void Map(WebApplication app)
        {
            app.MapPost(Base + "/token", Token);
            app.MapPost(Base + "/register", Register);
            app.MapGet(Base + "/info", Info);
            app.MapPost(Base + "/profile", Profile);
            app.MapPost(Base + "/forgot-password", ForgotPassword);
            app.MapPost(Base + "/reset-password", ResetPassword);
            app.MapPost(Base + "/send-email-confirmation", SendEmailConfirmation);
            app.MapGet(Base + "/confirm-email", ConfirmEmail);
            app.MapPost(Base + "/send-phone-number-confirmation", SendPhoneConfirmation);
            app.MapPost(Base + "/confirm-phone-number", ConfirmPhone);
            app.MapPost(Base + "/drivers-license-confirmation", DriversLicenseConfirmation);
            app.MapPost(Base + "/customer-user-request-delete", RequestDelete);
        }

        static IResult TokenError(string error, string description) =>
            Json.Status(400, new { error, error_description = description });

        /// <summary>
        /// A1: form POST with the password or refresh_token grant.
        /// </summary>
        static async Task<IResult> Token(HttpRequest request)
        {
            if (!request.HasFormContentType)
            {
                return TokenError("invalid_request", "The request must be form-encoded.");
            }

            var form = await request.ReadFormAsync().ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                UserRecord user;
                switch (form["grant_type"].ToString())
                {
                    case "password":
                        user = state.FindUserByEmail(form["username"].ToString());
                        if (user == null || user.Password != form["password"].ToString())
                        {
                            return TokenError("invalid_grant", "The user name or password is incorrect.");
                        }

                        break;
                    case "refresh_token":
                        var refresh = form["refresh_token"].ToString();
                        user = state.RefreshTokens.TryGetValue(refresh, out var userId) ? state.FindUserById(userId) : null;
                        if (user == null)
                        {
                            return TokenError("invalid_grant", "The refresh token is invalid.");
                        }

                        break;
                    default:
                        return TokenError("unsupported_grant_type", "Only the password and refresh_token grants are supported.");
                }

                if (user.DeletionRequested)
                {
                    return TokenError("invalid_grant", "This account has been closed.");
                }

                var (access, refreshToken, expiresIn) = state.IssueTokens(user);
                return Json.Ok(new { access_token = access, token_type = "Bearer", expires_in = expiresIn, refresh_token = refreshToken });
            }
        }

        static IResult SignupErrors(params (string Code, string Description)[] errors) =>
            Json.Status(400, errors.Select(e => new { code = e.Code, description = e.Description }).ToArray());

        /// <summary>
        /// A5: a new user; errors as a JSON array of {code, description}.
        /// </summary>
        static async Task<IResult> Register(HttpRequest request)
        {
            var body = await Json.ReadAsync<SignupBody>(request).ConfigureAwait(false);
            if (body == null)
            {
                return SignupErrors(("InvalidRequest", "The sign-up details are missing."));
            }

            var email = body.Email?.Trim();
            if (string.IsNullOrEmpty(email) || !email.Contains('@'))
            {
                return SignupErrors(("InvalidEmail", $"Email '{email}' is invalid."));
            }

            if (string.IsNullOrEmpty(body.Password) || body.Password.Length < MinimumPasswordLength)
            {
                return SignupErrors(("PasswordTooShort", $"Passwords must be at least {MinimumPasswordLength} characters."));
            }

            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                if (state.FindUserByEmail(email) != null)
                {
                    return SignupErrors(("DuplicateEmail", $"Email '{email}' is already taken."));
                }

                var user = new UserRecord
                {
                    Id = (2000 + state.NewId()).ToString(),
                    Email = email,
                    Password = body.Password,
                    FirstName = body.FirstName,
                    LastName = body.LastName,
                    PhoneNumber = body.PhoneNumber,
                    Agent = body.Agent,
                    AgentId = body.AgentId,
                };
                state.AddDefaultTags(user);
                state.Users.Add(user);
                if (body.SendEmailConfirmation)
                {
                    SendConfirmationMail(state, user, request, body.ConfirmEmailSuccessUrl, body.ConfirmEmailFailureUrl);
                }

                if (body.SendPhoneNumberConfirmation && !string.IsNullOrEmpty(user.PhoneNumber))
                {
                    user.PhoneCode = ApiState.RandomDigits(6);
                    state.Send("text", user.PhoneNumber, $"Your verification code is {user.PhoneCode}");
                }

                return Json.Ok(new { signupResponseData = Array.Empty<object>() });
            }
        }

        /// <summary>
        /// The UserInfo wire form: flags as the strings "True"/"False".
        /// </summary>
        static object UserInfo(UserRecord user) => new
        {
            customer = user.Id,
            firstName = user.FirstName,
            lastName = user.LastName,
            email = user.Email,
            emailConfirmed = Flag(user.EmailConfirmed),
            phoneNumber = user.PhoneNumber,
            phoneNumberConfirmed = Flag(user.PhoneNumberConfirmed),
            agent = Flag(user.Agent),
            agentId = user.AgentId,
            driversLicenseConfirmed = Flag(user.IdentityConfirmed),
        };

        static string Flag(bool value) => value ? "True" : "False";

        static bool ParseFlag(string value, bool fallback) => value == null ? fallback : bool.TryParse(value, out var parsed) && parsed;

        /// <summary>
        /// A2.
        /// </summary>
        static IResult Info(HttpRequest request)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                return user == null ? Results.Unauthorized() : Json.Ok(UserInfo(user));
            }
        }

        /// <summary>
        /// A3: names, phone (a new number needs confirming again), agent flag and id, e-mail (a
        /// new address needs confirming again). Empty 200 = saved; a message otherwise.
        /// </summary>
        static async Task<IResult> Profile(HttpRequest request)
        {
            var body = await Json.ReadAsync<UserInfoBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                if (body == null)
                {
                    return Results.Text("The profile is missing.", statusCode: 400);
                }

                var email = body.Email?.Trim();
                if (!string.IsNullOrEmpty(email) && !string.Equals(email, user.Email, StringComparison.OrdinalIgnoreCase))
                {
                    if (!email.Contains('@'))
                    {
                        return Results.Text($"Email '{email}' is invalid.", statusCode: 400);
                    }

                    if (state.FindUserByEmail(email) != null)
                    {
                        return Results.Text($"Email '{email}' is already taken.", statusCode: 400);
                    }

                    user.Email = email;
                    user.EmailConfirmed = false;
                }

                user.FirstName = body.FirstName ?? user.FirstName;
                user.LastName = body.LastName ?? user.LastName;
                if (body.PhoneNumber != null && body.PhoneNumber != user.PhoneNumber)
                {
                    user.PhoneNumber = body.PhoneNumber;
                    user.PhoneNumberConfirmed = false;
                    user.PhoneCode = null;
                }

                user.Agent = ParseFlag(body.Agent, user.Agent);
                user.AgentId = user.Agent ? body.AgentId : null;
                return Results.Ok();
            }
        }

        /// <summary>
        /// A4: a one-time code, mailed as {linkUrl}?email=..&amp;code=..; true when the user exists.
        /// </summary>
        static async Task<IResult> ForgotPassword(HttpRequest request)
        {
            var body = await Json.ReadAsync<ForgotBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.FindUserByEmail(body?.Email);
                if (user == null || user.DeletionRequested || string.IsNullOrWhiteSpace(body.LinkUrl))
                {
                    return Json.Ok(false);
                }

                user.ResetCode = ApiState.RandomCode(12);
                var link = $"{body.LinkUrl}?email={Uri.EscapeDataString(user.Email)}&code={user.ResetCode}";
                state.Send("mail", user.Email, $"Reset your password: {link}");
                return Json.Ok(true);
            }
        }

        static IResult ResetFailure(int statusCode, string code, string description) =>
            Json.Status(statusCode, new { succeeded = false, errors = new[] { new { code, description } } });

        /// <summary>
        /// A6: {email, code, newPassword} from the mailed link (no session needed), or
        /// {oldPassword, newPassword} for the signed-in user.
        /// </summary>
        static async Task<IResult> ResetPassword(HttpRequest request)
        {
            var body = await Json.ReadAsync<ResetBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                if (body == null || string.IsNullOrEmpty(body.NewPassword) || body.NewPassword.Length < MinimumPasswordLength)
                {
                    return ResetFailure(400, "PasswordTooShort", $"Passwords must be at least {MinimumPasswordLength} characters.");
                }

                if (!string.IsNullOrEmpty(body.Code))
                {
                    var user = state.FindUserByEmail(body.Email);
                    if (user == null || user.ResetCode == null || user.ResetCode != body.Code)
                    {
                        return ResetFailure(400, "InvalidToken", "Invalid token.");
                    }

                    user.Password = body.NewPassword;
                    user.ResetCode = null;
                    return Json.Ok(new { succeeded = true, errors = Array.Empty<string>() });
                }

                var current = state.UserFromRequest(request);
                if (current == null)
                {
                    return Results.Unauthorized();
                }

                if (current.Password != body.OldPassword)
                {
                    return Json.Ok(new { succeeded = false, errors = new[] { "Incorrect password." } });
                }

                current.Password = body.NewPassword;
                return Json.Ok(new { succeeded = true, errors = Array.Empty<string>() });
            }
        }

        /// <summary>
        /// Mails the confirmation link: this server's confirm-email route, which confirms the
        /// address and then redirects to the success (or failure) URL the app gave.
        /// </summary>
        static void SendConfirmationMail(ApiState state, UserRecord user, HttpRequest request, string successUrl, string failureUrl)
        {
            user.EmailCode = ApiState.RandomCode(12);
            var link = $"{ApiState.BaseUrl(request)}{Base}/confirm-email?email={Uri.EscapeDataString(user.Email)}&code={user.EmailCode}"
                + $"&successUrl={Uri.EscapeDataString(successUrl ?? string.Empty)}&failureUrl={Uri.EscapeDataString(failureUrl ?? string.Empty)}";
            state.Send("mail", user.Email, $"Confirm your e-mail: {link} (then opens {successUrl})");
        }

        /// <summary>
        /// A7: empty 200 = sent; 400 "Email is already confirmed" (JSON-quoted) when it is.
        /// </summary>
        static async Task<IResult> SendEmailConfirmation(HttpRequest request)
        {
            var body = await Json.ReadAsync<ConfirmEmailBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                if (user.EmailConfirmed)
                {
                    return Json.QuotedText(400, "Email is already confirmed");
                }

                SendConfirmationMail(state, user, request, body?.SuccessUrl, body?.FailureUrl);
                return Results.Ok();
            }
        }

        /// <summary>
        /// The mailed link: confirms the address when the code matches, then redirects to the
        /// success URL (failure URL otherwise); without URLs it answers with text.
        /// </summary>
        static IResult ConfirmEmail(string email, string code, string successUrl, string failureUrl)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.FindUserByEmail(email);
                var confirmed = user != null && user.EmailCode != null && user.EmailCode == code;
                if (confirmed)
                {
                    user.EmailConfirmed = true;
                    user.EmailCode = null;
                }

                var target = confirmed ? successUrl : failureUrl;
                if (!string.IsNullOrEmpty(target))
                {
                    return Results.Redirect(target);
                }

                return confirmed ? Results.Text("Email confirmed.") : Results.Text("Invalid or used confirmation link.", statusCode: 400);
            }
        }

        /// <summary>
        /// A8: texts a 6-digit code. Empty 200 = sent; a 200 message when there is no number;
        /// 400 "Phone number is already confirmed" (with quotes) when it is.
        /// </summary>
        static IResult SendPhoneConfirmation(HttpRequest request)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                if (user.PhoneNumberConfirmed)
                {
                    return Json.QuotedText(400, "Phone number is already confirmed");
                }

                if (string.IsNullOrWhiteSpace(user.PhoneNumber))
                {
                    return Results.Text("Please add a phone number to your profile first.");
                }

                user.PhoneCode = ApiState.RandomDigits(6);
                state.Send("text", user.PhoneNumber, $"Your verification code is {user.PhoneCode}");
                return Results.Ok();
            }
        }

        /// <summary>
        /// A9: empty 200 = confirmed; a 200 message otherwise.
        /// </summary>
        static async Task<IResult> ConfirmPhone(HttpRequest request)
        {
            var body = await Json.ReadAsync<CodeBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                if (user.PhoneCode == null)
                {
                    return Results.Text("No code has been sent. Please request a new code.");
                }

                if (body?.Code?.Trim() != user.PhoneCode)
                {
                    return Results.Text("That code is not correct. Please try again.");
                }

                user.PhoneNumberConfirmed = true;
                user.PhoneCode = null;
                return Results.Ok();
            }
        }

        static readonly string[] PhotoTypeNames = { "DriverLicenseFront", "DriverLicenseBack", "Face" };

        /// <summary>
        /// A10: confirmed once the three identity photos were received (O2); the steps still
        /// missing are listed.
        /// </summary>
        static IResult DriversLicenseConfirmation(HttpRequest request)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var confirmed = user.IdentityConfirmed;
                var steps = confirmed
                    ? Array.Empty<object>()
                    : Enumerable.Range(0, 3).Where(t => !user.PhotoTypesReceived.Contains(t))
                        .Select(t => (object)new { url = (string)null, photoType = PhotoTypeNames[t] }).ToArray();
                return Json.Ok(new { driversLicenseConfirmed = confirmed, imageVerificationSteps = steps });
            }
        }

        /// <summary>
        /// A11: records the request; the account's tokens stop working and it can no longer sign
        /// in.
        /// </summary>
        static IResult RequestDelete(HttpRequest request)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                user.DeletionRequested = true;
                state.RevokeTokens(user);
                CustomerApiServer.Print($"[account] deletion requested for {user.Email}");
                return Results.Ok();
            }
        }
    }
}
