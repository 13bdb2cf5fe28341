/*
 * Holds the video player's state: setting Source raises its change notification and then calls
 * AutoPlayAction, while PauseAction and UpdatePositionAction are hooks assigned from outside this
 * class.
 */
using System;
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace Bravora.UI.ViewModels.Theory
{
    internal class VideoControlViewModel : BaseViewModel
    {
        private Uri source;

        public Action AutoPlayAction;

        public Action PauseAction;

        public Action<System.TimeSpan> UpdatePositionAction;

        public Uri Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
                OnPropertyChanged("Source");
                AutoPlayAction?.Invoke();
            }
        }

        /// <summary>
        /// Position raises no change notification, so readers such as VideosViewModel.Zoom get
        /// whatever value was last assigned.
        /// </summary>
        public TimeSpan Position { get; set; }
        
        public VideoControlViewModel(INavigationService navigationService, IMessenger messenger) :
            base(navigationService, messenger)
        {
        }
    }
}
