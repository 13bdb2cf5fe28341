/*
 * Contracts for the core. One is a disposable system exposing a logger and typed controller
 * lookup. The other is a subscriber that receives session snapshots and an end notice.
 */
using System;
using Bravora.Core.Controllers;
using Bravora.Core.Actors.Messages.Session;
using Akka.Event;

namespace Bravora.Core
{
    public interface IMedicalSystem : IDisposable
    {
        ILoggingAdapter Logger { get; }

        T Controller<T>() where T : Controller;
    }

    public interface ISessionSnapshotSubscriber
    {
        void OnSnapshot(SnapshotMessage snapshotMessage);

        void OnSessionEnd();
    }
}
