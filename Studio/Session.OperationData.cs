/*
 * Wires the operation-data services into the session and registers the op- console commands.
 * StartOperationData must run before any command. It builds the service with one adapter that
 * prints change and undo/redo notices, gives each XML service its table, then imports
 * operationdata.xml into all three so that the definitions and both binding tables come from one
 * document. Program commands go through the program list service. Step commands go through the
 * operation-data service and need a selected program. op-export writes the same three parts back
 * out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using OperationData.Domain;
using OperationData.Infrastracture;
using OperationData.Interface;

namespace Studio
{
    /// <summary>
    /// 006: the operation-data definitions loaded from product_data/operationdata.xml, with their
    /// object and info bindings; the 64 program slots and the current program's steps.
    /// </summary>
    public partial class Session
    {
        /// <summary>
        /// Both are created in StartOperationData and stay null until it runs.
        /// </summary>
        private OperationDataService operationData;
        private OperationProgramListService operationPrograms;
        /// <summary>
        /// Filled by the XML services they are handed to; op-bind looks them up by key.
        /// </summary>
        private readonly BindingTable operationObjectBindings = new BindingTable();
        private readonly BindingTable operationInfoBindings = new BindingTable();
        private readonly XmlOperationDataService operationDataXml = new XmlOperationDataService();
        private readonly XmlCommObjectBindintService operationObjectXml = new XmlCommObjectBindintService();
        private readonly XmlOperationDataInfoBindingService operationInfoXml = new XmlOperationDataInfoBindingService();

        partial void StartOperationData()
        {
            // One adapter object serves as both the data adapter and the undo/redo adapter, so
            // both kinds of notice go to Out.
            var adapter = new OperationDataAdapter(Out);
            operationData = new OperationDataService(adapter, adapter);
            operationData.SetTable(operationDataXml);
            operationObjectXml.SetTable(operationObjectBindings);
            operationInfoXml.SetTable(operationInfoBindings);
            // The program list is built on the operation-data service after its table has been
            // set.
            operationPrograms = new OperationProgramListService(operationData);

            // Only a product-data file named exactly operationdata.xml is used. Without it the
            // services keep empty tables, but every command is still registered.
            var file = xml.XmlDefinitionService.GetProductDataFiles().FirstOrDefault(f => f.Name == "operationdata.xml");
            if (file == null)
            {
                Out.WriteLine("operation data: product_data/operationdata.xml not found");
            }
            else
            {
                // One loaded document feeds all three imports.
                var doc = XDocument.Load(file.FullName);
                operationDataXml.Import(doc);
                operationObjectXml.Import(doc);
                operationInfoXml.Import(doc);
                Out.WriteLine($"operation data: {operationData.Table.Enumerate().Count()} loaded from {file.Name}");
            }

            Add("op-programs", "", args =>
            {
                // Empty slots are listed only when they are the selected one.
                foreach (var info in operationPrograms.Infos.Where(i => !i.IsEmpty || i.Selected))
                {
                    Out.WriteLine($"{info.Number} \"{info.Name}\" steps={info.DataNum}{(info.IsEdited ? " edited" : "")}{(info.Selected ? " current" : "")}");
                }
                // MaxProgramNum is the highest valid slot number, so slots run 0..MaxProgramNum
                // and the total is one more than it.
                Out.WriteLine($"{operationPrograms.EditedFileCount} of {operationPrograms.MaxProgramNum + 1} slots used");
            });
            Add("op-select", "<program>", args => operationPrograms.SetCurrentProgram(ProgramNumber(args[0])));
            Add("op-rename", "<program> <name>", args => Out.WriteLine(Describe(operationPrograms.ChangeProgramName(ProgramNumber(args[0]), args[1]))));
            Add("op-move", "<program> <to>", args =>
            {
                Out.WriteLine(operationPrograms.Move(ProgramNumber(args[0]), ProgramNumber(args[1])) ? "moved" : "not moved");
                // Move renumbers the slots only; the current program is selected again where it went.
                var current = operationPrograms.CurrentProgramInfo;
                // Looks for the first info still marked selected; First throws if no info is
                // marked.
                if (current != null && !current.Selected) operationPrograms.SetCurrentProgram(operationPrograms.Infos.First(i => i.Selected).Number);
            });
            Add("op-delete", "<program>", args => operationPrograms.Delete(ProgramNumber(args[0])));
            Add("op-bin", "", args =>
            {
                foreach (var info in operationPrograms.DeletedInfos)
                {
                    // The printed ID, not the slot number, is what op-restore and op-purge take.
                    Out.WriteLine($"{info.ID} {info.Number} \"{info.Name}\" steps={info.DataNum} deleted {info.DeletedDataTime:s}");
                }
            });
            Add("op-restore", "<id from op-bin>", args => operationPrograms.RestoreDeletedInfo(Guid.Parse(args[0])));
            Add("op-purge", "<id from op-bin>", args => operationPrograms.PermanentlyDeletedProgram(Guid.Parse(args[0])));
            Add("op-copy", "<program>", args => Out.WriteLine(operationPrograms.Copy(ProgramNumber(args[0])) ? "copied" : "not copied"));
            Add("op-paste", "<program>", args => Out.WriteLine(operationPrograms.Paste(ProgramNumber(args[0])) ? "pasted" : "nothing to paste"));
            // Every step command calls RequireProgram first, so it throws before touching the
            // service when no program is current.
            Add("op-steps", "", args => { RequireProgram(); WriteSteps(); });
            Add("op-add-step", "", args => { RequireProgram(); Out.WriteLine(Describe(operationData.AddStep())); });
            Add("op-insert-step", "<step>", args => { RequireProgram(); Out.WriteLine(Describe(operationData.InsertStep(int.Parse(args[0])))); });
            Add("op-copy-steps", "<step> <count> (added at the end)", args => { RequireProgram(); Out.WriteLine(Describe(operationData.CopySteps(int.Parse(args[0]), int.Parse(args[1])))); });
            Add("op-remove-step", "<step>", args => { RequireProgram(); Out.WriteLine(Describe(operationData.Sequence.Remove(int.Parse(args[0])))); });
            Add("op-move-step", "<step> <to>", args => { RequireProgram(); operationData.MoveStep(int.Parse(args[0]), int.Parse(args[1])); });
            Add("op-set", "<step> <key> <value> [<key> <value> ...]", args =>
            {
                RequireProgram();
                var values = new Dictionary<string, Data>();
                // Arguments after the step are key/value pairs. Each value is parsed as an int and
                // stored as its four BitConverter bytes. A repeated key keeps its last value, and
                // a key with no value makes args[i + 1] throw.
                for (int i = 1; i < args.Length; i += 2) values[args[i]] = new Data(BitConverter.GetBytes(int.Parse(args[i + 1])));
                Out.WriteLine(Describe(operationData.ChangeOperationData(int.Parse(args[0]), values)));
            });
            Add("op-default", "(every step of the current program, as one undo step)", args =>
            {
                RequireProgram();
                Out.WriteLine(Describe(operationData.ChangeToDefault()));
                WriteSteps();
            });
            Add("op-sync", "[<step> <key> ...] (all when none)", args =>
            {
                RequireProgram();
                // Pairs the arguments as (step, key); for example "2 speed 5 pos" gives (2, speed)
                // and (5, pos). With no arguments the list is empty and the overload without a
                // list is called instead.
                var datas = Enumerable.Range(0, (args.Length + 1) / 2).Select(i => (int.Parse(args[2 * i]), args[2 * i + 1])).ToList();
                Out.WriteLine(Describe(args.Length == 0 ? operationData.NotifySynchronized() : operationData.NotifySynchronized(datas)));
                WriteSteps();
            });
            Add("op-undo", "", args => { RequireProgram(); Out.WriteLine(Describe(operationData.Undo())); });
            Add("op-redo", "", args => { RequireProgram(); Out.WriteLine(Describe(operationData.Redo())); });
            Add("op-time-set", "<total> [<step>=<time> ...]", args =>
            {
                // Each argument after the total is step=time with invariant-culture decimals. For
                // example, "op-time-set 10 0=2.5 1=3" sets a total of 10 and times for steps 0 and
                // 1. A repeated step makes ToDictionary throw.
                var times = args.Skip(1).Select(a => a.Split('=')).ToDictionary(a => int.Parse(a[0]), a => decimal.Parse(a[1], CultureInfo.InvariantCulture));
                operationData.Sequence.SetOperationTime(times, decimal.Parse(args[0], CultureInfo.InvariantCulture));
            });
            Add("op-times", "", args =>
            {
                // Times are printed sorted by step.
                foreach (var time in operationData.Sequence.GetOperationTimes().OrderBy(t => t.Key)) Out.WriteLine($"step {time.Key}: {time.Value}");
                Out.WriteLine($"total: {operationData.Sequence.GetTotalOperationTime()}");
            });
            Add("op-time-reset", "", args => operationData.Sequence.ResetOperationTime());
            Add("op-export", "<file>", args =>
            {
                // Export writes into a fresh definition root, with the three services in the same
                // order as the import.
                var doc = new XDocument(new XElement("definition"));
                operationDataXml.Export(doc);
                operationObjectXml.Export(doc);
                operationInfoXml.Export(doc);
                doc.Save(args[0]);
                Out.WriteLine($"exported to {Path.GetFullPath(args[0])}");
            });
            Add("op-bind", "<key>", args =>
            {
                // A key with no binding in a table prints a dash for that table.
                string Targets(BindingTable table) => table.Contains(args[0]) ? string.Join(",", table.Get(args[0]).TargetKeys) : "-";
                Out.WriteLine($"{args[0]} objects={Targets(operationObjectBindings)} info={Targets(operationInfoBindings)}");
            });
        }

        /// <summary>
        /// Parses a program number and requires it to be in 0..MaxProgramNum. A non-number throws
        /// FormatException from int.Parse before the range check.
        /// </summary>
        private int ProgramNumber(string word)
        {
            int number = int.Parse(word);
            if (number < 0 || number > operationPrograms.MaxProgramNum) throw new ArgumentOutOfRangeException(nameof(word), $"program {number} is not in 0..{operationPrograms.MaxProgramNum}");
            return number;
        }

        private void RequireProgram()
        {
            // CurrentProgramInfo stays null until op-select has chosen a program.
            if (operationPrograms.CurrentProgramInfo == null) throw new InvalidOperationException("no program selected (op-select <program>)");
        }

        private void WriteSteps()
        {
            // Every defined key is shown for every step, in the table's enumeration order.
            var keys = operationData.Table.Enumerate().Select(d => d.OperationDataKey).ToList();
            for (int i = 0; i < operationData.StepCount; i++)
            {
                Out.WriteLine($"step {i}: " + string.Join(" ", keys.Select(key => DescribeStepData(i, key))));
            }
            Out.WriteLine($"{operationData.StepCount} steps");
        }

        private string DescribeStepData(int step, string key)
        {
            operationData.TryGetValue(step, key, out var value);
            operationData.TryGetState(step, key, out var state);
            // Only the flags that are set are listed, in edited, error, unusable order. For
            // example, an edited error value prints key=5(edited,error), and a value with no flags
            // prints just key=5.
            var flags = new[] { (state.IsEdited, "edited"), (state.IsErrorValue, "error"), (state.IsUnusable, "unusable") }.Where(f => f.Item1).Select(f => f.Item2).ToList();
            return $"{key}={value.ToInt32()}" + (flags.Count > 0 ? $"({string.Join(",", flags)})" : "");
        }

        /// <summary>
        /// The studio's side of 006's adapters: prints what the operation-data service tells.
        /// </summary>
        private class OperationDataAdapter : IOperationDataAdapter, IUndoRedoAdapter
        {
            /// <summary>
            /// Writer for every notice; the session passes its Out.
            /// </summary>
            private readonly TextWriter output;

            public OperationDataAdapter(TextWriter output)
            {
                this.output = output;
            }

            /// <summary>
            /// Prints each changed item as index:key, separated by spaces.
            /// </summary>
            public void NotifyChanged(IEnumerable<(int dataIndex, string key)> datas) => output.WriteLine($"operation data changed: {string.Join(" ", datas.Select(d => $"{d.dataIndex}:{d.key}"))}");

            public void ChangeCondition(bool canUndo, bool canRedo) => output.WriteLine($"operation data undo={(canUndo ? "yes" : "no")} redo={(canRedo ? "yes" : "no")}");
        }
    }
}
