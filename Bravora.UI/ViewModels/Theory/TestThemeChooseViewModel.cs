/*
 * Reads the test card file once, in the constructor, and turns each card element into a Paragraph
 * whose Header is the card's name. If loading fails, a dialog is sent and the list stays empty.
 * Choosing a theme re-announces CanStart, and StartCommand passes the selected Paragraph to
 * StartAction, which the owner assigns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Bravora.UI.Common;
using Bravora.UI.Common.Scripts;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace Bravora.UI.ViewModels.Theory
{
    /// <summary>
    /// Lists test themes from the card file's name attributes; start is possible only once a theme
    /// is selected.
    /// </summary>
    internal class TestThemeChooseViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned by the host. The command body below does not check CanStart, so if it runs with
        /// nothing selected, null is passed on.
        /// </summary>
        public Action<Paragraph> StartAction;

        private Paragraph selectedTheme;

        public Command StartCommand { get; set; }

        public ObservableCollection<Paragraph> Themes { get; set; }

        public Paragraph SelectedTheme
        {
            get
            {
                return selectedTheme;
            }
            set
            {
                selectedTheme = value;
                OnPropertyChanged("SelectedTheme");
                // CanStart is computed from SelectedTheme and has no setter, so it must be
                // re-announced whenever the selection changes.
                OnPropertyChanged("CanStart");
            }
        }

        /// <summary>
        /// Hides the base member. The getter returns the shared localisation instance, and the
        /// setter ignores its value and only raises a change so bound texts refresh.
        /// </summary>
        public new Language Language
        {
            get { return LanguageLocalisation.getInstance(); }
            set
            {
                OnPropertyChanged("Language");
            }
        }

        public bool CanStart
        {
            get { return SelectedTheme != null; }
        }
        
        public TestThemeChooseViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {
            // Any string message containing "ChangeLanguage" refreshes the Language binding.
            messenger.Register<string>(this, UpdateLanguage);

            StartCommand = new Command(obj =>
            {
                StartAction?.Invoke(SelectedTheme);
            });

            var questions = new List<Paragraph>();

            try
            {
                var testCardList = XElement.Load(Paths.TestCards);
                questions.AddRange(from card in testCardList.Elements("card")
                    select new Paragraph()
                    {
                        // A card without a name attribute gets no header.
                        Header = card.Attributes("name").FirstOrDefault() == null
                            ? null
                            : card.Attributes("name").FirstOrDefault()?.Value,
                    });
            }
            catch (Exception)
            {
                // Any exception, including a missing file, ends up here. Themes is still created
                // below, so the binding never sees null.
                Messenger.Send(new InfoDialogMessage(Language.NoFilesFound));
            }

            // Themes is built only here and is never reloaded afterwards.
            Themes = new ObservableCollection<Paragraph>(questions);
        }

        private void UpdateLanguage(string message)
        {
            if (message.Contains("ChangeLanguage"))
            {
                OnPropertyChanged("Language");
            }
        }
    }
}
