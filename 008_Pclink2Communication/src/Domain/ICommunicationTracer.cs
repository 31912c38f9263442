/*
 * Receives a report of each framed exchange or login exchange. TransmissionLayer passes null when
 * a send fails.
 */
namespace Pclink2Communication.Domain
{
    public interface ICommunicationTracer
    {
        void NotifySendReceive(string name, SendFrameSet frame, ResponseFrameSet responseFrameSet);
        void NotifySendReceiveLogin(string name, byte[] login, byte[] loginResponse);
    }
}
