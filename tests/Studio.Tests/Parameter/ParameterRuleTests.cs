/*
 * Builds a BinaryParameterService backed by an XmlBinaryParameterService table, with the test
 * class as both adapters, so NotifyChanged collects every reported key in changed. The private
 * constructor takes any document, letting a test rebuild from its export or a changed copy. Set
 * sends all given pairs as one ChangeParameter call, and the helpers read values and states back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Parameter.Domain;
using Parameter.Infrastracture;
using Parameter.Interface;
using Xunit;

namespace Studio.Tests.Parameter
{
    /// <summary>
    /// The addon rules, undo across them, rejected edits and the export round trip, through
    /// BinaryParameterService on the shipped parameter.xml.
    /// </summary>
    public class ParameterRuleTests : IParameterAdapter, IUndoRedoAdapter
    {
        private readonly List<string> changed = new List<string>();
        private readonly BinaryParameterService service;
        private readonly XmlBinaryParameterService xml = new XmlBinaryParameterService();

        public ParameterRuleTests() : this(Shipped())
        {
        }

        private static XDocument Shipped() => XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "product_data", "parameter.xml"));

        private ParameterRuleTests(XDocument doc)
        {
            service = new BinaryParameterService(this, this);
            service.SetTable(xml);
            xml.Import(doc);
        }

        void IParameterAdapter.NotifyChanged(string[] parameterKeys) => changed.AddRange(parameterKeys);

        void IUndoRedoAdapter.ChangeCondition(bool canUndo, bool canRedo) { }

        /// <summary>
        /// ToDictionary throws on a repeated key, so one call cannot give a key twice; each int
        /// goes in as its BitConverter bytes.
        /// </summary>
        private AckNack Set(params (string Key, int Value)[] values) =>
            service.ChangeParameter(values.ToDictionary(v => v.Key, v => new Data(BitConverter.GetBytes(v.Value))));

        private int Value(string key)
        {
            service.TryGetValue(key, out var data);
            return data.ToInt32();
        }

        private bool Unusable(string key)
        {
            service.TryGetState(key, out var state);
            return state.IsUnusable;
        }

        private bool IsDefault(string key)
        {
            service.TryGetState(key, out var state);
            return state.IsDefault;
        }

        [Fact]
        public void RelationSetsTheTargetUnlessTheSameEditSetsIt()
        {
            // P010 = 1 resets P011 from 9 to 0 and marks it default, but when the same edit sets
            // P011 to 5 beside P010 = 2, the 5 stands.
            Set(("P011", 9));
            Set(("P010", 1));
            Assert.Equal(0, Value("P011"));
            Assert.True(IsDefault("P011"));
            Set(("P010", 2), ("P011", 5));
            Assert.Equal(5, Value("P011"));
        }

        [Fact]
        public void ValueRelationForcesTheTargetOnlyOnAConditionValue()
        {
            // Only P020 = 3 forces P021, to 20; after P021 is set to 7, P020 = 2 leaves the 7 and
            // its non-default state alone.
            Set(("P020", 3));
            Assert.Equal(20, Value("P021"));
            Set(("P021", 7));
            Set(("P020", 2));
            Assert.Equal(7, Value("P021"));
            Assert.False(IsDefault("P021"));
        }

        [Fact]
        public void UnusableGroupLocksTheGroupWhileItsSourceHasTheValue()
        {
            // P030 = 1 locks P001 and P002 but not P030 itself; editing P002 meanwhile keeps it
            // locked, and P030 = 0 frees the group.
            Set(("P030", 1));
            Assert.True(Unusable("P001") && Unusable("P002"));
            Assert.False(Unusable("P030"));
            Set(("P002", 3));
            Assert.True(Unusable("P002"));
            Set(("P030", 0));
            Assert.False(Unusable("P001"));
        }

        [Fact]
        public void UnusableDataLocksTheKeysListedForTheValue()
        {
            // The keys locked depend on the value: 2 locks P041 and P042, while 1 locks P041 only.
            Set(("P040", 2));
            Assert.True(Unusable("P041") && Unusable("P042"));
            Set(("P040", 1));
            Assert.True(Unusable("P041"));
            Assert.False(Unusable("P042"));
        }

        [Fact]
        public void UnknownKeyIsReportedAndTheRestApplied()
        {
            // The edit fails as a whole yet P001 is applied, and changed lists only P001, so the
            // unknown key is neither applied nor notified.
            Assert.False(Set(("P001", 1), ("NONE", 1)).Success);
            Assert.Equal(1, Value("P001"));
            Assert.Equal(new[] { "P001" }, changed);
        }

        [Fact]
        public void UndoAfterARuleDrivenChangeRestoresBothValues()
        {
            // One undo reverts the edit and what the rule did to P021, putting P020 back to 0 and
            // P021 back to 20; redo restores P021 = 7, and a second redo has nothing left.
            Set(("P020", 1));
            Assert.True(service.Undo().Success);
            Assert.Equal(0, Value("P020"));
            Assert.Equal(20, Value("P021"));
            Assert.True(service.Redo().Success);
            Assert.Equal(7, Value("P021"));
            Assert.False(service.Redo().Success);

            // Undoing an edit that also locked P001 restores both its value, 100, and its usable
            // state.
            Set(("P001", 10), ("P030", 1));
            service.Undo();
            Assert.Equal(100, Value("P001"));
            Assert.False(Unusable("P001"));
        }

        [Fact]
        public void ExportImportsAgainToTheSameTable()
        {
            var first = new XDocument(new XElement("definition"));
            xml.Export(first);

            var again = new ParameterRuleTests(first);
            var second = new XDocument(new XElement("definition"));
            again.xml.Export(second);

            // Both exports must be equal as XML trees, each parameter must keep its group keys in
            // order, and the rebuilt table must still apply the P040 rule.
            Assert.True(XNode.DeepEquals(first, second));
            Assert.Equal(service.Table.Enumerate().Select(p => string.Join(",", p.GroupKeys)), again.service.Table.Enumerate().Select(p => string.Join(",", p.GroupKeys)));
            again.Set(("P040", 1));
            Assert.True(again.Unusable("P041"));
        }

        [Fact]
        public void ARefusedEditDoesNotRefuseTheNextOne()
        {
            var doc = Shipped();
            // Single throws unless the file has exactly one relation; retargeting it at P099 makes
            // the P010 edit fail, and the P001 edit after it must still succeed.
            doc.Descendants("relation").Single().Element("target").SetAttributeValue("parameterkey", "P099");
            var broken = new ParameterRuleTests(doc);
            Assert.False(broken.Set(("P010", 1)).Success);
            Assert.True(broken.Set(("P001", 5)).Success);
        }

        [Fact]
        public void ADefinitionWithoutBindingSectionsImportsNoBindings()
        {
            var table = new BindingTable();
            var objects = new XmlCommObjectBindintService();
            var info = new XmlParameterInfoBindingService();
            objects.SetTable(table);
            info.SetTable(table);
            objects.Import(new XDocument(new XElement("definition")));
            info.Import(new XDocument(new XElement("definition")));
            Assert.False(table.Contains("P001"));
        }
    }
}
