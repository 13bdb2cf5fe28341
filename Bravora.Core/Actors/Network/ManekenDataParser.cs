/*
 * Actor that turns a raw byte stream into batches of device data. Each ByteString is appended to a
 * queue that persists across messages. Leading bytes are then dropped until a 0xA0 or 0xA1 start
 * byte, and the byte at the head picks the frame layout for the whole pass. 0xA0 frames hold six
 * 6-byte records plus start and checksum bytes (38 bytes). 0xA1 frames hold one record (8 bytes).
 * Each complete frame whose 8-bit checksum is zero is decoded through ManekenDataFactory and sent
 * to the sender as a ManekensDataMessage. Every pass ends with an empty message, which is sent
 * alone when no full frame is buffered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bravora.Core.Actors.Messages.Session;
using Bravora.Core.Configuration;
using Bravora.Core.Utils;
using Bravora.Domain;
using Akka.Actor;
using Akka.IO;
using Akka.Util.Internal;

namespace Bravora.Core.Actors.Network
{
    internal class ManekenDataParser : ReceiveActor
    {
        private const int ManekenCount = 6;
        private const int BytesPerManeken = 6;

        private readonly Queue<byte> _buffer = new Queue<byte>();

        private readonly CoreConfiguration _configuration = CoreConfiguration.Default;
        private Func<byte[], ManekenData> _dataCreatingFunc;

        private ManekenDataFactory _manekenDataFactory;

        private readonly int[] _startedBytes = { 0xA0, 0xA1 };

        public ManekenDataParser()
        {
            // Must run before any message is handled, because both decoders call
            // _dataCreatingFunc.
            ResolveManekenType();
            var parsersActions = new Dictionary<byte, Action>
            {
                { 0xA0, ParceGroup },
                { 0xA1, ParceSingle }
            };
            Receive<ByteString>(bytes =>
            {
                // PrepareBuffer returns the count left after resyncing. A nonzero count means the
                // head is 0xA0 or 0xA1, so the dictionary lookup always finds a decoder.
                if (PrepareBuffer(bytes) != 0)
                    parsersActions[_buffer.Peek()]();
                else
                    Sender.Tell(new ManekensDataMessage(new List<ManekenData>()));
            });
        }

        public static Props Props()
        {
            return Akka.Actor.Props.Create<ManekenDataParser>();
        }

        private void ResolveManekenType()
        {
            // The coefficients come from CoreConfiguration.Default, read once when the actor is
            // created.
            _manekenDataFactory = new ManekenDataFactory(
                _configuration.CompressionCoef,
                _configuration.VentilationCoef,
                _configuration.CompressionNoise);

            _dataCreatingFunc = _manekenDataFactory.CreateData;
        }

        private void ParceSingle()
        {
            // One start byte, six record bytes, one checksum byte.
            const int frameLength = BytesPerManeken + 2;
            if (_buffer.Count < frameLength)
            {
                Sender.Tell(new ManekensDataMessage(new List<ManekenData>()));
                return;
            }

            // Frames are taken back to back. A trailing partial frame stays queued and is
            // completed by the next ByteString.
            while (!(_buffer.Count < frameLength))
            {
                var frame = new byte[frameLength];
                for (var i = 0; i < frameLength; i++)
                    frame[i] = _buffer.Dequeue();

                // A frame counts as valid only when the 8-bit checksum over all its bytes is zero.
                // Otherwise the frame, already dequeued, is discarded.
                if (CrcHelper.ComputeChecksum8(frame) != 0)
                    continue;

                // Bytes 1 to 6 form the record. The start byte and the checksum are left out.
                var data = _dataCreatingFunc(frame.Skip(1).Take(BytesPerManeken).ToArray());
                var manekenDatas = new List<ManekenData>(ManekenCount);
                // Spreads the single record into six slots, placing it at position Id and filling
                // the rest with placeholders built from zero values. For example, Id 3 puts
                // placeholders at 1, 2, 4, 5 and 6. An Id outside 1 to 6 leaves all six as
                // placeholders.
                for (var i = 1; i <= ManekenCount; i++)
                {
                    if (i == data.Id)
                        manekenDatas.Add(data);
                    else
                        manekenDatas.Add(ManekenDataFactory.CreateDirectData(0, 0, 0, 0, 0, false, DateTime.Now));
                }

                Sender.Tell(new ManekensDataMessage(manekenDatas));
            }

            Sender.Tell(new ManekensDataMessage(new List<ManekenData>()));
        }

        private void ParceGroup()
        {
            // 38 bytes = 6 records × 6 bytes + start byte + checksum.
            if (_buffer.Count < BytesPerManeken * ManekenCount + 2)
            {
                Sender.Tell(new ManekensDataMessage(new List<ManekenData>()));
                return;
            }

            while (!(_buffer.Count < BytesPerManeken * ManekenCount + 2))
            {
                var bytes = new byte[BytesPerManeken * ManekenCount + 2];
                for (var i = 0; i < BytesPerManeken * ManekenCount + 2; i++)
                    bytes[i] = _buffer.Dequeue();

                if (CrcHelper.ComputeChecksum8(bytes) != 0)
                    continue;

                var manekenDatas = new List<ManekenData>(ManekenCount);
                // Offsets 1, 7, 13, 19, 25 and 31 each begin one 6-byte record, giving six entries
                // in frame order.
                for (var i = 1; i < BytesPerManeken * ManekenCount; i += BytesPerManeken)
                    manekenDatas.Add(_dataCreatingFunc(new[]
                    {
                        bytes[i],
                        bytes[1 + i],
                        bytes[2 + i],
                        bytes[3 + i],
                        bytes[4 + i],
                        bytes[5 + i]
                    }));

                Sender.Tell(new ManekensDataMessage(manekenDatas));
            }

            Sender.Tell(new ManekensDataMessage(new List<ManekenData>()));
        }

        private int PrepareBuffer(ByteString bytes)
        {
            // New bytes go behind any partial frame left over from earlier messages.
            bytes.ForEach(b => _buffer.Enqueue(b));
            //бежим по массиву до тех пор пока не доберемся до одного из байтов начала переодики
            //или до пустого массива
            while (_buffer.Count != 0 && !_startedBytes.Any(b => b.Equals((int)_buffer.Peek())))
                _buffer.Dequeue();

            return _buffer.Count;
        }
    }
}
