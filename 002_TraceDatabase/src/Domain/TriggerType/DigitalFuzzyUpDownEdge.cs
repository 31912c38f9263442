/*
 * Hooks on any digital state change, in either direction, by running its own DigitalFuzzyDownEdge
 * and DigitalFuzzyUpEdge.
 */
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain.TriggerType
{
   class DigitalFuzzyUpDownEdge : ITriggerType
   {
      public string Key { get; }

      public string Text { get; }

      public string IconKey { get; }

      private DigitalFuzzyDownEdge down = new DigitalFuzzyDownEdge();
      private DigitalFuzzyUpEdge up = new DigitalFuzzyUpEdge();

      public DigitalFuzzyUpDownEdge(string key, string text, string iconKey)
      {
         Key = key;
         Text = text;
         IconKey = iconKey;
      }

      public bool CheckHooked(Channel channel, Time time)
      {
         // Both tests run on every call. The combined result is false only when the state is
         // unchanged and the latest value's flag bit is clear.
         return down.CheckHooked(channel, time) | up.CheckHooked(channel, time);
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.DigitalFuzzyUpDownEdge;
   }
}
