/*
 * Wraps one raw chunk of bytes received from the hardware link, copied into a list when
 * constructed.
 */
using System.Collections.Generic;
using Akka.IO;

namespace Bravora.Core.Actors.Messages
{
    public class HardwareState
    {
        public HardwareState(ByteString byteString)
        {
            Bytes = new List<byte>(byteString);
        }

        public IEnumerable<byte> Bytes { get; }
    }
}
