/*
 * Contract for an endpoint that sends bytes and returns an AckNack status with the response bytes.
 */
using System;
using System.Threading.Tasks;

namespace Pclink2Communication.Domain
{
    public interface ICommunicationTarget
    {
        Task<Tuple<AckNack, byte[]>> SendReceiveAsync(int timeout, int expectedResponseSize, byte[] sendData);
        string Name { get; }
        string Description { get; }
        bool Alive { get; }
    }
}
