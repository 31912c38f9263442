/*
 * Falling-edge test on a digital channel, where bit 0 of each value is the state and bit 1 of the
 * latest value is a flag. It hooks on a change from ON to OFF. When the flag is set, it also hooks
 * if the state did not change.
 */
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain.TriggerType
{
   class DigitalFuzzyDownEdge : ITriggerType
   {
      private const int ON = 1;
      private const int OFF = 0;

      public string Key { get; }

      public string Text { get; }

      public string IconKey { get; }


      public DigitalFuzzyDownEdge(string key, string text, string iconKey)
      {
         Key = key;
         Text = text;
         IconKey = iconKey;
      }

      /// <summary>
      /// Used by DigitalFuzzyUpDownEdge; Key, Text and IconKey stay null.
      /// </summary>
      internal DigitalFuzzyDownEdge()
      {
      }

      public bool CheckHooked(Channel channel, Time time)
      {
         var hooked = false;
         if (channel.TryGetLastInnerDatas(2, out var latest2))
         {
            var flagAndCrr = latest2[1];
            // Shift binds tighter than &, so this reads bit 1. For example, a latest value of 3
            // gives flag true and state ON. The earlier value's flag is ignored.
            var flag = ((flagAndCrr >> 1 & 1) == 1);
            var crr = flagAndCrr & 1;
            var prv = latest2[0] & 1;

            // A change from OFF to ON never hooks here, even with the flag set. A previous value
            // of 1 and a latest value of 3 hooks through the second branch.
            if (prv == ON && crr == OFF)
            {
               hooked = true;
            }
            else if (prv == ON && flag && crr == ON)
            {
               hooked = true;
            }
            else if (prv == OFF && flag && crr == OFF)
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
      private static readonly ClassCode classCode = ClassCode.DigitalFuzzyDownEdge;
   }
}
