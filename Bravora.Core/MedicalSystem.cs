/*
 * Owns the actor system and an Autofac container. The constructor creates both and starts the
 * top-level ManekenDataProvider actor that ManekenController addresses by name. Controller<T>
 * resolves any Controller type from this assembly, and Autofac's default lifetime gives a new
 * controller on each call. Every controller is handed the shared actor system on activation.
 * Dispose shuts down the actor system, then the container.
 */
using System;
using System.Reflection;
using Akka.Actor;
using Akka.Event;
using Autofac;
using Autofac.Core;
using Bravora.Core.Actors.Network;
using Bravora.Core.Controllers;

namespace Bravora.Core
{
    public class MedicalSystem : IMedicalSystem, IDisposable
    {
        private IContainer container;
        private ActorSystem ActorSystem { get; }
        public ILoggingAdapter Logger => ActorSystem.Log;

        public MedicalSystem()
        {
            ActorSystem = ActorSystem.Create("system");
            BuildContainer();
            ActorSystem.ActorOf(ManekenDataProvider.Props(), "ManekenDataProvider");
        }

        public T Controller<T>() where T : Controller
        {
            return container.Resolve<T>();
        }

        public void Dispose()
        {
            ActorSystem.Dispose();
            container.Dispose();
        }

        private void BuildContainer()
        {
            var b = new ContainerBuilder();

            b.RegisterInstance(ActorSystem).As<ActorSystem>().SingleInstance();
            b.RegisterAssemblyTypes(GetType().Assembly).AssignableTo<Controller>().OnActivating(args =>
            {
                var i = args.Instance as Controller;
                if (i != null)
                {
                    i.System = args.Context.Resolve<ActorSystem>();
                }
            });
            container = b.Build();
        }
    }
}
