// Stand-in for the UI kit's translate markup extension: {prefix:Translate Key} in XAML binds to
// the app's string named Key.
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UXDivers.Grial
{
    /// <summary>
    /// Provides a one-way Binding to the string named <see cref="Key"/>. The strings come from the
    /// object the app puts in Application.Current.Resources under
    /// <see cref="StringResourcesKey"/>: a string property named Key on it (static or instance, any
    /// visibility, as a generated resource class has). Keys the app has no string for fall back to
    /// the kit's own strings, then to the key itself.
    /// </summary>
    [ContentProperty(nameof(Key))]
    public class TranslateExtension : IMarkupExtension<Binding>
    {
        /// <summary>
        /// The application resource key under which the app keeps its string resources.
        /// </summary>
        public const string StringResourcesKey = "DefaultStringResources";

        public string Key { get; set; }

        public Binding ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding("[" + Key + "]", BindingMode.OneWay, source: Translations.Instance);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }

    /// <summary>
    /// Looks strings up by key when a translate binding reads them.
    /// </summary>
    internal sealed class Translations
    {
        internal static readonly Translations Instance = new Translations();

        // The kit's own strings, used by its templates when the app has none of that name.
        private static readonly Dictionary<string, string> KitStrings = new Dictionary<string, string>
        {
            { "StringRetry", "Retry" }
        };

        private const BindingFlags AnyProperty =
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy;

        public string this[string key] => Lookup(key);

        private static string Lookup(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }
            var resources = AppStringResources();
            if (resources != null)
            {
                var property = resources.GetType().GetProperty(key, AnyProperty);
                if (property != null && property.PropertyType == typeof(string) && property.GetIndexParameters().Length == 0)
                {
                    try
                    {
                        var target = property.GetMethod.IsStatic ? null : resources;
                        var text = (string)property.GetValue(target);
                        if (text != null)
                        {
                            return text;
                        }
                    }
                    catch (TargetInvocationException)
                    {
                        // The resource class could not load its strings; use the fallbacks.
                    }
                }
            }
            return KitStrings.TryGetValue(key, out var kitText) ? kitText : key;
        }

        private static object AppStringResources()
        {
            var application = Application.Current;
            if (application == null)
            {
                return null;
            }
            return application.Resources.TryGetValue(TranslateExtension.StringResourcesKey, out var resources) ? resources : null;
        }
    }
}
