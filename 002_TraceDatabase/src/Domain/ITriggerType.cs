/*
 * Contract for one trigger condition: a key, a display text, an icon key, and a test on a channel
 * at a time.
 */
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain
{
   public interface ITriggerType
   {
      string Key { get; }
      string Text { get; }
      string IconKey { get; }
      bool CheckHooked(Channel channel, Time time);
   }
}
