/*
 * Rising-edge test on a digital channel, where bit 0 is the state and bit 1 of the latest value is
 * a flag. It hooks on a change from OFF to ON. When the flag is set, it also hooks if the state
 * did not change.
 */
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain.TriggerType
{
   class DigitalFuzzyUpEdge : ITriggerType
   {
      private const int ON = 1;
      private const int OFF = 0;

      public string Key { get; }

      public string Text { get; }

      public string IconKey { get; }


      public DigitalFuzzyUpEdge(string key, string text, string iconKey)
      {
         Key = key;
         Text = text;
         IconKey = iconKey;
      }

      /// <summary>
      /// Used by DigitalFuzzyUpDownEdge; Key, Text and IconKey stay null.
      /// </summary>
      internal DigitalFuzzyUpEdge()
      {
      }

      public bool CheckHooked(Channel channel, Time time)
      {
         bool hooked = false;
         if (channel.TryGetLastInnerDatas(2,out var latest2))
         {
            var flagAndCrr = latest2[1];
            // Reads bit 1 of the latest value, so 2 gives flag true with state OFF.
            var flag = ((flagAndCrr >> 1 & 1)==1);
            var crr = flagAndCrr & 1;
            var prv = latest2[0]&1;

            // A change from ON to OFF never hooks here. A previous value of 0 and a latest value
            // of 2 hooks through the third branch.
            if(prv == OFF && crr == ON)
            {
               hooked = true;
            }
            else if(prv == ON && flag && crr == ON)
            {
               hooked = true;
            }
            else if(prv == OFF && flag && crr == OFF)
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
            hooked = false;
         }
         return hooked;
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.DigitalFuzzyUpEdge;
   }
}
