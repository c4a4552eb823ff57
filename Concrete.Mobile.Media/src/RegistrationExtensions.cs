/*
 * Registers the plugin's shared CrossMedia.Current instance and a singleton CrossMediaWrapper as
 * ICrossMedia. MediaServiceOptions is bound either from the "MediaServiceOptions" configuration
 * section or from a delegate. Because the wrapper is a singleton, its options are read once when
 * it is first resolved, and later changes are not seen.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Plugin.Media;

namespace Concrete.Mobile.Media
{
    public static class RegistrationExtensions
    {
        public static void AddMediaServices(this IServiceCollection serviceCollection, IConfiguration configuration)
        {
            serviceCollection.AddSingleton(CrossMedia.Current);

            var options = configuration.GetSection("MediaServiceOptions");

            serviceCollection.Configure<MediaServiceOptions>(options).AddSingleton<ICrossMedia, CrossMediaWrapper>();
        }

        public static void AddMediaServices(this IServiceCollection serviceCollection, Action<MediaServiceOptions> optionsDelegate)
        {
            serviceCollection.AddSingleton(CrossMedia.Current);

            serviceCollection.Configure(optionsDelegate).AddSingleton<ICrossMedia, CrossMediaWrapper>();
        }
    }
}
