/*
 * Declares view-model navigation: navigating to a view model type, reading the current view model,
 * and an event that carries a view model.
 */
using Bravora.UI.Common;

namespace Bravora.UI.Navigation
{
    public delegate void NavigationHandler(BaseViewModel viewModel);

    public interface INavigationService
    {
        event NavigationHandler OnNavigated;

        BaseViewModel Current { get; }

        void NavigateTo<T>() where T : BaseViewModel;
    }
}
