/*
 * Each frame, reads the user-coordinate X, Y and Z offset strings from RecieveCommand and moves
 * the child XLine and YLine to match, with y and z swapped.
 */
using UnityEngine;

public class UserCoordinateController : MonoBehaviour {
    public RecieveCommand RecieveCommand;
    private Transform xLine;
    private Transform yLine;

    // Use this for initialization
    void Start () {
        // The children must be named exactly "XLine" and "YLine", because Find returns null
        // otherwise.
        xLine = transform.Find("XLine").gameObject.transform;
        yLine = transform.Find("YLine").gameObject.transform;
    }

    // Update is called once per frame
    void Update () {
        float userCoordinateXOfsfloat;
        // Any text that does not parse as a float becomes 0, and the same holds for the Y and Z
        // offsets below.
        userCoordinateXOfsfloat = float.TryParse(RecieveCommand.UserCoordinateOfsX, out userCoordinateXOfsfloat) ? userCoordinateXOfsfloat : 0.0f;

        float userCoordinateYOfsfloat;
        userCoordinateYOfsfloat = float.TryParse(RecieveCommand.UserCoordinateOfsY, out userCoordinateYOfsfloat) ? userCoordinateYOfsfloat : 0.0f;

        float userCoordinateZOfsfloat;
        userCoordinateZOfsfloat = float.TryParse(RecieveCommand.UserCoordinateOfsZ, out userCoordinateZOfsfloat) ? userCoordinateZOfsfloat : 0.0f;

        // ユーザ座標の更新（入力軸・出力軸がz, yが反転しているため、動かす方向もかえている）
        xLine.transform.position = new Vector3(0,userCoordinateZOfsfloat,userCoordinateYOfsfloat);
        // This sets the world position, not the local one, so the parent's offset is not added.
        yLine.transform.position = new Vector3(userCoordinateXOfsfloat, userCoordinateZOfsfloat, 0);
    }
}
