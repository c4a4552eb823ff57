/*
 * Turns requests to open a web page, an e-mail, a phone call or a map search into browser calls or
 * launcher URIs. Web pages open in the browser in system-preferred or external mode. The others
 * are built into mailto, tel and geo URIs and handed to TryOpenAsync.
 */
using System;
using System.Threading.Tasks;
using CustomerApp.Common.Interfaces;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace CustomerApp.Helpers
{
    /// <summary>
    /// Hands web pages, e-mail, calls and map searches to the phone's browser and launcher. The
    /// launcher calls give false when no app takes the link.
    /// </summary>
    public class PlatformHelpers : IPlatformHelpers
    {
        private readonly IBrowser _browser;
        private readonly ILauncher _launcher;

        public PlatformHelpers(IBrowser browser, ILauncher launcher)
        {
            _browser = browser ?? throw new ArgumentNullException(nameof(browser));
            _launcher = launcher ?? throw new ArgumentNullException(nameof(launcher));
        }

        public Task OpenInBrowserAsync(string url)
        {
            return _browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }

        public Task OpenInExternalBrowserAsync(string url)
        {
            return _browser.OpenAsync(url, BrowserLaunchMode.External);
        }

        public Task<bool> OpenInEmail(string url, string subject = null, string body = null)
        {
            // The query is added only when a subject or a body is given, with the missing one left
            // empty. For example, subject "Hi there" alone gives "?subject=Hi%20there&body=". The
            // address itself is not escaped.
            var query = subject == null && body == null
                ? string.Empty
                : $"?subject={Uri.EscapeDataString(subject ?? string.Empty)}&body={Uri.EscapeDataString(body ?? string.Empty)}";
            return _launcher.TryOpenAsync($"mailto:{url}{query}");
        }

        public Task<bool> OpenInPhone(string phoneNumber)
        {
            return _launcher.TryOpenAsync($"tel:{phoneNumber}");
        }

        public Task<bool> OpenInMaps(string encodedAddress)
        {
            // The address goes into the URI as given, so the caller must encode it.
            return _launcher.TryOpenAsync($"geo:0,0?q={encodedAddress}");
        }
    }
}
