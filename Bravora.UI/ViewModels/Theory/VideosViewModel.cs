/*
 * Drives the videos section: it scans Paths.Video into a browsable page, owns a
 * VideoControlViewModel for playback and offers a zoom command. Zoom pauses the player and hands
 * its current source and position to ZoomAction, so the receiver can continue from the same point.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using Bravora.UI.Common;
using Bravora.UI.Common.Scripts;
using Bravora.UI.Common.Scripts.Handbook;
using Bravora.UI.Navigation;

namespace Bravora.UI.ViewModels.Theory
{
    internal class VideosViewModel : BaseViewModel
    {
        public Action<Uri, TimeSpan> ZoomAction;
        
        public BrowserPage VideosPage { get; set; }

        public VideoControlViewModel VideoControl { get; set; }

        public Command ZoomCommand { get; set; }

        public VideosViewModel(INavigationService navigationService, IMessenger messenger)
            : base(navigationService, messenger)
        {
            // Unlike the tutorials scan, this one is given an empty extension array.
            VideosPage = Bravora.UI.Common.Scripts.Handbook.Manager.HandBookDirectoryResourseScaning(new string[] {}, Paths.Video);
            VideoControl = new VideoControlViewModel(navigationService, messenger);
            ZoomCommand = new Command(Zoom);
        }

        private void Zoom(object obj)
        {
            // Zoom does nothing until a video source has been set.
            if (VideoControl.Source == null) return;
            VideoControl.PauseAction?.Invoke();
            ZoomAction?.Invoke(VideoControl.Source, VideoControl.Position);
        }
    }
}
