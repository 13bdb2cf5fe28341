/*
 * Two small view models for the handbook gallery. GalleryViewModel loads the gallery page when it
 * is constructed, and ImageViewModel holds one image for display and refreshes its localized texts
 * on language-change messages.
 */
using System.Windows.Media;
using Bravora.UI.Common;
using Bravora.UI.Common.Scripts;
using Bravora.UI.Common.Scripts.Handbook;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Bravora.UI.ViewModels.Theory
{
    class GalleryViewModel : BaseViewModel
    {
        public BrowserPage GalleryPage { get; set; }

        public Action<ImageSource> ZoomAction { get; set; }

        public GalleryViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {
            // Built once, from Paths.Gallery with an empty string array. The public setter lets
            // callers replace it later.
            GalleryPage = Manager.HandBookDirectoryResourseScaning(new string[0], Paths.Gallery);
        }
    }

    class ImageViewModel : BaseViewModel
    {
        private ImageSource image;

        public Language Localization { get => LanguageLocalisation.getInstance(); }
        public ImageSource Image
        {
            get => image;
            set
            {
                image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        public ImageViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {
            messenger.Register<string>(this, UpdateLanguage);
        }

        /// <summary>
        /// Only messages containing "ChangeLanguage" are handled, and any other string is ignored.
        /// </summary>
        private void UpdateLanguage(string message)
        {
            if (message.Contains("ChangeLanguage"))
                OnPropertyChanged(nameof(Localization));
        }
    }
}
