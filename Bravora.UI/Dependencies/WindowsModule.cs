/*
 * Registers the main window with Autofac so it can be resolved with its dependencies.
 */
using Autofac;
using Bravora.UI.Views;

namespace Bravora.UI.Dependencies
{
    public class WindowsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<MainWindow>();
        }
    }
}
