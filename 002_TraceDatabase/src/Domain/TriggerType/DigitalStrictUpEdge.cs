/*
 * Strict rising-edge test on a digital channel: it hooks only when bit 0 goes from OFF in the
 * earlier of the last two values to ON in the latest.
 */
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain.TriggerType
{
   class DigitalStrictUpEdge : ITriggerType
   {
      private const int ON = 1;
      private const int OFF = 0;

      public string Key { get; }

      public string Text { get; }

      public string IconKey { get; }

      public DigitalStrictUpEdge(string key, string text, string iconKey)
      {
         Key = key;
         Text = text;
         IconKey = iconKey;
      }

      /// <summary>
      /// Used by DigitalStrictUpDownEdge; Key, Text and IconKey stay null.
      /// </summary>
      internal DigitalStrictUpEdge()
      {
      }

      public bool CheckHooked(Channel channel,Time time)
      {
         bool hooked = false;
         if (channel.TryGetLastInnerDatas(2,out var latest2))
         {
            // Masking with 1 ignores the flag in bit 1. For example, 2 then 1 hooks, because 2
            // counts as OFF.
            var crr = latest2[1]&1;
            var prv = latest2[0]&1;

            if(prv == OFF && crr == ON)
            {
               hooked = true;
            }
            else
            {
               hooked = false;
            }
         }
         else
         {
            // With fewer than two values the result is false.
            hooked = false;
         }
         return hooked;
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.DigitalStrictUpEdge;
   }
}
