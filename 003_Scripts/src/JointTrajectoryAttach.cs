/*
 * Collects up to six joint transforms from the inspector and, each time this component is enabled,
 * hands them to a JointTrajectoryController so its markers attach to these joints.
 */
using UnityEngine;

public class JointTrajectoryAttach : MonoBehaviour
{
    [SerializeField] private JointTrajectoryController controller;
    [SerializeField] private GameObject joint1;
    [SerializeField] private GameObject Joint2;
    [SerializeField] private GameObject Joint3;
    [SerializeField] private GameObject Joint4;
    [SerializeField] private GameObject Joint5;
    [SerializeField] private GameObject Joint6;

    private Transform[] axObjs;

    void Awake()
    {
        // An unassigned joint becomes a null entry, keeping index i matched to axis i + 1; the
        // controller skips nulls.
        var jt1 = joint1 == null ? null : joint1.transform;
        var jt2 = Joint2 == null ? null : Joint2.transform;
        var jt3 = Joint3 == null ? null : Joint3.transform;
        var jt4 = Joint4 == null ? null : Joint4.transform;
        var jt5 = Joint5 == null ? null : Joint5.transform;
        var jt6 = Joint6 == null ? null : Joint6.transform;
        axObjs = new Transform[]{jt1, jt2, jt3, jt4, jt5, jt6};
    }

    /// <summary>
    /// On first activation Awake has already run, so axObjs is built before it is passed on.
    /// </summary>
    private void OnEnable() {
        controller.UpdatePoint(axObjs);
    }
}
