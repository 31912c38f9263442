/*
 * Maps reflection timings to display text; XmlBinaryParameterService fills it from the timings
 * section on import and writes it back on export.
 */
using System.Collections.Generic;

namespace Parameter.Domain
{
    public class ParameterResourceObject
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.ParameterResourceObject;

        Dictionary<ReflectionTiming, string> reflectionTimingTable = new Dictionary<ReflectionTiming, string>();

        public ParameterResourceObject()
        {
        }

        public void AddTimingText(ReflectionTiming timing, string text)
        {
            // Adding the same timing twice throws ArgumentException from Dictionary.Add.
            this.reflectionTimingTable.Add(timing, text);
        }

        public string ConvertTimingToText(ReflectionTiming timing)
        {
            string result;

            // A timing with no registered text falls back to its enum member name.
            if (this.reflectionTimingTable.TryGetValue(timing, out result))
            {
                return result;
            }
            else
            {
                return timing.ToString();
            }
        }
        
        public IEnumerable<KeyValuePair<ReflectionTiming,string>> EnumerateTiming()
        {
            // Returns the live dictionary rather than a copy, so the export reads the current
            // entries.
            return this.reflectionTimingTable;
        }
    }
}
