/*
 * Runs studio commands through StudioRun and checks the lines it prints. Run takes one or more
 * commands and returns their printed lines; added robots and the selection carry over between Run
 * calls on the same StudioRun, and each test gets a fresh one. Select adds a robot and selects it
 * in one call.
 */
using System.Linq;
using Xunit;

namespace Studio.Tests.Robot
{
    /// <summary>
    /// One studio run per 009 job, on the shipped robotinfo.xml.
    /// </summary>
    public class RobotCommandTests
    {
        private readonly StudioRun studio = new StudioRun();

        private string[] Select(string add, string name) => studio.Run(add, $"robot-select {name}");

        [Fact]
        public void TypesLoadAtStartAndLookUpByKeyOrByMainAndSub()
        {
            // A type is found by its key or by its main and sub numbers, and both lookups must
            // print the same line; the unknown pair 9 9 prints an error.
            var byKey = studio.Run("robot-type OVArm680K5").Single();
            Assert.Equal("OVArm680K5 main=3 sub=30 unity=OVRx80K5N axes=4 [rotary@0 rotary@0 rotary@0 rotary@0] active=x,y,z,rz,tx,ty,tz handsystem=False unique=False", byKey);
            Assert.Equal(byKey, studio.Run("robot-type 3 30").Single());
            Assert.StartsWith("error: no robot type", studio.Run("robot-type 9 9").Single());
        }

        [Fact]
        public void AddBuildsTheClassOfTheTypeAndListMarksTheSelection()
        {
            Assert.Equal("ok: a8 registered as ArmOfBaseRotationData", studio.Run("robot-add a8 3 8 height=300 link=250,250,50").Single());
            // An add with no class for its main and sub registers nothing, so robot-list below
            // shows only a8 and c, the selected one prefixed with an asterisk.
            Assert.Matches("^error .*: no robot class for main 9 sub 9, nothing registered$", studio.Run("robot-add x 9 9").Single());
            studio.Run("robot-add c 1 4", "robot-select a8");
            Assert.Equal(new[] { "* a8 main=3 sub=8 ArmOfBaseRotationData key=ArmOfBaseRotation", "  c main=1 sub=4 CartesianXyzData key=CartesianXyz" }, studio.Run("robot-list"));
        }

        [Fact]
        public void SelectSendsTheModelToTheViewer()
        {
            Assert.Equal("current robot o, model OVRx80K5N sent to the viewer", Select("robot-add o 3 30 height=176 link=300,300,34 linkofs=84", "o").Last());
        }

        [Fact]
        public void InverseAndForwardKinematicsOfTheCurrentRobot()
        {
            Select("robot-add c 1 4 toolofs=10,5,3", "c");
            // In these numbers IK takes the tool offset 10,5,3 off as x - 10, y - 5 and z + 3
            // (100, 50, 20 gives 90, 45, 23), and FK undoes it.
            Assert.Equal(new[] { "axes 90 45 23", "pose 100 50 20 0 0 0" }, studio.Run("robot-ik 100 50 20", "robot-fk 90 45 23"));
            Select("robot-add s 2 1 link=200,150,0", "s");
            Assert.Equal("error out_range", studio.Run("robot-ik 1000 0 0").Single());
        }

        [Fact]
        public void CheckRefusesANearlyStraightElbow()
        {
            Select("robot-add o 3 30 height=176 link=300,300,34 linkofs=84", "o");
            // Only the second axis set, which the test name ties to a nearly straight elbow, gets
            // singularity_region.
            Assert.Equal(new[] { "no_error", "singularity_region" }, studio.Run("robot-check 20 10 30 40", "robot-check 20 100 20 40"));
        }

        [Fact]
        public void ToolMoveShiftsThePoseAndSolvesIt()
        {
            Select("robot-add c 1 4", "c");
            // A tz move of 10 from the pose 100 50 20 lowers z to 10 on this robot, and the axes
            // are solved for the new pose.
            Assert.Equal("pose 100 50 10 0 0 0 axes 100 50 10", studio.Run("robot-tool tz 10 100 50 20").Single());
        }

        [Fact]
        public void ToolMovesFollowTheToolAxisAndReportAnOutOfRangeStart()
        {
            Select("robot-add l 3 21 height=300 link=250,200,50", "l");
            Assert.Equal("pose 100 369.32 468.624 110 0 25 axes 100 31.825 17.726 -37.726 25 0", studio.Run("robot-tool tz 10 100 30 20 -40 25").Single());
            Select("robot-add c 1 21", "c");
            // A start the robot cannot reach gives NaN for every pose value and an error naming
            // axis 3 in place of the axes.
            Assert.Equal("pose NaN NaN NaN NaN NaN NaN error ax_out_of_range_ax3", studio.Run("robot-tool tx 10 100 50 175").Single());
        }

        [Fact]
        public void AnglesPastHalfATurnAreWrappedAndAnUnreachablePoseRefused()
        {
            Select("robot-add a 3 17 height=300 link=250,200,50 jointofs=20", "a");
            Assert.Equal(new[] { "axes -150 20 30 10 0 0", "error ax_out_of_range_ax2" }, studio.Run("robot-ik -165.827 -247.22 402.784 50 0 -150", "robot-ik 5000 4000 300"));
            Select("robot-add s 2 9 link=250,200,50", "s");
            Assert.Equal("axes 126.834 79.9 -63.334 0 0 0", studio.Run("robot-ik 139.934 -368.637 0 0 0 -216.6").Single());
        }

        [Fact]
        public void InverseAndForwardAddTheSameOffsetsAndALiftIsNoAngle()
        {
            Select("robot-add w 3 13 height=300 link=250,200,50 linkofs=30,10,5", "w");
            Assert.Equal("axes 30 20 0 0 0 0", studio.Run("robot-ik 0 357.939 398.102").Single());
            Select("robot-add p 5 4 linkofs=30,10,5 jointofs=20,5,5", "p");
            Assert.Equal("pose 227.176 96.519 50 0 0 0", studio.Run("robot-fk 50 60 200").Single());
            Select("robot-add h 2 3 link=250,200,50", "h");
            // The third FK input, 200, comes out as z rather than as an angle, and the last pose
            // value is 30 + 60 + 10 = 100.
            Assert.Equal("pose 325 216.506 200 0 0 100", studio.Run("robot-fk 30 60 200 10").Single());
        }

        [Fact]
        public void ToolRotationOnSixAxisRobots()
        {
            Select("robot-add six 3 11 height=300 link=250,250,100", "six");
            // The pose of axes 10 30 60 20 45 30: turning the tool about its own z keeps the point and moves J6 only.
            var rotated = studio.Run("robot-rotate rz 10 53.58 443.139 450.06 31.327 38.934 37.034").Single();
            Assert.StartsWith("pose 53.58 443.139 450.06 ", rotated);
            // The 10 of the rotation takes J6 from 30 to 40.
            Assert.EndsWith(" axes 10 30 60 20 45 40", rotated);
            Select("robot-add c 1 4", "c");
            Assert.StartsWith("error: c has no tool rotation", studio.Run("robot-rotate rz 10 0 0 0 0 0 0").Single());
        }
    }
}
