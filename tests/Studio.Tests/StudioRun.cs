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
        private readonly StringWriter output = new StringWriter();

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
            output.GetStringBuilder().Clear();
            foreach (var line in lines) Session.Execute(line);
            return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToArray();
        }
    }
}
