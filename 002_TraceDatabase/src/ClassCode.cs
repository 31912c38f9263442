/*
 * Enum that gives each domain and service class its own number, which that class keeps in a static
 * classCode field.
 */
namespace TraceDatabase
{
   enum ClassCode
   {
      /// <summary>
      /// Later members take the next integer, so Time is 16 and TriggerTypeCollection is 18;
      /// inserting a member renumbers all that follow.
      /// </summary>
      TriggerLevel = 0,
      Trigger,
      AnalogUpEdge,
      AnalogDownEdge,
      AnalogUpDownEdge,
      AnalogOverLevel,
      AnalogUnderLevel,
      DigitalStrictUpEdge,
      DigitalStrictDownEdge,
      DigitalStrictUpDownEdge,
      DigitalFuzzyUpEdge,
      DigitalFuzzyDownEdge,
      DigitalFuzzyUpDownEdge,
      DigitalStrictOnLevel,
      DigitalStrictOffLevel,
      DigitalChannelTrigger,
      Time,
      TraceDataBaseService,
      TriggerTypeCollection,
   }
}
