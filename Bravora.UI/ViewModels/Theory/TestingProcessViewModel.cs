/*
 * Runs one timed theory test for a theme. Init loads the card file, and SetNewTest finds the card
 * whose name matches the theme, sets how many questions to ask, shows a first random question and
 * starts the clock. Each AnswerCommand goes through ApplyAnswers, which scores the shown question
 * in CheckAnswers and then either draws another unused question or calls Finish. A
 * System.Timers.Timer ticks each second, refreshes the Timer text on the UI thread and calls
 * Finish once the limit is reached. Finish runs once per test, guarded by hasFinished, and reports
 * the score through FinishAction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using Bravora.UI.Common;
using Bravora.UI.Common.Scripts;
using GalaSoft.MvvmLight.Messaging;
using Bravora.UI.Common.Scripts.Handbook;
using Bravora.UI.Navigation;

namespace Bravora.UI.ViewModels.Theory
{
    /// <summary>
    /// The UI-facing members are plain auto-properties, so each change is announced by an explicit
    /// OnPropertyChanged call after the value is set.
    /// </summary>
    internal class TestingProcessViewModel : BaseViewModel
    {
        /// <summary>
        /// Receives right answers, questions asked, theme name and elapsed time; it is raised at
        /// most once per test because Finish checks hasFinished.
        /// </summary>
        public Action<int, int, string, TimeSpan> FinishAction;

        private readonly Random random = new Random();
        /// <summary>
        /// Ids of the questions already shown in the current test, which GetRandomQuestionIndex
        /// skips; the list is cleared when a new test starts.
        /// </summary>
        private readonly List<int> previousQuestionIndexes = new List<int>();
        /// <summary>
        /// Time limit that each timer tick compares against the elapsed time.
        /// </summary>
        private readonly TimeSpan testPassingLimitMinutes = TimeSpan.FromMinutes(1);

        private XElement currentTest;
        /// <summary>
        /// 1-based number of the question being answered, compared with questionCountMax in
        /// ApplyAnswers; the public CurrentQuestionIndex is a separate counter used for display.
        /// </summary>
        private int currentQuestionIndex;
        /// <summary>
        /// Number of questions the test asks, never more than the number of questions on the card.
        /// </summary>
        private int questionCountMax;
        private int rightAnswersCount;
        private XElement testCardList;
        /// <summary>
        /// Set by Finish so that the timer and the last answer cannot both finish the same test.
        /// </summary>
        private bool hasFinished;
        private Timer timer;
        private TimeSpan elapsedTime;
        private DateTime startDateTime;

        public string ThemeName { get; set; }

        public XElement CurrentQuestion { get; set; }

        public int CurrentQuestionIndex { get; set; }

        public ImageSource CurrentQuestionImage { get; set; }

        public int CurrentQuestionImageHeight { get; set; }

        public string CurrentQuestionText { get; set; }

        public ObservableCollection<Answer> Answers { get; set; }

        public List<Answer> SelectedAnswers { get; set; }

        public string Timer { get; set; }

        public bool CanSetResult { get; set; }

        /// <summary>
        /// Hides the base member so bindings read the shared localisation object; UpdateLanguage is
        /// what announces a change.
        /// </summary>
        public new Language Language
        {
            get { return LanguageLocalisation.getInstance(); }
            set
            {
                OnPropertyChanged("Language");
            }
        }

        public Command AnswerCommand { get; set; }

        public TestingProcessViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {
            messenger.Register<string>(this, UpdateLanguage);
                AnswerCommand = new Command(obj => ApplyAnswers());
        }

        /// <summary>
        /// Any string message containing "ChangeLanguage" makes bindings re-read Language.
        /// </summary>
        private void UpdateLanguage(string message)
        {
            if (message.Contains("ChangeLanguage"))
            {
                OnPropertyChanged("Language");
            }
        }

        /// <summary>
        /// If the card file fails to load, the dialog is sent and no test starts.
        /// </summary>
        public void Init(Paragraph theme)
        {
            try
            {
                testCardList = XElement.Load(Paths.TestCards);
            }
            catch (Exception)
            {
                Messenger.Send(new InfoDialogMessage(Language.NoFilesFound));
                return;
            }

            SetNewTest(theme.Header);
        }

        /// <summary>
        /// Only the first card whose name attribute equals the given name is used, and cards with
        /// no name attribute are skipped.
        /// </summary>
        public void SetNewTest(string name)
        {
            foreach (var testCard in testCardList.Elements("card"))
            {
                 var testName = testCard.Attribute("name");
                if (testName == null)
                {
                    continue;
                }

                var testThemeHeader = testName.Value;
                if (testThemeHeader != name)
                {
                    continue;
                }

                previousQuestionIndexes.Clear();
                currentQuestionIndex = 1;
                rightAnswersCount = 0;
                hasFinished = false;
                CanSetResult = true;
                ThemeName = testThemeHeader;

                // Example: a card with 30 questions and a configured QuestionsCount of 20 gives
                // 20; with QuestionsCount 0 and count="10" it gives 10; with count="50" the check
                // below clamps it back to 30.
                questionCountMax = testCard.Elements("question").Count();
                if (TheoryContentConfiguration.Default.QuestionsCount > 0 &&
                    questionCountMax > TheoryContentConfiguration.Default.QuestionsCount)
                {
                    questionCountMax = TheoryContentConfiguration.Default.QuestionsCount;
                }
                else if (testCard.Attribute("count") != null &&
                         int.TryParse(testCard.Attribute("count").Value, out var testAttributeQuestionsCount))
                {
                    questionCountMax = testAttributeQuestionsCount;
                }

                if (questionCountMax > testCard.Elements("question").Count())
                {
                    questionCountMax = testCard.Elements("question").Count();
                }

                currentTest = testCard;
                // Set to 0 because SetNewQuestion increments it, so the first question is
                // displayed as number 1.
                CurrentQuestionIndex = 0;

                SetNewQuestion(GetRandomQuestionIndex());
                break;
            }

            // Starting or restarting the clock resets startDateTime, so elapsed time counts from
            // this point.
            StartTimer();
        }

        /// <summary>
        /// Collects the id attribute of each question on the card, removes the ids already shown
        /// and picks one of the rest at random; int.Parse throws if a question has no numeric id.
        /// </summary>
        private int GetRandomQuestionIndex()
        {
            var questionIndex = 0;

            var questionIndexes = new List<int>();
            foreach (XElement question in currentTest.Elements("question"))
            {
                questionIndexes.Add(int.Parse(question.Attribute("id").Value));
            }

            foreach (int index in previousQuestionIndexes)
            {
                questionIndexes.Remove(index);
            }

            // The upper bound of Random.Next is exclusive, so any remaining id may be picked.
            questionIndex = questionIndexes[random.Next(0, questionIndexes.Count)];
            if (!previousQuestionIndexes.Contains(questionIndex)) return questionIndex;

            questionIndex = random.Next(1, currentTest.Elements("question").Count());

            if (!previousQuestionIndexes.Contains(questionIndex)) return questionIndex;

            for (int i = 1; i < currentTest.Elements("question").Count(); i++)
            {
                if (!previousQuestionIndexes.Contains(i))
                {
                    questionIndex = i;
                }
            }

            return questionIndex;
        }

        /// <summary>
        /// Finds the question with the given id, shows its image, text and shuffled answers, and
        /// records the id as used; if no id matches, nothing changes.
        /// </summary>
        private void SetNewQuestion(int questionIndex)
        {
            foreach (XElement question in currentTest.Elements("question"))
            {
                if (int.Parse(question.Attribute("id").Value) != questionIndex) continue;

                // A question with an image attribute gets an image area 200 high; the Uri joins
                // Paths.TestImages and the attribute value and must form an absolute path.
                if (question.Attribute("image") != null)
                {
                    CurrentQuestionImageHeight = 200;
                    CurrentQuestionImage = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri(Paths.TestImages + question.Attribute("image")?.Value, UriKind.Absolute));
                }
                else
                {
                    CurrentQuestionImageHeight = 0;
                    CurrentQuestionImage = null;
                }

                previousQuestionIndexes.Add(questionIndex);

                // The displayed text comes from the first nested question element inside the
                // question element.
                CurrentQuestionText = question.Descendants("question").First().Value;
                SetAnswers(question);

                CurrentQuestionIndex++;

                CurrentQuestion = question;
                OnPropertyChanged("CurrentQuestionImage");
                OnPropertyChanged("CurrentQuestionImageHeight");
                OnPropertyChanged("CurrentQuestionText");
                OnPropertyChanged("CurrentQuestionIndex");
                OnPropertyChanged("CurrentQuestion");
                break;
            }
        }

        /// <summary>
        /// Shuffles the answers: indexes holds the positions not yet placed, and each pass moves a
        /// random one into Answers. Example with three answers: positions 0, 1 and 2; drawing 2,
        /// then 0, then 1 lists the answers in that order.
        /// </summary>
        private void SetAnswers(XElement questionXElement)
        {
            var answersCount = questionXElement.Elements("answer").Count();
            Answers = new ObservableCollection<Answer>();
            var indexes = new List<int>();
            for (int i = 0; i < answersCount; i++)
            {
                indexes.Add(i);
            }

            for (int i = 0; i < answersCount; i++)
            {
                var index = indexes[random.Next(0, indexes.Count)];
                Answers.Add(new Answer(questionXElement.Elements("answer").ElementAt(index).Value,
                    questionXElement.Elements("answer").ElementAt(index).Attribute("id")?.Value));
                indexes.Remove(index);
            }


            // A fresh, empty selection for each question; ApplyAnswers will not move on while it
            // is empty.
            SelectedAnswers = new List<Answer>();

            OnPropertyChanged("Answers");
            OnPropertyChanged("SelectedAnswers");
        }

        /// <summary>
        /// Any earlier timer is stopped first so only one ticks, and startDateTime is taken after
        /// Start.
        /// </summary>
        private void StartTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        
            timer = new Timer(1000);
            timer.Elapsed += TimerOnElapsed;
            timer.Start();
            startDateTime = DateTime.Now;
        }

        /// <summary>
        /// Example with questionCountMax 3: the first answer raises currentQuestionIndex to 2 and
        /// the second to 3, each drawing a new question; the third raises it to 4 and ends the
        /// test, so three questions are scored.
        /// </summary>
        private void ApplyAnswers()
        {
            if (SelectedAnswers.Count == 0)
            {
                Messenger.Send(new InfoDialogMessage(Language.ChooseAnswer));
                return;
            }

            CheckAnswers();

            if (++currentQuestionIndex <= questionCountMax)
            {
                SetNewQuestion(GetRandomQuestionIndex());
                CanSetResult = true;
            }
            else
            {
                // CanSetResult is set when the test starts and cleared here, so the last answer,
                // also of a one-question test, finishes it once.
                if (CanSetResult)
                {
                    Finish();
                    CanSetResult = false;
                }
            }

            OnPropertyChanged("CanSetResult");
        }

        /// <summary>
        /// A question counts as right when every answer marked right="1" has a selected answer with
        /// the same id; a question with no answer marked right also counts as right.
        /// </summary>
        private void CheckAnswers()
        {
            var isAllRight = true;
            foreach (var rightAnswer in CurrentQuestion.Elements("answer")
                .Where(x => x.Attribute("right")?.Value == "1"))
            {
                if (!SelectedAnswers.Any(x =>
                    x.Id.Equals(rightAnswer.Attribute("id")?.Value)))
                {
                    isAllRight = false;
                }
            }

            if (isAllRight)
            {
                rightAnswersCount++;
            }
            
        }
        
        /// <summary>
        /// Elapsed fires on a thread-pool thread, so the update is marshalled onto the WPF
        /// dispatcher before bound properties change; the hh:mm:ss text comes from the clock
        /// difference, not from a count of ticks.
        /// </summary>
        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    elapsedTime = DateTime.Now - startDateTime;
                    Timer = $"{elapsedTime.Hours:00}:{elapsedTime.Minutes:00}:{elapsedTime.Seconds:00}";
                    OnPropertyChanged("Timer");

                    if (elapsedTime >= testPassingLimitMinutes && !hasFinished)
                    {
                        Finish();
                    }
                });
            }
        }

        /// <summary>
        /// elapsedTime holds the value from the latest tick, so the reported time can lag the real
        /// time by up to a second.
        /// </summary>
        private void Finish()
        {
            if (hasFinished) return;
            hasFinished = true;
            timer.Stop();
            FinishAction?.Invoke(rightAnswersCount, questionCountMax, ThemeName, elapsedTime);
        }
    }
}
