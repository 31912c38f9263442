using System;
using Robot.RobotInfo.Interface;

namespace Simulation.Domain
{
    /// <summary>
    /// 선보간 계산/ 시뮬레이터 로직을 제공
    /// </summary>
    internal static class LinearMotionCalculation
    {
        /// <summary>
        /// 출발점에서 목적지점까지의 TCP 거리를 구합니다. (mm, degree)
        /// (삼각함수)
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="targetPos"></param>
        /// <returns></returns>
        public static float GetTotalDistance(Position startPos, Position targetPos)
        {
            // Only XYZ are counted, so orientation does not affect the length.
            return (float)Math.Sqrt(
                Math.Pow(targetPos.X - startPos.X, 2) + 
                Math.Pow(targetPos.Y - startPos.Y, 2) + 
                Math.Pow(targetPos.Z - startPos.Z, 2));
        }

        /// <summary>
        /// TCP의 시뮬사간 후 다음 위치에서의 좌표계 및 축 다음 위치를 계산하여 전달합니다.
        /// (X, Y, Z) (Rx, Ry, Rz) (theta 1 ~ theta 6)
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="targetPos"></param>
        /// <returns></returns>
        public static Position GetLinearNextPosition(Position startPos, Position targetPos, float nextDistance)
        {
            // The length is recomputed on each call, and distances past the end clamp to the
            // target.
            var totalDistance = LinearMotionCalculation.GetTotalDistance(startPos, targetPos);

            // 도착지점 이후거리 로직
            if (totalDistance <= nextDistance)
            {
                return targetPos;
            }

            var resultX = startPos.X + ((targetPos.X - startPos.X) * nextDistance / totalDistance);
            var resultY = startPos.Y + ((targetPos.Y - startPos.Y) * nextDistance / totalDistance);
            var resultZ = startPos.Z + ((targetPos.Z - startPos.Z) * nextDistance / totalDistance);
            // The interpolated position carries only XYZ; orientation, the extra axes and axis
            // values are zeroed.
            var nextPos = new Position(resultX, resultY, resultZ, 0, 0, 0, 0, 0);

            return nextPos;
        }
    }
}
