/*
 * Each test gets a fresh StudioRun, because xUnit builds a new class instance for every test.
 * Commands are given as text lines, and the printed lines are compared. Steps keeps only the "step
 * " lines of op-steps.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Studio.Tests.OperationData
{
    /// <summary>
    /// One studio run per 006 job, on the shipped operationdata.xml.
    /// </summary>
    public class OperationDataCommandTests
    {
        private readonly StudioRun studio = new StudioRun();

        private string[] Steps() => studio.Run("op-steps").Where(l => l.StartsWith("step ")).ToArray();

        [Fact]
        public void SelectAndAddShowTheDefinitionsDefaults()
        {
            studio.Run("op-select 1", "op-add-step");
            Assert.Equal(new[] { "step 0: D01=1 D02=50 D03=0 D04=0 D05=0" }, Steps());
            // The first line flags program 1 as both edited and current.
            Assert.Equal(new[] { "1 \"Program1\" steps=1 edited current", "1 of 64 slots used" }, studio.Run("op-programs"));
        }

        [Fact]
        public void SetRunsTheAddonsAndReportsTheChanges()
        {
            studio.Run("op-select 1", "op-add-step");
            Assert.Equal(new[] { "operation data changed: 0:D01 0:D02", "ok" }, studio.Run("op-set 0 D01 2"));
            Assert.Equal("step 0: D01=2(edited) D02=100(edited) D03=0 D04=0 D05=0", Steps().Single());
        }

        [Fact]
        public void SyncClearsEditedAndDefaultResetsEveryStepAsOneUndoStep()
        {
            studio.Run("op-select 1", "op-add-step", "op-add-step", "op-set 0 D03 7", "op-set 1 D03 8");
            // The sync names step 0 and D03, and only that value loses its (edited) mark.
            Assert.Equal(new[] { "step 0: D01=1 D02=50 D03=7 D04=0 D05=0", "step 1: D01=1 D02=50 D03=8(edited) D04=0 D05=0" },
                studio.Run("op-sync 0 D03").Where(l => l.StartsWith("step ")));
            Assert.Equal(new[] { "step 0: D01=1 D02=50 D03=0 D04=0 D05=0", "step 1: D01=1 D02=50 D03=0(edited) D04=0 D05=0" },
                studio.Run("op-default").Where(l => l.StartsWith("step ")));
            // One undo brings back both steps' values, so op-default counts as a single undo step.
            studio.Run("op-undo");
            // After splitting a step line on spaces, index 4 is the D03 field: "step", "0:", D01,
            // D02, D03.
            Assert.Equal(new[] { "D03=7", "D03=8(edited)" }, Steps().Select(s => s.Split(' ')[4]));
        }

        [Fact]
        public void UndoAndRedoReplayTheEdit()
        {
            studio.Run("op-select 1", "op-add-step", "op-set 0 D03 7");
            // After the set is undone, the printed state shows both undo and redo still available.
            Assert.Contains("operation data undo=yes redo=yes", studio.Run("op-undo"));
            Assert.StartsWith("step 0: D01=1 D02=50 D03=0 ", Steps().Single());
            studio.Run("op-redo");
            Assert.StartsWith("step 0: D01=1 D02=50 D03=7(edited) ", Steps().Single());
        }

        [Fact]
        public void StepsAreInsertedCopiedMovedAndRemoved()
        {
            studio.Run("op-select 1", "op-add-step", "op-set 0 D03 1", "op-insert-step 0", "op-copy-steps 1 1", "op-move-step 2 0", "op-remove-step 2");
            // After the whole chain, two steps remain: the edited one first, then one with the
            // default D03.
            Assert.Equal(new[] { "D03=1(edited)", "D03=0" }, Steps().Select(s => s.Split(' ')[4]));
        }

        [Fact]
        public void OperationTimesAreSetShownAndReset()
        {
            studio.Run("op-select 1", "op-add-step", "op-time-set 2.5 0=2.5");
            Assert.Equal(new[] { "step 0: 2.5", "total: 2.5" }, studio.Run("op-times"));
            studio.Run("op-time-reset");
            // After a reset, both the step time and the total show -1.
            Assert.Equal(new[] { "step 0: -1", "total: -1" }, studio.Run("op-times"));
        }

        [Fact]
        public void ProgramsAreRenamedMovedAndCopied()
        {
            studio.Run("op-select 1", "op-add-step", "op-rename 1 Pick", "op-copy 1", "op-paste 4", "op-move 4 2");
            // The copy pasted into slot 4 and then moved to 2 keeps the name Pick and becomes the
            // current program.
            Assert.Equal(new[] { "1 \"Pick\" steps=1 edited", "2 \"Pick\" steps=1 edited current", "2 of 64 slots used" }, studio.Run("op-programs"));
        }

        [Fact]
        public void DeletedProgramsAreRestoredOrPurged()
        {
            studio.Run("op-select 1", "op-add-step", "op-select 2", "op-delete 1");
            // The first word of a bin line is the id that op-restore and op-purge take.
            var id = studio.Run("op-bin").Single().Split(' ')[0];
            studio.Run($"op-restore {id}");
            Assert.Empty(studio.Run("op-bin"));
            Assert.StartsWith("1 \"Program1\" steps=1", studio.Run("op-programs")[0]);
            studio.Run("op-delete 1");
            studio.Run($"op-purge {studio.Run("op-bin").Single().Split(' ')[0]}");
            Assert.Empty(studio.Run("op-bin"));
        }

        [Fact]
        public void ExportWritesTheSections()
        {
            // GetTempFileName creates an empty file; finally deletes it even if an assert fails.
            var file = Path.GetTempFileName();
            try
            {
                Assert.StartsWith("exported to ", studio.Run($"op-export {file}").Single());
                var text = File.ReadAllText(file);
                Assert.Contains("<operationdatadef>", text);
                Assert.Contains("<operationdatainfobinddef>", text);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void BindShowsTheObjectAndInfoKeys()
        {
            Assert.Equal("D01 objects=StepCommand info=StepCommandInfo", studio.Run("op-bind D01").Single());
        }
    }
}
