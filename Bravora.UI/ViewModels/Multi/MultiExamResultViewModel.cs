/*
 * Holds the shared dummy collection for the multi-exam result screen; it keeps the given instance
 * and registers no message handler.
 */
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using System.Collections.ObjectModel;

namespace Bravora.UI.ViewModels.Multi
{
    public class MultiExamResultViewModel : BaseViewModel
    {
        public ObservableCollection<DummyViewModel> DummyCollection { get; set; }

        public MultiExamResultViewModel(INavigationService navigationService, GalaSoft.MvvmLight.Messaging.IMessenger messenger, ObservableCollection<DummyViewModel> dummies)
            : base(navigationService, messenger)
        {
            DummyCollection = dummies;
        }
    }
}
