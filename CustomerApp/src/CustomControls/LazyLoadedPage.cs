using System;
using Xamarin.Forms;

namespace CustomerApp.CustomControls
{
    /// <summary>
    /// A page the tab container knows by title and builds from its view model type only when it
    /// is asked for.
    /// </summary>
    public class LazyLoadedPage
    {
        public Type ViewModelType { get; set; }

        public object Data { get; set; }

        public string Title { get; set; }

        public string Icon { get; set; }

        public string Group { get; set; }

        public int TabGroupIndex { get; set; }

        public Page Page { get; set; }
    }
}
