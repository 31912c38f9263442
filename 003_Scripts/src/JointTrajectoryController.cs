/*
 * Keeps six axis marker objects and re-parents them onto whatever joint transforms it is handed,
 * so each marker then moves with its joint.
 */
using System.Collections.Generic;
using UnityEngine;

// ロボットの各軸の軌跡表示

public class JointTrajectoryController : MonoBehaviour
{
    [SerializeField] private RobotSelector RobotSelector;
    [SerializeField] private GameObject Robots;
    // 各軸の位置と軌跡
    [SerializeField] private GameObject PointAxis1;
    [SerializeField] private GameObject PointAxis2;
    [SerializeField] private GameObject PointAxis3;
    [SerializeField] private GameObject PointAxis4;
    [SerializeField] private GameObject PointAxis5;
    [SerializeField] private GameObject PointAxis6;


    private Dictionary<int, GameObject> pointObjTable;

    void Awake()
    {
        // Keys 1 to 6 are axis numbers; UpdatePoint reads the array at key - 1.
        pointObjTable = new Dictionary<int, GameObject>{
            {1, PointAxis1},
            {2, PointAxis2},
            {3, PointAxis3},
            {4, PointAxis4},
            {5, PointAxis5},
            {6, PointAxis6}
        };
    }

    /// <summary>
    /// axObjs must hold at least six entries, indices 0 to 5, or the loop throws.
    /// </summary>
    public void UpdatePoint(Transform[] axObjs)
    {
        // Every marker first returns under this object, so one with no new joint is detached from
        // the previous robot.
        PointAxis1.transform.SetParent(this.transform);
        PointAxis2.transform.SetParent(this.transform);
        PointAxis3.transform.SetParent(this.transform);
        PointAxis4.transform.SetParent(this.transform);
        PointAxis5.transform.SetParent(this.transform);
        PointAxis6.transform.SetParent(this.transform);

        for (int i = 1; i <= 6; i++) {
            // Each marker is deactivated while it is moved and reset, then activated again.
            pointObjTable[i].SetActive(false);
            var axObj = axObjs[i-1];
            if (axObj != null) {
                pointObjTable[i].transform.SetParent(axObj);
            }
            // Zero Y scale flattens the marker and the local origin puts it on the joint; with a
            // null joint it sits at this object's origin.
            pointObjTable[i].transform.localScale = new Vector3(0.1f, 0.0f, 0.1f);
            pointObjTable[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            pointObjTable[i].SetActive(true);
        }
    }
}
