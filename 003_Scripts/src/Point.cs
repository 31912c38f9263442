/*
 * Raises PositionChanged with the position, its y lowered by the lossy y scale, on each frame
 * whose position text differs from the previous frame's, so moves below the default Vector3 text
 * precision go unreported.
 */
using UnityEngine;

using UnityEngine.Events;

[System.Serializable]
public class PositionChangedEvent : UnityEvent<Vector3> { }// 他のクラスで呼び出せるようにする
public class Point : MonoBehaviour
{
    /// <summary>
    /// 前フレームのポイント位置
    /// </summary>
    private Vector3 prePos;

    public PositionChangedEvent PositionChanged;
    public PositionChangedEvent ResetRequested;
    void Start()
    {
        prePos = transform.position;
    }

    void Update()
    {
        if (prePos.ToString() != transform.position.ToString())
        {
            Vector3 position = transform.position;
            position.y = transform.position.y - transform.lossyScale.y;
            PositionChanged?.Invoke(position);
        }
        prePos = transform.position;
    }
}
