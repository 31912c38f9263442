/*
 * Builds an OperationDataService backed by an XmlOperationDataService table, with the test class
 * as both adapters, and a program list over that service. The public constructor loads the shipped
 * file; the private one takes any document, so a test can rebuild from its own export or a changed
 * copy. Set packs an int into Data for one step and key and returns the AckNack, and tests read
 * states and values back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using OperationData.Domain;
using OperationData.Infrastracture;
using OperationData.Interface;
using Xunit;

namespace Studio.Tests.OperationData
{
    /// <summary>
    /// The export round trip, moving programs and undo keeping a step's state, through
    /// OperationDataService and OperationProgramListService on the shipped operationdata.xml.
    /// </summary>
    public class OperationDataRuleTests : IOperationDataAdapter, IUndoRedoAdapter
    {
        private readonly OperationDataService service;
        private readonly OperationProgramListService programs;
        private readonly XmlOperationDataService xml = new XmlOperationDataService();

        public OperationDataRuleTests() : this(Shipped())
        {
        }

        private static XDocument Shipped() => XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "product_data", "operationdata.xml"));

        private OperationDataRuleTests(XDocument doc)
        {
            service = new OperationDataService(this, this);
            service.SetTable(xml);
            xml.Import(doc);
            programs = new OperationProgramListService(service);
        }

        void IOperationDataAdapter.NotifyChanged(IEnumerable<(int dataIndex, string key)> datas) { }

        void IUndoRedoAdapter.ChangeCondition(bool canUndo, bool canRedo) { }

        private string Export()
        {
            var doc = new XDocument(new XElement("definition"));
            xml.Export(doc);
            return doc.ToString();
        }

        /// <summary>
        /// BitConverter.GetBytes gives the int's four bytes in the machine's byte order, so 5
        /// becomes 05 00 00 00 on a little-endian machine.
        /// </summary>
        private AckNack Set(int step, string key, int value) =>
            service.ChangeOperationData(step, new Dictionary<string, Data> { [key] = new Data(BitConverter.GetBytes(value)) });

        [Fact]
        public void AnExportImportsAgainToTheSameDefinitions()
        {
            var exported = Export();
            Assert.Contains("<condition value=\"2\" />", exported);
            Assert.Contains("<group key=\"MOVE\" />", exported);
            Assert.Equal(exported, new OperationDataRuleTests(XDocument.Parse(exported)).Export());
        }

        [Fact]
        public void AProgramMovesDownAndUpShiftingTheOnesBetween()
        {
            programs.SetInfos(new[] { "A", "B", "C", "D" }.Select((name, i) => new OperationProgaramInfo(Guid.NewGuid(), i + 1, name, 0, new List<OperationParameterData>())));
            string Names() => string.Join("", Enumerable.Range(1, 4).Select(n => programs.GetInfo(n).Name));

            // Move(1, 3) on ABCD puts A at 3 and shifts B and C up, giving BCAD; Move(4, 1) then
            // puts D first and shifts B, C and A down, giving DBCA.
            Assert.True(programs.Move(1, 3));
            Assert.Equal("BCAD", Names());
            Assert.True(programs.Move(4, 1));
            Assert.Equal("DBCA", Names());
            // The list holds 64 entries numbered 0 to 63 even though only numbers 1 to 4 were
            // given.
            Assert.Equal(Enumerable.Range(0, 64), programs.Infos.Select(i => i.Number));
        }

        [Fact]
        public void UndoKeepsTheStatesAndRuleValuesOfTheStepsItRestores()
        {
            programs.SetCurrentProgram(1);
            service.AddStep();
            Set(0, "D04", 1);
            Set(0, "D01", 2);
            Set(0, "D03", 5);
            // Undo reverts only the last edit, D03; the edited state of D04, the unusable flag on
            // D05 and the value 100 on D02, which came from the earlier edits through the shipped
            // rules, must all remain.
            service.Undo();
            service.TryGetState(0, "D04", out var state);
            Assert.True(state.IsEdited);
            service.TryGetState(0, "D05", out state);
            Assert.True(state.IsUnusable);
            service.TryGetValue(0, "D02", out var value);
            Assert.Equal(100, value.ToInt32());
        }

        [Fact]
        public void ARuleMarksItsValueDefaultOnlyWhenItIsTheDefault()
        {
            programs.SetCurrentProgram(1);
            service.AddStep();
            Set(0, "D05", 5);
            Set(0, "D02", 100);
            service.TryGetState(0, "D05", out var state);
            Assert.True(state.IsDefault);
            // D02 held 100 before this edit; after D01 becomes 2 it must no longer be marked
            // default.
            Set(0, "D01", 2);
            service.TryGetState(0, "D02", out state);
            Assert.False(state.IsDefault);
        }

        [Fact]
        public void UnusableRulesFlagOnlyTheirOwnStepsAndKeys()
        {
            programs.SetCurrentProgram(1);
            service.AddStep();
            service.AddStep();
            // D01 = 3 on step 0 must flag D02 on step 0 only; step 1, added alongside, keeps D02
            // usable.
            Set(0, "D01", 3);
            Set(0, "D04", 1);
            service.TryGetState(0, "D02", out var state);
            Assert.True(state.IsUnusable);
            service.TryGetState(1, "D02", out state);
            Assert.False(state.IsUnusable);
        }

        [Fact]
        public void AnEditKeepsTheUnusableStateAndAnUnknownKeyIsRejected()
        {
            programs.SetCurrentProgram(1);
            service.AddStep();
            Set(0, "D04", 1);
            // With D05 made unusable by D04 = 1, an edit of D05 still succeeds and leaves it
            // unusable, while D09, a key the table lacks, is refused.
            Assert.True(Set(0, "D05", 3).Success);
            service.TryGetState(0, "D05", out var state);
            Assert.True(state.IsUnusable);
            Assert.False(Set(0, "D09", 3).Success);
        }

        [Fact]
        public void ARefusedEditDoesNotRefuseTheNextOne()
        {
            var doc = Shipped();
            // Single throws unless the file has exactly one relation; pointing its target at the
            // unknown key D09 makes the D02 edit fail, and the D03 edit after it must still
            // succeed.
            doc.Descendants("relation").Single().Element("target").SetAttributeValue("parameterkey", "D09");
            var broken = new OperationDataRuleTests(doc);
            broken.programs.SetCurrentProgram(1);
            broken.service.AddStep();
            Assert.False(broken.Set(0, "D02", 7).Success);
            Assert.True(broken.Set(0, "D03", 5).Success);
        }

        [Fact]
        public void ADefinitionWithoutBindingSectionsImportsNoBindings()
        {
            // The two binding services share one BindingTable; bare definition documents must
            // leave it without D01.
            var table = new BindingTable();
            var objects = new XmlCommObjectBindintService();
            var info = new XmlOperationDataInfoBindingService();
            objects.SetTable(table);
            info.SetTable(table);
            objects.Import(new XDocument(new XElement("definition")));
            info.Import(new XDocument(new XElement("definition")));
            Assert.False(table.Contains("D01"));
        }
    }
}
