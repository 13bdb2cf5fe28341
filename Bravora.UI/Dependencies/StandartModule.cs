/*
 * Registers the shared services with Autofac. The navigation service and medical system are single
 * instances, so every view model sees the same ones, and the messenger resolves to the global
 * default instance.
 */
using Autofac;
using GalaSoft.MvvmLight.Messaging;
using Bravora.Core;
using Bravora.UI.Navigation;

namespace Bravora.UI.Dependencies
{
    public class StandartModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<AutofacNavigationResolver>().As<INavigationResolver>();
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.Register(c => Messenger.Default).As<IMessenger>();
            builder.RegisterType<MedicalSystem>().As<IMedicalSystem>().SingleInstance();
        }
    }
}
