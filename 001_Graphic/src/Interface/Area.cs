/*
 * Holds six float bounds (plus and minus on X, Y and Z) and an AreaType, all set only by the
 * constructor. GraphicService writes the bounds with three decimals in this same order.
 */
namespace Graphic.Interface
{
    public class Area
    {
        /// <summary>
        /// Values are stored as passed; nothing checks that a plus bound is larger than its minus
        /// bound.
        /// </summary>
        public Area(float xPlus, float xMinus,
            float yPlus, float yMinus, float zPlus, float zMinus,
            AreaType areaType)
        {
            XPlus = xPlus;
            XMinus = xMinus;
            YPlus = yPlus;
            YMinus = yMinus;
            ZPlus = zPlus;
            ZMinus = zMinus;
            AreaType = areaType;
        }

        public float XPlus { get; private set; }
        public float XMinus { get; private set; }
        public float YPlus { get; private set; }
        public float YMinus { get; private set; }
        public float ZPlus { get; private set; }
        public float ZMinus { get; private set; }
        public AreaType AreaType { get; private set; }
    }
}
