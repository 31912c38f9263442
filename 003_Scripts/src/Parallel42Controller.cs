/*
 * Poses the robot model each frame from four angle fields: three arm angles turn the upper arm
 * joints about their x axes, the fourth turns the tool mount p4 about y, and a closed-form
 * forward-kinematics solve places point0, the moving platform. Start caches the nested joints that
 * CreateParallelRobot42 arranges and records their starting pose, which Update restores whenever
 * any field fails to parse.
 */
using UnityEngine;
using UnityEngine.UI;

public class Parallel42Controller : MonoBehaviour
{
    /// <summary>
    /// Dimensions are read from it every frame, so the solver picks up a rebuild with new sizes at
    /// once.
    /// </summary>
    public RobotSelector robotSelector;

    // 各軸の角度入力
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    // 各ジョイントの配置
    private GameObject basePoint0;
    private GameObject basePoint1;
    private GameObject basePoint2;
    private GameObject basePoint3;
    private GameObject triPointA1;
    private GameObject triPointA2;
    private GameObject triPointA3;
    private GameObject triPointB1;
    private GameObject triPointB2;
    private GameObject triPointB3;
    private GameObject triPointC1;
    private GameObject triPointC2;
    private GameObject triPointC3;
    private GameObject point0;
    private GameObject p4;
    private GameObject toolBasePoint1;
    private GameObject toolBasePoint2;
    private GameObject toolBasePoint3;

    // ロボットの初期位置(姿勢に基づいて移動させるので、数値は保存しておく)
    private Quaternion a1InitRotation;
    private Quaternion a2InitRotation;
    private Quaternion a3InitRotation;
    private Quaternion ax4InitRotation;
    private Vector3 p0InitPosition;

    // Start is called before the first frame update
    void Start()
    {
        // Nested paths rely on the hierarchy CreateParallelRobot42 builds in Awake; Unity runs
        // Awake before Start, so it exists by now.
        basePoint0 = transform.Find("BasePoint0").gameObject;
        basePoint1 = basePoint0.transform.Find("BasePoint1").gameObject;
        basePoint2 = basePoint0.transform.Find("BasePoint2").gameObject;
        basePoint3 = basePoint0.transform.Find("BasePoint3").gameObject;
        triPointA1 = basePoint1.transform.Find("TriPointA1").gameObject;
        triPointA2 = basePoint2.transform.Find("TriPointA2").gameObject;
        triPointA3 = basePoint3.transform.Find("TriPointA3").gameObject;
        triPointB1 = triPointA1.transform.Find("TriPointB1").gameObject;
        triPointB2 = triPointA2.transform.Find("TriPointB2").gameObject;
        triPointB3 = triPointA3.transform.Find("TriPointB3").gameObject;
        point0 = transform.Find("Point0").gameObject;
        p4 = point0.transform.Find("P4").gameObject;
        toolBasePoint1 = point0.transform.Find("ToolBasePoint1").gameObject;
        toolBasePoint2 = point0.transform.Find("ToolBasePoint2").gameObject;
        toolBasePoint3 = point0.transform.Find("ToolBasePoint3").gameObject;
        triPointC1 = toolBasePoint1.transform.Find("TriPointC1").gameObject;
        triPointC2 = toolBasePoint2.transform.Find("TriPointC2").gameObject;
        triPointC3 = toolBasePoint3.transform.Find("TriPointC3").gameObject;

        // Snapshot of the starting pose, restored whenever an angle field does not parse.
        a1InitRotation = triPointA1.transform.localRotation;
        a2InitRotation = triPointA2.transform.localRotation;
        a3InitRotation = triPointA3.transform.localRotation;

        ax4InitRotation = p4.transform.localRotation;

        p0InitPosition = point0.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Any blank or non-numeric field returns the model to the stored pose for this frame; the
        // check stops at the first failure.
        if (!float.TryParse(Ax1Input.text, out float a1)
            || !float.TryParse(Ax2Input.text, out float a2)
            || !float.TryParse(Ax3Input.text, out float a3)
            || !float.TryParse(Ax4Input.text, out float ax4))
        {
            point0.transform.position = p0InitPosition;
            p4.transform.localRotation = ax4InitRotation;
            triPointA1.transform.localRotation = a1InitRotation;
            triPointA2.transform.localRotation = a2InitRotation;
            triPointA3.transform.localRotation = a3InitRotation;
            // point0 is restored first, so the elbows aim their lower links at the restored
            // platform joints.
            triPointB1.transform.LookAt(triPointC1.transform.position);
            triPointB2.transform.LookAt(triPointC2.transform.position);
            triPointB3.transform.LookAt(triPointC3.transform.position);

            return;
        }

        // アーム&ポイントの回転
        triPointA1.transform.localRotation = Quaternion.AngleAxis(a1, new Vector3(1, 0, 0));
        triPointA2.transform.localRotation = Quaternion.AngleAxis(a2, new Vector3(1, 0, 0));
        triPointA3.transform.localRotation = Quaternion.AngleAxis(a3, new Vector3(1, 0, 0));
        p4.transform.localRotation = Quaternion.AngleAxis(ax4, new Vector3(0, 1, 0));
        triPointB1.transform.LookAt(triPointC1.transform.position);
        triPointB2.transform.LookAt(triPointC2.transform.position);
        triPointB3.transform.LookAt(triPointC3.transform.position);

        //------------------------------------------------------
        // 各アーム角度からツールベース位置を算出
        //------------------------------------------------------
        float ROOT3 = Mathf.Sqrt(3f);
        // The solver works in a frame where x is Unity x, y is Unity z and z is depth below
        // basePoint0.
        float L = robotSelector.Link1Length;
        float L2 = robotSelector.Link2Length;
        float L2_SQUARED = L2 * L2;
        float L3 = robotSelector.ArmDirOffset1;
        float r1 = L3 / 2;
        float R1 = L3 * ROOT3;
        float L4 = robotSelector.ArmDirOffset2;
        float r2 = L4 / 2;
        float R2 = L4 * ROOT3;
        // Degrees to radians: 90 gives π/2.
        float theta1 = a1 * Mathf.PI / 180;
        float theta2 = a2 * Mathf.PI / 180;
        float theta3 = a3 * Mathf.PI / 180;

        float ct1 = Mathf.Cos(theta1);
        float ct2 = Mathf.Cos(theta2);
        float ct3 = Mathf.Cos(theta3);

        float a = 0f;
        // Together with a, c1 to c3 and the st terms, these give for each arm the centre of a
        // sphere of radius L2 on which the platform point must lie.
        float b1 = r2 - r1 - ROOT3 * L * ct2 / 2;
        float b2 = r1 - r2 + ROOT3 * L * ct3 / 2;
        float c1 = (R2 - R1) / 3 - L * ct1;
        float c2 = L * ct2 / 2 - (R2 - R1) / 6;
        float c3 = L * ct3 / 2 - (R2 - R1) / 6;

        float st1 = L * Mathf.Sin(theta1);
        float st2 = L * Mathf.Sin(theta2);
        float st3 = L * Mathf.Sin(theta3);

        float d1 = b1 - a;
        float d2 = b2 - a;
        float e1 = c2 - c1;
        float e2 = c3 - c1;
        float f1 = st2 - st1;
        float f2 = st3 - st1;
        float g = L2_SQUARED - (a * a + c1 * c1 + st1 * st1);
        float g1 = L2_SQUARED - (b1 * b1 + c2 * c2 + st2 * st2);
        float g2 = L2_SQUARED - (b2 * b2 + c3 * c3 + st3 * st3);

        // Subtracting sphere 1 from spheres 2 and 3 cancels the squared terms, leaving two linear
        // equations in x, y and z.
        float E1 = (g - g1) / 2;
        float E2 = (g - g2) / 2;

        // Cramer's rule on those equations gives x = w1 + w2·z and y = w3 + w4·z; w is their
        // determinant, and a zero w divides by zero.
        float w = d1 * e2 - e1 * d2;
        float w1 = (E1 * e2 - E2 * e1) / w;
        float w2 = (e1 * f2 - e2 * f1) / w;
        float w3 = (E2 * d1 - E1 * d2) / w;
        float w4 = (d2 * f1 - d1 * f2) / w;

        // Substituting x and y into sphere 1 gives A·z² + 2B·z + C = 0.
        float A = w2 * w2 + w4 * w4 + 1;
        float B = w2 * (w1 - a) + w4 * (w3 - c1) - st1;
        float C = (w1 - a) * (w1 - a) + (w3 - c1) * (w3 - c1) + st1 * st1 - L2_SQUARED;

        // Takes the root (√(B² − AC) − B) / A; when the arms cannot reach a common point, B² − AC
        // is negative, Mathf.Sqrt yields NaN and that NaN carries into the position.
        float z = (Mathf.Sqrt(B * B - A * C) - B) / A;

        float x0 = w1 + w2 * z;
        float y0 = w3 + w4 * z;
        // Solver z counts downward, so it is subtracted from the base height; solver y becomes
        // Unity z.
        float z0 = -z + basePoint0.transform.position.y;

        point0.transform.position = new Vector3(x0, z0, y0);
    }
}
