/*
 * Hosts the practice screen: a menu of training, exam, archive and settings, each opening a newly
 * created content view model in CurrentContent. Init chooses single or multi dummy mode from the
 * number of available dummies, which decides the exam type and whether training is offered. String
 * messages drive the exam lifecycle: starting sends StartExam to ManekenController and disables
 * the menu, stopping or restarting sends Stop, and an exam result swaps in the result view. Menu
 * changes and results are announced with an "UpdateMainViewModel" message.
 */
using System;
using Bravora.Core;
using Bravora.Core.Controllers;
using Bravora.Domain.Session;
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;
using Bravora.Core.Utils;
using Bravora.UI.ViewModels.Infrastructure;
using Bravora.UI.ViewModels.Multi;
using Bravora.UI.ViewModels.Single;
using Bravora.UI.ViewModels.Theory;

namespace Bravora.UI.ViewModels
{
    internal class PracticeViewModel: BaseViewModel, IDisposable
    {
        private readonly IMedicalSystem medicalSystem;
        private ViewModel.PracticeItemViewModel currentContent;
        private EPracticeMenu currentMenuItem;
        /// <summary>
        /// Stays false until Init runs, so the constructor's UpdateMenuState(true) leaves training
        /// enabled.
        /// </summary>
        private bool isMultipleMode;
        private bool isTrainingEnable;
        private bool areMenuItemsEnabled;

        public PracticeViewModel(INavigationService navigationService, IMessenger messenger, IMedicalSystem medicalSystem) : base(navigationService, messenger)
        {
            this.medicalSystem = medicalSystem;

            Messenger.Register<string>(this, HandleMessage);
            
            ChooseDummyCommand = new Command((_) => NavigationService.NavigateTo<DummySelectionViewModel>());
            TrainingCommand = new Command((_) => OpenMenuItem(EPracticeMenu.Training));
            ExamCommand = new Command((_) => OpenMenuItem(EPracticeMenu.Exam));
            ArchiveCommand = new Command((_) => OpenMenuItem(EPracticeMenu.Archive));
            SettingsCommand = new Command((_) => OpenMenuItem(EPracticeMenu.Settings));
            UpdateMenuState(true);
        }
        /// <summary>
        /// Only a training view needs explicit teardown; other content is simply dropped. This
        /// model stops reacting to messages.
        /// </summary>
        public void Dispose()
        {
            Messenger.Unregister(this);
            if (CurrentContent is SingleTrainingViewModel train)
            { 
                train.Destroy();
            }
        }
        public Language Localization { get => LanguageLocalisation.getInstance(); }

        public Command ChooseDummyCommand { get; }

        public Command TrainingCommand { get; }
        public Command ExamCommand { get; }
        public Command ArchiveCommand { get; }
        public Command SettingsCommand { get; }

        public ViewModel.PracticeItemViewModel CurrentContent
        {
            get => currentContent;
            set
            {
                // The replaced content stops handling messages.
                currentContent?.Messenger.Unregister(currentContent);
                currentContent = value;
                OnPropertyChanged(nameof(CurrentContent));
            }
        }

        public EPracticeMenu CurrentMenuItem
        {
            get => currentMenuItem;
            set
            {
                currentMenuItem = value;
                OnPropertyChanged(nameof(CurrentMenuItem));
            }
        }

        public bool AreMenuItemsEnabled
        {
            get => areMenuItemsEnabled;
            set
            {
                areMenuItemsEnabled = value;
                OnPropertyChanged(nameof(AreMenuItemsEnabled));
            }
        }

        public bool IsTrainingEnable
        {
            get => isTrainingEnable;
            set
            {
                isTrainingEnable = value;
                OnPropertyChanged(nameof(IsTrainingEnable));
            }
        }

        /// <summary>
        /// Each call builds a new content view model, so reopening any menu item, even the current
        /// one, starts from fresh state, and the exam type follows isMultipleMode. A value not
        /// listed here throws before the selection is recorded.
        /// </summary>
        private void OpenMenuItem(EPracticeMenu practiceMenu)
        {
            switch (practiceMenu)
            {
                case EPracticeMenu.Training:
                    CurrentContent = new SingleTrainingViewModel(NavigationService, Messenger, medicalSystem);
                    break;

                case EPracticeMenu.Exam:
                    CurrentContent = isMultipleMode
                        ? new MultiExamViewModel(NavigationService, Messenger, medicalSystem)
                        : new SingleExamViewModel(NavigationService, Messenger, medicalSystem) as
                            ViewModel.PracticeItemViewModel;
                    break;

                case EPracticeMenu.Archive:
                    CurrentContent = new HistoryViewModel(NavigationService, Messenger);
                    break;

                case EPracticeMenu.Settings:
                    CurrentContent = new SettingViewModel(NavigationService, Messenger, medicalSystem);
                    break;

                default:
                    throw new NotImplementedException("New EPRacticeMenu item is not covered");
            }

            // Records the selection and notifies the main view model only after the new content is
            // in place.
            UpdateMenuItem(practiceMenu);
        }

        private void HandleMessage(string message)
        {
            switch (message)
            {
                // Shows the single exam result view but leaves CurrentMenuItem on its previous
                // value.
                case "ExamResult":
                    CurrentContent = new SingleExamResultViewModel(NavigationService, Messenger);
                    Messenger.Send("UpdateMainViewModel");
                    break;
                case "RestartExam":
                {
                    // The controller is stopped before OpenMenuItem replaces the old exam view
                    // model with a new one.
                    medicalSystem.Controller<ManekenController>().Send(Commands.Stop);
                    OpenMenuItem(EPracticeMenu.Exam);
                    break;
                }
                case  "StartExam":
                {
                    medicalSystem.Controller<ManekenController>().Send(Commands.StartExam);
                    // Disables the menu items, and training with them, while the exam runs.
                    UpdateMenuState(false);
                    break;
                }
                case  "StopExam":
                {
                    medicalSystem.Controller<ManekenController>().Send(Commands.Stop);
                    UpdateMenuState(true);
                    break;
                }
            }

            // Checked after the switch using Contains, so any message containing "ChangeLanguage"
            // refreshes the localized texts.
            if (message.Contains("ChangeLanguage"))
                OnPropertyChanged(nameof(Localization));
        }

        /// <summary>
        /// A count above one selects multi mode, which opens the exam view, while one or zero
        /// dummies open training. IsTrainingEnable is set after the menu item opens and overrides
        /// the value the constructor set.
        /// </summary>
        public void Init(int availableDummiesCount)
        {
            isMultipleMode = availableDummiesCount > 1;
            OpenMenuItem(isMultipleMode ? EPracticeMenu.Exam : EPracticeMenu.Training);
            IsTrainingEnable = !isMultipleMode;
        }

        private void UpdateMenuItem(EPracticeMenu menuItem)
        {
            CurrentMenuItem = menuItem;
            Messenger.Send("UpdateMainViewModel");
        }

        private void UpdateMenuState(bool isEnable)
        {
            AreMenuItemsEnabled = isEnable;
            // Training availability follows the menu lock while an exam runs; in multi mode, as
            // Init set it, training stays disabled.
            IsTrainingEnable = isEnable && !isMultipleMode;
        }
    }
}
