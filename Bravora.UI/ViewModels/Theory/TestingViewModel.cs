/*
 * Hosts the testing section by swapping ContentViewModel between three steps: choosing a theme,
 * running the test and showing its results. Each step's callback builds the next view model and
 * raises ContentViewModel so the view shows it, and the results' BackAction returns to theme
 * choice, closing the loop.
 */
using Bravora.UI.Common;
using Bravora.UI.Common.Scripts.Handbook;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace Bravora.UI.ViewModels.Theory
{
    internal class TestingViewModel : BaseViewModel
    {
        public BaseViewModel ContentViewModel { get; set; }

        public TestingViewModel(INavigationService navigationService, IMessenger messenger) : base(
            navigationService, messenger)
        {
            OpenThemeChooseView();
        }

        public void OpenThemeChooseView()
        {
            var viewModel = new TestThemeChooseViewModel(NavigationService, Messenger);
            viewModel.StartAction += StartAction;
            ContentViewModel = viewModel;
            OnPropertyChanged("ContentViewModel");
        }

        /// <summary>
        /// FinishAction is attached before Init, so the handler is already in place when the test's
        /// timer starts.
        /// </summary>
        private void StartAction(global::Bravora.UI.Common.Scripts.Paragraph paragraph)
        {
            var viewModel = new TestingProcessViewModel(NavigationService, Messenger);
            viewModel.FinishAction += FinishAction;

            viewModel.Init(paragraph);
            ContentViewModel = viewModel;
            OnPropertyChanged("ContentViewModel");
        }

        /// <summary>
        /// answersCount receives the number of questions asked, which is passed on with the score,
        /// the theme and the time.
        /// </summary>
        private void FinishAction(int rightAnswers, int answersCount, string theme, System.TimeSpan elapsed)
        {
            var viewModel = new TestingResultsViewModel(NavigationService, Messenger);
            viewModel.BackAction += OpenThemeChooseView;
            viewModel.Init(rightAnswers, answersCount, theme, elapsed);
            ContentViewModel = viewModel;
            OnPropertyChanged("ContentViewModel");
        }
    }
}
