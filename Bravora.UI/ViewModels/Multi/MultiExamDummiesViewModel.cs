/*
 * Gives a multi-dummy screen the shared collection of dummy view models and re-raises its
 * Localisation binding when a messenger string containing "ChangeLanguage" arrives. The setter
 * ignores the assigned value.
 */
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using System;
using System.Collections.ObjectModel;

namespace Bravora.UI.ViewModels.Multi
{
    public class MultiExamDummiesViewModel : BaseViewModel
    {
        public Language Localisation
        {
            get => LanguageLocalisation.getInstance();
            set=> OnPropertyChanged("Localisation");
        }
        public ObservableCollection<DummyViewModel> DummyCollection { get; set; }

       

        public MultiExamDummiesViewModel(INavigationService navigationService, GalaSoft.MvvmLight.Messaging.IMessenger messenger, ObservableCollection<DummyViewModel> dummyCollection)
            : base(navigationService, messenger)
        {
            // The instance passed in is kept, so changes made to it by other holders show here.
            DummyCollection = dummyCollection;
            messenger.Register<string>(this, Handler);
        }

        private void Handler(string obj)
        {
            if(obj.Contains("ChangeLanguage"))
            Localisation = new Language();
        }
    }
}
