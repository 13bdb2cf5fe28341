using Bravora.UI.Common;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace Bravora.UI.ViewModel
{
    /// <summary>
    /// The base class for all practice item classes.
    /// </summary>
    public class PracticeItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PracticeItemViewModel" /> class.
        /// </summary>
        protected PracticeItemViewModel(INavigationService navigationService, IMessenger messenger): base(navigationService, messenger) { }

        /// <summary>
        /// Destroys this instance.
        /// </summary>
        public virtual void Destroy()
        {
            
        }
    }
}
