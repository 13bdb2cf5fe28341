/*
 * Carries one decoded batch of per-device data. The parser uses an empty collection as its no-data
 * reply.
 */
using System.Collections.Generic;
using Bravora.Domain;

namespace Bravora.Core.Actors.Messages.Session
{
    public class ManekensDataMessage
    {
        public ManekensDataMessage(IReadOnlyCollection<ManekenData> data)
        {
            Data = data;
        }

        public IReadOnlyCollection<ManekenData> Data { get; }
    }
}
