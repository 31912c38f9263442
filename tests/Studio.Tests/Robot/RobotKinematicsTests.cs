/*
 * Builds robots through RegisterdRobotService from a main type, a sub type and a few geometry
 * arrays, with the remaining settings fixed. It checks that every type listed in the shipped
 * robotinfo.xml yields a robot, and that forward then inverse kinematics gives back the axis
 * values. It also checks which error an out-of-range axis reports and that a scalar robot's hand
 * setting picks the solution side.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;
using Xunit;

namespace Studio.Tests.Robot
{
    /// <summary>
    /// Inverse and forward kinematics agree on each family and on the three classes written for 009;
    /// out-of-range axes give the error of the axis that failed.
    /// </summary>
    public class RobotKinematicsTests
    {
        /// <summary>
        /// The robot is registered under the name "r" with value providers, and GetData("r")
        /// returns it. The tests treat a null result as a type that could not be built.
        /// </summary>
        private static IRobot Build(int main, int sub, float height, float[] link, float[] linkOfs, float[] tool)
        {
            var service = new RegisterdRobotService();
            service.AddRobotData(main, sub, "r", () => height, () => link, () => linkOfs, () => new[] { 20f, 0f, 0f }, () => new[] { 40f }, () => tool, () => 0f, () => (15f, -25f, 8f));
            return service.GetData("r");
        }

        [Fact]
        public void EveryShippedTypeBuildsARobot()
        {
            // Each robot element takes its main type from its parent's maintype attribute and its
            // sub type from its own subtype attribute. The int casts throw if either attribute is
            // absent.
            var doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "product_data", "robotinfo.xml"));
            var missing = doc.Descendants("robot")
                .Select(r => (main: (int)r.Parent.Attribute("maintype"), sub: (int)r.Attribute("subtype")))
                .Where(t => Build(t.main, t.sub, 0f, new float[3], new float[3], new float[3]) == null);
            // The query is lazy, so every Build runs here, while Assert.Empty walks it.
            Assert.Empty(missing);
        }

        [Theory]
        [InlineData(1, 24, 0f, new[] { 0f, 0f, 0f }, new[] { 10f, 5f, 3f }, new[] { 100f, 200f, 50f, 30f })]     // Cartesian
        [InlineData(2, 3, 0f, new[] { 250f, 200f, 0f }, new[] { 0f, 0f, 10f }, new[] { 30f, 60f, 100f, 20f })]   // scalar
        [InlineData(3, 10, 300f, new[] { 250f, 250f, 50f }, new[] { 0f, 0f, 0f }, new[] { 20f, 30f, 60f, 40f, 10f })] // arm
        [InlineData(3, 11, 300f, new[] { 250f, 250f, 100f }, new[] { 0f, 0f, 0f }, new[] { 10f, 30f, 60f, 20f, 45f, 30f })] // 6-axis arm
        [InlineData(3, 8, 300f, new[] { 250f, 250f, 50f }, new[] { 0f, 0f, 0f }, new[] { 20f, 30f, 60f, 40f })]  // arm, new
        [InlineData(3, 30, 176f, new[] { 300f, 300f, 34f }, new[] { 5f, 7f, 3f }, new[] { 20f, 10f, 30f, 40f })] // OVArm680K5, new
        [InlineData(4, 41, 500f, new[] { 200f, 500f, 0f }, new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f })]      // parallel
        [InlineData(5, 4, 100f, new[] { 300f, 0f, 0f }, new[] { 0f, 0f, 0f }, new[] { 50f, 30f, 200f })]        // polar
        public void APoseRoundTripsThroughInverseAndForward(int main, int sub, float height, float[] link, float[] tool, float[] axes)
        {
            // Main type 4 gets link offsets (100, 50, 0); every other type gets (30, 0, 0).
            var robot = Build(main, sub, height, link, new[] { main == 4 ? 100f : 30f, main == 4 ? 50f : 0f, 0f }, tool);
            // The axes are padded with zeros to six values: {10, 20, 30} becomes {10, 20, 30, 0,
            // 0, 0}.
            var ((x, y, z, rx, ry, rz), error) = robot.GetEndPositionValue(axes.Concat(new float[6]).Take(6).ToArray());
            Assert.Equal(RobotError.no_error, error);
            var (solved, error2) = robot.GetAxisValue(x, y, z, rx, ry, rz, false);
            Assert.Equal(RobotError.no_error, error2);
            // Only the axes given are compared, each to two decimal places.
            for (int i = 0; i < axes.Length; i++) Assert.Equal(axes[i], solved[i], 2);
        }

        [Fact]
        public void OutOfRangeGivesTheErrorOfThatAxis()
        {
            var linear = Build(3, 4, 300f, new[] { 250f, 250f, 50f }, new float[3], new float[3]);
            // On sub type 4, 175 on the second axis reports ax2, and the same value moved to the
            // third axis reports ax3.
            Assert.Equal(RobotError.ax_out_of_range_ax2, linear.GetEndPositionValue(new[] { 100f, 175f, 60f, 0, 0, 0 }).Item2);
            Assert.Equal(RobotError.ax_out_of_range_ax3, linear.GetEndPositionValue(new[] { 100f, 30f, 175f, 0, 0, 0 }).Item2);
            var linearRz = Build(3, 6, 300f, new[] { 250f, 250f, 50f }, new float[3], new float[3]);
            Assert.Equal(RobotError.ax_out_of_range_ax4, linearRz.GetEndPositionValue(new[] { 100f, 30f, 60f, 175f, 0, 0 }).Item2);
            var ovArm = Build(3, 30, 176f, new[] { 300f, 300f, 34f }, new float[3], new float[3]);
            Assert.Equal(RobotError.ax_out_of_range_ax3, ovArm.GetEndPositionValue(new[] { 20f, 10f, 171f, 0, 0, 0 }).Item2);
            // For the inverse, a target 2000 along x reports out_range rather than the error of
            // one axis.
            Assert.Equal(RobotError.out_range, ovArm.GetAxisValue(2000, 0, 0, 0, 0, 0, false).Item2);
        }

        [Fact]
        public void ScalarHandSystemPicksTheElbowSide()
        {
            var scalar = Build(2, 1, 0f, new[] { 200f, 150f, 0f }, new float[3], new float[3]);
            var hand = (IHandsystemSupportedRobot)scalar;
            var left = scalar.GetAxisValue(200, 150, 10, 0, 0, 0, false).Item1;
            hand.SetHandSystem(HandSystem.Right);
            var right = scalar.GetAxisValue(200, 150, 10, 0, 0, 0, false).Item1;
            Assert.Equal(HandSystem.Left, hand.GetHandSystem(left));
            Assert.Equal(HandSystem.Right, hand.GetHandSystem(right));
            // Running the right-hand solution forward gives back x = 200.
            Assert.Equal(200f, scalar.GetEndPositionValue(right).Item1.Item1, 2);
        }
    }
}
