/*
 * Geometry for circular arcs in 3D, used by the arch move. An arc is given by a start point, an
 * end point, a centre offset from the start, and a unit rotation axis. GetTotalAngle measures the
 * swept angle and chooses the short or long way for the requested direction, and GetTotalDistance
 * turns that angle into arc length. GetCircularNextPosition rotates the centre-to-start vector
 * about the axis by a given angle, using an axis-angle rotation matrix.
 */
using System;

namespace Simulation.Domain
{
    /// <summary>
    /// 円弧補間計算
    /// </summary>
    internal static class CircularMotionCalculation
    {
        /// <summary>
        /// Acos of the normalised dot product gives the short angle, from 0 to pi. The cross
        /// product's component along the axis shows which way that short arc turns. If it turns
        /// against the requested direction, or has no component along the axis, 2 pi minus the
        /// angle is returned. Example: vectors (-r, 0, 0) and (0, 0, r) with axis (0, 1, 0) give
        /// cross product (0, r^2, 0), which is positive, so counter-clockwise yields pi/2.
        /// </summary>
        public static float GetTotalAngle(Position startPos, Position targetPos, Position circularRelCenterPos,
            (float X, float Y, float Z) rotationAxisVector, bool isCcw)
        {
            if (startPos.Equals(targetPos))
            {
                return 0;
            }

            // The centre is stored relative to the arc start, so it is made absolute before the
            // vectors are formed.
            Position circularCenterPos = new Position(startPos.X + circularRelCenterPos.X,
                startPos.Y + circularRelCenterPos.Y,
                startPos.Z + circularRelCenterPos.Z,
                0, 0, 0, 0, 0, null);
            //円弧内の回転の中心から始点までのベクトル
            var vector1 = (startPos.X - circularCenterPos.X,
                startPos.Y - circularCenterPos.Y,
                startPos.Z - circularCenterPos.Z);
            //円弧内の回転の中心から終点までのベクトル
            var vector2 = (targetPos.X - circularCenterPos.X,
                targetPos.Y - circularCenterPos.Y,
                targetPos.Z - circularCenterPos.Z);
            //円弧角度
            float circularAngle = (float)(Math.Acos((vector1.Item1 * vector2.Item1 + vector1.Item2 * vector2.Item2 + vector1.Item3 * vector2.Item3) /
                (Math.Sqrt(Math.Pow(vector1.Item1, 2) + Math.Pow(vector1.Item2, 2) + Math.Pow(vector1.Item3, 2)) *
                Math.Sqrt(Math.Pow(vector2.Item1, 2) + Math.Pow(vector2.Item2, 2) + Math.Pow(vector2.Item3, 2)))));
            //外積
            var product = (vector1.Item2 * vector2.Item3 - vector1.Item3 * vector2.Item2,
                vector1.Item3 * vector2.Item1 - vector1.Item1 * vector2.Item3,
                vector1.Item1 * vector2.Item2 - vector1.Item2 * vector2.Item1);

            var axisDirectionVector = product.Item1 * rotationAxisVector.X + product.Item2 * rotationAxisVector.Y + product.Item3 * rotationAxisVector.Z;
            if ((axisDirectionVector <= 0 && isCcw == true)
                || (axisDirectionVector >= 0 && isCcw == false))
            {
                circularAngle = 2 * (float)Math.PI - circularAngle;
            }
            return circularAngle;
        }

        /// <summary>
        /// Arc length is radius times angle, with the radius measured from the centre to targetPos.
        /// The square root of the square only makes the result non-negative; a radius of 20 and
        /// pi/2 give about 31.4.
        /// </summary>
        public static float GetTotalDistance(Position startPos, Position targetPos, Position circularRelCenterPos, float totalAngle)
        {
            Position circularCenterPos = new Position(startPos.X + circularRelCenterPos.X,
                startPos.Y + circularRelCenterPos.Y,
                startPos.Z + circularRelCenterPos.Z,
                0, 0, 0, 0, 0, null);

            float circularR = (float)Math.Sqrt(Math.Pow(targetPos.X - circularCenterPos.X, 2) + Math.Pow(targetPos.Y - circularCenterPos.Y, 2) + Math.Pow(targetPos.Z - circularCenterPos.Z, 2));

            return (float)Math.Sqrt(Math.Pow(circularR * totalAngle, 2));
        }

        /// <summary>
        /// The rotation always starts from startPos, so callers pass the angle swept so far, not a
        /// per-tick step.
        /// </summary>
        public static Position GetCircularNextPosition(float angle, Position startPos, Position circularRelCenterPos,
            (float X, float Y, float Z) rotationAxisVector, bool isCcw)
        {
            Position circularCenterPos = new Position(startPos.X + circularRelCenterPos.X,
                startPos.Y + circularRelCenterPos.Y,
                startPos.Z + circularRelCenterPos.Z,
                0, 0, 0, 0, 0, null);

            if (isCcw == false)
            {
                // Clockwise motion is the same rotation with the angle negated.
                angle = angle * -1;
            }

            //円弧内の回転の中心から始点までのベクトル
            var pointVector = (startPos.X - circularCenterPos.X,
                startPos.Y - circularCenterPos.Y,
                startPos.Z - circularCenterPos.Z);

            return CalcRotationMatrix(pointVector.Item1, pointVector.Item2, pointVector.Item3, angle, circularCenterPos, rotationAxisVector);
        }

        /// <summary>
        /// Rodrigues rotation matrix for a unit axis, applied to the centre-relative vector and
        /// shifted back by the centre. Only X, Y and Z of the result are set.
        /// </summary>
        private static Position CalcRotationMatrix(float vectorX, float vectorY, float vectorZ, float angle, Position circularCenterPos,
            (float X, float Y, float Z) rotationAxisVector)
        {
            // The 1 - cos(angle) factor shared by the axis outer-product terms.
            var angleTriangle = 1 - Math.Cos(angle);

            double newPointX = vectorX * (Math.Cos(angle) + Math.Pow(rotationAxisVector.X, 2) * angleTriangle)
                + vectorY * (rotationAxisVector.X * rotationAxisVector.Y * angleTriangle - rotationAxisVector.Z * Math.Sin(angle))
                + vectorZ * (rotationAxisVector.Z * rotationAxisVector.X * angleTriangle + rotationAxisVector.Y * Math.Sin(angle))
                + circularCenterPos.X;

            double newPointY = vectorX * (rotationAxisVector.X * rotationAxisVector.Y * angleTriangle + rotationAxisVector.Z * Math.Sin(angle))
                + vectorY * (Math.Cos(angle) + Math.Pow(rotationAxisVector.Y, 2) * angleTriangle)
                + vectorZ * (rotationAxisVector.Y * rotationAxisVector.Z * angleTriangle - rotationAxisVector.X * Math.Sin(angle))
                + circularCenterPos.Y;

            double newPointZ = vectorX * (rotationAxisVector.Z * rotationAxisVector.X * angleTriangle - rotationAxisVector.Y * Math.Sin(angle))
                + vectorY * (rotationAxisVector.Y * rotationAxisVector.Z * angleTriangle + rotationAxisVector.X * Math.Sin(angle))
                + vectorZ * (Math.Cos(angle) + Math.Pow(rotationAxisVector.Z, 2) * angleTriangle)
                + circularCenterPos.Z;

            return new Position((float)newPointX, (float)newPointY, (float)newPointZ, 0, 0, 0, 0, 0, null);
        }
    }
}
