/*
 * Shows the stored CPR sessions for review, each labelled with its student, its stop time and
 * whether the dummy counts as revived. Sessions are read from the repository on a background task
 * and scored from their compressions and ventilations, with coefficients from the snapshot
 * configuration. They then go to the UI dispatcher as a new collection sorted newest first. A
 * language change reloads the list so the computed labels are rebuilt in the new language. The
 * selected session can be opened in the reporter window, or deleted after a confirmation dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Bravora.Core.Configuration;
using Bravora.DataAccess;
using Bravora.Domain.Session;
using Bravora.Domain.Snapshot;
using Bravora.Domain.Utils;
using Bravora.UI.Common;
using GalaSoft.MvvmLight.Messaging;
using Bravora.Reporter;
using Bravora.UI.Navigation;
using Bravora.UI.ViewModel;

namespace Bravora.UI.ViewModels.Infrastructure
{
    public class HistoryViewModel : PracticeItemViewModel
    {
        /// <summary>
        /// The repository and the snapshot configuration are each obtained once per view model and
        /// used by both the loader and the delete path.
        /// </summary>
        private readonly ICprSessionRepository repository = new CprSessionRepository();
        private ObservableCollection<SessionViewModel> sessionsCollection;
        private readonly Configuration config = CoreConfiguration.Default.SnapshotConfiguration();
        public Language Localisation
        {
            get => LanguageLocalisation.getInstance();
            set
            {
                // The assigned value is ignored. Setting it refreshes bindings and reloads the
                // sessions, because each row's revived label is localised text fixed at load time.
                OnPropertyChanged("Localisation");
                GetSessions();
            }
        }

        /// <summary>
        /// Has no change notification of its own, so GetSessions raises IsLoading by hand around
        /// the load.
        /// </summary>
        public bool IsLoading { get; set; }
        public ICommand OnSaveCommand { get; set; }
        public ICommand OnDeleteCommand { get; set; }
        public ObservableCollection<SessionViewModel> SessionsCollection
        {
            get => sessionsCollection;
            set
            {
                sessionsCollection = value;
                OnPropertyChanged("SessionsCollection");
            }
        }

        public SessionViewModel SelectedSession { get; set; }

        public InfoDialogViewModel MessageDialog { get; set; }

        public HistoryViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {
            // Opens the reporter window for the selected session's id and dummy id. Both commands
            // are enabled only while a session is selected.
            OnSaveCommand = new Command(obj =>
            {
                var app = new Bravora.Reporter.MainWindow(SelectedSession.SessionId,SelectedSession.ManekenId);
                app.Show();

            }, obj => SelectedSession != null);

            OnDeleteCommand = new Command(obj =>
            {
                DeleteRequest();
            }, obj => SelectedSession != null);

            SessionsCollection = new ObservableCollection<SessionViewModel>();
            GetSessions();
            messenger.Register<string>(this, Handler);
        }

        private void DeleteRequest()
        {
            // The dialog is shown by raising MessageDialog after both actions are attached. Either
            // action closes it by clearing the property, and only Apply goes on to delete.
            MessageDialog = new InfoDialogViewModel(NavigationService, Messenger)
            {
                Message = Localisation.DeleteSessionRequest,
                CanCancel = true,
            };
            MessageDialog.CancelAction += () =>
            {
                MessageDialog = null;
                OnPropertyChanged("MessageDialog");
            };
            MessageDialog.ApplyAction += () =>
            {
                MessageDialog = null;
                OnPropertyChanged("MessageDialog");
                Delete();
            };
            OnPropertyChanged("MessageDialog");
        }

        private void Delete()
        {
            // Uses the selection as it is at confirmation time, then reloads the whole list from
            // the repository.
            repository.Delete(SelectedSession.SessionId, SelectedSession.ManekenId);
            GetSessions();
        }

        private void Handler(string obj)
        {
            if (obj.Contains("ChangeLanguage"))
                Localisation = new Language();
        }

        private void GetSessions()
        {
            // The loading flag is raised on the calling thread before the task starts.
            IsLoading = true;
            OnPropertyChanged("IsLoading");
            var factory = new TaskFactory();
            factory.StartNew(() =>
            {
                var sortedSessions = new List<SessionViewModel>();
                var sessionsFromDb = repository.GetAll();
                foreach (var session in sessionsFromDb)
                {
                    // The label starts as not revived and switches only when the total reaches 85
                    // or more, so exactly 85 counts as revived while 84 does not.
                    var isDummyAlived = LanguageLocalisation.getInstance().DummyNotAlived;
                    var totalEfficiency = CalculateTotalEff(session);
                    
                    if (totalEfficiency >= 85)
                    {
                        isDummyAlived = LanguageLocalisation.getInstance().DummyAlived;
                    }
                    // Sessions with no StopTime are left out of the list, which keeps the cast to
                    // DateTime below from failing.
                    if (session.StopTime != null)
                    {
                        // TimeView shows day.month and a two-digit year, then two spaces, then the
                        // hours and minutes on a 24-hour clock.
                        sortedSessions.Add(new SessionViewModel(NavigationService, Messenger)
                        {
                            SessionId = session.SessionId,
                            TimeView = ((DateTime)session.StopTime).ToString("dd.MM.yy  HH:mm"),
                            ManekenId = session.ManekenId,
                            Time = session.StopTime,
                            StudentName = session.StudentName,
                            StudentGroup = session.StudentGroup,
                            IsDummyAlived = isDummyAlived
                        });
                    }
                }

                sortedSessions = sortedSessions.OrderByDescending(u => u.Time).ToList();

                // Invoke blocks the worker until the UI thread has swapped in the new collection
                // and cleared the loading flag. A null Dispatcher skips the update.
                Application.Current.Dispatcher?.Invoke(() =>
                {
                    SessionsCollection = new ObservableCollection<SessionViewModel>();
                    foreach (var sortedSession in sortedSessions)
                    {
                        SessionsCollection.Add(sortedSession);
                    }

                    OnPropertyChanged("SessionsCollection");
                    IsLoading = false;
                    OnPropertyChanged("IsLoading");
                });
            }).ContinueWith(task => Application.Current.Dispatcher?.Invoke(() =>
            {
                // A failed load ends the loading indicator and shows its error.
                IsLoading = false;
                OnPropertyChanged("IsLoading");
                // task.Exception wraps the failure in an AggregateException, so the dialog shows
                // the message of its first inner exception.
                Messenger.Send(new InfoDialogMessage(task.Exception.InnerException.Message));
            }), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Weights the two part scores with the configured compression and ventilation coefficients
        /// and truncates the result toward zero, so 84.9 becomes 84 and counts as not revived.
        /// </summary>
        private int CalculateTotalEff(CprSession session)
        {
            var compressionEff = CalculateCompressionEff(session);
            var ventilationEff = CalculateVentilationEff(session);
            
            var totalEff = (int)CprSessionSnapshot.CalculateReanimationEfficiency(
                compressionEff, ventilationEff,
                config.CompressionTotalEfficiencyCoef, config.VentilationTotalEfficiencyCoef);
            return totalEff;
        }

        private int CalculateCompressionEff(CprSession session)
        {
            // Flattens the compressions of every cycle into one list that all four part scores
            // read.
            var compressions = session.Cycles.SelectNestedCollections(cycle => cycle.Compressions).ToList();

            var releasesEfficiency = CompressionSnapshot.CalculateRealeaseEfficiency(compressions,
                config.RealeaseEfficiencyParameter);

            var depthEfficiency = CompressionSnapshot.CalculateDepthEfficiency(compressions,
                config.DepthEfficiencyParameter);

            var rateEfficiency = CompressionSnapshot.CalculateRateEfficiency(
                CompressionSnapshot.CalculateTotalRate(compressions), config.CompressionRateEfficiencyParameter);

            var handPositionEfficiency = CompressionSnapshot.CalculateHandPositionEfficiency(
                CompressionSnapshot.CalculateRightHandPositionPercent(compressions));

            // Math.Round uses banker's rounding by default, so 72.5 becomes 72 and 73.5 becomes
            // 74.
            return (int)Math.Round(CompressionSnapshot.CalculateCompressionEfficiency(releasesEfficiency,
                depthEfficiency, rateEfficiency, handPositionEfficiency));
        }

        private int CalculateVentilationEff(CprSession session)
        {
            var ventilations = session.Cycles
                .SelectNestedCollections(cycle => cycle.Ventilation).ToList();

            // The ventilation score is truncated by the cast instead of being rounded like the
            // compression score.
            return (int)VentilationSnapshot.CalculateVentilationEfficiency(
                ventilations,
                config.VentilationEfficiencyParameter1, config.VentilationEfficiencyParameter2);
        }
    }
}
