/*
 * Level settings of a trigger. CanChange can be set from outside and gates UpdateTriggerLevel.
 * EncodedLevel can only be written inside this class.
 */
namespace TraceDatabase.Domain
{
   class TriggerLevel
   {
      public TriggerLevel()
      {

      }

      public bool CanChange { get; set; }
      public int EncodedLevel { get; private set; }

      public void UpdateTriggerLevel(decimal level)
      {
         if (CanChange)
         {

         }
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.TriggerLevel;
   }
}
