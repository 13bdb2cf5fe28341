/*
 * Runs one timed CPR exam across every dummy chosen on the selection screen. Dummy view models are
 * built from the shared SelectedDummiesKeeper map. The session controller is started with a fresh
 * session id and with this object as the snapshot subscriber, and each incoming snapshot is stored
 * in the cache of the dummy with the same id. CurrentContent switches between the class overview,
 * a single dummy's view and, once the session ends, the results view built from each dummy's full
 * session read from the repository. Restarting stops the running session and starts a new one, and
 * a flag tells OnSessionEnd which of the two ends it is seeing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Bravora.Core;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Configuration;
using Bravora.Core.Controllers;
using Bravora.Core.Utils;
using Bravora.DataAccess;
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using Bravora.UI.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace Bravora.UI.ViewModels.Multi
{
    public class MultiExamViewModel : PracticeItemViewModel, ISessionSnapshotSubscriber
    {
        private readonly IMedicalSystem medicalSystem;
        private DummyViewModel selectedDummy;
        private readonly ICprSessionRepository repository = new CprSessionRepository();
        private BaseViewModel currentContent;
        /// <summary>
        /// Set by restart just before it stops the old session, and cleared by the next
        /// OnSessionEnd.
        /// </summary>
        private bool isRestartSessionCommand;
        /// <summary>
        /// Decides whether ClassReview returns to the results or to the live overview.
        /// </summary>
        private bool isExamEnded;
        /// <summary>
        /// Identifies the running session in stop messages and when stored results are loaded per
        /// dummy.
        /// </summary>
        private string sessionId;
        private string sessionTime;


        public Language Localisation
        {
            get => LanguageLocalisation.getInstance();
            set
            {
                OnPropertyChanged(nameof(Localisation));
            }
        }
        public string SessionTime
        {
            get => sessionTime;
            set
            {
                sessionTime = value;
                OnPropertyChanged("SessionTime");
            }
        }

        public ICommand ClassReview { get; set; }
        public ICommand StartExamCommand { get; set; }
        public ICommand RestartExamCommand { get; set; }
        public ICommand StopExamCommand { get; set; }
        public BaseViewModel CurrentContent
        {
            get => currentContent;
            set
            {
                currentContent = value;
                OnPropertyChanged("CurrentContent");
            }
        }
        public ObservableRangeCollection<DummyViewModel> DummiesCollection { get; set; }

        public DummyViewModel SelectedDummy
        {
            get => selectedDummy;
            set
            {
                selectedDummy = value;
                OnPropertyChanged("SelectedDummy");
                // Only a selection with an id opens that dummy's view. Clearing the selection to
                // null leaves the current content as it is.
                if (value?.Id != null) ShowConcreteDummy(value.Id);
            }
        }

        public bool IsStarted { get; set; }

        public MultiExamViewModel(INavigationService navigationService, IMessenger messenger, IMedicalSystem medicalSystem)
            : base(navigationService, messenger)
        {
            this.medicalSystem = medicalSystem;
            CreateDummies();
            messenger.Register<string>(this,Handler);
            isRestartSessionCommand = false;
            // Enabled only while a dummy is open. Goes back to the class-wide view that matches
            // the exam's state, then clears the selection, which disables the command again.
            ClassReview = new Command(obj =>
            {
                if (isExamEnded)
                {
                    CurrentContent = new MultiExamResultViewModel(NavigationService, Messenger,DummiesCollection);
                }
                else
                {
                    CurrentContent = new MultiExamDummiesViewModel(navigationService, messenger, DummiesCollection);
                }

                SelectedDummy = null;
            }, obj => SelectedDummy != null);

            StartExamCommand = new Command(obj => StartExam(), obj => !IsStarted);
            // The old session is stopped with the restart flag already set, and StartExam then
            // builds fresh dummies and a new session id.
            RestartExamCommand = new Command(obj =>
            {
                isRestartSessionCommand = true;
                medicalSystem.Controller<SessionController>().StopSession(new StopSessionMessage(sessionId, false));
                isExamEnded = false;
                StartExam();
            }, obj => IsStarted);
            StopExamCommand = new Command(obj =>
            {
                // Stops the running session and clears the selection. The buttons follow
                // IsStarted, so Start becomes enabled and Restart and Stop become disabled.
                medicalSystem.Controller<SessionController>().StopSession(new StopSessionMessage(sessionId, true));
                SelectedDummy = null;
                IsStarted = false;
                OnPropertyChanged("IsStarted");
                Messenger.Send("StopExam");
            }, obj => IsStarted);
        }

        private void StartExam()
        {
            // Rebuilds the dummy view models so their snapshot caches start empty for each exam.
            // With a ReanimationMinutes of 2, the session is given a two-minute duration.
            CreateDummies();
            sessionId = Guid.NewGuid().ToString();
            medicalSystem.Controller<SessionController>().StartSession(new StartSessionWithTimeMessage(sessionId, SelectedDummiesKeeper.StudentsDummiesIds, this, TimeSpan.FromMinutes(CoreConfiguration.Default.CprConfiguration.ReanimationMinutes)));
            CurrentContent = new MultiExamDummiesViewModel(NavigationService, Messenger, DummiesCollection);
            SelectedDummy = null;
            IsStarted = true;
            OnPropertyChanged("IsStarted");
            Messenger.Send("StartExam");
        }

        private void Handler(string obj)
        {
            if(obj.Contains("ChangeLanguage"))
                Localisation = new Language();
            // Runs for every string message received, not only for language changes.
            // CurrentContent is already set, because CreateDummies runs in the constructor before
            // the handler is registered.
            CurrentContent.CallPropertyChanged("Localisation");
        }

        public void OnSnapshot(SnapshotMessage snapshotMessage)
        {
            // The elapsed time is shown as two-digit minutes and seconds separated by a colon.
            SessionTime = snapshotMessage.Snapshot.Time.ToString("mm\\:ss");
            foreach (var viewModel in DummiesCollection)
            {
                // Only the first dummy whose id matches receives the snapshot. A snapshot for an
                // id that is not in the collection is dropped.
                if (snapshotMessage.Snapshot.Id != viewModel.Id)
                    continue;
                viewModel.Cashe.Put(snapshotMessage.Snapshot);
                break;
            }
        }

        public void OnSessionEnd()
        {
            // As after the single exam: the menu is unlocked and the hub gets Stop before the
            // verdict. The end of a session stopped by a restart leaves the new exam locked.
            if (!isRestartSessionCommand)
                Messenger.Send("StopExam");
            // With no dummy selected, the lifted comparison is false and DummyDead is sent. A
            // selected dummy gets DummyAlive only when its score is above 85, so exactly 85 also
            // sends DummyDead.
            medicalSystem.Controller<ManekenController>().Send(SelectedDummy?.TotalEfficiency > 85 ? Commands.DummyAlive : Commands.DummyDead);

            if (isRestartSessionCommand)
            {
                isRestartSessionCommand = false;
            }
            else
            {
                IsStarted = false;
                OnPropertyChanged("IsStarted");
                isExamEnded = true;
                foreach (var viewModel in DummiesCollection)
                {
                    // Each dummy's stored session is read here on the calling thread. Only
                    // applying it to the view model is posted to the UI thread.
                    var session = repository.GetById(sessionId, viewModel.Id);
                    DispatcherHelper.CheckBeginInvokeOnUI(()=>viewModel.SetFullSession(session));
                }

                CurrentContent = new MultiExamResultViewModel(NavigationService, Messenger,DummiesCollection);
                // Cleared after the exam's own end, so a later stop before a new start sends an
                // empty id. The end of a session stopped by a restart keeps the new session's id.
                sessionId = "";
            }
        }

        private void CreateDummies()
        {
            DummiesCollection = new ObservableRangeCollection<DummyViewModel>();
            foreach (var pair in SelectedDummiesKeeper.StudentsDummiesIds)
            {
                var name = CoreConfiguration.Default.ManekenName;
                // Key "4" gets a label of the configured ManekenName followed by 4, along with the
                // student's name and group copied from the map.
                DummiesCollection.Add(new DummyViewModel(pair.Key)
                {
                    DummyName = $"{name} {Convert.ToInt32(pair.Key)}", IsMultiDummy = true, StudentName = pair.Value.Name, StudentGroup = pair.Value.Group
                });
            }

            // The new collection reaches the page through this overview view model.
            CurrentContent = new MultiExamDummiesViewModel(NavigationService, Messenger, DummiesCollection);
        }

        private void ShowConcreteDummy(string id)
        {
            // If no dummy matches the id, the content stays unchanged.
            foreach (var viewModel in DummiesCollection)
            {
                if (viewModel.Id != id)
                    continue;
                CurrentContent = new MultiExamConcreteViewModel(NavigationService, Messenger, viewModel);
                break;
            }
        }
    }
}
