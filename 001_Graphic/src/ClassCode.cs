/*
 * Identifier codes for named classes, numbered consecutively from 0 to 32 with no gaps or repeated
 * values, so each name maps to exactly one number.
 */
namespace Graphic
{
    internal enum ClassCode
    {
        AckNack = 0,
        Error = 1,
        Pclink2Facade = 2,
        Packet = 3,
        /// <summary>
        /// GraphicService keeps this member (value 4) in a static field, next to AssemblyCode.Code.
        /// </summary>
        Pclink2CommunicationService = 4,
        CommunicationInterval = 5,
        TransmissionLayer = 6,
        ErrorLayer = 7,
        RetryLayer = 8,
        Procedure = 9,
        Request = 10,
        MultilevelFeedbackQueue = 11,
        ResponseFrameSet = 12,
        SendFrameSet = 13,
        LoginTransmissionLayer = 14,
        LoginErrorLayer = 15,
        LoginRetryLayer = 16,
        ObjectPacketFactory = 17,
        Pclink2Object = 18,
        RequestQueue = 19,
        FrameCounter = 20,
        FrameFactory = 21,
        FrameTimeCounter = 22,
        ObjectPacketExtractor = 23,
        VirtualComPort = 24,
        TextPacketFactory = 25,
        TextPacketExtractor = 26,
        TcpIpPort = 27,
        SerialPortSearcher = 28,
        Debugger = 29,
        Pclink2Address = 30,
        ResultItem = 31,
        Pclink2LogItem = 32,
    }
}
