// Stand-in backend: starts and stops the in-memory server, in this process or alone (Program.Main),
// and gives its state back to the seed on demand.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CustomerApi
{
    /// <summary>
    /// The stand-in backend: the app's HTTP API (account, customer, listings, opportunities,
    /// forms), the token endpoint, the blob upload and the maps place/geocode calls, served from
    /// memory on a loopback URL.
    /// </summary>
    public static class CustomerApiServer
    {
        static readonly object _startGate = new object();
        static readonly Lazy<SeedData> _seeds = new Lazy<SeedData>(SeedData.Load);
        static WebApplication _app;
        static ApiState _state;

        /// <summary>
        /// Where the seeded users, the sent mails and texts and server errors are printed; null
        /// prints nothing. Console.Out by default.
        /// </summary>
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>
        /// The base URL of the running server (e.g. http://127.0.0.1:41234), or null.
        /// </summary>
        public static string BaseUrl { get; private set; }

        /// <summary>
        /// The mails and texts sent since the last start or reset, oldest first, each as printed:
        /// "[mail] to &lt;email&gt;: &lt;text with link&gt;" or "[text] to &lt;phone&gt;: &lt;text with code&gt;".
        /// </summary>
        public static IReadOnlyList<string> Outbox
        {
            get
            {
                var state = _state;
                if (state == null)
                {
                    return Array.Empty<string>();
                }

                lock (state.Gate)
                {
                    return state.Outbox.ToList();
                }
            }
        }

        /// <summary>
        /// Starts the server on the URL (port 0 picks a free port) with state fresh from the seed,
        /// and returns the bound base URL. A server already running is stopped first.
        /// </summary>
        public static async Task<string> StartAsync(string url = "http://127.0.0.1:0")
        {
            await StopAsync().ConfigureAwait(false);
            var app = Build(url, inProcess: true);
            await app.StartAsync().ConfigureAwait(false);
            lock (_startGate)
            {
                _app = app;
                BaseUrl = BoundUrl(app);
            }

            PrintUsers();
            return BaseUrl;
        }

        /// <summary>
        /// Stops the server if it runs.
        /// </summary>
        public static async Task StopAsync()
        {
            WebApplication app;
            lock (_startGate)
            {
                app = _app;
                _app = null;
                BaseUrl = null;
            }

            if (app != null)
            {
                await app.StopAsync().ConfigureAwait(false);
                await app.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Gives the state back to the seed: users, tokens, codes, saved items, offer requests,
        /// blobs, showings, forms and the outbox. Issued tokens stop working.
        /// </summary>
        public static void Reset()
        {
            _state = new ApiState(_seeds.Value);
        }

        /// <summary>
        /// Runs alone until stopped (Ctrl+C): the URL comes from the first argument, else
        /// CUSTOMERAPI_URL, else http://127.0.0.1:5080.
        /// </summary>
        internal static async Task RunAsync(string[] args)
        {
            var url = args.FirstOrDefault(a => !string.IsNullOrWhiteSpace(a))
                ?? Environment.GetEnvironmentVariable("CUSTOMERAPI_URL")
                ?? "http://127.0.0.1:5080";
            var app = Build(url, inProcess: false);
            await app.StartAsync().ConfigureAwait(false);
            lock (_startGate)
            {
                _app = app;
                BaseUrl = BoundUrl(app);
            }

            Print($"Stand-in backend listening on {BaseUrl} (Ctrl+C to stop)");
            Print($"  point the app at it: CUSTOMERAPP_API_URL={BaseUrl} GOOGLE_MAPS_API_URL={BaseUrl}");
            PrintUsers();
            await app.WaitForShutdownAsync().ConfigureAwait(false);
            await app.DisposeAsync().ConfigureAwait(false);
        }

        internal static ApiState State => _state;

        internal static void Print(string line)
        {
            var output = Output;
            if (output != null)
            {
                lock (output)
                {
                    output.WriteLine(line);
                    output.Flush();
                }
            }
        }

        static void PrintUsers()
        {
            foreach (var user in _seeds.Value.Users)
            {
                Print($"  seeded user {user.Email} / {user.Password} (e-mail {(user.EmailConfirmed ? "confirmed" : "not confirmed")}, {user.OfferRequests?.Count ?? 0} offer requests)");
            }
        }

        static WebApplication Build(string url, bool inProcess)
        {
            Reset();
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(CustomerApiServer).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            if (inProcess)
            {
                // In the app's process Ctrl+C and the console belong to the app.
                builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
            }

            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                try
                {
                    await next(context).ConfigureAwait(false);
                }
                catch (BadHttpRequestException ex) when (!context.Response.HasStarted)
                {
                    context.Response.StatusCode = ex.StatusCode;
                    await context.Response.WriteAsync(ex.Message).ConfigureAwait(false);
                }
                catch (Exception ex) when (!context.Response.HasStarted)
                {
                    Print($"[api] {context.Request.Method} {context.Request.Path}: {ex.GetType().Name}: {ex.Message}");
                    context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                    await context.Response.WriteAsync(ex.Message).ConfigureAwait(false);
                }
            });

            AccountRoutes.Map(app);
            CustomerRoutes.Map(app);
            ListingRoutes.Map(app);
            OpportunityRoutes.Map(app);
            FormRoutes.Map(app);
            BlobRoutes.Map(app);
            MapsRoutes.Map(app);
            return app;
        }

        static string BoundUrl(WebApplication app)
        {
            var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses;
            var address = addresses?.FirstOrDefault() ?? app.Urls.First();
            return address.TrimEnd('/');
        }

        /// <summary>
        /// A host lifetime that leaves the console and its Ctrl+C alone.
        /// </summary>
        sealed class QuietLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
