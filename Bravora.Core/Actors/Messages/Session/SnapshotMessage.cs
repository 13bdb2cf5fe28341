/*
 * Wraps a single session snapshot, the type passed to ISessionSnapshotSubscriber.OnSnapshot.
 */
using Bravora.Domain.Snapshot;

namespace Bravora.Core.Actors.Messages.Session
{
    public class SnapshotMessage
    {
        public SnapshotMessage(CprSessionSnapshot snapshots)
        {
            Snapshot = snapshots;
        }

        public CprSessionSnapshot Snapshot { get; }
    }
}
