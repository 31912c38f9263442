/*
 * Shapes this object's cube to show an Area. It picks the prohibit or the output-signal material
 * by area type and sizes the cube to the box spanned by the area's plus and minus bounds. It then
 * places the cube at that box's centre, with the area's y and z mapped onto Unity's z and y.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

[Serializable]
public class UserAreaChangedEvent : UnityEvent<Area> { }

public class UserAreaController : MonoBehaviour {


    public Material ProhibitMaterial;
    public Material OutputSignalMaterial;

    /// <summary>
    /// 領域情報に従い, 立方体の大きさと位置を変更する.
    /// </summary>
    /// <param name="area">領域情報</param>
    public void UpdateTransform(Area area)
    {
        // A null area leaves the material, scale and position unchanged.
        if (area == null)
        {
            return;
        }

        var material = OutputSignalMaterial;

        //　入力禁止領域
        if (area.AreaType == AreaType.Prohibit)
        {
            material = ProhibitMaterial;
        }

        //マテリアルの設定を行う
        var obj = gameObject;
        obj.GetComponent<Renderer>().material = material;

        var xPlus = area.XPlus;
        var xMinus = area.XMinus;
        var yPlus = area.YPlus;
        var yMinus = area.YMinus;
        var zPlus = area.ZPlus;
        var zMinus = area.ZMinus;

        // Extents are absolute, so swapped bounds still give a positive size.
        var sx = Mathf.Abs(xPlus - xMinus);
        var sy = Mathf.Abs(yPlus - yMinus);
        var sz = Mathf.Abs(zPlus - zMinus);

        // 入力のみを受け付けると, 0のため. 1に変更する.
        sx = sx == 0 ? 1 : sx;
        sy = sy == 0 ? 1 : sy;
        sz = sz == 0 ? 1 : sz;

        // 大きさは大きさだけが必要なので, これでよい.
        // 静岡環境は, y, z軸が逆だから
        transform.localScale = new Vector3(sx, sz, sy);

        // 中心を指定するため, -軸 + s(合計値)/2を原点に足し合わせる
        transform.localPosition = new Vector3(sx / 2 + xMinus, sz / 2 + zMinus, sy / 2 + yMinus);
    }
}
