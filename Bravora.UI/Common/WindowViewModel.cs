/*
 * Base for window view models. It mirrors the navigation service's current page and reports
 * Current and CanChangeLanguage as changed after every navigation.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Bravora.UI.Navigation;
using Bravora.UI.ViewModels.Infrastructure;
using Bravora.UI.ViewModels.Theory;

namespace Bravora.UI.Common
{
    public abstract class WindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public INavigationService NavigationService { get; }

        public BaseViewModel Current => NavigationService.Current;

        public bool CanChangeLanguage
        {
            // Language switching is allowed only while a DummySelectionViewModel or
            // TheoryViewModel is current.
            get => Current is DummySelectionViewModel || Current is TheoryViewModel;
            // The assigned value is ignored; setting the property only raises the change so that
            // bindings read the getter again.
            set => OnPropertyChanged(nameof(CanChangeLanguage));
        }

        protected WindowViewModel(INavigationService navigationService)
        {
            NavigationService = navigationService;
            NavigationService.OnNavigated += NavigationServiceOnOnNavigated;
        }

        private void NavigationServiceOnOnNavigated(BaseViewModel viewModel)
        {
            OnPropertyChanged(nameof(Current));
            // Assigning false only serves to run the setter's notification.
            CanChangeLanguage = false;
        }

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
