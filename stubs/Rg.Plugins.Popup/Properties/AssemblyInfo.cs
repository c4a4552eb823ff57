// Stand-in for the popup-page package's XAML namespace mapping; its internals are open to the
// stand-in phone (a fresh popup stack for each app it loads).
using System.Runtime.CompilerServices;
using Xamarin.Forms;

[assembly: InternalsVisibleTo("ConsoleDevice")]

[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Pages")]
[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Animations")]
