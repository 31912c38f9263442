using System.IO;
using System.Linq;

namespace Studio.Tests
{
    /// <summary>
    /// A studio started as the program starts it, over the test output folder (where the
    /// definition files are copied), with its output captured so a test reads what a command printed.
    /// </summary>
    internal class StudioRun
    {
        private readonly StringWriter output = new Output();

        /// <summary>
        /// Keeps each line whole, as the console does, since timers print too; readers lock it.
        /// </summary>
        private class Output : StringWriter
        {
            public override void Write(char value) { lock (this) base.Write(value); }
            public override void Write(string value) { lock (this) base.Write(value); }
            public override void WriteLine(string value) { lock (this) base.WriteLine(value); }
        }

        public StudioRun()
        {
            Session = new Session(output);
            Session.Start();
        }

        public Session Session { get; }

        /// <summary>
        /// Runs the command lines and returns the lines they printed.
        /// </summary>
        public string[] Run(params string[] lines)
        {
            lock (output) output.GetStringBuilder().Clear();
            foreach (var line in lines) Session.Execute(line);
            lock (output) return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToArray();
        }
    }
}
