/*
 * Named list of trigger types, kept in insertion order and looked up by their Key.
 * TraceDataBaseService fills one collection per triggertypes element and resolves each trigger's
 * type from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TraceDatabase.Domain
{
   class TriggerTypeCollection
   {
      public string Key { get; }

      private List<ITriggerType> list = new List<ITriggerType>();

      public TriggerTypeCollection(string key)
      {
         this.Key = key;
      }
      public void Add(ITriggerType triggerType)
      {
         list.Add(triggerType);
      }

      public ITriggerType Get(string key)
      {
         // First throws InvalidOperationException when no type has the key. With duplicate keys,
         // the earliest added type wins.
         return list.First(li => li.Key.Equals(key));
      }

      public void Clear()
      {
         list.Clear();
      }

      public void Remove(string key)
      {
         // An unknown key throws before anything is removed. Only the first type with the key is
         // removed.
         var instatnce = list.First(li => li.Key.Equals(key));
         list.Remove(instatnce);
      }

      public IEnumerable<ITriggerType> Enumerate()
      {
         // Returns the list itself, not a copy, so later Add or Remove calls show through.
         return list;
      }

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.TriggerTypeCollection;
   }
}
