using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Studio
{
    /// <summary>
    /// The studio: creates each part's service once, joins them, and runs the typed commands.
    /// Each part's share lives in a file of its own (Session.Part.cs) and registers its commands
    /// from its Start method.
    /// </summary>
    public partial class Session
    {
        private readonly SortedDictionary<string, (string Usage, Action<string[]> Run)> commands = new SortedDictionary<string, (string, Action<string[]>)>();

        public Session(TextWriter output)
        {
            Out = output;
        }

        public TextWriter Out { get; }

        /// <summary>
        /// The program's folder, where the definition files lie.
        /// </summary>
        public DirectoryInfo RootDirectory { get; } = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);

        public void Start()
        {
            StartXml();
            StartGraphic();
            StartCommunication();
            StartRobot();
            StartSimulation();
            StartParameter();
            StartOperationData();
            StartWave();
            StartWaveViewer();
            StartViewer();
        }

        partial void StartXml();
        partial void StartGraphic();
        partial void StartCommunication();
        partial void StartRobot();
        partial void StartSimulation();
        partial void StartParameter();
        partial void StartOperationData();
        partial void StartWave();
        partial void StartWaveViewer();
        partial void StartViewer();
        partial void StopWaveViewer();

        private void Add(string name, string usage, Action<string[]> run)
        {
            commands.Add(name, (usage, run));
        }

        /// <summary>
        /// Runs one command line; false once the line is quit.
        /// </summary>
        public bool Execute(string line)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            if (words[0] == "quit") return false;
            if (words[0] == "help")
            {
                foreach (var command in commands) Out.WriteLine($"{command.Key} {command.Value.Usage}");
                return true;
            }
            if (!commands.TryGetValue(words[0], out var found))
            {
                Out.WriteLine($"unknown command: {words[0]} (help lists them)");
                return true;
            }
            try
            {
                found.Run(words.Skip(1).ToArray());
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException || ex is InvalidOperationException || ex is IOException || ex is KeyNotFoundException || ex is UnauthorizedAccessException || ex is OverflowException)
            {
                Out.WriteLine($"error: {ex.Message.Split('\n')[0].TrimEnd()} (usage: {words[0]} {found.Usage})");
            }
            return true;
        }

        public void Run(TextReader input)
        {
            Out.WriteLine("type help for the commands, quit to end");
            while (true)
            {
                Out.Write("> ");
                var line = input.ReadLine();
                if (line == null || !Execute(line)) break;
            }
            StopWaveViewer();
        }

        /// <summary>
        /// One line for a part's AckNack: ok, or its error's codes and text.
        /// Each part has an AckNack of its own with Success and Error.
        /// </summary>
        private string Describe(object ackNack)
        {
            var type = ackNack.GetType();
            if ((bool)type.GetProperty("Success").GetValue(ackNack)) return "ok";
            var error = type.GetProperty("Error").GetValue(ackNack);
            if (error == null) return "error";
            var fields = error.GetType().GetProperties()
                .Where(p => p.GetGetMethod()?.IsStatic == false && p.Name != "FilePath" && p.Name != "Version")
                .Select(p => (p.Name, Value: p.GetValue(error)))
                .Where(p => p.Value != null)
                .Select(p => $"{p.Name}={(p.Value is Exception ex ? ex.Message : p.Value)}");
            return "error " + string.Join(" ", fields);
        }
    }
}
