/*
 * Shares the wave database's channel tables, reads trigger definitions from XML, stores sampled
 * values per save pass, and evaluates the triggers on them. SetTables comes first, then Import
 * builds the triggers. Each pass calls BeginSave, then the Add methods, then EndSave. After that,
 * CheckAllTriggerHooked or CheckAnyTriggerHooked tests the enabled triggers. All triggers and
 * GetTimeData share one Time instance. The enable methods switch trigger flags, and those changes
 * are seen by the checks and by IsTriggerChannelSingle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TraceDatabase.Domain;
using WaveDatabase.Core.Domain;
using WaveDatabase.Domain;
using WaveDatabase.Interface;

namespace TraceDatabase.Interface
{
   public class TraceDataBaseService : IWaveDataBaseOperator
   {
      public TraceDataBaseService()
      {
      }

      /// <summary>
      /// Takes the channels, signals and scales of the wave database (WaveDataBaseService.LendTables),
      /// so both read the same channels.
      /// </summary>
      public void SetTables(Table<Channel> channels, Table<SignalCollection> signalCollections, Table<ScaleCollection> scaleCollections,
         TriggerEdgeTable triggerEdgeTable, TriggerModeTable triggerModeTable, TimeScaleCollection timeScaleCollection, DriverSpecObject specObj)
      {
         // Each table is re-keyed into a new dictionary, replacing any earlier one; ToDictionary
         // throws on duplicate keys.
         channelTable = channels.Enumerate().ToDictionary(ch => ch.Key);
         signalCollectionTable = signalCollections.Enumerate().ToDictionary(sc => sc.Key);
         scaleCollectionTable = scaleCollections.Enumerate().ToDictionary(sc => sc.Key);
      }

      /// <summary>
      /// Reads the trigger type collections and the triggers of the wave definition XML (trace
      /// element); a type's class names one of TriggerType's classes. SetTables must come first.
      /// </summary>
      public void Import(XDocument doc)
      {
         // If the trace element or any attribute read below is missing, Import throws
         // NullReferenceException.
         foreach (var xe in doc.Root.Element("trace").Elements("triggertypes"))
         {
            var collection = new TriggerTypeCollection(xe.Attribute("key").Value);
            foreach (var type in xe.Elements("triggertype"))
            {
               // The class attribute is appended to the TriggerType namespace, and throwOnError
               // makes an unknown name throw. The chosen class needs a public constructor taking
               // key, text and icon.
               var typeClass = Type.GetType("TraceDatabase.Domain.TriggerType." + type.Attribute("class").Value, true);
               collection.Add((ITriggerType)Activator.CreateInstance(typeClass, type.Attribute("key").Value, type.Attribute("text").Value, type.Attribute("icon").Value));
            }
            // Dictionary.Add throws when two collections share a key, which also happens if Import
            // runs twice.
            triggerTypeCollectionTable.Add(collection.Key, collection);
         }
         foreach (var xe in doc.Root.Element("trace").Elements("trigger"))
         {
            // The enabled attribute must parse as true or false, in any letter case. The type
            // attribute is the default type key, and types is the collection key.
            var trg = new Domain.Trigger(xe.Attribute("key").Value, xe.Attribute("channel").Value, bool.Parse(xe.Attribute("enabled").Value),
               xe.Attribute("type").Value, xe.Attribute("types").Value);
            // The channel must already be present from SetTables. The collection must appear in
            // the document, since all collections are loaded before any trigger.
            trg.Initialize(channelTable[trg.ChannelKey], time, triggerTypeCollectionTable[trg.TriggerTypeCollectionKey].Get(trg.DefaultTriggerTypeKey));
            triggerTable.Add(trg.Key, trg);
         }
      }

      #region 取得
      public Signal GetChannelSignal(string channelKey)
      {
         // An unknown channel key throws KeyNotFoundException, as it does in the other getters
         // here.
         return channelTable[channelKey].Signal;
      }

      public Signal[] GetChannelSignalCollection(string channelKey)
      {
         var channel = channelTable[channelKey];
         // Returns the signals of the collection that the channel names, not only the channel's
         // current signal.
         return signalCollectionTable[channel.SignalCollectionKey].Enumerate().ToArray();
      }

      public ChannelType GetChannelType(string channelKey)
      {
         return channelTable[channelKey].Type;
      }

      public Scale GetChannelScale(string channelKey)
      {
         return channelTable[channelKey].Scale;
      }
      #endregion

      //--------------------------------------------------------
      #region 状態
      public bool IsTriggerChannelSingle => triggerTable.Values.Count(trg => trg.Enabled) == 1;
      public bool CanChangeTriggerType { get; set; }
      public bool CanChangeTriggerEnabled { get; set; }
      public bool CanChangeChannelSignal { get; set; }

      public string GetFirstEnabledTriggerKey()
      {
         // First throws InvalidOperationException when no trigger is enabled. Otherwise the
         // trigger returned depends on dictionary order.
         return triggerTable.Values.First(trg => trg.Enabled).Key;
      }

      public ITriggerType GetTriggerType(string triggerKey)
      {
         return triggerTable[triggerKey].TriggerType;
      }

      public ITriggerType[] GetTriggerTypes(string triggerKey)
      {
         // Lists every type in the trigger's collection, not only the one in use.
         var key = triggerTable[triggerKey].TriggerTypeCollectionKey;
         return triggerTypeCollectionTable[key].Enumerate().ToArray();
      }

      public decimal[] GetWaveData(string channelKey)
      {
         return channelTable[channelKey].GetDatas();
      }

      public decimal[] GetTimeData()
      {
         // One time series serves all channels.
         return time.GetDatas();
      }
      #endregion

      //--------------------------------------------------------
      #region 変更
      public void BeginSave()
      {
         // Starts a pass on each channel and empties the shared time queue.
         foreach (var ch in channelTable.Values)
         {
            ch.BeginSave();
         }
         time.BeginSave();
      }

      public void AddWaveData(string channelKey, int val)
      {
         channelTable[channelKey].SaveEncodedValue(val);
      }
      public void AddRangeWaveDatas(string channelKey, IEnumerable<int> vals)
      {
         // The channel is looked up once, so an unknown key throws before any value is stored.
         var ch = channelTable[channelKey];
         foreach (var val in vals)
         {
            ch.SaveEncodedValue(val);
         }
      }

      public void AddTimeData(int val)
      {
         time.SaveEncodedValue(val);
      }
      public void AddRangeTimeDatas(IEnumerable<int> vals)
      {
         foreach (var val in vals)
         {
            time.SaveEncodedValue(val);
         }
      }

      public void EndSave()
      {
         // Only channels have an end step; the time queue is read as it stands.
         foreach (var ch in channelTable.Values)
         {
            ch.EndSave();
         }
      }
      #endregion

      //---------------------------------------------------
      #region トリガー
      private Dictionary<string, TriggerTypeCollection> triggerTypeCollectionTable = new Dictionary<string, TriggerTypeCollection>();
      private Dictionary<string, Domain.Trigger> triggerTable = new Dictionary<string, Domain.Trigger>();

      /// <summary>
      /// This single Time is filled by AddTimeData and passed to every trigger by Import.
      /// </summary>
      private Domain.Time time = new Domain.Time("time", 0);

      private Dictionary<string, Channel> channelTable = new Dictionary<string, Channel>();
      private Dictionary<string, ScaleCollection> scaleCollectionTable = new Dictionary<string, ScaleCollection>();
      private Dictionary<string, SignalCollection> signalCollectionTable = new Dictionary<string, SignalCollection>();

      public bool CheckAllTriggerHooked()
      {
         // Counting enabled triggers makes "none enabled" give false rather than true. The first
         // enabled trigger that fails the test returns false at once. For example, A hooked, B
         // disabled and C not hooked gives false.
         int count = 0;
         foreach (var trg in triggerTable.Values)
         {
            if (trg.Enabled)
            {
               count++;
               if (!trg.CheckHooked())
               {
                  return false;
               }
            }
         }
         if (count == 0)
         {
            return false;
         }

         return true;
      }

      public bool CheckAnyTriggerHooked()
      {
         // Disabled triggers are skipped. The method returns at the first enabled trigger that
         // hooks, and returns false when none is enabled.
         foreach (var trg in triggerTable.Values)
         {
            if (trg.Enabled)
            {
               if (trg.CheckHooked())
               {
                  return true;
               }
            }
         }
         return false;
      }

      public void EnableSingleTrigger(string triggerKey)
      {
         // Every trigger is set through Enable or Disable, so each one raises EnabledChanged. An
         // unknown key leaves all triggers disabled.
         foreach (var trg in triggerTable.Values)
         {
            if (trg.Key.Equals(triggerKey))
            {
               trg.Enable();
            }
            else
            {
               trg.Disable();
            }
         }
      }

      public void EnableTrigger(string triggerKey)
      {
         // Other triggers keep their state, so several can be enabled at once, unlike with
         // EnableSingleTrigger.
         triggerTable[triggerKey].Enable();
      }
      public void DisableTrigger(string triggerKey)
      {
         triggerTable[triggerKey].Disable();
      }

      public void ToggleTriggerEnabled(string triggerKey)
      {
         triggerTable[triggerKey].ToggleEnabled();
      }
      #endregion

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.TraceDataBaseService;
   }
}
