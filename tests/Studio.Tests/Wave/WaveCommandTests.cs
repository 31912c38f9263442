/*
 * Each test starts a fresh StudioRun on the wave definitions. It runs wave- and trace- commands
 * and checks the printed channel, data, time-scale and trigger lines.
 */
using System.Linq;
using Xunit;

namespace Studio.Tests.Wave
{
    /// <summary>
    /// One studio run per 011 and 002 job, on the shipped wave.xml.
    /// </summary>
    public class WaveCommandTests
    {
        private readonly StudioRun studio = new StudioRun();

        [Fact]
        public void ChannelsAreLoadedOnTheirDefaultSignalAndScale()
        {
            var lines = studio.Run("wave-channels");
            Assert.Equal(4, lines.Length);
            Assert.Equal("ch1 \"CH1\" Analog signal=current \"Current\" [%] scale=p50 \"50 %/div\" offset=0 (-300..300)", lines[0]);
        }

        [Fact]
        public void StoredCountsReadBackDecodedWithTheirTimesAndEnvelope()
        {
            // Two stores on ch1, so the envelope spans both.
            studio.Run("wave-store ch1=10,30 time=0,1", "wave-store ch1=20,5 time=1,2");
            var lines = studio.Run("wave-data ch1");
            // The data line shows the last store (20, 5) as 2.0 and 0.5, a tenth of each count.
            Assert.Equal("ch1 Current [%]: 2.0 0.5", lines[0]);
            Assert.Equal("time [ms]: 0 1", lines[1]);
            // The envelope is the per-sample minimum and maximum over both stores: index 0 gives
            // min(10, 20) = 1.0 and max 2.0, and index 1 gives min(30, 5) = 0.5 and max 3.0.
            Assert.Equal("envelope lower: 1.0 0.5 upper: 2.0 3.0", lines[2]);
            Assert.Equal("trace time: 1 2", lines[3]);
        }

        [Fact]
        public void SignalScaleAndOffsetChange()
        {
            studio.Run("wave-offset ch1 100");
            // Changing the signal brings its own scale and range, and the earlier offset of 100
            // becomes 0.0.
            Assert.Contains("signal=speed \"Speed\" [rpm] scale=r1000 \"1000 rpm/div\" offset=0.0 (-6000..6000)", studio.Run("wave-signal ch1 speed").Last());
            Assert.Contains("scale=r100 ", studio.Run("wave-scale ch1 r100").Single());
            // 7000 is outside the speed range and is clamped to 6000.
            Assert.Contains("offset=6000 ", studio.Run("wave-offset ch1 7000").Single());
            Assert.Contains("scale=d2 ", studio.Run("wave-scale ch3 d2", "wave-channels").Last());
        }

        [Fact]
        public void TimeScaleKeepsTheTriggerPositionDivs()
        {
            studio.Run("wave-trigger position 2.5");
            var lines = studio.Run("wave-timescale t500");
            Assert.Equal("time scale t500 \"500 ms/div\" dividing ratio 5, 5 ms a sample, 1000 samples", lines[0]);
            // The trigger stays at 2.5 divs. At 100 samples a div that is index 250, and at 5 ms a
            // sample it is 250 × 5 = 1250 ms.
            Assert.EndsWith("position index=250 divs=2.5 time=1250.0", lines[1]);
        }

        [Fact]
        public void TriggerSettingsChange()
        {
            var line = studio.Run("wave-trigger channel ch2", "wave-trigger edge down", "wave-trigger mode single", "wave-trigger level 12.6",
                "wave-trigger leveldivs 1", "wave-trigger position 1").Last();
            // After leveldivs 1 the level reads 1012.6 and is encoded rounded to 1013. Position 1
            // is index 100, which at 1 ms a sample is 100.
            Assert.Equal("trigger channel=ch2 edge=down mode=single level=1012.6 (encoded 1013) position index=100 divs=1 time=100", line);
        }

        [Fact]
        public void RunningLocksTheChangesUntilOff()
        {
            studio.Run("wave-running on", "wave-trigger level 5", "wave-signal ch1 speed");
            // While running, neither the level nor the signal change takes effect.
            Assert.Contains("level=0 ", studio.Run("wave-trigger").Single());
            Assert.Contains("signal=current ", studio.Run("wave-channels").First());
            studio.Run("wave-running off", "wave-trigger level 5");
            Assert.Contains("level=5 ", studio.Run("wave-trigger").Single());
        }

        [Fact]
        public void TraceTriggerHooksOnceEnabled()
        {
            Assert.Equal("ch3-on: on \"On\" of strictup,strictdown,strictupdown,fuzzyup,fuzzydown,fuzzyupdown,on,off", studio.Run("trace-types ch3-on").Single());
            studio.Run("wave-store ch3=0,1");
            // Stored data alone hooks nothing; the hook appears only after trace-enable.
            Assert.Equal("all=False any=False", studio.Run("trace-hooked").Single());
            Assert.Equal("enabled: ch3-on single=True", studio.Run("trace-enable ch3-on").Single());
            Assert.Equal("all=True any=True", studio.Run("trace-hooked").Single());
        }
    }
}
