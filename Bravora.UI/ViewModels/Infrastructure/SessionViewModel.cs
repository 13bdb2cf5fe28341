/*
 * Holds the bindable fields of one stored session row, filled in by the history loader. Each
 * setter stores its value and raises a change for that property name.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using Bravora.UI.Common;
using Bravora.UI.Navigation;

namespace Bravora.UI.ViewModels.Infrastructure
{
    public class SessionViewModel : BaseViewModel
    {
        private string manekenId;
        private string sessionId;
        private string timeView;
        private DateTime? time;
        private string studentName;
        private string studentGroup;

        /// <summary>
        /// Computed on each read from the localisation instance and the raw ManekenId. No setter
        /// here raises Dummy, so bindings update it only when they read it again.
        /// </summary>
        public string Dummy => $"{LanguageLocalisation.getInstance().Dummy} : {ManekenId}";

        public DateTime? Time
        {
            get => time;
            set
            {
                time = value;
                OnPropertyChanged("Time");
            }
        }
        public string StudentName
        {
            get => studentName;
            set
            {
                studentName = value;
                OnPropertyChanged("StudentName");
            }
        }

        public string StudentGroup
        {
            get => studentGroup;
            set
            {
                studentGroup = value;
                OnPropertyChanged("StudentGroup");
            }
        }
        public string ManekenId
        {
            get => manekenId;
            set
            {
                manekenId = value;
                OnPropertyChanged("ManekenId");
            }
        }

        public string SessionId
        {
            get => sessionId;
            set
            {
                sessionId = value;
                OnPropertyChanged("SessionId");
            }
        }

        public string TimeView
        {
            get => timeView;
            set
            {
                timeView = value;
                OnPropertyChanged("TimeView");
            }
        }

        /// <summary>
        /// Holds localised text, not a flag. The history loader sets it to the revived or the
        /// not-revived label.
        /// </summary>
        private string isDummyAlived;
        public string IsDummyAlived
        {
            get => isDummyAlived;
            set
            {
                isDummyAlived = value;
                OnPropertyChanged("IsDummyAlived");
            }
        }

        public SessionViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {
        }

        public override string ToString()
        {
            // Shows the dummy number one higher than its id, so id "2" prints as 3. A null id
            // converts to 0 and prints 1, and a non-numeric id throws FormatException.
            return $"{LanguageLocalisation.getInstance().Dummy}: {Convert.ToInt32(ManekenId) + 1}";
        }
    }
}
