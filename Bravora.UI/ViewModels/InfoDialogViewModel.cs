/*
 * View model for a message dialog with an optional cancel. The view binds Message, CanCancel and
 * the two commands, and the owner supplies CancelAction and ApplyAction, which the commands
 * invoke.
 */
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Bravora.UI.ViewModels
{
    public class InfoDialogViewModel : BaseViewModel
    {
        public Language Localization { get => LanguageLocalisation.getInstance(); set => OnPropertyChanged(nameof(Localization)); }

        /// <summary>
        /// Either action may stay null, in which case its command does nothing.
        /// </summary>
        public Action CancelAction, ApplyAction;

        public Command CancelCommand { get; set; }

        public Command ApplyCommand { get; set; }



        private string message;
        private bool canCancel;

        public bool CanCancel
        {
            get => canCancel;
            set
            {
                canCancel = value;
                OnPropertyChanged(nameof(CanCancel));
            }
        }

        public string Message
        {
            get => message;
            set
            {
                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public InfoDialogViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {
            CancelCommand = new Command((obj) => { CancelAction?.Invoke(); });
            ApplyCommand = new Command((obj) => { ApplyAction?.Invoke(); });
            Messenger.Register<string>(this, UpdateLanguage);
        }

        /// <summary>
        /// Any string message containing "ChangeLanguage" makes bindings re-read Localization.
        /// </summary>
        private void UpdateLanguage(string obj)
        {
            if (obj.Contains("ChangeLanguage"))
                OnPropertyChanged(nameof(Localization));
        }
    }
}
