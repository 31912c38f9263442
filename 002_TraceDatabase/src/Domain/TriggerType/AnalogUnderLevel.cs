/*
 * Level test on an analog channel: it hooks while the latest raw value is at or below the
 * channel's trigger level.
 */
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain.TriggerType
{
   class AnalogUnderLevel : ITriggerType
   {
      public string Key { get; }

      public string Text { get; }

      public string IconKey { get; }


      public AnalogUnderLevel(string key, string text, string iconKey)
      {
         Key = key;
         Text = text;
         IconKey = iconKey;
      }

      public bool CheckHooked(Channel channel, Time time)
      {
         var level = channel.InnerTriggerLevel;
         if (channel.TryGetLastInnerDatas(1, out var lastData))
         {
            var top = lastData[0];
            // With level 100, the values 100 and 70 hook and 101 does not; a channel with no data
            // gives false.
            return !(level < top);
         }
         return false;
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.AnalogUnderLevel;
   }
}
