/*
 * Collects the encoded integer time values of one save pass in a queue. BeginSave empties the
 * queue, SaveEncodedValue appends in arrival order, and GetDatas copies the values out as
 * decimals.
 */
using System.Collections.Generic;
using System.Linq;
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain
{
   public class Time
   {
      public Time(string text,int id)
      {

      }

      private Scale scale;

      private Queue<int> innerDataQueue = new Queue<int>();
      private int[] innerSnapShot;
      private decimal[] outerSnapShot;

      private Queue<decimal[]> envelope;

      /// <summary>
      /// Call this before each pass; otherwise values from the last pass stay in front of the new
      /// ones.
      /// </summary>
      public void BeginSave()
      {
         innerDataQueue.Clear();
      }

      public void SaveEncodedValue(int value)
      {
         innerDataQueue.Enqueue(value);
      }

      /// <summary>
      /// The time values of the pass, in the order saved.
      /// </summary>
      public decimal[] GetDatas()
      {
         // Each int is cast without scaling, so 250 becomes 250m; an empty queue gives an empty
         // array.
         return innerDataQueue.Select(value => (decimal)value).ToArray();
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.Time;
   }
}
