/*
 * Records points into copies of TempLine while RecieveCommand reports online. A new line starts
 * each time online turns true, so separate runs stay separate lines. Widths follow the Input
 * slider, and ClearPoints keeps only the current line, emptied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Trajectoryの描画処理

public class TrajectoryDrawer : MonoBehaviour
{
    public RecieveCommand RecieveCommand;

    private LineRenderer currentLine;

    public LineRenderer TempLine;
    public SphereCollider TempSphere;
    public Slider Input;

    public List<LineRenderer> lineRendererList;
    public List<SphereCollider> SphereColliders;

    void Awake()
    {
        // [Trajectory Draw]モードのオンオフ状態変更
        RecieveCommand.IsOnlineChanged += RecieveCommand_IsOnlineChanged;

        lineRendererList = new List<LineRenderer>();
        SphereColliders = new List<SphereCollider>();

        // (isonlineがfalseの時の)初期状態でも一つlinePrefabを生成する必要がある
        RecieveCommand_IsOnlineChanged(RecieveCommand.IsOnline);

        OnSizeValueChanged();

        // Awake always ends with an empty current line, so Draw has a target even if the call
        // above already made one.
        var obj = Instantiate(TempLine, transform);
        obj.positionCount = 0;
        lineRendererList.Add(obj);
        currentLine = obj;
    }

    // [Trajectory Draw]モードのオンオフ状態変更時の按行処理
    private void RecieveCommand_IsOnlineChanged(bool isOnline)
    {
        if (!isOnline) return;

        var obj = Instantiate(TempLine, transform);
        obj.positionCount = 0;
        lineRendererList.Add(obj);
        currentLine = obj;
    }

    public void Draw(Vector3 point)
    {
        // Points that arrive while offline are dropped.
        if (!RecieveCommand.IsOnline || currentLine == null) return;

        currentLine.positionCount += 1;
        currentLine.SetPosition(currentLine.positionCount - 1, point);
    }

    public void OnSizeValueChanged()
    {
        foreach (var i in lineRendererList)
        {
            i.startWidth = Input.value;
            i.endWidth = Input.value;
        }
    }

    public void ClearPoints()
    {
        lineRendererList.ForEach(l =>
           {
               // The current line is emptied rather than destroyed and is added back after Clear,
               // so Draw keeps working after a clear.
               if (l.Equals(currentLine))
               {
                   l.positionCount = 0;
                   return;
               }
               Destroy(l.gameObject);
           });
        SphereColliders.ForEach(s => Destroy(s.gameObject));
        lineRendererList.Clear();
        lineRendererList.Add(currentLine);
        SphereColliders.Clear();
    }

    public void ChangeVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }
}
