/*
 * Rising-edge test on an analog channel: it hooks when the earlier of the last two raw values lies
 * below the trigger level and the latest lies at or above it.
 */
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain.TriggerType
{
   class AnalogUpEdge : ITriggerType
   {
      public string Key { get; }

      public string Text { get; }

      public string IconKey { get; }

      public AnalogUpEdge(string key, string text, string iconKey)
      {
         Key = key;
         Text = text;
         IconKey = iconKey;
      }

      /// <summary>
      /// Used by AnalogUpDownEdge; Key, Text and IconKey stay null.
      /// </summary>
      internal AnalogUpEdge()
      {
      }

      public bool CheckHooked(Channel channel, Time time)
      {
         var level = channel.InnerTriggerLevel;
         var hooked = false;
         // The test needs two values; with fewer, it returns false.
         if (channel.TryGetLastInnerDatas(2, out var lastData))
         {
            var crr = lastData[1];
            var prv = lastData[0];

            // With level 100, 80 then 100 hooks, but 100 then 120 does not, because the earlier
            // value must be strictly below the level.
            if (level > prv && crr >= level)
            {
               hooked = true;
            }
         }
         else
         {
            hooked = false;
         }
         return hooked;
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.AnalogUpEdge;
   }
}
