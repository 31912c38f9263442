/*
 * Drives the mechanism built by CreateParallelRobot41 from three angle fields: it turns the A
 * joints and computes where the tool platform Point0 must sit. Start looks up the joints through
 * the nested hierarchy that CreateRobot has already built in Awake, and records the starting A
 * rotations and Point0 position. Each Update parses the three fields. If any field fails to parse,
 * it restores that starting pose. Otherwise it rotates the A joints, aims each B joint at its C
 * joint, and places Point0 where three spheres of second-link radius meet.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 *  3軸3612機構機能性3冠冗長機構モデルを制御するコンポーネント
 * A1, A2, A3 を入力して、ロボットの位置C(Node0のx, y, z)の値を出力
 */

public class Parallel41Controller : MonoBehaviour {

    [SerializeField]
    public RobotSelector robotSelector;

    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    /// <summary>
    /// These serialized references are overwritten by name lookups in Start, so values assigned in
    /// the Inspector are replaced before Update uses them.
    /// </summary>
    [SerializeField]
    private GameObject basePoint0;
    [SerializeField]
    private GameObject basePoint1;
    [SerializeField]
    private GameObject basePoint2;
    [SerializeField]
    private GameObject basePoint3;
    [SerializeField]
    private GameObject triPointA1;
    [SerializeField]
    private GameObject triPointA2;
    [SerializeField]
    private GameObject triPointA3;
    [SerializeField]
    private GameObject triPointB1;
    [SerializeField]
    private GameObject triPointB2;
    [SerializeField]
    private GameObject triPointB3;
    [SerializeField]
    private GameObject triPointC1;
    [SerializeField]
    private GameObject triPointC2;
    [SerializeField]
    private GameObject triPointC3;
    [SerializeField]
    private GameObject point0;
    [SerializeField]
    private GameObject toolBasePoint1;
    [SerializeField]
    private GameObject toolBasePoint2;
    [SerializeField]
    private GameObject toolBasePoint3;

    //初期姿勢回転情報
    Quaternion a1InitRotation;
    Quaternion a2InitRotation;
    Quaternion a3InitRotation;
    Vector3 p0InitPosition;

    void Start() {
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
        toolBasePoint1 = point0.transform.Find("ToolBasePoint1").gameObject;
        toolBasePoint2 = point0.transform.Find("ToolBasePoint2").gameObject;
        toolBasePoint3 = point0.transform.Find("ToolBasePoint3").gameObject;
        triPointC1 = toolBasePoint1.transform.Find("TriPointC1").gameObject;
        triPointC2 = toolBasePoint2.transform.Find("TriPointC2").gameObject;
        triPointC3 = toolBasePoint3.transform.Find("TriPointC3").gameObject;

        // These are captured after CreateParallelRobot41 has posed the joints, and they form the
        // fallback pose shown whenever a field cannot be parsed.
        a1InitRotation = triPointA1.transform.localRotation;
        a2InitRotation = triPointA2.transform.localRotation;
        a3InitRotation = triPointA3.transform.localRotation;

        p0InitPosition = point0.transform.position;

    }


    void Update() {

        // 入力がない場合は初期値に戻すように変更           
        if (!float.TryParse(Ax1Input.text, out float degree1) || !float.TryParse(Ax2Input.text, out float degree2) || !float.TryParse(Ax3Input.text, out float degree3)) {
            // The || chain stops at the first failed parse, so any unparsable or empty field
            // restores the captured pose. The B joints are re-aimed at the C joints of the
            // restored platform.
            point0.transform.position = p0InitPosition;

            triPointA1.transform.localRotation = a1InitRotation;
            triPointA2.transform.localRotation = a2InitRotation;
            triPointA3.transform.localRotation = a3InitRotation;

            triPointB1.transform.LookAt(triPointC1.transform.position);
            triPointB2.transform.LookAt(triPointC2.transform.position);
            triPointB3.transform.LookAt(triPointC3.transform.position);

            return;
        }

        // Ax1, Ax2, Ax3 : 回転軸 Axの回転角（deg）
        
        // 各回転軸の回転
        triPointA1.transform.localRotation = Quaternion.AngleAxis(degree1, new Vector3(1, 0, 0));
        // Angles are in degrees about each A joint's local X and replace the previous rotation
        // rather than adding to it, so the same input gives the same pose every frame.
        triPointA2.transform.localRotation = Quaternion.AngleAxis(degree2, new Vector3(1, 0, 0));
        triPointA3.transform.localRotation = Quaternion.AngleAxis(degree3, new Vector3(1, 0, 0));

        // 並進移動機構面に対し各Nodeが対面するように調整する
        triPointB1.transform.LookAt(triPointC1.transform.position);
        triPointB2.transform.LookAt(triPointC2.transform.position);
        triPointB3.transform.LookAt(triPointC3.transform.position);

        // 3本の第２リンクが作る球面の交点からPoint0の座標を算出する
        float sqrt3 = Mathf.Sqrt(3);
        // Dimensions are read again every frame, so changes in RobotSelector take effect
        // immediately.
        float linkLength1 = robotSelector.Link1Length;
        float linkLength2 = robotSelector.Link2Length;
        float sq_link2Length = linkLength2 * linkLength2;
        float l1 = robotSelector.ArmDirOffset1;
        float L1_h = l1 / 2f;
        float L1 = l1 * sqrt3;
        float l2 = robotSelector.ArmDirOffset2;
        float L2_h = l2 / 2f;
        float L2 = l2 * sqrt3;
        float radian_A1 = degree1 * Mathf.PI / 180.0f;
        float radian_A2 = degree2 * Mathf.PI / 180.0f;
        float radian_A3 = degree3 * Mathf.PI / 180.0f;
        float cos_radian_A1 = Mathf.Cos(radian_A1);
        float cos_radian_A2 = Mathf.Cos(radian_A2);
        float cos_radian_A3 = Mathf.Cos(radian_A3);

        float p0_x = 0.0f;
        // Center i of the three spheres is (p0_x/p0_y/p0_z, elm_t/elm_m/elm_n, DeltaZ1/2/3), built
        // from the triangle sizes and link1 times the cosine and sine of each angle.
        float p0_y = L2_h - L1_h - sqrt3 * linkLength1 * cos_radian_A2 / 2f;
        float p0_z = L1_h - L2_h + sqrt3 * linkLength1 * cos_radian_A3 / 2f;

        float elm_t = (L2 - L1) / 3f - linkLength1 * cos_radian_A1;
        float elm_m = linkLength1 * cos_radian_A2 / 2f - (L2 - L1) / 6f;
        float elm_n = linkLength1 * cos_radian_A3 / 2f - (L2 - L1) / 6f;

        float DeltaZ1 = linkLength1 * Mathf.Sin(radian_A1);
        float DeltaZ2 = linkLength1 * Mathf.Sin(radian_A2);
        float DeltaZ3 = linkLength1 * Mathf.Sin(radian_A3);

        float p01_x = p0_y - p0_x;
        float p01_y = p0_z - p0_x;
        float p02_z = elm_m - elm_t;
        float p03_z = elm_n - elm_t;
        float p12_z = DeltaZ2 - DeltaZ1;
        float p13_z = DeltaZ3 - DeltaZ1;

        // Dist_i is r² minus the squared length of center i. Subtracting pairs of sphere equations
        // cancels the squared unknowns and leaves two linear equations, with p10_h and p20_h on
        // the right.
        float Dist_p0 = sq_link2Length - (p0_x * p0_x + elm_t * elm_t + DeltaZ1 * DeltaZ1);
        float Dist_p1 = sq_link2Length - (p0_y * p0_y + elm_m * elm_m + DeltaZ2 * DeltaZ2);
        float Dist_p2 = sq_link2Length - (p0_z * p0_z + elm_n * elm_n + DeltaZ3 * DeltaZ3);

        float p10_h = (Dist_p0 - Dist_p1) / 2f;
        float p20_h = (Dist_p0 - Dist_p2) / 2f;

        // Cramer's rule on those two equations gives the first two coordinates as linear functions
        // of the vertical one, z: u = P1_h1 + P1_h2·z and v = P2_h1 + P2_h2·z. A zero pp_det makes
        // them infinite or NaN.
        float pp_det = p01_x * p03_z - p02_z * p01_y;

        float P1_h1 = (p10_h * p03_z - p20_h * p02_z) / pp_det;
        float P1_h2 = (p02_z * p13_z - p03_z * p12_z) / pp_det;

        float P2_h1 = (p20_h * p01_x - p10_h * p01_y) / pp_det;
        float P2_h2 = (p01_y * p12_z - p01_x * p13_z) / pp_det;

        // Putting u and v into the first sphere gives omega1·z² + 2·omega2·z + omega3 = 0.
        float omega1 = P1_h2 * P1_h2 + P2_h2 * P2_h2 + 1;
        float omega2 = P1_h2 * (P1_h1 - p0_x) + P2_h2 * (P2_h1 - elm_t) - DeltaZ1;
        float omega3 = (P1_h1 - p0_x) * (P1_h1 - p0_x) + (P2_h1 - elm_t) * (P2_h1 - elm_t) + DeltaZ1 * DeltaZ1 - sq_link2Length;


        // The + root is the larger z, used as depth below BasePoint0. With equal triangles, all
        // angles 0, link1 30 and link2 50, both linear offsets vanish, omega1 = 1, omega2 = 0 and
        // omega3 = 900 - 2500, so z1 = 40 and Point0 lands 40 below BasePoint0. If the spheres do
        // not meet, the radicand is negative and Mathf.Sqrt returns NaN.
        float z1 = (Mathf.Sqrt(omega2 * omega2 - omega1 * omega3) - omega2) / omega1;
        float z2 = P1_h1 + P1_h2 * z1;
        float x2 = P2_h1 + P2_h2 * z1;
        float z3 = -z1 + basePoint0.transform.position.y;

        // The solver's first coordinate z2 goes to world X and its second coordinate x2 goes to
        // world Z.
        point0.transform.position = new Vector3(z2, z3, x2);
    }
}
