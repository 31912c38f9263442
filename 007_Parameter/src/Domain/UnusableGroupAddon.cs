/*
 * When a change batch includes the source parameter, this addon sets the unusable flag on every
 * other parameter in a target group. The flag is set when the source's new bytes equal SourceValue
 * and cleared otherwise. Each group member gets a ProgramSet change that carries its current data,
 * name and group keys, with the first three State flags kept.
 */
using System.Collections.Generic;
using System.Linq;

namespace Parameter.Domain
{
    /// <summary>
    /// äÑÇÈìñÇƒçœÇ›ÇÃÉOÉãÅ[ÉvÉLÅ[Ö¡Ç»Ç«Ç…ì¸óÕâ¬î\Ç»É^ÉOÇîÒì¸óÕèÛë‘Ç…Ç∑ÇÈ
    /// </summary>
    internal class UnusableGroupAddon : IParameterAddon
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.RelationAddon;

        enum ErrorList
        {
            BEFORECHANGED_SNAPSHOT_FAIL = 0,
        }

        public string SourceParameterKey { get; }
        public string TargetGroupKey { get; }
        public byte[] SourceValue { get; }

        public UnusableGroupAddon(string sourceParameterKey, byte[] sourceValue, string targetGroupKey)
        {
            this.SourceParameterKey = sourceParameterKey;
            this.SourceValue = sourceValue;
            this.TargetGroupKey = targetGroupKey;
        }
        
        public AckNack BeforeChanged(IEnumerable<ParameterBeforeAfterImages> images, ParameterTable table)
        {
            var sourceImage = images.FirstOrDefault(img => img.Before.ParameterKey.Equals(this.SourceParameterKey));

            // When the batch lacks the source, this is null and the method returns success without
            // touching anything.
            Data sourceData = sourceImage?.After.Data;             

            if(sourceData != null)
            {
                // ToList takes every snapshot before filtering, and group membership is tested by
                // exact string match.
                IEnumerable<ParameterImage> snapshots = table.SnapShotAll().ToList().Where(ss => ss.GroupKeys.Contains(this.TargetGroupKey));

                if (snapshots == null) { return new AckNack(); }

                foreach (var snapshot in snapshots)
                {
                    // The source is skipped even when it belongs to the group, so it never flags
                    // itself.
                    if (snapshot.ParameterKey == this.SourceParameterKey) { continue; }

                    OperateType operateType = OperateType.ProgramSet;

                    State beforeState = snapshot.State;

                    var tempName = snapshot.Name;
                    var tempData = snapshot.Data;
                    var tempGroupKeys = snapshot.GroupKeys;
                    // The comparison is byte-wise and needs equal lengths; for example, a 4-byte
                    // source never equals a 2-byte SourceValue.
                    bool isUnusable = sourceData.Same(new Data(this.SourceValue));


                    State state = new State(beforeState.IsDefault, beforeState.IsEdited, beforeState.IsErrorValue, isUnusable);

                    table.Get(snapshot.ParameterKey).Change(operateType, new ParameterImage(snapshot.ParameterKey, tempData, state, tempName, tempGroupKeys));
                }
            }

            return new AckNack();
        }
    }
}
