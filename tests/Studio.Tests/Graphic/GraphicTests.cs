/*
 * Drives a started Session whose output goes to a StringWriter. The constructor reads the name of
 * the viewer's shared block from the line the session prints at start. Each test runs a command,
 * or reaches a private service of the session by reflection, and then checks the printed text and
 * the text in the named memory-mapped block. Slots are read as fixed runs of chars at char
 * offsets.
 */
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Graphic.Interface;
using Pclink2Communication.Interface;
using Studio.Tests.Communication;
using Xunit;

namespace Studio.Tests.Graphic
{
    /// <summary>
    /// Each slot is read as the viewer reads it: the block opened by its name, text at a char offset.
    /// </summary>
    public class GraphicTests
    {
        private readonly StringWriter output = new StringWriter();
        private readonly Session session;
        private readonly string channel;

        public GraphicTests()
        {
            session = new Session(output);
            session.Start();
            // Skips the 16 characters of "viewer channel: ". First throws if the session printed
            // no such line.
            channel = output.ToString().Split('\n').First(l => l.StartsWith("viewer channel: ")).Substring(16).Trim();
        }

        private static string Slot(string name, int offset, int length)
        {
            var chars = new char[length];
            // Offsets are counted in chars, so the byte offset is doubled (offset 740 reads from
            // byte 1480). OpenExisting throws if the block is gone.
            MemoryMappedFile.OpenExisting(name).CreateViewAccessor().ReadArray(offset * sizeof(char), chars, 0, length);
            // Trailing white space is dropped, so space padding in a slot does not count.
            return new string(chars).TrimEnd();
        }

        private string Run(string line)
        {
            // Clearing first leaves only what this one command prints.
            output.GetStringBuilder().Clear();
            session.Execute(line);
            return output.ToString().TrimEnd();
        }

        [Fact]
        public void LanguageIsWrittenToItsSlot()
        {
            Assert.Equal("language: zh-Hans", Run("graphic-lang zh-Hans"));
            Assert.Equal(" -lang zh-Hans", Slot(channel, 740, 20));
        }

        [Fact]
        public void TcpLimitAreaIsWrittenToItsSlot()
        {
            Run("graphic-tcplimit 100 -100 200 -200 300 -0.5");
            Assert.Equal("-tcplimit 100.000 -100.000 200.000 -200.000 300.000 -0.500", Slot(channel, 760, 70));
        }

        [Fact]
        public void UserAreasAreWrittenToTheLastSlotAndClearedByNone()
        {
            Assert.Equal("2 user areas sent", Run("graphic-userarea Prohibit 1 -1 2 -2 3 -3 OutputSignal 4 -4 5 -5 6 -6"));
            // Both areas go into the one slot at 830, numbered in the order given, with each
            // coordinate printed to three decimals.
            Assert.Equal("-userarea0 Prohibit 1.000 -1.000 2.000 -2.000 3.000 -3.000 -userarea1 OutputSignal 4.000 -4.000 5.000 -5.000 6.000 -6.000", Slot(channel, 830, 430));
            Run("graphic-userarea");
            // With no areas given, the slot is left blank.
            Assert.Equal("", Slot(channel, 830, 430));
        }

        /// <summary>
        /// Reads a private instance field of Session by its name. If no field has that name,
        /// GetField returns null and the call fails.
        /// </summary>
        private T Field<T>(string name) => (T)typeof(Session).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(session);

        [Fact]
        public void PositionCommandPrintsThePoseReadBack()
        {
            // The fifth value, which is -e2 in the block, is not in the printed line. Values are
            // printed in their short form (1.5, -2), not to three decimals as in the block.
            Field<GraphicService>("graphic").SendData(1.5f, -2f, 3f, 4f, 5f, 10f, 20f, -30f, new[] { 0.5f, 90f }, null, null, 0);
            Assert.Equal("x 1.5 y -2 z 3 e 4 rx 10 ry 20 rz -30 axes 0.5 90", Run("graphic-position"));
        }

        [Fact]
        public async Task OnlineStateFollowsTheLink()
        {
            var link = Field<Pclink2CommunicationService>("link");
            // Starting the link on the in-memory Controller writes the online slot at 420, and
            // stopping the link rewrites it.
            link.ChangeTarget(new Controller());
            Assert.True((await link.StartCommunicationAsync()).Success);
            Assert.Equal(" -isonline True", Slot(channel, 420, 20));
            await link.StopCommunication();
            Assert.Equal(" -isonline False", Slot(channel, 420, 20));
        }

        [Fact]
        public void PoseAndRobotSlotsAreWrittenToTheBlock()
        {
            // A separate GraphicService has its own block, found through MemoryMappledFileName.
            var graphic = new GraphicService();
            graphic.SendData(1.5f, -2f, 3f, 4f, 5f, 10f, 20f, -30f, new[] { 0.5f, 90f }, new[] { 12.25f }, null, 2);
            graphic.SendData(new RobotInfo("ARM", "1", "2", new[] { "3", "4", "5" }, new[] { "6", "7", "8", "9", "10", "11" }, new[] { "0", "0", "0" }, new[] { "1" }, new[] { "0", "0", "0" }, new[] { "0" }));

            var name = graphic.MemoryMappledFileName;
            // Each axis gets its own -axvalue entry, and loads are printed to two decimals as
            // -axload.
            Assert.Equal("-x 1.500 -y -2.000 -z 3.000 -e 4.000 -e2 5.000 -rx 10.000 -ry 20.000 -rz -30.000 -coordinate 2 -axvalue 0.500 -axvalue 90.000 -axload 12.25", Slot(name, 0, 420));
            Assert.StartsWith("-type ARM -baseheight 1 -baseoffset 2 -link 3 4 5", Slot(name, 440, 300));
        }
    }
}
