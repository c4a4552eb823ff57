// Stand-in for the UI kit's XAML namespace mapping: the kit's URI xmlns names this namespace.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://uxdivers.com/grial", "UXDivers.Grial")]
