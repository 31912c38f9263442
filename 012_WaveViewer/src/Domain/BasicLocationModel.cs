/*
 * Keeps a float position in divisions, clamped between 0 and MaxDivs, and moves it by an amount,
 * to a value, to the default, or to the next or previous division or step line. Every move goes
 * through MoveToDivs, which clamps the value and raises DivsChanged only when the value really
 * changes. Division and Step read the position back as whole parts, with epsilon absorbing float
 * rounding.
 */
using System;

namespace WaveViewer.Domain
{
    /// <summary>
    /// A position along one grid axis in divisions, kept between 0 and the axis's divisions.
    /// A division holds the given number of steps; the step moves land on step lines.
    /// </summary>
    internal class BasicLocationModel
    {
        /// <summary>
        /// Tolerance so that a position a float rounding error below a line still counts as lying
        /// on it.
        /// </summary>
        private const float epsilon = 0.001f;
        private readonly ushort steps;

        /// <summary>
        /// Raised with the previous divs whenever the position changes.
        /// </summary>
        public event Action<float> DivsChanged;

        public BasicLocationModel(ushort maxDivs, ushort steps, ushort defaultDiv, ushort defaultStep)
        {
            this.MaxDivs = maxDivs;
            this.steps = steps;
            this.DefaultDiv = defaultDiv;
            this.DefaultStep = defaultStep;
            // Divs starts at 0, so a default of 0 raises no DivsChanged.
            this.MoveToDefault();
        }

        public float Divs { get; private set; }
        public float MinDivs => 0;
        public float MaxDivs { get; }
        public int DefaultDiv { get; }
        public int DefaultStep { get; }
        public int Division => (int)(Divs + epsilon);
        public int Step => (int)Math.Round((Divs - Division) / StepDivs);
        /// <summary>
        /// This is the width of one step in divisions; with 0 steps, a step move is the same as a
        /// division move.
        /// </summary>
        private float StepDivs => steps == 0 ? 1 : 1f / steps;

        public void MoveToDivs(float divs)
        {
            divs = Math.Max(MinDivs, Math.Min(MaxDivs, divs));
            if (divs == Divs)
            {
                return;
            }
            var previous = Divs;
            Divs = divs;
            DivsChanged?.Invoke(previous);
        }

        public void MoveDivs(float amount) => MoveToDivs(Divs + amount);
        public void MoveToDefault() => MoveToDivs(DefaultDiv + DefaultStep * StepDivs);
        public void MoveToNextDivision() => MoveToDivs((float)Math.Floor(Divs + epsilon) + 1);
        public void MoveToPreviousDivision() => MoveToDivs((float)Math.Ceiling(Divs - epsilon) - 1);
        /// <summary>
        /// With 5 steps and Divs 1.3, floor(6.5)+1 gives 7, so the position moves to 1.4. From
        /// exactly 1.4 it moves on to 1.6.
        /// </summary>
        public void MoveToNextStep() => MoveToDivs(((float)Math.Floor(Divs / StepDivs + epsilon) + 1) * StepDivs);
        public void MoveToPreviousStep() => MoveToDivs(((float)Math.Ceiling(Divs / StepDivs - epsilon) - 1) * StepDivs);

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.BasicLocationModel;
    }
}
