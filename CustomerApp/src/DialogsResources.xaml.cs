using System.Diagnostics.CodeAnalysis;
using CustomerApp.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class DialogsResources : ResourceDictionary
    {
        public DialogsResources()
        {
            // Loads the XAML definitions; without it, dialog lookups find nothing.
            InitializeComponent();
        }

        /// <summary>
        /// Loads the dictionary from its XAML when a XAML loader is asked for it at run time.
        /// </summary>
        private void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(DialogsResources));
        }
    }
}
