/*
 * Drives the main window: its commands broadcast string messages such as "StartTraining" or "Back"
 * through the messenger, while the isTrainingStarted and canRestart flags decide which training
 * buttons are enabled. It also listens for string messages and InfoDialogMessage, and it clears
 * the training flag on every navigation. It toggles and persists the interface language, and at
 * startup it opens the theory or practice screen according to configuration.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Bravora.Core;
using Bravora.Core.Configuration;
using Bravora.Core.Controllers;
using Bravora.Core.Utils;
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using Bravora.UI.ViewModel;
using Bravora.UI.ViewModels;
using Bravora.UI.ViewModels.Theory;

namespace Bravora.UI.ViewModels.Infrastructure
{
    public class MainWindowViewModel : WindowViewModel
    {
        private readonly IMedicalSystem medicalSystem;
        private readonly IMessenger messenger;

        public MainWindowViewModel(INavigationService navigationService, IMessenger messenger, IMedicalSystem medicalSystem)
            : base(navigationService)
        {
            // Created up front so BackCommand has a source to cancel even before any restart.
            tokenSource = new CancellationTokenSource();
            this.messenger = messenger;

            // Both handlers stay registered for the lifetime of this view model; strings from any
            // sender reach HandleMessage.
            messenger.Register<string>(this, HandleMessage);
            messenger.Register<InfoDialogMessage>(this, ShowDialog);
            // Any navigation resets isTrainingStarted, so Start counts as available on a new
            // screen.
            NavigationService.OnNavigated += NavigationServiceOnOnNavigated;

            // Restart disables itself for three seconds: a fresh token source replaces the old
            // one, and the delay's continuation re-enables it through the dispatcher because it
            // runs off the UI thread. ContinueWith runs whether the delay completes or is
            // cancelled, so Back's cancel brings the re-enable forward.
            RestartTrainingCommand = new Command(_ =>
                {
                    tokenSource = new CancellationTokenSource();
                    messenger.Send("RestartTraining");
                    CanRestart = false;
                    isTrainingStarted = true;
                    Task.Delay(3000, tokenSource.Token).ContinueWith(task =>
                    {
                        Application.Current.Dispatcher.Invoke(() => CanRestart = true);
                    });
                },
                _ => isTrainingStarted && canRestart);
            // Start is offered only before training starts; Save and Back only after, and each of
            // those two clears the flag again.
            StartTrainingCommand = new Command(_ =>
                {
                    messenger.Send("StartTraining");
                    isTrainingStarted = true;
                    CanRestart = true;
                },
                _ => !isTrainingStarted);
            SaveCommand = new Command(_ =>
                {
                    messenger.Send("SaveTraining");
                    isTrainingStarted = false;
                },
                _ => isTrainingStarted);
            BackCommand = new Command(_ =>
                {
                    messenger.Send("Back");
                    isTrainingStarted = false;
                    tokenSource.Cancel();
                },
                _ => isTrainingStarted);
            RestartExamCommand = new Command(_ => messenger.Send("RestartExam"));
            CloseAppCommand = new Command(_ =>
            {
                Application.Current.Shutdown();
            });
            PrintCommand = new Command(_ =>
            {
                messenger.Send("PrintExam");
            });
            PracticeCommand = new Command(OpenPractice);
            TheoryCommand = new Command(OpenTheory);

            // The language toggle starts from whether the saved language contains "RU".
            var config = CoreConfiguration.Default;
            rusLang = config.Language.Contains("RU");
            // Each press flips the language, but configuration is written, and LanguageName set,
            // only when the saved value does not already contain the target code. Setting
            // Localisation just raises its change notification so bindings reread the singleton,
            // and "ChangeLanguage" tells other view models to do the same.
            ChangeLang = new Command(_ =>
            {
                rusLang = !rusLang;
                if (rusLang)
                {
                    if (!config.Language.Contains("RU"))
                    {
                        config.Language = "RU";
                        config.Save();
                        LanguageName = "RU";
                    }
                }
                else
                {
                    if (!config.Language.Contains("ENG"))
                    {
                        config.Language = "ENG";
                        config.Save();
                        LanguageName = "ENG";
                    }
                }
                Localisation = new Language();
                messenger.Send("ChangeLanguage");
            } );

            // The first screen is practice when theory is disabled in configuration, otherwise
            // theory.
            if (config.IsTheoryDisabled)
            {
                OpenPractice();
            }
            else
            {
                OpenTheory();
            }
            this.medicalSystem = medicalSystem;
        }

        public ICommand RestartTrainingCommand { get; }

        public ICommand BackCommand { get; }

        public ICommand StartTrainingCommand { get; }

        public ICommand CloseAppCommand { get; }

        public ICommand RestartExamCommand { get; }

        public ICommand SaveCommand { get; }

        public ICommand PrintCommand { get; }

        public ICommand ChangeLang { get; }

        public ICommand TheoryCommand { get; }

        public ICommand PracticeCommand { get; }

        private bool isTrainingStarted;

        private bool canRestart = true;

        /// <summary>
        /// Setting CanRestart also raises CanExecuteChanged on the restart command, so its button
        /// updates as soon as the delay ends.
        /// </summary>
        public bool CanRestart
        {
            get => canRestart;
            set
            {
                canRestart = value;
                (RestartTrainingCommand as Command)?.OnCanExecuteChanged();
            }
        }

        private bool rusLang;

        public InfoDialogViewModel MessageDialog { get; set; }

        /// <summary>
        /// The getter always returns the shared localisation instance; the setter ignores its value
        /// and only notifies.
        /// </summary>
        public Language Localisation
        {
            get => LanguageLocalisation.getInstance();
            set
            {
                OnPropertyChanged("Localisation");
            } 
        }
        
        private string languageName;
        private CancellationTokenSource tokenSource;

        public string LanguageName
        {
            get => languageName;
            set => languageName = value;
        }

        /// <summary>
        /// Builds a dialog view model for the message and sends "HideBrowser" when it opens and
        /// again when it is applied; applying clears MessageDialog and notifies, so the view
        /// removes the dialog.
        /// </summary>
        private void ShowDialog(InfoDialogMessage message)
        {
            MessageDialog = new InfoDialogViewModel(NavigationService, messenger)
            {
                Message = message.Message
            };
            messenger.Send("HideBrowser");

            MessageDialog.ApplyAction += () =>
            {
                messenger.Send("HideBrowser");
                MessageDialog = null;
                OnPropertyChanged(nameof(MessageDialog));
            };

            OnPropertyChanged(nameof(MessageDialog));
        }

        /// <summary>
        /// "UpdateMainViewModel" makes bindings reread Current; other strings are ignored here.
        /// </summary>
        private void HandleMessage(string message)
        {
            switch (message)
            {
                case "UpdateMainViewModel":
                    OnPropertyChanged("Current");
                    break;
                case "ResetTrainingButtonsState":
                    ResetTrainingButtonsState();
                    break;
            }
        }

        /// <summary>
        /// Writes canRestart directly, skipping CanRestart's setter, then raises CanExecuteChanged
        /// on all four training commands so every button reflects the reset.
        /// </summary>
        private void ResetTrainingButtonsState()
        {
            isTrainingStarted = false;
            canRestart = true;
            (StartTrainingCommand as Command)?.OnCanExecuteChanged();
            (RestartTrainingCommand as Command)?.OnCanExecuteChanged();
            (BackCommand as Command)?.OnCanExecuteChanged();
            (SaveCommand as Command)?.OnCanExecuteChanged();
        }

        private void OpenPractice(object obj = null)
        {
            NavigationService.NavigateTo<DummySelectionViewModel>();
        }

        /// <summary>
        /// The current screen is disposed, if it supports it, before theory replaces it;
        /// OpenPractice navigates without disposing.
        /// </summary>
        private void OpenTheory(object obj = null)
        {
            (Current as IDisposable)?.Dispose();
            NavigationService.NavigateTo<TheoryViewModel>();
        }

        private void NavigationServiceOnOnNavigated(BaseViewModel viewModel)
        {
            isTrainingStarted = false;
        }

        public void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Sends Disconnection to the manikin controller when the window closes.
            medicalSystem.Controller<ManekenController>().Send(Commands.Disconnection);
        }
    }
}
