using System.Collections.Generic;
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain
{
   /// <summary>
   /// Shared time axis for all channels; the constructor arguments are not stored.
   /// </summary>
   public class Time
   {
      public Time(string text,int id)
      {

      }

      private Scale scale;

      private Queue<int> innerDataQueue;
      private int[] innerSnapShot;
      private decimal[] outerSnapShot;

      private Queue<decimal[]> envelope;

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.Time;
   }
}
