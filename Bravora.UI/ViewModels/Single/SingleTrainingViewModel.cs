/*
 * Drives a free training session for the first selected student-dummy pair. Commands arrive as
 * messenger strings and are dispatched in CommandHandler, rather than through ICommand properties.
 * Restart and save stop the current session and leave their follow-up in onSessionAction, which
 * OnSessionEnd runs once and clears, so that work waits until the session controller reports the
 * end. The constructor works out the pace gauge, pace chart, volume and compression chart bounds
 * once from the CPR and UI configuration.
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
using Bravora.DataAccess;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace Bravora.UI.ViewModels.Single
{
    public class SingleTrainingViewModel : PracticeItemViewModel, ISessionSnapshotSubscriber
    {
        private readonly IMedicalSystem medicalSystem;
        private string sessionId;
        private int paceGaugeFrom;
        private int paceGaugeTo;
        private int volumeChartFrom;
        private int volumeChartWidth;
        private int compressionDepth;
        private int compressionRelease;
        private int compressionReleaseWidth;
        private int paceChartFrom;
        private int paceChartTo;
        private string volumeSliderFrom;
        private string volumeSliderTo;
        /// <summary>
        /// This repository is used only by SaveTraining, to reload the stored session by id.
        /// </summary>
        private readonly ICprSessionRepository repository = new CprSessionRepository();
        private readonly UiConfiguration uiConfig = UiConfiguration.Instance;
        /// <summary>
        /// This is a one-shot continuation: it is set by RestartTraining or SaveTraining and
        /// consumed by OnSessionEnd.
        /// </summary>
        private Action onSessionAction;

        public SingleTrainingViewModel(INavigationService navigationService, 
            IMessenger messenger,
            IMedicalSystem medicalSystem)
            : base(navigationService, messenger)
        {


            Messenger.Register<string>(this, CommandHandler);
            // Unlike the exam view model, a null name or group is passed through unchanged here.
            Dummy = new DummyViewModel(SelectedDummiesKeeper.StudentsDummiesIds.Keys.First())
            {
                DummyName = $"{CoreConfiguration.Default.ManekenName} {SelectedDummiesKeeper.StudentsDummiesIds.First().Key}",
                StudentName = SelectedDummiesKeeper.StudentsDummiesIds.Values.First().Name,
                StudentGroup = SelectedDummiesKeeper.StudentsDummiesIds.Values.First().Group
            };

            var coreConf = CoreConfiguration.Default.CprConfiguration;

            int paceFrom = coreConf.CompressionRateEfficiencyParameter1;
            int paceTo = coreConf.CompressionRateEfficiencyParameter2;
            int volumeFrom = coreConf.VentilationEfficiencyParameter1;
            int volumeTo = coreConf.VentilationEfficiencyParameter2;
            double paceChartK = uiConfig.CompressionChartCoef;
            double volumeChartK = uiConfig.VentilationChartCoef;

            
            PaceGaugeFrom = paceFrom;
            PaceGaugeTo = coreConf.CompressionRateEfficiencyParameter2;
            // Note that volumeTo holds VentilationEfficiencyParameter2 and starts the band. With
            // volumeFrom 100, volumeTo 150 and a coefficient of 0.5, the band starts at 75 and is
            // (700-250)*0.5 = 225 wide, and the sliders read "150" and "600".
            VolumeChartFrom = Convert.ToInt32(volumeTo * volumeChartK);
            VolumeChartWidth = Convert.ToInt32((700 - volumeFrom - volumeTo) * volumeChartK);
            CompressionDepth = Convert.ToInt32(uiConfig.CompressionChartHeight - (40 - coreConf.DepthEfficiencyParameter) * paceChartK);
            // This uses the same shape as the multi-exam release value, with an offset of 550.
            // Height 300, coefficient 2 and release 10 give 830.
            CompressionRelease = Convert.ToInt32(uiConfig.CompressionChartHeight - paceChartK * coreConf.RealeaseEfficiencyParameter + 550.0);
            // This reads CompressionRelease, so it must follow the line above; with the example
            // above the width is 1150-830 = 320.
            CompressionReleaseWidth = 1150 - CompressionRelease;
            // For example, a paceFrom of 100 gives (100-80)*5+1200 = 1300.
            PaceChartFrom = (paceFrom - 80) * 5 + 1200;
            // This reads the PaceGaugeTo property, so it must follow its assignment; with paceFrom
            // 100 and a PaceGaugeTo of 120 the result is 100.
            PaceChartTo = (PaceGaugeTo - paceFrom) * 5;
            VolumeSliderFrom = volumeTo.ToString();
            VolumeSliderTo = (700 - volumeFrom).ToString();
            this.medicalSystem = medicalSystem;

            // This view model also receives its own broadcast, which the switch's default case
            // ignores.
            Messenger.Send("ResetTrainingButtonsState");
        }

        public DummyViewModel Dummy { get; set; }
        /// <summary>
        /// The labels are rebuilt on each read and refresh only through the explicit notifications
        /// in the Localisation setter.
        /// </summary>
        public string AverageVolume => $"{Localisation.AverageVolume} : {Dummy.AvgVolume} {Localisation.Ml}";
        public string Student => $"{Localisation.Student} : {Dummy.StudentName}";
        public string Group => $"{Localisation.Group} : {Dummy.StudentGroup}";
        public string Sec => $"{Dummy.FractionTime} {Localisation.Sec}";
        public string Min => $"{Dummy.CompressionPace} / {Localisation.Min}";
        public string Mm => $"{Dummy.AvgDepth} {Localisation.Mm}";
        public string VolumeSliderFrom
        {
            get => volumeSliderFrom;
            set
            {
                volumeSliderFrom = value;
                OnPropertyChanged(nameof(VolumeSliderFrom));
            }
        }

        public string VolumeSliderTo
        {
            get => volumeSliderTo;
            set
            {
                volumeSliderTo = value;
                OnPropertyChanged(nameof(VolumeSliderTo));
            }
        }
        public int PaceGaugeFrom
        {
            get => paceGaugeFrom;
            set
            {
                paceGaugeFrom = value;
                OnPropertyChanged(nameof(PaceGaugeFrom));
            }
        }

        public int PaceGaugeTo
        {
            get => paceGaugeTo;
            set
            {
                paceGaugeTo = value;
                OnPropertyChanged(nameof(PaceGaugeTo));
            }
        }

        public int PaceChartFrom
        {
            get => paceChartFrom;
            set
            {
                paceChartFrom = value;
                OnPropertyChanged(nameof(PaceChartFrom));
            }
        }

        public int PaceChartTo
        {
            get => paceChartTo;
            set
            {
                paceChartTo = value;
                OnPropertyChanged(nameof(PaceChartTo));
            }
        }
        public int VolumeChartFrom
        {
            get => volumeChartFrom;
            set
            {
                volumeChartFrom = value;
                OnPropertyChanged(nameof(VolumeChartFrom));
            }
        }
        public int VolumeChartWidth
        {
            get => volumeChartWidth;
            set
            {
                volumeChartWidth = value;
                OnPropertyChanged(nameof(VolumeChartWidth));
            }
        }

        public int CompressionDepth 
        {
            get => compressionDepth;
            set
            {
                compressionDepth = value;
                OnPropertyChanged(nameof(CompressionDepth));
            }
        }
        public int CompressionRelease
        {
            get => compressionRelease;
            set
            {
                compressionRelease = value;
                OnPropertyChanged(nameof(CompressionRelease));
            }
        }
        public int CompressionReleaseWidth
        {
            get => compressionReleaseWidth;
            set
            {
                compressionReleaseWidth = value;
                OnPropertyChanged(nameof(CompressionReleaseWidth));
            }
        }

        /// <summary>
        /// Each label is notified by name, so a new label property must be added to this list or it
        /// will keep the old language.
        /// </summary>
        public Language Localisation
        {
            get => LanguageLocalisation.getInstance();
            set
            {
                OnPropertyChanged("Localisation");
                OnPropertyChanged("AverageVolume");
                OnPropertyChanged("Student");
                OnPropertyChanged("Group");
                OnPropertyChanged("Sec");
                OnPropertyChanged("Min");
                OnPropertyChanged("Mm");
                Dummy.Localisation = new Language();
            }
        }

        /// <summary>
        /// The controller is looked up on every access, not cached.
        /// </summary>
        private ManekenController DummyController => medicalSystem.Controller<ManekenController>();

        private SessionController SessionController => medicalSystem.Controller<SessionController>();

        public void OnSnapshot(SnapshotMessage snapshotMessage)
        {
            Dummy.Cashe.Put(snapshotMessage.Snapshot);
        }

        /// <summary>
        /// When no continuation is set, as after Back, the end of a session does nothing more.
        /// </summary>
        public void OnSessionEnd()
        {
            onSessionAction?.Invoke();
            onSessionAction = null;
        }

        /// <summary>
        /// This sends whatever sessionId currently holds, even when no session was started.
        /// </summary>
        private void StopSessionWithoutSaving()
        {
            SessionController.StopSession(new StopSessionMessage(sessionId, false));
        }

        private void CommandHandler(string command)
        {
            switch (command)
            {
                case "ChangeLanguage":
                    Localisation = new Language();
                    break;
                case "Back":
                    DummyController.Send(Commands.Stop);
                    StopSessionWithoutSaving();
                    Dummy.CleanCharts();
                    break;
                // Charts are cleared before the new session so old data is not mixed with it.
                case "StartTraining":
                    Dummy.CleanCharts();
                    sessionId = Guid.NewGuid().ToString();
                    SessionController.StartSession<StartSessionMessage>(new StartSessionMessage(sessionId, SelectedDummiesKeeper.StudentsDummiesIds, this));
                    DummyController.Send(Commands.Start);
                    break;
                case "RestartTraining":
                    // The continuation is set before StopSessionWithoutSaving so that an end
                    // reported during the stop call already finds it. It starts a new session and
                    // sends Stop then Start to the dummy.
                    onSessionAction = () =>
                    {
                        sessionId = Guid.NewGuid().ToString();
                        SessionController.StartSession<StartSessionMessage>(new StartSessionMessage(sessionId, SelectedDummiesKeeper.StudentsDummiesIds, this));
                        DummyController.Send(Commands.Stop);
                        DummyController.Send(Commands.Start);
                    };
                    Dummy.CleanCharts();
                    StopSessionWithoutSaving();
                    break;
                case "SaveTraining":
                    onSessionAction = () =>
                    {
                        // OnSessionEnd may arrive off the UI thread, so the reload and the id
                        // reset are marshalled to it; sessionId is cleared only after GetById has
                        // read it.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            Dummy.SetFullSession(repository.GetById(sessionId, Dummy.Id));
                            sessionId = "";
                        });
                        // This runs outside the UI callback, so it may read TotalEfficiency before
                        // SetFullSession has run.
                        DummyController.Send(Dummy.TotalEfficiency >= 85 ? Commands.DummyAlive : Commands.DummyDead);
                    };
                    SessionController.StopSession(new StopSessionMessage(sessionId, true));
                    break;
                default:
                    break;
            }
        }

        public override void Destroy()
        {
            StopSessionWithoutSaving();
            // Unregister removes every messenger registration of this instance, so no further
            // strings reach CommandHandler.
            Messenger.Unregister(this);
        }
    }
}
