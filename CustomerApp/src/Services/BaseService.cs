/*
 * Gives derived services a logger, a MonkeyCache instance, main-thread access and
 * INotifyPropertyChanged support. These dependencies are resolved from the FreshIOC container when
 * a derived service is constructed, so they must be registered before any service is created.
 */
using CustomerApp.Common.Helpers;
using FreshMvvmExtended;
using MonkeyCache;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Concrete.Mobile.Logging.Abstractions;
using Xamarin.Essentials.Interfaces;

namespace CustomerApp.Services
{
    public abstract class BaseService : INotifyPropertyChanged
    {
        protected readonly IMonkeyCache _MonkeyCacheService;
        protected readonly ILogger _Logger;
        protected readonly IMainThread _MainThread;
        protected BaseService()
        {
            _Logger = FreshIOC.Container.Resolve<ILogger>();
            _MonkeyCacheService = FreshIOC.Container.Resolve<IMonkeyCache>();
            _MainThread = FreshIOC.Container.Resolve<IMainThread>();
        }

        #region NotifyProperty functions

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Uses the calling member's name when no property name is passed.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
