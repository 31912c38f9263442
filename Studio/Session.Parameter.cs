/*
 * Loads the parameter table and its two binding tables from one XML file. It adds console commands
 * to list, show, change, undo, redo, reset, mark synchronised, export and inspect bindings. Each
 * XML service fills its own table from the same document and writes its own part back on export.
 * Changes go through the parameter service, and its notifications return through one adapter that
 * prints them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Parameter.Domain;
using Parameter.Infrastracture;
using Parameter.Interface;

namespace Studio
{
    /// <summary>
    /// 007: the parameter table loaded from product_data/parameter.xml, with its object and info
    /// bindings; edits, undo and redo, reset and sync, export.
    /// </summary>
    public partial class Session
    {
        private BinaryParameterService parameters;
        private readonly BindingTable parameterObjectBindings = new BindingTable();
        private readonly BindingTable parameterInfoBindings = new BindingTable();
        private readonly XmlBinaryParameterService parameterXml = new XmlBinaryParameterService();
        private readonly XmlCommObjectBindintService parameterObjectXml = new XmlCommObjectBindintService();
        private readonly XmlParameterInfoBindingService parameterInfoXml = new XmlParameterInfoBindingService();

        partial void StartParameter()
        {
            var adapter = new ParameterAdapter(Out);
            // One adapter object fills both adapter roles, so change notices and undo/redo
            // availability print to the same output.
            parameters = new BinaryParameterService(adapter, adapter);
            parameters.SetTable(parameterXml);
            parameterObjectXml.SetTable(parameterObjectBindings);
            parameterInfoXml.SetTable(parameterInfoBindings);

            // Only a product data file named exactly parameter.xml is used, and the first match
            // wins.
            var file = xml.XmlDefinitionService.GetProductDataFiles().FirstOrDefault(f => f.Name == "parameter.xml");
            if (file == null)
            {
                Out.WriteLine("parameters: product_data/parameter.xml not found");
            }
            else
            {
                var doc = XDocument.Load(file.FullName);
                parameterXml.Import(doc);
                parameterObjectXml.Import(doc);
                parameterInfoXml.Import(doc);
                Out.WriteLine($"parameters: {parameters.Table.Enumerate().Count()} loaded from {file.Name}");
            }

            Add("param-list", "", args =>
            {
                foreach (var p in parameters.Table.Enumerate()) Out.WriteLine(DescribeParameter(p));
            });
            Add("param-show", "<key>", args =>
            {
                var p = parameters.Table.Get(args[0]) ?? throw new KeyNotFoundException($"no parameter {args[0]}");
                Out.WriteLine($"{DescribeParameter(p)} groups={string.Join(",", p.GroupKeys)}");
            });
            Add("param-set", "<key> <value> [<key> <value> ...]", args =>
            {
                var values = new Dictionary<string, Data>();
                // Values are read in pairs. Each number becomes the four bytes of an int in the
                // machine's byte order. A repeated key keeps its last value, and an odd count
                // throws on the missing value.
                for (int i = 0; i < args.Length; i += 2) values[args[i]] = new Data(BitConverter.GetBytes(int.Parse(args[i + 1])));
                Out.WriteLine(Describe(parameters.ChangeParameter(values)));
            });
            Add("param-undo", "", args => Out.WriteLine(Describe(parameters.Undo())));
            Add("param-redo", "", args => Out.WriteLine(Describe(parameters.Redo())));
            Add("param-default", "[<key> ...] (all when none)", args =>
                Out.WriteLine(Describe(args.Length == 0 ? parameters.ChangeToDefault() : parameters.ChangeToDefault(args))));
            Add("param-sync", "[<key> ...] (all when none)", args =>
                Out.WriteLine(Describe(args.Length == 0 ? parameters.NotifySynchronized() : parameters.NotifySynchronized(args))));
            Add("param-export", "<file>", args =>
            {
                // The three services write into one document under a single definition root.
                var doc = new XDocument(new XElement("definition"));
                parameterXml.Export(doc);
                parameterObjectXml.Export(doc);
                parameterInfoXml.Export(doc);
                doc.Save(args[0]);
                Out.WriteLine($"exported to {Path.GetFullPath(args[0])}");
            });
            Add("param-bind", "<key>", args =>
            {
                // A key with no binding is shown as -.
                string Targets(BindingTable table) => table.Contains(args[0]) ? string.Join(",", table.Get(args[0]).TargetKeys) : "-";
                Out.WriteLine($"{args[0]} objects={Targets(parameterObjectBindings)} info={Targets(parameterInfoBindings)}");
            });
        }

        private string DescribeParameter(Parameter.Domain.Parameter p)
        {
            parameters.TryGetValue(p.ParameterKey, out var value);
            parameters.TryGetState(p.ParameterKey, out var state);
            // Only the flags that are true are listed, joined by commas, for example edited,error;
            // when none is true, - is shown.
            var flags = new[] { (state.IsDefault, "default"), (state.IsEdited, "edited"), (state.IsErrorValue, "error"), (state.IsUnusable, "unusable") }
                .Where(f => f.Item1).Select(f => f.Item2);
            // Default and current values are shown as Int32, the same form param-set stores them
            // in.
            return $"{p.ParameterKey} \"{p.Name.GetFormattedName("{0}{1}{2}")}\" default={p.Default.ToInt32()} value={value.ToInt32()} " +
                $"timing=\"{parameters.ResourceObject.ConvertTimingToText(p.ReflectionTiming)}\" state={string.Join(",", flags.DefaultIfEmpty("-"))}";
        }

        /// <summary>
        /// The studio's side of 007's adapters: prints what the parameter service tells.
        /// </summary>
        private class ParameterAdapter : IParameterAdapter, IUndoRedoAdapter
        {
            private readonly TextWriter output;

            public ParameterAdapter(TextWriter output)
            {
                this.output = output;
            }

            public void NotifyChanged(string[] parameterKeys) => output.WriteLine($"parameters changed: {string.Join(" ", parameterKeys)}");

            /// <summary>
            /// Receives the undo and redo availability together and prints each one as yes or no.
            /// </summary>
            public void ChangeCondition(bool canUndo, bool canRedo) => output.WriteLine($"parameters undo={(canUndo ? "yes" : "no")} redo={(canRedo ? "yes" : "no")}");
        }
    }
}
