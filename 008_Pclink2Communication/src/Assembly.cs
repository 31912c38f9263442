/*
 * Defines numeric codes for this assembly and its classes. TransmissionLayer keeps the assembly
 * code and its own class code as static fields.
 */
namespace Pclink2Communication
{
    internal enum AssemblyCode
    {
        Code = 10

    }
    internal enum ClassCode
    {
        AckNack = 0,
        Error = 1,
        /// <summary>
        /// Pclink2Facade is 2 because it follows Error = 1. Each later member adds one, so
        /// inserting a member renumbers every member after it.
        /// </summary>
        Pclink2Facade,
        Packet,
        Pclink2CommunicationService,
        CommunicationInterval,
        TransmissionLayer,
        ErrorLayer,
        RetryLayer,
        Procedure,
        Request,
        MultilevelFeedbackQueue,
        ResponseFrameSet,
        SendFrameSet,
        LoginTransmissionLayer,
        LoginErrorLayer,
        LoginRetryLayer,
        ObjectPacketFactory,
        Pclink2Object,
        RequestQueue,
        FrameCounter,
        FrameFactory,
        FrameTimeCounter,
        ObjectPacketExtractor,
        VirtualComPort,
        TextPacketFactory,
        TextPacketExtractor,
        TcpIpPort,
        SerialPortSearcher,
        Debugger,
        Pclink2Address,
        ResultItem,
        Pclink2LogItem
    }

}
