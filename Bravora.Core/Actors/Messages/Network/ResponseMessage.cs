/*
 * Reports the result of a reconnect attempt. A Failed result has an empty state map. A Reconnected
 * result maps each 1-based position in the data batch to whether that entry has a nonzero Id.
 */
using System.Collections.Generic;
using System.Linq;
using Bravora.Core.Actors.Messages.Session;

namespace Bravora.Core.Actors.Messages.Network
{
    public class ResponseMessage
    {
        private ResponseMessage(ConnectionStatus type, ManekensDataMessage state)
        {
            Type = type;
            // Keys follow the order of Data starting at 1. For example, entries with Ids 2, 0, 5
            // give {1: true, 2: false, 3: true}. A null state falls through to an empty
            // dictionary.
            State = state?.Data.Select((manekenData, i) => new { Index = i + 1, IsConnected = manekenData.Id != 0 })
                .ToDictionary(item => item.Index, item => item.IsConnected) ?? new Dictionary<int, bool>();
        }

        public ConnectionStatus Type { get; }
        public Dictionary<int, bool> State { get; }

        public static ResponseMessage Failed()
        {
            return new ResponseMessage(ConnectionStatus.Failed, null);
        }

        public static ResponseMessage Reconnected(ManekensDataMessage state )
        {
            return new ResponseMessage(ConnectionStatus.Reconnected, state);
        }

        public enum ConnectionStatus
        {
            Reconnected,
            Failed
        }
    }
}
