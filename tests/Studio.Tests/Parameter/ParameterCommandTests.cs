/*
 * Each test starts a fresh StudioRun on the parameter definitions, runs param- commands, and
 * checks the lines they print. Line finds the param-list line of one key.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Studio.Tests.Parameter
{
    /// <summary>
    /// One studio run per 007 job, on the shipped parameter.xml.
    /// </summary>
    public class ParameterCommandTests
    {
        private readonly StudioRun studio = new StudioRun();

        /// <summary>
        /// The trailing space stops P001 from matching a key such as P0010. Single throws unless
        /// exactly one line matches.
        /// </summary>
        private string Line(string key) => studio.Run("param-list").Single(l => l.StartsWith(key + " "));

        [Fact]
        public void ListShowsEveryParameterWithItsTimingTextAndState()
        {
            var lines = studio.Run("param-list");
            Assert.Equal(10, lines.Length);
            Assert.Equal("P001 \"Speed limit [%]\" default=100 value=100 timing=\"Immediately\" state=default", lines[0]);
        }

        [Fact]
        public void ShowAddsTheGroups()
        {
            Assert.EndsWith("groups=SPEED", studio.Run("param-show P001").Single());
        }

        [Fact]
        public void SetChangesTheValueAndReportsTheKeys()
        {
            // A set prints the undo state first, then the changed keys, then ok.
            Assert.Equal(new[] { "parameters undo=yes redo=no", "parameters changed: P001", "ok" }, studio.Run("param-set P001 5"));
            Assert.Contains("value=5 ", Line("P001"));
            Assert.EndsWith("state=edited", Line("P001"));
        }

        [Fact]
        public void UndoAndRedoReplayTheEdit()
        {
            studio.Run("param-set P001 5");
            studio.Run("param-undo");
            Assert.Contains("value=100 ", Line("P001"));
            studio.Run("param-redo");
            Assert.Contains("value=5 ", Line("P001"));
        }

        [Fact]
        public void DefaultResetsTheGivenKeys()
        {
            // param-set takes key and value pairs. param-default resets only the keys it is given,
            // so P002 keeps 6.
            studio.Run("param-set P001 5 P002 6", "param-default P001");
            Assert.Contains("value=100 ", Line("P001"));
            Assert.Contains("value=6 ", Line("P002"));
        }

        [Fact]
        public void SyncClearsEdited()
        {
            studio.Run("param-set P001 5", "param-sync");
            // After a sync the state column reads "-".
            Assert.EndsWith("value=5 timing=\"Immediately\" state=-", Line("P001"));
        }

        [Fact]
        public void ExportWritesTheSections()
        {
            var file = Path.GetTempFileName();
            try
            {
                Assert.StartsWith("exported to ", studio.Run($"param-export {file}").Single());
                var text = File.ReadAllText(file);
                Assert.Contains("<parameterdef>", text);
                Assert.Contains("<paraminfobinddef>", text);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void BindShowsObjectAndInfoKeys()
        {
            Assert.Equal("P001 objects=SpeedLimit info=SpeedLimitInfo", studio.Run("param-bind P001").Single());
            // A key bound to several objects lists them joined by commas, here Acceleration1 to
            // Acceleration8. An empty info key is shown as "-".
            Assert.Equal("P002 objects=" + string.Join(",", Enumerable.Range(1, 8).Select(i => $"Acceleration{i}")) + " info=-", studio.Run("param-bind P002").Single());
        }
    }
}
