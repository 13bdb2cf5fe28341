/*
 * Autofac module that registers MainWindow as a type the container can resolve.
 */
using Autofac;
using Bravora.UI.Views;

namespace Bravora.UI.Infrastructure
{
    internal class UiDependencyModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<MainWindow>();
        }
    }
}
