/*
 * Enumerations shared by the simulation: Axis names the coordinates Position can address, and the
 * others are plain code values with no behavior here.
 */
namespace Simulation
{
    /// <summary>
    /// 축 종류
    /// </summary>
    public enum Axis
    {
        /// <summary>
        /// Declared in the same order as Position's constructor parameters: X, Y, Z, E1, RX, RY,
        /// RZ, E2.
        /// </summary>
        X, Y, Z, E1, RX, RY, RZ, E2,
    }

    internal enum AssemblyCode
    {
        Code = 23
    }

    internal enum ClassCode
    {
        /// <summary>
        /// Values rise by one from zero in declaration order, so Pclink2CommunicationService, used
        /// by Position, is 4, and inserting a member shifts every later value.
        /// </summary>
        AckNack = 0,
        Error,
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

    public enum PalletRoute
    {
        Col_OneWay,
        Col_Zigzag,
        Row_OneWay,
        Row_Zigzag,
    }
}
