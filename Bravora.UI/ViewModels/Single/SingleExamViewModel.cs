/*
 * Runs a timed exam for the first selected student-dummy pair through the medical system's session
 * and dummy controllers. CanNavigate gates the start and stop commands in opposite senses, so only
 * one is enabled at a time. While a session runs, OnSnapshot fills the dummy's cache. OnSessionEnd
 * sets the verdict, resets the command state and broadcasts the results over the messenger.
 * Destroy closes any session still open.
 */
using Bravora.Core;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Configuration;
using Bravora.Core.Controllers;
using Bravora.Core.Utils;
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using Bravora.UI.ViewModel;
using System;
using System.Linq;

namespace Bravora.UI.ViewModels.Single
{
    public class SingleExamViewModel : PracticeItemViewModel, ISessionSnapshotSubscriber
    {
        /// <summary>
        /// The setter ignores its value; it notifies only Localisation and resets the dummy's
        /// localisation.
        /// </summary>
        public Language Localisation
        {
            get => LanguageLocalisation.getInstance();
            set
            {
                OnPropertyChanged("Localisation");
                Dummy.Localisation = new Language();
            }
        }

        private readonly IMedicalSystem medicalSystem;
        private string sessionId;
        private bool canNavigate;

        public bool
            CanNavigate
        {
            get => canNavigate;
            set
            {
                canNavigate = value;
                OnPropertyChanged(nameof(CanNavigate));
            }
        }
        public System.Windows.Input.ICommand OnExamCommand { get; set; }
        public System.Windows.Input.ICommand StopExamCommand { get; set; }
        public DummyViewModel Dummy { get; set; }
        public bool IsExamStarted { get; set; }


        public SingleExamViewModel(INavigationService navigationService, GalaSoft.MvvmLight.Messaging.IMessenger messenger, IMedicalSystem medicalSystem)
            : base(navigationService, messenger)
        {
            this.medicalSystem = medicalSystem;

            string manekenName = CoreConfiguration.Default.ManekenName;
            // First throws if no student-dummy pair has been selected; a null group or name
            // becomes an empty string.
            Dummy = new DummyViewModel(SelectedDummiesKeeper.StudentsDummiesIds.First().Key)
            {
                DummyName = $"{manekenName} {SelectedDummiesKeeper.StudentsDummiesIds.First().Key}",
                StudentGroup = SelectedDummiesKeeper.StudentsDummiesIds.First().Value.Group ?? "",
                StudentName = SelectedDummiesKeeper.StudentsDummiesIds.First().Value.Name ?? ""
            };

            CanNavigate = true;
            // CanNavigate is cleared first so the start command is disabled before the session
            // starts. Each run gets a fresh GUID, and the time limit comes from
            // ReanimationMinutes, so a value of 2 means TimeSpan.FromMinutes(2).
            OnExamCommand = new Command(obj =>
            {
                CanNavigate = false;
                sessionId = Guid.NewGuid().ToString();
                medicalSystem.Controller<SessionController>().StartSession<StartSessionWithTimeMessage>(new StartSessionWithTimeMessage(this.sessionId, SelectedDummiesKeeper.StudentsDummiesIds, this, TimeSpan.FromMinutes(CoreConfiguration.Default.CprConfiguration.ReanimationMinutes)));
                IsExamStarted = true;
                OnPropertyChanged("IsExamStarted");
                Messenger.Send("StartExam");
                medicalSystem.Controller<ManekenController>().Send(Commands.StartExam);
            }, obj => CanNavigate);

            // The stop message carries true here, whereas StopSesion passes false.
            StopExamCommand = new Command(obj =>
            {
                medicalSystem.Controller<SessionController>().StopSession(new StopSessionMessage(this.sessionId, true));
                 CanNavigate = true;
                IsExamStarted = false;
                OnPropertyChanged("IsExamStarted");
                Messenger.Send("StopExam");

                medicalSystem.Controller<ManekenController>().Send(Commands.Stop);
            }, obj => !CanNavigate);
            messenger.Register<string>(this, Handler);

        }

        private void Handler(string obj)
        {
            if (obj.Contains("ChangeLanguage"))
                Localisation = new Language();
        }

        public void OnSnapshot(SnapshotMessage snapshotMessage)
        {
            Dummy.Cashe.Put(snapshotMessage.Snapshot);
        }

        public void OnSessionEnd()
        {
            // The 85 threshold is repeated for the controller command below; for example, an
            // efficiency of 84 shows DummyNotAlived and sends DummyDead.
            Dummy.IsDummyAlived = Dummy.TotalEfficiency >= 85 ? Localisation.DummyAlived : Localisation.DummyNotAlived;
            Dummy.IsDummyAliveShown = true;
            // The displayed current volume is replaced by the session average for the final view.
            Dummy.CurrentVolume = Dummy.AvgVolume;
            // A timed exam that ran out ends here as if stopped: start is enabled, stop is not.
            CanNavigate = true;
            IsExamStarted = false;
            OnPropertyChanged("IsExamStarted");
            // The session id is itself sent as a string message, so every string handler receives
            // it, including this class's Handler.
            Messenger.Send("StopExam");
            Messenger.Send("ExamResult");
            Messenger.Send(this.sessionId);
            Messenger.Send(Dummy);
            medicalSystem.Controller<ManekenController>().Send(Dummy.TotalEfficiency >= 85 ? Commands.DummyAlive : Commands.DummyDead);


        }

        /// <summary>
        /// Clearing sessionId makes a repeated call do nothing, because an empty id is skipped.
        /// </summary>
        private void StopSesion()
        {
            if (!string.IsNullOrEmpty(sessionId))
            {
                medicalSystem.Controller<SessionController>().StopSession(new StopSessionMessage(this.sessionId, false));
            }
            sessionId = "";
        }

        public override void Destroy()
        {
            // The open session is stopped before base teardown runs.
            StopSesion();
            base.Destroy();
        }
    }
}
