/*
 * Lists the dummies found by a reconnect of the dummy controller and lets the user pick which ones
 * go to training, each with a student's name and group. A reconnect runs at construction and again
 * on refresh. Its callback fills or empties the list and turns refresh back on. The training
 * command writes the picks into the shared SelectedDummiesKeeper map, which MultiExamViewModel
 * later reads to build its dummies, and then navigates to practice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Bravora.Core;
using Bravora.Core.Actors.Messages.Network;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Configuration;
using Bravora.Core.Controllers;
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using Bravora.UI.ViewModels.Multi;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace Bravora.UI.ViewModels.Infrastructure
{
    public class DummySelectionViewModel : BaseViewModel
    {
        private ObservableCollection<DummyViewModel> availableDummies;
        private string connectionStatus;

        /// <summary>
        /// False while a reconnect is running. The refresh command's CanExecute reads it, and only
        /// the reconnect callback sets it back to true.
        /// </summary>
        private bool canRefresh;

        public Language Language
        {
            get => LanguageLocalisation.getInstance();
            // The assigned value is ignored. Any assignment only tells bindings to read the shared
            // localisation instance again.
            set
            {
                OnPropertyChanged("Language");
            }
        }

        public ICommand OnTrainingCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public string ConnectionStatus
        {
            get => connectionStatus;
            set
            {
                connectionStatus = value;
                OnPropertyChanged("ConnectionStatus");
            }
        }

        public ObservableCollection<DummyViewModel> AvailableDummies
        {
            get => availableDummies;
            set
            {
                availableDummies = value;
                OnPropertyChanged("AvailableDummies");
            }
        }

        public DummySelectionViewModel(INavigationService navigationService, IMessenger messenger, IMedicalSystem medicalSystem) : base(navigationService, messenger)
        {
            messenger.Register<string>(this, Handler);
            ConnectionStatus = "";
            AvailableDummies = new ObservableCollection<DummyViewModel>();
            // Replaces the shared selection map, so picks from an earlier visit are dropped before
            // this screen adds new ones.
            SelectedDummiesKeeper.StudentsDummiesIds = new Dictionary<string, Student>();
            RefreshCommand = new Command(obj =>
            {
                canRefresh = false;
                medicalSystem.Controller<ManekenController>().Reconnect(Callback);
            }, obj => canRefresh);
            // Enabled only while at least one dummy is selected. Maps each selected dummy's Id to
            // a new Student carrying the name and group entered for it.
            OnTrainingCommand = new Command(obj =>
                {
                    foreach (var dummyViewModel in AvailableDummies)
                    {
                        if (dummyViewModel.IsSelected)
                        {
                             SelectedDummiesKeeper.StudentsDummiesIds.Add(dummyViewModel.Id,(new Student()
                             {
                                 Name = dummyViewModel.StudentName,Group = dummyViewModel.StudentGroup
                             }));
                        }
                    }

                    if (AvailableDummies.Count > 0)
                    {
                        // Init runs after navigation because it reads the page that NavigateTo
                        // made current. With two of five dummies selected it gets 2, and if the
                        // current page is of another type, Init is skipped.
                        NavigationService.NavigateTo<PracticeViewModel>();
                        (NavigationService.Current as PracticeViewModel)?.Init(AvailableDummies.Count(x => x.IsSelected));
                    }
                },
                obj => AvailableDummies.Any(c => c.IsSelected));
            RefreshCommand.Execute(null);
        }

        private void Handler(string obj)
        {
            if (obj.Contains("ChangeLanguage"))
            {
                OnPropertyChanged("Language");
                foreach (var viewModel in AvailableDummies)
                {
                    viewModel.Localisation = Language;
                }
                // Checking CanExecute keeps a language change from starting a second reconnect
                // while one is still pending.
                if(RefreshCommand.CanExecute(null))
                    RefreshCommand.Execute(null);
            }
        }

        /// <summary>
        /// List changes are posted to the UI dispatcher, while the status text is set on the thread
        /// that runs the callback.
        /// </summary>
        private void Callback(ResponseMessage responseMessage)
        {
            switch (responseMessage.Type)
            {
                case ResponseMessage.ConnectionStatus.Reconnected:
                    DispatcherHelper.CheckBeginInvokeOnUI(()=>FillDummies(responseMessage.State));
                    ConnectionStatus = "";
                    break;
                case ResponseMessage.ConnectionStatus.Failed:
                    ConnectionStatus = LanguageLocalisation.getInstance().ConnectionStatus;
                    DispatcherHelper.CheckBeginInvokeOnUI(() => AvailableDummies.Clear());
                    break;
                // Any other status throws before canRefresh is restored, so refresh stays
                // disabled.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            canRefresh = true;
        }
        private void FillDummies(Dictionary<int,bool> dummies)
        {
            var config = CoreConfiguration.Default;
            var dummyName = config.ManekenName;
            // Builds a new collection instead of clearing the old one, so earlier selections and
            // student entries are discarded and bindings see one AvailableDummies change.
            AvailableDummies = new ObservableCollection<DummyViewModel>();
            foreach (var dummy in dummies)
            {
                // Key 3 gets Id "3" and a label made of the localised dummy word, the configured
                // ManekenName and 3. The entry's bool value is passed on unchanged.
                AvailableDummies.Add(new DummyViewModel(dummy.Key.ToString(),dummy.Value,$"{LanguageLocalisation.getInstance().Dummy} {dummyName} {dummy.Key}",true));
            }
        }
    }
}
