/*
 * Digital level test: it hooks while bit 0 of the latest value is ON. The trigger level is not
 * read.
 */
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain.TriggerType
{
   class DigitalStrictOnLevel : ITriggerType
   {
      private const int ON = 1;
      private const int OFF = 0;

      public string Key { get; }

      public string Text { get; }

      public string IconKey { get; }

      public DigitalStrictOnLevel(string key, string text, string iconKey)
      {
         Key = key;
         Text = text;
         IconKey = iconKey;
      }

      public bool CheckHooked(Channel channel,Time time)
      {
         var hooked = false;
         if (channel.TryGetLastInnerDatas(1,out var lastData))
         {
            // Only bit 0 counts, so 1 and 3 hook while 0 and 2 do not.
            hooked = (lastData[0] & 1) == ON;
         }
         else
         {
            // A channel with no data gives false, not a hook.
            hooked = false;
         }
         return hooked;
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.DigitalStrictOnLevel;
   }
}
