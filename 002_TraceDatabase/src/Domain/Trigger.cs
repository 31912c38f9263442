/*
 * Binds one channel, the shared Time and one ITriggerType into a trigger that can be switched on
 * and off. The constructor takes keys and the starting enabled state. Initialize must then supply
 * the channel, time and type before CheckHooked is called, because CheckHooked only forwards them
 * to the type's test. Enabled changes only through ToggleEnabled, Enable and Disable, and each of
 * them raises EnabledChanged with the new value.
 */
using System;
using WaveDatabase.Core.Domain;

namespace TraceDatabase.Domain
{
   class Trigger
   {
      private readonly bool defaultEnabled;

      public Trigger(string key,string channelKey,bool defaultEnabled,string defaultTriggerTypeKey,string triggerTypeCollectionKey)
      {
         Key = key;
         ChannelKey = channelKey;
         this.defaultEnabled = defaultEnabled;
         DefaultTriggerTypeKey = defaultTriggerTypeKey;
         TriggerTypeCollectionKey = triggerTypeCollectionKey;

         // This sets the field directly, so no EnabledChanged is raised during construction.
         enabled = defaultEnabled;

         TriggerLevel = new TriggerLevel();
      }

      /// <summary>
      /// Must run before CheckHooked; until then the channel, time and trigger type are null.
      /// </summary>
      public void Initialize(Channel channel,Time time, ITriggerType triggerType)
      {
         this.channel = channel;
         this.triggerType = triggerType;
         this.time = time;
      }

      public string Key { get; }
      public string ChannelKey { get; }
      public string DefaultTriggerTypeKey { get; }
      public string TriggerTypeCollectionKey { get; }

      public TriggerLevel TriggerLevel { get; }


      //-------------------------------------------------
      #region 変更値
      public ITriggerType TriggerType => triggerType;

      private bool enabled;
      public bool Enabled
      {
         get => enabled;
         private set
         {
            enabled = value;
            // Raised on every assignment, even when the value is unchanged, such as Enable on a
            // trigger that is already enabled.
            EnabledChanged?.Invoke(value);
         }
      }
      public event Action<bool> EnabledChanged;

      public void ToggleEnabled()
      {
         Enabled = !Enabled;
      }
      public void Enable()
      {
         Enabled = true;
      }
      public void Disable()
      {
         Enabled = false;
      }
      #endregion

      //-------------------------------------------------
      #region 計算
      public bool CheckHooked()
      {
         // The result is the trigger type's answer for the channel and time given to Initialize.
         return triggerType.CheckHooked(channel,time);
      }
      #endregion

      //-------------------------------------------------
      #region 不変
      private Channel channel;
      private ITriggerType triggerType;
      private Time time;
      #endregion

      private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
      private static readonly ClassCode classCode = ClassCode.Trigger;
   }
}
