/*
 * Class identifiers; Error's internal constructor stores the chosen value as a short.
 */
namespace Robot
{
    internal enum ClassCode
    {
        ArmData,
        MechanismInfo,
        ScalarData,
        MechanismInfoService,
        XmlMechanismInfoService,
        Error,
        AckNack,
    }
}
