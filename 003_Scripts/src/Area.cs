/*
 * Holds a box-like region as six float bounds, one for the plus and one for the minus side of each
 * of the X, Y and Z axes, plus an AreaType; all are fixed by the constructor and read-only outside
 * it.
 */
using UnityEngine;

public class Area
{
    #region Properties
    public float XPlus { get; private set; }
    public float XMinus { get; private set; }
    public float YPlus { get; private set; }
    public float YMinus { get; private set; }
    public float ZPlus { get; private set; }
    public float ZMinus { get; private set; }
    public AreaType AreaType { get; private set; }
    #endregion

    public Area(float xPlus, float xMinus, float yPlus, float yMinus, float zPlus, float zMinus, AreaType areaType)
    {
        XPlus = xPlus;
        XMinus = xMinus;
        YPlus = yPlus;
        YMinus = yMinus;
        ZPlus = zPlus;
        ZMinus = zMinus;
        AreaType = areaType;
    }
}
