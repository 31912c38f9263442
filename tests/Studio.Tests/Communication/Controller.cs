/*
 * Stands in for a controller link in memory. A one-byte send is taken as a login: it is logged and
 * answered straight away with a single unframed byte. Any longer send is unpacked from 40-byte
 * frames into one packet, and its command is logged before Hold is awaited. Read commands answer
 * with the stored values, and write commands store values and answer one zero byte per entry. The
 * reply is then cut back into checksummed frames in the same layout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pclink2Communication.Domain;

namespace Studio.Tests.Communication
{
    /// <summary>
    /// An in-memory controller: answers the login byte and the framed NOP, logout, read and write
    /// packets as the controller does, keeping the written objects.
    /// </summary>
    internal class Controller : ICommunicationTarget
    {
        /// <summary>
        /// Every reply returns this one AckNack, made through its parameterless constructor;
        /// passing true lets Activator call it even when it is not public.
        /// </summary>
        private static readonly AckNack Ok = (AckNack)Activator.CreateInstance(typeof(AckNack), true);

        /// <summary>
        /// Keyed by bank and address. Reading an address that was never written gives 0, because
        /// TryGetValue leaves the out value at its default. A second write to the same key
        /// overwrites the first.
        /// </summary>
        public readonly Dictionary<(byte Bank, short Address), int> Objects = new Dictionary<(byte, short), int>();

        /// <summary>The command of each exchange, 0x06 for a login.</summary>
        public readonly ConcurrentQueue<byte> Commands = new ConcurrentQueue<byte>();

        /// <summary>Each framed exchange waits for this before it is answered.</summary>
        public Task Hold = Task.CompletedTask;

        /// <summary>When set, read replies come back with a broken frame checksum.</summary>
        public bool BreakReads;

        public string Name => "controller";
        public string Description => "in-memory controller";
        public bool Alive => true;

        public async Task<Tuple<AckNack, byte[]>> SendReceiveAsync(int timeout, int expectedResponseSize, byte[] sendData)
        {
            // A login returns before Hold is awaited, so holding the controller never blocks a
            // login.
            if (sendData.Length == 1)
            {
                Commands.Enqueue(sendData[0]);
                return Tuple.Create(Ok, new byte[] { 0x86 });
            }
            // Each 40-byte frame adds its bytes 4 to 35 to the packet; an 80-byte send gives a
            // 64-byte packet. A trailing part shorter than 40 bytes is dropped by the integer
            // division.
            var packet = Enumerable.Range(0, sendData.Length / 40).SelectMany(i => sendData.Skip(i * 40 + 4).Take(32)).ToArray();
            var length = BitConverter.ToInt16(packet, 0);
            var command = packet[2];
            var bank = packet[3];
            Commands.Enqueue(command);
            // The command is queued before this wait, so a test can see that a request arrived
            // while its answer is still held back.
            await Hold;

            var body = new List<byte>();
            // Masking with 0xBF clears bit 0x40, so 0x82 and 0xC2 both take the read path.
            // Addresses are 2 bytes each, from offset 4 up to length-2: length 10 gives i=4 and 6,
            // two addresses and an 8-byte body.
            if ((command & 0xBF) == 0x82)
            {
                for (var i = 4; i < length - 2; i += 2)
                {
                    Objects.TryGetValue((bank, BitConverter.ToInt16(packet, i)), out var value);
                    body.AddRange(BitConverter.GetBytes(value));
                }
            }
            else if ((command & 0xBF) == 0x83)
            {
                // Each entry is a 2-byte address followed by a 4-byte value: length 18 gives i=4
                // and 10, two writes.
                for (var i = 4; i < length - 2; i += 6)
                {
                    Objects[(bank, BitConverter.ToInt16(packet, i))] = BitConverter.ToInt32(packet, i + 2);
                    body.Add(0);
                }
            }
            // The reply is a 2-byte length, a zero byte, the body, and the request byte at
            // length-2; the XOR of all these bytes is added last. The length counts all of it: a
            // body of 8 gives 13.
            var reply = BitConverter.GetBytes((short)(body.Count + 5)).Concat(new byte[] { 0 }).Concat(body).Concat(new[] { packet[length - 2] }).ToList();
            reply.Add(reply.Aggregate((a, b) => (byte)(a ^ b)));

            // Rounds up, so 13 bytes need 1 frame and 33 bytes need 2.
            var count = (reply.Count + 31) / 32;
            var frames = new byte[count * 40];
            for (var i = 0; i < count; i++)
            {
                frames[i * 40] = 0xFF;
                // Bit 1 marks the first frame and bit 2 the last, so a single-frame reply carries
                // 3.
                frames[i * 40 + 1] = (byte)((i == 0 ? 1 : 0) | (i == count - 1 ? 2 : 0));
                frames[i * 40 + 2] = (byte)i;
                frames[i * 40 + 3] = (byte)count;
                reply.Skip(i * 32).Take(32).ToArray().CopyTo(frames, i * 40 + 4);
                // Byte 39 is the XOR of bytes 0 to 38 of its own frame. Payload bytes past the end
                // of the reply stay 0 and are counted as such.
                frames[i * 40 + 39] = frames.Skip(i * 40).Take(39).Aggregate((a, b) => (byte)(a ^ b));
            }
            // The flip happens after the checksums are computed, so the first frame's checksum no
            // longer matches its bytes.
            if (BreakReads && (command & 0xBF) == 0x82) frames[39] ^= 1;
            return Tuple.Create(Ok, frames);
        }
    }
}
