/*
 * Edits the folder used for test results. The path is read from TheoryContentConfiguration when
 * the view model is built, can be typed in or picked with a Windows Forms folder dialog, and is
 * written back only when Save finds that the directory exists. Both outcomes are reported as info
 * dialogs, and language changes re-raise Localization so bound labels refresh.
 */
using Bravora.UI.Common;
using Bravora.UI.Common.Scripts.Handbook;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace Bravora.UI.ViewModels.Theory
{
    internal class TheorySettingsViewModel : BaseViewModel
    {
        private string testsResultPath;

        public Language Localization => LanguageLocalisation.getInstance();

        public string TestsResultPath
        {
            get => testsResultPath;
            set
            {
                testsResultPath = value;
                OnPropertyChanged("TestsResultPath");
            }
        }

        public Command SaveCommand { get; set; }
        
        public Command ViewCommand { get; set; }

        public TheorySettingsViewModel(INavigationService navigationService, IMessenger messenger)
            : base(navigationService, messenger)
        {
            SaveCommand = new Command(Save);
            ViewCommand = new Command(ViewFolders);
            messenger.Register<string>(this, UpdateLanguage);
            TestsResultPath = TheoryContentConfiguration.Default.TestsResultsPath;
        }

        /// <summary>
        /// Cancelling the dialog leaves the current path unchanged; the using declaration disposes
        /// the dialog when the method returns.
        /// </summary>
        private void ViewFolders(object obj)
        {
            using var openDirectoryDialog = new System.Windows.Forms.FolderBrowserDialog();

            var result = openDirectoryDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                TestsResultPath = openDirectoryDialog.SelectedPath;
            }
        }

        private void UpdateLanguage(string message)
        {
            if (message.Contains("ChangeLanguage"))
            {
                OnPropertyChanged("Localization");
            }
        }

        /// <summary>
        /// The directory check decides between saving the settings with a confirmation and showing
        /// an error while leaving the settings untouched.
        /// </summary>
        private void Save(object obj)
        {
            if (System.IO.Directory.Exists(TestsResultPath))
            {
                TheoryContentConfiguration.Default.TestsResultsPath = TestsResultPath;
                TheoryContentConfiguration.Default.Save();
                Messenger.Send(new InfoDialogMessage(Localization.FolderSaved));
            }
            else
            {
                Messenger.Send(new InfoDialogMessage(Localization.FolderSelectionError));
            }
        }
    }
}
