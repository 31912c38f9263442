using System;

namespace Studio
{
    /// <summary>
    /// The start: joins the parts once, then reads one command a line until quit.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var session = new Session(Console.Out);
            session.Start();
            session.Run(Console.In);
        }
    }
}
