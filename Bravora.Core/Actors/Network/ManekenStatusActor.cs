/*
 * Actor that answers a "status" request with the nonzero device Ids seen in the data stream. On
 * "status" it records the sender and subscribes itself to ManekensDataMessage on the event stream.
 * Each data message first replies if the map is nonempty and an asker is waiting, then rebuilds
 * the map from that message. After replying, the actor stops and unsubscribes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bravora.Core.Actors.Messages.Session;
using Akka.Actor;

namespace Bravora.Core.Actors.Network
{
    internal class ManekenStatusActor : ReceiveActor
    {
        private IActorRef _lastAsker;
        private Dictionary<int, bool> Manekens = new Dictionary<int, bool>();

        public ManekenStatusActor()
        {
            ReceiveData();
        }


        public void ReceiveData()
        {
            Receive<ManekensDataMessage>(message =>
            {
                // The reply uses the map built from the previous message, before the current one
                // is applied.
                if (Manekens.Count != 0)
                    if (_lastAsker != null)
                    {
                        _lastAsker.Tell(new ReadOnlyDictionary<int, bool>(Manekens), Self);
                        _lastAsker = null;
                        Context.Stop(Self);
                        Context.System.EventStream.Unsubscribe(Self);
                    }
                // The map starts over whenever the entry count differs from the number of Ids
                // held.
                if (Manekens.Count != message.Data.Count)
                    Manekens = new Dictionary<int, bool>();
                foreach (var manekenData in message.Data)
                {
                    // Entries with Id 0 are never added, and every stored value is true.
                    if (manekenData.Id != 0 && !Manekens.Keys.Contains(manekenData.Id))
                        Manekens.Add(manekenData.Id, true);

                    // Ids absent from this message are dropped, so the map ends holding exactly
                    // this message's nonzero Ids.
                    var removable =
                        Manekens.Keys.Where(id => !message.Data.Select(data => data.Id).Contains(id)).ToList();
                    foreach (var id in removable)
                        Manekens.Remove(id);
                }
            });
            Receive<string>(message =>
            {
                if (message.Equals("status"))
                {
                    _lastAsker = Sender;
                    Context.System.EventStream.Subscribe(Self, typeof(ManekensDataMessage));
                }
            });
        }
    }
}
