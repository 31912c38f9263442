/*
 * Holds two sequences of parameter snapshots, one before and one after, storing the given
 * references without copying them.
 */
using System.Collections.Generic;

namespace Parameter.Domain
{
	internal class UndoRedoCommand
	{
		public IEnumerable<ParameterImage> Before { get; }

		public IEnumerable<ParameterImage> After { get; }
		public UndoRedoCommand(IEnumerable<ParameterImage> before, IEnumerable<ParameterImage> after)
		{
			Before = before;
			After = after;
		}

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.UndoRedoCommand;
	}
}
