/*
 * Checks that quantization and scale conversions round-trip decimal values, and that each trace
 * trigger key hooks only on its own sample pattern. The theory drives a StudioRun with text
 * commands. It sets the trigger level and stores samples, then enables each key in turn. It keeps
 * the keys whose hook report reads all and any true.
 */
using System.Linq;
using WaveDatabase.Core.Domain;
using Xunit;

namespace Studio.Tests.Wave
{
    public class WaveRuleTests
    {
        [Fact]
        public void ValueRoundTripsThroughQuantizationAndScale()
        {
            var quantization = new Quantization(0.1m);
            var scale = new Scale("p50", "50 %/div", 50m);
            // At a 0.1 step, 12.34 is 123.4 counts and becomes 123, while -12.35 is -123.5 counts
            // and becomes -124.
            Assert.Equal(123, quantization.Encode(12.34m));
            Assert.Equal(-124, quantization.Encode(-12.35m));
            Assert.Equal(12.3m, quantization.Decode(quantization.Encode(12.3m)));
            // At 50 per division, 12.3 is 12.3 / 50 = 0.246 divisions.
            Assert.Equal(0.246m, scale.ConvertToDivision(12.3m));
            Assert.Equal(12.3m, scale.ConvertToValue(scale.ConvertToDivision(12.3m)));
        }

        /// <summary>
        /// The keys are tried in this order, so each expected list in the theory names them in the
        /// same order.
        /// </summary>
        private static readonly string[] TriggerKeys =
        {
            "ch1-up", "ch1-down", "ch1-updown", "ch1-over", "ch1-under",
            "ch3-strictup", "ch3-strictdown", "ch3-strictupdown", "ch3-fuzzyup", "ch3-fuzzydown", "ch3-fuzzyupdown", "ch3-on", "ch3-off",
        };

        /// <summary>
        /// ch1's trigger level is 1.0 % (10 counts); ch3's bit 1 is the flag of the fuzzy types.
        /// </summary>
        [Theory]
        [InlineData("ch1=8,12", "ch1-up ch1-updown ch1-over")]
        [InlineData("ch1=12,8", "ch1-down ch1-updown ch1-under")]
        [InlineData("ch1=12,12", "ch1-over")]
        [InlineData("ch1=8,8", "ch1-under")]
        [InlineData("ch1=12", "ch1-over")]
        [InlineData("ch3=0,1", "ch3-strictup ch3-strictupdown ch3-fuzzyup ch3-fuzzyupdown ch3-on")]
        [InlineData("ch3=1,0", "ch3-strictdown ch3-strictupdown ch3-fuzzydown ch3-fuzzyupdown ch3-off")]
        [InlineData("ch3=1,3", "ch3-fuzzyup ch3-fuzzydown ch3-fuzzyupdown ch3-on")]
        [InlineData("ch3=0,2", "ch3-fuzzyup ch3-fuzzydown ch3-fuzzyupdown ch3-off")]
        [InlineData("ch3=0,0", "ch3-off")]
        public void EachTraceTriggerHooksOnItsOwnEdgeOrLevel(string samples, string hooked)
        {
            var studio = new StudioRun();
            // With 8,12 the samples rise past the 10-count level, hooking up, updown and over; a
            // single sample such as 12 has no edge and hooks only its level key.
            studio.Run("wave-trigger level 1", "wave-store " + samples);
            // A key counts as hooked when the last line printed after enabling it and asking
            // trace-hooked reads all=True any=True.
            var found = TriggerKeys.Where(key => studio.Run("trace-enable " + key, "trace-hooked").Last() == "all=True any=True");
            Assert.Equal(hooked, string.Join(" ", found));
        }
    }
}
