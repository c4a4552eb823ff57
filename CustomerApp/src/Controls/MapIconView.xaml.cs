/*
 * A Button subclass whose constructor only builds its content from the paired XAML.
 */
using Xamarin.Forms;

namespace CustomerApp.Controls
{
    public partial class MapIconView : Button
    {
        public MapIconView()
        {
            InitializeComponent();
        }
    }
}
