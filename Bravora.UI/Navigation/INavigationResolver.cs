/*
 * Declares how to obtain an instance of a type, either plainly or built from given arguments.
 */
namespace Bravora.UI.Navigation
{
    public interface INavigationResolver
    {
        T Get<T>();
        T Get<T>(params object[] arguments);
    }
}
