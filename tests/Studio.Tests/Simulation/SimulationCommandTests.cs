/*
 * Drives the studio's simulator commands through StudioRun and checks the text they print: end
 * poses, cycle times, jog and homing results, pallet cells, limit and area errors, and offsets.
 * xUnit builds a new class instance per test, so each test gets its own studio with the robot from
 * the constructor already selected. Most tests use Calc, which switches on cycle-time mode first
 * so a move completes within the call. Tests that leave it off, such as the jog and monitor tests,
 * poll the studio until timer-driven output appears.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Studio.Tests.Simulation
{
    /// <summary>
    /// One studio run per 010 job, on robots registered and selected with the robot- commands;
    /// cycle-time mode (sim-calc on) runs a move at once.
    /// </summary>
    public class SimulationCommandTests
    {
        /// <summary>
        /// The rotation and extra-axis fields of an expected pose; every expected pose in these
        /// tests has them at zero.
        /// </summary>
        private const string Rest = "Rx=0.000 Ry=0.000 Rz=0.000 E1=0.000 E2=0.000";
        /// <summary>
        /// State persists across Run calls within one test, so an earlier move sets the start point
        /// of the next.
        /// </summary>
        private readonly StudioRun studio = new StudioRun();

        /// <summary>
        /// A Cartesian XYZ+Rz robot, standing at its initial pose 0,0,0.
        /// </summary>
        public SimulationCommandTests() => studio.Run("robot-add c 1 24", "robot-select c");

        /// <summary>
        /// All lines go through one Run, so only the output of the final command is returned; the
        /// expected values below show that line beginning with the end pose and ending with the
        /// cycle time.
        /// </summary>
        private string Calc(params string[] lines) => studio.Run(new[] { "sim-calc on" }.Concat(lines).ToArray()).Last();

        [Theory]
        [InlineData("sim-ptp 100,0,0,0,0,0 100 1000 1000 abs")]
        [InlineData("sim-linear 100,0,0,0,0,0 100 1000 1000 abs")]
        [InlineData("sim-circular 100,0,0,0,0,0 100 1000 1000 abs radius 50 cw")]
        [InlineData("sim-circular 100,0,0,0,0,0 100 1000 1000 abs center 50,0,0 ccw")]
        [InlineData("sim-circular 100,0,0,0,0,0 100 1000 1000 abs via 50,50")]
        [InlineData("sim-arch 100,0,0,0,0,0 100 1000 1000 abs 10 30 10")]
        [InlineData("sim-joint 1 100 100 1000 1000 abs")]
        public void AMovePrintsItsEndPose(string move)
        {
            // StartsWith lets the printed axes list run past the four values given here.
            Assert.StartsWith($"end X=100.000 Y=0.000 Z=0.000 {Rest} axes=100.000,0.000,0.000,0.000", Calc(move));
        }

        [Fact]
        public void CycleTimeModeTimesAMoveAndAWait()
        {
            // 1.1 equals 100/100 (distance over speed) plus 100/1000 (speed over acceleration).
            Assert.EndsWith("time 1.1 s", Calc("sim-linear 100,0,0,0,0,0 100 1000 1000 abs"));
            Assert.EndsWith("time 1.5 s", Calc("sim-wait 1500"));
        }

        [Theory]
        [InlineData("sim-ptp 10,0,0,0,0,0 1000 100 100 abs", "0.7")]
        [InlineData("sim-linear 10,0,0,0,0,0 1000 100 100 abs", "0.7")]
        [InlineData("sim-circular 10,0,0,0,0,0 1000 100 100 abs center 5,0,0 ccw", "0.8")]
        [InlineData("sim-arch 10,0,0,0,0,0 1000 100 100 abs 1 2 1", "0.8")]
        [InlineData("sim-joint 1 10 1000 100 100 abs", "0.7")]
        public void AShortMoveSplitsItsTriangleByTheNominalTimes(string move, string time)
        {
            Assert.EndsWith($"time {time} s", Calc(move));
        }

        [Fact]
        public void AViaPointCircleTurnsThroughItsViaPointOnItsRadiusInXY()
        {
            Calc("sim-ptp 100,0,0,0,0,0 100 1000 1000 abs");
            // The end point sits at -60° on a radius-100 circle around the origin, so passing
            // through the via point at -90° from 0° means going the long way round, about 300°.
            Assert.EndsWith("time 5.4 s", Calc("sim-circular 50,-86.603,0,0,0,0 100 1000 1000 abs via 0,-100"));
            Calc("sim-ptp 100,0,0,0,0,0 100 1000 1000 abs");
            // Here the via point at 90° makes a half circle of radius 100 in XY, about 314 long at
            // speed 100, while Z also changes to 50.
            Assert.EndsWith("time 3.3 s", Calc("sim-circular -100,0,50,0,0,0 100 1000 1000 abs via 0,100"));
        }

        [Fact]
        public void ATimedMoveEndsBeforeWaitEndReturns()
        {
            // Without cycle-time mode the move runs on a timer; sim-wait-end returns only after
            // the move's end line has printed.
            Assert.Equal(new[] { $"end X=0.000 Y=50.000 Z=0.000 {Rest} axes=0.000,50.000,0.000,0.000,0.000,0.000,0.000,0.000", "positioning end" },
                studio.Run("sim-ptp 0,50,0,0,0,0 200 1000 1000 abs", "sim-wait-end"));
        }

        [Theory]
        [InlineData("sim-jog axis X 100")]
        [InlineData("sim-jog joint 1 100")]
        [InlineData("sim-jog tool Tx 100")]
        public void AContinuousJogRunsUntilStop(string jog)
        {
            studio.Run(jog);
            // Polls for up to 300 × 100 ms until the displayed position shows x starting with a
            // nonzero digit, meaning the jog has moved.
            for (var i = 0; i < 300 && !Regex.IsMatch(studio.Run("graphic-position").Single(), "^x [1-9]"); i++) Thread.Sleep(100);
            Assert.Matches($"^end X=[1-9][0-9.]* Y=0.000 Z=0.000 {Rest}", studio.Run("sim-stop").Single());
        }

        [Fact]
        public void StepJogsAndHoming()
        {
            // Each sim-step starts from where the previous one ended; the tool Tz step lowers base
            // Z to -5.
            Assert.StartsWith($"end X=0.000 Y=25.000 Z=0.000", Calc("sim-step axis Y 100 25"));
            Assert.StartsWith($"end X=0.000 Y=25.000 Z=-5.000", Calc("sim-step tool Tz 100 5"));
            // Homing Y returns Y to 0 and leaves the Z reached by the tool step.
            Assert.StartsWith($"end X=0.000 Y=0.000 Z=-5.000", Calc("sim-home Y 100"));
            studio.Run("robot-add h 1 8", "robot-select h");
            // The two tool steps of 10 accumulate to X=20 on the newly selected robot.
            Assert.StartsWith($"end X=20.000 Y=0.000 Z=0.000", Calc("sim-step tool Tx 100 10", "sim-step tool Tx 100 10"));
        }

        [Fact]
        public void APalletMoveGoesToTheNextCellAndCountsIt()
        {
            // Sets up pallet 1, which the expected lines below show as having 6 cells.
            studio.Run("sim-pallet-set 1 3 2 0 100,0,0 0,50,0 Row_Zigzag");
            Assert.StartsWith("end X=0.000 Y=0.000 Z=0.000", Calc("sim-pallet linear 1 0,0,0,0,0,0 100 1000 1000 abs"));
            // Each pallet move advances the cell, so this second move ends at a different point
            // from the first.
            Assert.StartsWith("end X=50.000 Y=0.000 Z=0.000", Calc("sim-pallet ptp 1 0,0,0,0,0,0 100 1000 1000 abs"));
            Assert.Equal("pallet 1: next cell 3 of 6 (row, column (1, 3)), current cell 2, last pallet moved 1", studio.Run("sim-pallet-cell 1").Single());
            // Giving a cell number sets the next cell; 5 is row 2, column 2.
            Assert.StartsWith("pallet 1: next cell 5 of 6 (row, column (2, 2))", studio.Run("sim-pallet-cell 1 5").Single());
            Assert.StartsWith("pallet 1: next cell 1 of 6", studio.Run("sim-pallet-cell all").Single());
        }

        [Fact]
        public void APalletNotSetUpIsRefused()
        {
            Assert.StartsWith("error: pallet 2 is not set up (sim-pallet-set)", studio.Run("sim-pallet ptp 2 0,0,0,0,0,0 100 1000 1000 abs").Single());
        }

        [Theory]
        [InlineData("sim-ptp 100,0,0,0,0,0 100 1000 1000 abs")]
        [InlineData("sim-jog axis X 50")]
        public void AMoveNeedsASelectedRobot(string move)
        {
            // A fresh StudioRun skips the constructor's robot-add and robot-select, so no robot is
            // selected.
            Assert.StartsWith("error: no robot selected (robot-select)", new StudioRun().Run("sim-calc on", move).Single());
        }

        [Fact]
        public void MonitoringPrintsThePoseUntilOff()
        {
            studio.Run("sim-monitor on");
            // Run clears the captured output at each call, so only the last iteration's lines are
            // checked.
            var lines = new string[0];
            for (var i = 0; i < 100 && !lines.Any(l => l.StartsWith("monitor")); i++) lines = studio.Run("sim-wait 100", "sim-wait-end");
            // Turned off before asserting so later commands do not print monitor lines.
            studio.Run("sim-monitor off");
            Assert.Contains(lines, l => l.StartsWith($"monitor X=0.000 Y=0.000 Z=0.000 {Rest} axes=0.000,0.000,0.000,0.000"));
        }

        [Fact]
        public void TheTestModeLimitRejectsAFasterMoveUntilTheErrorIsReset()
        {
            // A speed of 150 exceeds the limit of 100; the error is still reported until sim-error
            // reset, which then prints no_error.
            Assert.Equal(new[] { "test-mode speed limit 100", "operation error: tcp_spd_limit", "rejected: tcp_spd_limit", "last operation error: tcp_spd_limit", "last operation error: no_error" },
                studio.Run("sim-test-speed 100", "sim-ptp 100,0,0,0,0,0 150 1000 1000 abs", "sim-error", "sim-error reset"));
        }

        [Fact]
        public void UserOffsetShiftsTheBaseAndToolOffsetTakesXyzFromTheJoints()
        {
            // The expected pose is the offset minus the second triple: 100-10, 100-20, 0-30.
            Assert.StartsWith("X=90.000 Y=80.000 Z=-30.000", studio.Run("sim-user-offset 100,100,0,0,0,0 10,20,30").Single());
            Assert.StartsWith("X=0.000 Y=0.000 Z=0.000", studio.Run("sim-tool-offset").Single());
        }

        [Fact]
        public void AMoveStopsAtTheProhibitAreaAndAtTheTcpLimit()
        {
            studio.Run("graphic-userarea Limit 0 0 0 0 0 0 Prohibit 150 120 1000 -1000 1000 -1000");
            var lines = studio.Run("sim-calc on", "sim-linear 200,0,0,0,0,0 100 1000 1000 abs");
            Assert.Equal("operation error: tcp_disable_region1", lines[0]);
            // The linear move toward X=200 stops at X=115 with the region error printed first.
            Assert.StartsWith("end X=115.000 Y=0.000", lines[1]);
            studio.Run("graphic-userarea", "graphic-tcplimit 300 -300 300 -300 300 -300");
            // The target X=400 lies beyond the limit of 300.
            Assert.Equal("operation error: tcp_pos_limit", studio.Run("sim-linear 400,0,0,0,0,0 100 1000 1000 abs").First());
        }

        /// <summary>
        /// Z of a Cartesian XY robot is inactive: a relative move keeps it, and every simulator
        /// had added the current value to it once more.
        /// </summary>
        [Theory]
        [InlineData("sim-ptp 10,0,5,0,0,0 100 1000 1000 rel")]
        [InlineData("sim-linear 10,0,5,0,0,0 100 1000 1000 rel")]
        [InlineData("sim-arch 10,0,5,0,0,0 100 1000 1000 rel 5 10 5")]
        [InlineData("sim-circular 10,0,5,0,0,0 100 1000 1000 rel radius 10 cw")]
        [InlineData("sim-circular 10,0,5,0,0,0 100 1000 1000 rel center 5,0,0 cw")]
        [InlineData("sim-circular 10,0,5,0,0,0 100 1000 1000 rel via 5,5")]
        public void ARelativeMoveLeavesAnInactiveAxisWhereItWas(string move)
        {
            studio.Run("robot-add xy 1 1", "robot-select xy", "sim-user-offset 100,50,40,0,0,0 0,0,0");
            // X moves from 100 to 110 and Y stays 50, but Z stays 40: the relative 5 is not
            // applied to the inactive axis.
            Assert.StartsWith("end X=110.000 Y=50.000 Z=40.000", Calc(move));
        }
    }
}
