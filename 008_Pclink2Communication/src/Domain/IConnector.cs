/*
 * Adds synchronous and asynchronous connect, disconnect and a connecting flag to a communication
 * target.
 */
using System.Threading.Tasks;

namespace Pclink2Communication.Domain
{
    public interface IConnector : ICommunicationTarget
    {
        Task<AckNack> ConnectAsync();
        AckNack Connect();
        void Disconnect();
        bool IsConnecting { get; }

    }
}
