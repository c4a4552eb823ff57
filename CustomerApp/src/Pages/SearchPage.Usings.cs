using System.Runtime.CompilerServices;
using CustomerApp.Common.Geolocation;
using CustomerApp.Common.Places;
using CustomerApp.Controls;
using CustomerApp.Helpers;
using CustomerApp.ViewModels.Base;
using Plugin.Geolocator.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    public partial class SearchPage : ContentPage
    {
    }
}
