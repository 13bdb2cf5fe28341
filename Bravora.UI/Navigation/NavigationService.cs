/*
 * Resolves a new view model of the requested type, makes it Current and then raises OnNavigated;
 * as a single instance it keeps one Current app-wide.
 */
using Bravora.UI.Common;

namespace Bravora.UI.Navigation
{
    public class NavigationService : INavigationService
    {
        private readonly INavigationResolver resolver;

        public BaseViewModel Current { get; private set; }

        public event NavigationHandler OnNavigated;

        public NavigationService(INavigationResolver resolver)
        {
            this.resolver = resolver;
        }

        public void NavigateTo<T>() where T : BaseViewModel
        {
            Current = resolver.Get<T>();

            OnNavigated?.Invoke(Current);
        }
    }

}
