/*
 * Base for view models. Derived classes pass a navigation service and a messenger to the protected
 * constructor, which exposes them read-only, and property changes are reported through
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Bravora.UI.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace Bravora.UI.Common
{
    /// <summary>
    /// Базовый класс для вью-моделей
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public string Name { get; set; }
        public INavigationService NavigationService { get; }

        public IMessenger Messenger { get; }

        protected BaseViewModel(INavigationService navigationService, IMessenger messenger)
        {
            NavigationService = navigationService;
            Messenger = messenger;
        }

        /// <summary>
        /// When called from a property setter with no argument, the compiler fills in that
        /// property's name. With no subscribers, nothing is raised.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Public so code outside the class hierarchy can raise a change for a named property,
        /// since OnPropertyChanged is protected.
        /// </summary>
        public void CallPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
