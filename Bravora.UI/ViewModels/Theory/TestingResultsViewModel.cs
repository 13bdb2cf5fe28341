/*
 * Init copies a finished test's counts, then derives Percentage and then Mark, in that order,
 * because GetMark reads Percentage. Save checks that the results folder exists and that a student
 * name was entered, then builds the path, and SaveFile writes the localised lines. savedFilePath
 * is the state these steps share: it is set on a successful save, reset to null on failure, and
 * read by CanPrint and Print. BackCommand only forwards to BackAction, which the host assigns.
 */
using System;
using System.IO;
using Bravora.UI.Common;
using Bravora.UI.Common.Scripts;
using Bravora.UI.Common.Scripts.Handbook;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace Bravora.UI.ViewModels.Theory
{
    /// <summary>
    /// Shows a finished test's score and mark, saves it as a text file named after student and
    /// theme, and prints that saved file.
    /// </summary>
    internal class TestingResultsViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by the host. While it is unset, BackCommand does nothing.
        /// </summary>
        public Action BackAction;

        /// <summary>
        /// Set by Save before writing and reset to null if writing throws. It is the only thing
        /// CanPrint checks.
        /// </summary>
        private string savedFilePath;

        public int RightAnswersCount { get; set; }

        public int TotalQuestionsCount { get; set; }

        public int Percentage { get; set; }

        public string ElapsedTime { get; set; }

        public int Mark { get; set; }

        public string Theme { get; set; }

        /// <summary>
        /// Raises no change event. Save reads it directly, and a null or empty name stops the save
        /// with a prompt.
        /// </summary>
        public string StudentName { get; set; }

        public bool CanPrint
        {
            get
            {
                // Printing is enabled only after a successful save has set the file path.
                return !string.IsNullOrEmpty(savedFilePath);
            }
        }
        
        public Command SaveCommand { get; set; }

        public Command PrintCommand { get; set; }

        public Command BackCommand { get; set; }

        public new Language Language
        {
            get { return LanguageLocalisation.getInstance(); }
            set
            {
                OnPropertyChanged("Language");
            }
        }

        public TestingResultsViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {
            messenger.Register<string>(this, UpdateLanguage);

            // Save and Print ignore the command parameter.
            SaveCommand = new Command(Save);
            PrintCommand = new Command(Print);
            BackCommand = new Command(obj =>
            {
                BackAction?.Invoke();
            });
        }

        private void UpdateLanguage(string message)
        {
            if (message.Contains("ChangeLanguage"))
            {
                OnPropertyChanged("Language");
            }
        }

        /// <summary>
        /// questionsCount must be non-zero or the integer division throws.
        /// </summary>
        public void Init(int rightAnswers, int questionsCount, string theme, TimeSpan elapsed)
        {
            RightAnswersCount = rightAnswers;
            TotalQuestionsCount = questionsCount;
            // Integer division rounds down: 19 of 20 gives 95, 7 of 9 gives 77.
            Percentage = RightAnswersCount * 100 / TotalQuestionsCount;
            Theme = theme;
            ElapsedTime = $"{elapsed.Hours:00}:{elapsed.Minutes:00}:{elapsed.Seconds:00}";

            OnPropertyChanged("TotalQuestionsCount");
            OnPropertyChanged("RightAnswersCount");
            OnPropertyChanged("Percentage");
            OnPropertyChanged("Theme");
            OnPropertyChanged("ElapsedTime");
            
            // Must come after Percentage is set. Example: 15 of 19 gives 78, which fails the 95
            // and 80 checks and gives 3.
            GetMark();
        }

        /// <summary>
        /// Five-point scale: 95% and above 5, 80% 4, 50% 3, 30% 2, anything lower 1.
        /// </summary>
        private void GetMark()
        {
            // Starting at 1 means any percentage under 30, including 0, keeps the lowest mark.
            Mark = 1;
            if (Percentage >= 95)
            {
                Mark = 5;
            }
            else if (Percentage >= 80)
            {
                Mark = 4;
            }
            else if (Percentage >= 50)
            {
                Mark = 3;
            }
            else if (Percentage >= 30)
            {
                Mark = 2;
            }

            OnPropertyChanged("Mark");
        }

        private void Print(object obj)
        {
            if (!CanPrint) return;

            if (string.IsNullOrEmpty(savedFilePath))
            {
                Messenger.Send(new InfoDialogMessage(Language.PrintUnsavedData));
                return;
            }

            try
            {
                // Prints the file on disk, not the current fields, so changes made after saving
                // are only printed once saved again.
                Printer.Print(savedFilePath);
            }
            catch (Exception exception)
            {
                // Printer errors show the exception's own message rather than a localised text.
                Messenger.Send(new InfoDialogMessage(exception.Message));
            }
        }

        private void Save(object obj)
        {
            try
            {
                // Checked on every save. A missing folder stops the save before the name is
                // checked.
                if (!Directory.Exists(Paths.TestsResultsPath))
                {
                    Messenger.Send(new InfoDialogMessage(Language.SelectExistingDirectory));
                    return;
                }

                if (string.IsNullOrEmpty(StudentName))
                {
                    Messenger.Send(new InfoDialogMessage(Language.EnterName));
                    return;
                }

                // Saving again with the same name and theme overwrites the earlier file, because
                // the writer does not append.
                savedFilePath = Path.Combine(Paths.TestsResultsPath, StudentName + "_" + Theme + ".txt");
                // SaveFile sends its own success dialog. CanPrint is raised only after it returns
                // without throwing.
                SaveFile(savedFilePath);
                OnPropertyChanged("CanPrint");
            }
            catch
            {
                // Any failure, including characters invalid in a file name, is shown as one
                // generic error, and there is no saved file to print.
                savedFilePath = null;
                OnPropertyChanged("CanPrint");
                Messenger.Send(new InfoDialogMessage(Language.ErrorSaving));
            }
        }

        public void SaveFile(string filePath)
        {
            // The file is created or truncated. Disposing the writer at the end of the using block
            // flushes the text to disk.
            using (var writer = new StreamWriter(filePath, false))
            {
                writer.WriteLine(" " + Language.StudentName + ": " + StudentName);
                writer.WriteLine(" " + Language.TestResults + " ");
                writer.WriteLine(" " + Language.Theme + ": " + Theme);
                // Labels come from Language, so the file's wording follows the language active at
                // save time.
                writer.WriteLine($" {Language.Questions}: {TotalQuestionsCount}");
                writer.WriteLine($" {Language.CorrectAnswers}: {RightAnswersCount}");
                writer.WriteLine(" " + Language.TimeElapsed + ": " + ElapsedTime);
                writer.WriteLine($" {Language.Evaluation}: {Mark}");
                

                // Sent inside the using block, before the writer is disposed. Because SaveFile is
                // public, calling it directly skips Save's folder and name checks and leaves
                // savedFilePath unchanged.
                Messenger.Send(new InfoDialogMessage(Language.ResultsSavingSuccess));
            }
        }
    }
}
