/*
 * Backs a popup action sheet: Init copies the items, title and callback command from another
 * ActionSheetViewModel passed as init data. Choosing an item, either by setting
 * SelectedActionSheetItem or by running ItemTappedCommand, marks the item selected, hands it to
 * CallbackCommand and then closes the popup on the main thread. CallbackCommand has to be set
 * before an item is chosen.
 */
using CustomerApp.Common.Models;
using CustomerApp.CustomControls;
using MvvmHelpers;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class ActionSheetViewModel : BaseViewModel
    {
        ObservableRangeCollection<ActionSheetItem> _items = new ObservableRangeCollection<ActionSheetItem>();
        public ObservableRangeCollection<ActionSheetItem> Items
        {
            get => _items;
            set
            {
                if (Equals(Items, value))
                    return;

                _items = value;
                RaisePropertyChanged();
            }
        }

        string _actionSheetTitle;
        public string ActionSheetTitle
        {
            get => _actionSheetTitle;
            set
            {
                if (string.Equals(_actionSheetTitle, value, StringComparison.Ordinal))
                    return;

                _actionSheetTitle = value;
                RaisePropertyChanged();
            }
        }

        ICommand _callbackCommand;
        public ICommand CallbackCommand
        {
            get => _callbackCommand;
            set
            {
                if (Equals(_callbackCommand, value))
                    return;
                _callbackCommand = value;

                RaisePropertyChanged(nameof(ItemTappedCommand)); // Raise this too for preferred binding
                RaisePropertyChanged();
            }
        }

        ActionSheetItem _selectedActionSheetItem;
        public ActionSheetItem SelectedActionSheetItem
        {
            get => _selectedActionSheetItem;
            set
            {
                // Reselecting the same item returns here, so the tap command does not run a second
                // time.
                if (Equals(_selectedActionSheetItem, value))
                    return;

                _selectedActionSheetItem = value;
                RaisePropertyChanged();

                // Clearing the selection raises the change but does not count as a tap.
                if (_selectedActionSheetItem == null)
                    return;

                ItemTappedCommand.Execute(_selectedActionSheetItem);
            }
        }

        ICommand _itemTappedCommand;
        ICommand _itemTapped
        {
            get => _itemTappedCommand;
            set
            {
                if (Equals(_itemTappedCommand, value))
                    return;

                _itemTappedCommand = value;
                RaisePropertyChanged(nameof(ItemTappedCommand)); // Raised this for preferred binding naming
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Created on first read and cached through _itemTapped, which also raises the change for
        /// this property.
        /// </summary>
        public ICommand ItemTappedCommand => _itemTapped ?? (_itemTapped = new Command<ActionSheetItem>(s =>
        {
            ExecuteTappedCommand(s);
        }));

        void ExecuteTappedCommand(ActionSheetItem item)
        {
            // The item is flagged before the callback runs, so the callback receives it already
            // selected.
            item.IsSelected = true;
            CallbackCommand.Execute(item);

            // Closing is posted to the main thread only after the callback has been invoked.
            _MainThread.BeginInvokeOnMainThread(async () => await this.CoreMethods.PopPopupPageModel(true));
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is ActionSheetViewModel data)
            {
                // ReplaceRange refills the existing collection instead of assigning a new one, so
                // bindings to Items stay attached to the same instance.
                Items.ReplaceRange(data.Items);
                ActionSheetTitle = data.ActionSheetTitle;
                CallbackCommand = data.CallbackCommand;
            }
        }
    }
}
