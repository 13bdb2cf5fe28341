/*
 * Builds the tutorials page once, at construction, by scanning the Paths.Tutorial folder for PDF
 * and HTM files, listing both lower-case and upper-case extensions.
 */
using Bravora.UI.Common;
using Bravora.UI.Common.Scripts;
using Bravora.UI.Common.Scripts.Handbook;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace Bravora.UI.ViewModels.Theory
{
    internal class TutorialsViewModel : BaseViewModel
    {
         public BrowserPage TutorialsPage { get; set; }
                
        public TutorialsViewModel(INavigationService navigationService, IMessenger messenger) : base(navigationService, messenger)
        {

            // The scan runs only here, so files added later appear only in a newly created view
            // model.
            TutorialsPage = Manager.HandBookDirectoryResourseScaning(new string[] {".pdf", ".htm", ".PDF", ".HTM"}, Paths.Tutorial);
        }
    }
}
