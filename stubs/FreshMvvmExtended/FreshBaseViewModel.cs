// Stand-in for the view-model base class of the view-model-first navigation package.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FreshMvvmExtended
{
    /// <summary>
    /// Base of every view model: change notification, the page it drives, navigation methods and
    /// the lifecycle hooks the resolver and the navigation services call.
    /// </summary>
    public abstract class FreshBaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by <see cref="RaisePropertyChanged"/>.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The page bound to this view model (set by the resolver before Init).
        /// </summary>
        public Page CurrentPage { get; set; }

        /// <summary>
        /// The view model that pushed this one, if any (gets the data a pop hands back).
        /// </summary>
        internal FreshBaseViewModel PreviousViewModel { get; set; }

        /// <summary>
        /// Navigation methods acting on <see cref="CurrentPage"/>.
        /// </summary>
        public IViewModelCoreMethods CoreMethods { get; set; }

        /// <summary>
        /// Name under which the navigation service this view model pushes onto is registered.
        /// </summary>
        public string CurrentNavigationServiceName { get; set; } = Constants.DefaultNavigationServiceName;

        /// <summary>
        /// Called once the page is created, with the data passed to the resolver.
        /// </summary>
        public virtual void Init(object initData)
        {
        }

        /// <summary>
        /// Called when a view model pushed from this one pops with data.
        /// </summary>
        public virtual void ReverseInit(object returnedData)
        {
        }

        /// <summary>
        /// Called when the page raises Appearing.
        /// </summary>
        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called when the page raises Disappearing.
        /// </summary>
        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the calling member (or the given name).
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the property named by <paramref name="property"/>
        /// (written <c>() => Name</c>).
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            if (!(body is MemberExpression member))
            {
                throw new ArgumentException("The expression must name a property, as in () => Name.", nameof(property));
            }

            RaisePropertyChanged(member.Member.Name);
        }

        /// <summary>
        /// Hooks the page's Appearing and Disappearing to the view model's hooks.
        /// </summary>
        internal void WireEvents(Page page)
        {
            page.Appearing += OnPageAppearing;
            page.Disappearing += OnPageDisappearing;
        }

        /// <summary>
        /// Called when the page has been popped: unhooks the page and drops the binding.
        /// </summary>
        internal void RaisePageWasPopped()
        {
            var page = CurrentPage;
            if (page == null)
            {
                return;
            }

            page.Appearing -= OnPageAppearing;
            page.Disappearing -= OnPageDisappearing;
            page.BindingContext = null;
        }

        private void OnPageAppearing(object sender, EventArgs e)
        {
            ViewIsAppearing(sender, e);
        }

        private void OnPageDisappearing(object sender, EventArgs e)
        {
            ViewIsDisappearing(sender, e);
        }
    }
}
