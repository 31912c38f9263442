/*
 * Class with only an empty constructor and its assembly and class codes; it carries no test logic.
 */
namespace TraceDatabase.Domain
{
   class DigitalChannelTrigger
   {
      public DigitalChannelTrigger()
      {

      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.DigitalChannelTrigger;
   }
}
