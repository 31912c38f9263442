/*
 * Each frame reads three numbers from the UI input fields and poses three nested objects found
 * under this one. Half the difference of the first two values lifts the outer object, half their
 * sum slides the middle one, and the third value turns the innermost object about the vertical
 * axis. If any field fails to parse, all three objects go back to the world pose captured in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian26Controller : MonoBehaviour
{
    //パブリック変数
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    //プライベート変数
    private GameObject pointDir1;
    private GameObject pointDir2;
    private GameObject pointDir3;

    private Vector3 pDir1InitPos;
    private Vector3 pDir2InitPos;
    private Quaternion pDir3InitRotation;
    // Start is called before the first frame update
    void Start()
    {
        pointDir1 = transform.Find("point_Dir1").gameObject;
        pointDir2 = pointDir1.transform.Find("point_Dir2").gameObject;
        pointDir3 = pointDir2.transform.Find("point_Dir3").gameObject;

        pDir1InitPos = pointDir1.transform.position;
        pDir2InitPos = pointDir2.transform.position;
        pDir3InitRotation = pointDir3.transform.rotation;
    }

    void Update()
    {
        //入力値をfloat型に変数に変換
        bool Ax1 = float.TryParse(Ax1Input.text, out float mmAx1);
        bool Ax2 = float.TryParse(Ax2Input.text, out float mmAx2);
        bool Ax3 = float.TryParse(Ax3Input.text, out float mmAx3);

        if (!Ax1 || !Ax2 || !Ax3)
        {
            pointDir1.transform.position = pDir1InitPos;
            pointDir2.transform.position = pDir2InitPos;
            pointDir3.transform.rotation = pDir3InitRotation;
        }
        else
        {
            //入力情報から各方向での移動距離を算出
            float mmDir1 = (mmAx1 - mmAx2) / 2;
            float mmDir2 = (mmAx1 + mmAx2) / 2;

            //移動を視覚化
            pointDir1.transform.position = new Vector3(0, mmDir1, 0);
            pointDir2.transform.localPosition = new Vector3(mmDir2, 0, 0);
            pointDir3.transform.localRotation = Quaternion.AngleAxis(mmAx3, new Vector3(0, 1, 0));
        }
    }
}
