// Part of the stand-in phone: the alerts and action sheets a page opens. Xamarin.Forms sends
// them to the platform through MessagingCenter; the phone keeps them open on the screen until
// one of their buttons is answered.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ConsoleDevice
{
    /// <summary>An open alert or action sheet.</summary>
    sealed class PhoneDialog
    {
        public string Kind;
        public string Title;
        public string Message;
        public List<string> Buttons;
        public Action<string> Complete;
    }

    /// <summary>
    /// The open dialogs, newest last; only the newest can be answered.
    /// </summary>
    sealed class PhoneDialogs
    {
        readonly object _gate = new object();
        readonly List<PhoneDialog> _open = new List<PhoneDialog>();

        public PhoneDialogs()
        {
            Subscribe();
        }

        /// <summary>
        /// Listens for the alerts and action sheets pages send (again after the phone has cleared
        /// the message subscriptions for a new app).
        /// </summary>
        public void Subscribe()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Open(new PhoneDialog
            {
                Kind = "alert",
                Title = args.Title,
                Message = args.Message,
                Buttons = new[] { args.Accept, args.Cancel }.Where(button => button != null).ToList(),
                Complete = answer => args.SetResult(answer == args.Accept)
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Open(new PhoneDialog
            {
                Kind = "action sheet",
                Title = args.Title,
                Buttons = new[] { args.Destruction }.Concat(args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Cancel }).Where(button => button != null).ToList(),
                Complete = args.SetResult
            }));
        }

        public PhoneDialog Top
        {
            get
            {
                lock (_gate)
                {
                    return _open.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// Answers the newest dialog with the button whose text is <paramref name="button"/>
        /// (case ignored); false if that dialog has no such button.
        /// </summary>
        public bool Answer(string button)
        {
            PhoneDialog dialog;
            string chosen;
            lock (_gate)
            {
                dialog = _open.LastOrDefault();
                chosen = dialog?.Buttons.FirstOrDefault(text => string.Equals(text.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase));
                if (chosen == null)
                {
                    return false;
                }

                _open.Remove(dialog);
            }

            dialog.Complete(chosen);
            return true;
        }

        /// <summary>
        /// Drops every dialog unanswered (for a new app): the earlier app's code that waits on one
        /// never resumes, as when its process ends.
        /// </summary>
        public void Clear()
        {
            lock (_gate)
            {
                _open.Clear();
            }
        }

        /// <summary>The newest dialog as screen items.</summary>
        public IEnumerable<ScreenItem> Items()
        {
            var dialog = Top;
            if (dialog == null)
            {
                yield break;
            }

            yield return new ScreenItem("alert", "--- " + dialog.Kind + (string.IsNullOrEmpty(dialog.Title) ? string.Empty : ": " + dialog.Title) + " ---", null, null);
            if (!string.IsNullOrEmpty(dialog.Message))
            {
                yield return new ScreenItem("alert", dialog.Message, null, null);
            }

            foreach (var button in dialog.Buttons)
            {
                yield return new ScreenItem("answer", button, null, null);
            }
        }

        void Open(PhoneDialog dialog)
        {
            lock (_gate)
            {
                _open.Add(dialog);
            }
        }
    }
}
