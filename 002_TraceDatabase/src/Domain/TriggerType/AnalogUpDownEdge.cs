/*
 * Hooks on either analog edge by running its own AnalogDownEdge and AnalogUpEdge, both built with
 * their internal constructors.
 */
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain.TriggerType
{
   class AnalogUpDownEdge : ITriggerType
   {
      public string Key { get; }

      public string Text { get; }

      public string IconKey { get; }

      private AnalogDownEdge down = new AnalogDownEdge();
      private AnalogUpEdge up = new AnalogUpEdge();

      public AnalogUpDownEdge(string key, string text, string iconKey)
      {
         Key = key;
         Text = text;
         IconKey = iconKey;
      }

      public bool CheckHooked(Channel channel, Time time)
      {
         // The non-short-circuit | runs both tests on every call. Both cannot hook on the same
         // pair, because one needs the earlier value above the level and the other below it.
         return down.CheckHooked(channel, time) | up.CheckHooked(channel, time);
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.AnalogUpDownEdge;
   }
}
