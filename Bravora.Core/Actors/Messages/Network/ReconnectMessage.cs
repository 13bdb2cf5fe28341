/*
 * Asks for the hardware link to be re-established and carries the callback that receives the
 * outcome.
 */
using System;

namespace Bravora.Core.Actors.Messages.Network
{
    public class ReconnectMessage
    {
        public ReconnectMessage(Action<ResponseMessage> callback)
        {
            Callback = callback;
        }

        public Action<ResponseMessage> Callback { get; }
    }
}
