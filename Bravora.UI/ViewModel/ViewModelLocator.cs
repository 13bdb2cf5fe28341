using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace Bravora.UI.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // The provider must be set before Main is read, because Main resolves through
            // ServiceLocator.Current.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            // SimpleIoc returns the same cached instance from GetInstance, so every binding to
            // Main shares one view model.
            SimpleIoc.Default.Register<MainViewModel>();
        }

        /// <summary>
        /// Gets the MainViewModel property.
        /// </summary>
        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        /// <summary>
        /// Cleanups this instance.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
