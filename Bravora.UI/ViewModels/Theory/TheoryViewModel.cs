/*
 * Each section command builds a new child view model and publishes it as ContentViewModel, so
 * reopening a section starts it afresh. Tutorials open on construction. Zoom requests from the
 * gallery and video sections fill ZoomViewModel with an image or video view model and hook a KeyUp
 * handler on the main window. Escape unhooks that handler, passes a zoomed video's position back
 * to the embedded player, and clears the layer.
 */
using System.Windows;
using System.Windows.Input;
using Bravora.UI.Common;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace Bravora.UI.ViewModels.Theory
{
    /// <summary>
    /// Hosts the theory sections and a zoom layer; Escape closes the zoom layer.
    /// </summary>
    internal class TheoryViewModel : BaseViewModel
    {
        public Language Localization => LanguageLocalisation.getInstance();

        /// <summary>
        /// An auto-property, so every assignment below is followed by an explicit
        /// OnPropertyChanged.
        /// </summary>
        public BaseViewModel ContentViewModel { get; set; }

        /// <summary>
        /// Null while no zoom layer is open. It is set by the two zoom methods and cleared only on
        /// Escape.
        /// </summary>
        public BaseViewModel ZoomViewModel { get; set; }

        public Command TutorialsCommand { get; set; }

        public Command GalleryCommand { get; set; }

        public Command VideoCommand { get; set; }

        public Command TestsCommand { get; set; }

        public Command SettingsCommand { get; set; }

        public TheoryViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {
                messenger.Register<string>(this, UpdateLanguage);
                TutorialsCommand = new Command(OpenTutorials);
            GalleryCommand = new Command(OpenGallery);
            SettingsCommand = new Command(OpenSettings);
            VideoCommand = new Command(OpenVideos);
            TestsCommand = new Command(OpenTests);
            // Called in the constructor so the content area shows tutorials from the start.
            OpenTutorials(null);
        }

        private void OpenTests(object obj)
        {
            // No callbacks are attached to the testing section.
            ContentViewModel = new TestingViewModel(NavigationService, Messenger);
            OnPropertyChanged("ContentViewModel");
        }

        private void OpenVideos(object obj)
        {
            var videoViewModel = new VideosViewModel(NavigationService, Messenger);
            // Zoom requests from this instance reach ZoomVideoAction with the source and the
            // current playback position.
            videoViewModel.ZoomAction += ZoomVideoAction;
                ContentViewModel = videoViewModel;
                OnPropertyChanged("ContentViewModel");
        }

        private void OpenSettings(object obj)
        {
                ContentViewModel = new TheorySettingsViewModel(NavigationService, Messenger);
                OnPropertyChanged("ContentViewModel");
        }

        private void OpenGallery(object obj)
        {
            var galleryViewModel = new GalleryViewModel(NavigationService, Messenger);
            // Gallery zoom requests carry only the image.
            galleryViewModel.ZoomAction += ZoomAction;
            ContentViewModel = galleryViewModel;
            OnPropertyChanged("ContentViewModel");
        }

        private void ZoomAction(System.Windows.Media.ImageSource image)
        {
            // Each zoom adds the KeyUp handler that Escape removes, once: a second zoom before
            // Escape takes the first one off.
            if (Application.Current.MainWindow != null) Application.Current.MainWindow.KeyUp -= MainWindowOnKeyUp;
            if (Application.Current.MainWindow != null) Application.Current.MainWindow.KeyUp += MainWindowOnKeyUp;
            ZoomViewModel = new ImageViewModel(NavigationService, Messenger)
            {
                Image = image
            };
                OnPropertyChanged("ZoomViewModel");
        }

        private void ZoomVideoAction(System.Uri uri, System.TimeSpan position)
        {
            // The same remove-then-add as in ZoomAction, so switching from a zoomed image to a
            // zoomed video still leaves one handler attached.
            if (Application.Current.MainWindow != null) Application.Current.MainWindow.KeyUp -= MainWindowOnKeyUp;
            if (Application.Current.MainWindow != null) Application.Current.MainWindow.KeyUp += MainWindowOnKeyUp;
            // Copying the position makes the zoomed player start where the embedded one was.
            var videoControlViewModel = new VideoControlViewModel(NavigationService, Messenger)
            {
                Source = uri,
                Position = position
            };
                ZoomViewModel = videoControlViewModel;
                OnPropertyChanged("ZoomViewModel");
        }

        /// <summary>
        /// Before closing a zoomed video, its position is handed back so the embedded player
        /// resumes where the zoomed one stopped.
        /// </summary>
        private void MainWindowOnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Unhooked first, so later key presses are ignored until the next zoom hooks it
                // again.
                if (Application.Current.MainWindow != null) Application.Current.MainWindow.KeyUp -= MainWindowOnKeyUp;
                // Applies only while the videos section is shown. In the gallery, Escape just
                // closes the layer.
                if (ContentViewModel is VideosViewModel viewModel)
                {
                    // Falls back to zero when the zoom layer held an image rather than a video.
                    viewModel.VideoControl.UpdatePositionAction?.Invoke((ZoomViewModel as VideoControlViewModel)?.Position ?? System.TimeSpan.Zero);
                }
                // Setting this to null removes the zoom layer from the view.
                ZoomViewModel = null;
                OnPropertyChanged("ZoomViewModel");
            }
        }

        private void OpenTutorials(object obj)
        {
            ContentViewModel = new TutorialsViewModel(NavigationService, Messenger);
            OnPropertyChanged("ContentViewModel");
        }

        private void UpdateLanguage(string message)
        {
                // The Localization getter returns the shared instance, so a change notification is
                // all that is needed to refresh the texts.
                if (message.Contains("ChangeLanguage"))
                {
                    OnPropertyChanged("Localization");
                }
        }
    }
}
