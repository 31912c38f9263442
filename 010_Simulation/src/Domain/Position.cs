/*
 * Holds one pose: X, Y and Z, the rotations Rx, Ry and Rz, the end-effector values E1 and E2, and
 * an array of joint axis values. A per-instance table maps each Axis member to its property, so
 * coordinates can be read or written by Axis; Equals walks the same table.
 */
using System.Collections.Generic;

namespace Simulation.Domain
{
    public class Position
    {
        /// <summary>
        /// Rebuilt on every construction. Rx, Ry and Rz are reached through Axis.RX, RY and RZ.
        /// </summary>
        private Dictionary<Axis, System.Reflection.PropertyInfo> axisPropertyTable;
        private float[] axisVal;

        /// <summary>
        /// The parameter order is X, Y, Z, E1, Rx, Ry, Rz, E2, which differs from the property
        /// order. Without axis values an eight-element zero array is used.
        /// </summary>
        public Position(float x, float y, float z, float e1 = 0, float rx = 0, float ry = 0, float rz = 0, float e2 = 0, float[] axisVal = null)
        {
            X = x;
            Y = y;
            Z = z;
            E1 = e1;
            E2 = e2;
            Rx = rx;
            Ry = ry;
            Rz = rz;
            AxisVal = axisVal ?? new float[8];

            axisPropertyTable = new Dictionary<Axis, System.Reflection.PropertyInfo>()
            {
                {Axis.X, typeof(Position).GetProperty("X") },
                {Axis.Y, typeof(Position).GetProperty("Y") },
                {Axis.Z, typeof(Position).GetProperty("Z") },
                {Axis.E1, typeof(Position).GetProperty("E1") },
                {Axis.E2, typeof(Position).GetProperty("E2") },
                {Axis.RX, typeof(Position).GetProperty("Rx") },
                {Axis.RY, typeof(Position).GetProperty("Ry") },
                {Axis.RZ, typeof(Position).GetProperty("Rz") }
            };
        }


        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float E1 { get; set; }
        public float E2 { get; set; }
        public float Rx { get; set; }
        public float Ry { get; set; }
        public float Rz { get; set; }
        public float[] AxisVal
        {
            get => axisVal;
            set => axisVal = value;
        }

        internal void SetAxPosition(Axis targetAx, float posValue)
        {
            // Sets the property mapped to targetAx through reflection; the float is boxed for the
            // call.
            axisPropertyTable[targetAx].SetValue(this, posValue);
        }

        internal float GetAxPosition(Axis targetAx)
        {
            return (float)axisPropertyTable[targetAx].GetValue(this);
        }

        /// <summary>
        /// Subtracts the argument from this pose coordinate by coordinate. The result carries a
        /// fresh zeroed axis array, not joint differences.
        /// </summary>
        public Position GetDifferencePosition(Position position)
        {
            float deltaX = X - position.X;
            float deltaY = Y - position.Y;
            float deltaZ = Z - position.Z;
            float deltaE1 = E1 - position.E1;
            float deltaE2 = E2 - position.E2;
            float deltaRx = Rx - position.Rx;
            float deltaRy = Ry - position.Ry;
            float deltaRz = Rz - position.Rz;

            return new Position(deltaX, deltaY, deltaZ, deltaE1, deltaRx, deltaRy, deltaRz, deltaE2);
        }

        /// <summary>
        /// Compares the eight coordinates after formatting each with three decimals, so 1.0004 and
        /// 1.0001 both become "1.000" and are equal. AxisVal is not compared.
        /// </summary>
        public bool Equals(Position pos)
        {
            foreach (var property in axisPropertyTable.Values)
            {
                string val1 = ((float)property.GetValue(this)).ToString("f3");
                string val2 = ((float)property.GetValue(pos)).ToString("f3");

                if (val1 != val2)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks only the six Cartesian and rotation values; E1, E2 and AxisVal are not checked.
        /// </summary>
        public bool ContainsNanValue()
        {
            if (float.IsNaN(X) ||
                float.IsNaN(Y) ||
                float.IsNaN(Z) ||
                float.IsNaN(Rx) ||
                float.IsNaN(Ry) ||
                float.IsNaN(Rz))
            {
                return true;
            }
            return false;
        }

        public Position Clone()
        {
            // The axis array is copied, so the clone's joint values can change without affecting
            // this instance.
            return new Position(X, Y, Z, E1, Rx, Ry, Rz, E2, (float[])AxisVal.Clone());
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Pclink2CommunicationService;
    }
}
