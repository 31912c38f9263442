/*
 * Moves a position along a straight line to a target with a trapezoidal speed profile, using three
 * input fields as the current position. StartLinearMotion measures the distance, works out the
 * acceleration, cruise and deceleration times and enables the component. Each FixedUpdate then
 * turns elapsed time into distance travelled, interpolates the position, writes it back to the
 * fields and appends a line to log1.csv. GetNextPosition disables the component once the full
 * distance is covered; Start disables it so nothing moves before the first call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

// 台形速度による直線補間

public class MotionProfile : MonoBehaviour
{
    public InputField XInput;
    public InputField YInput;
    public InputField ZInput;
    private StreamWriter sw;
    /// <summary>
    /// Parsed from the fields on every read; non-numeric text throws FormatException.
    /// </summary>
    private Vector3 CurrentPos {
        get {
            return new Vector3{
                x = float.Parse(XInput.text),
                y = float.Parse(YInput.text),
                z = float.Parse(ZInput.text)
            };
        }
    }
    private Vector3 targetPos;
    private Vector3 startPos;
    private float totalDistance;
    private float maxSpd;
    private float acc;
    private float dec;
    private float totalTime;
    // 加速途中の残距離を減少し始める経過時間
    private float accEndTime;
    // 減速を始める経過時間
    private float decStartTime;
    // 位置の更新に使用
    private float currentDistance;
    // 動作開始してからの経過時間
    private float elapsedTime;
    // Start is called before the first frame update
    void Start()
    {
        XInput.text = "0";
        YInput.text = "0";
        ZInput.text = "0";
        this.enabled = false;
        // The log is truncated at start and disposed in OnDestroy.
        sw = new StreamWriter("log1.csv", append: false);
    }
    void OnDestroy()
    {
        sw.Dispose();
    }

    // 位置更新
    void FixedUpdate()
    {
        var nowX = float.Parse(XInput.text);
        var nowY = float.Parse(YInput.text);
        var nowZ = float.Parse(ZInput.text);
        var pos = GetNextPosition();
        // One row per step: elapsed time, X, Y, distance travelled; flushed every step.
        sw.WriteLine("{0},{1},{2},{3}", elapsedTime, pos.x, pos.y, currentDistance);
        sw.Flush();
        XInput.text = pos.x.ToString("f2");
        YInput.text = pos.y.ToString("f2");
        ZInput.text = pos.z.ToString("f2");
    }

    // 直線補間の目標位置と速度を設定
    public void StartLinearMotion(Vector3 targetPos, float targetSpd, float targetAcc, float targetDec)
    {
        // Returning when already at the target also keeps totalDistance from being zero in the
        // divisions below.
        if (CurrentPos.Equals(targetPos)) { return; }
        // 経過時間と残距離の初期化
        this.elapsedTime = 0f;
        this.currentDistance = 0f;
        // 加速、一定速、減速の各段階を終了する時間を算出
        this.targetPos = targetPos;
        this.startPos = CurrentPos;
        this.totalDistance = Mathf.Sqrt(Mathf.Pow(targetPos.x - CurrentPos.x, 2) + Mathf.Pow(targetPos.y - CurrentPos.y, 2) + Mathf.Pow(targetPos.z - CurrentPos.z, 2));
        this.maxSpd = targetSpd;
        this.acc = targetAcc;
        this.dec = targetDec;
        // E.g. distance 100, speed 10, acc 5, dec 10: accEndTime 2, decDuration 1, totalTime 100 /
        // 10 + (1 + 2) / 2 = 11.5, decStartTime 10.5.
        this.accEndTime = maxSpd / acc;
        var decDuration = maxSpd / dec;  // 減速に要する時間
        this.totalTime = totalDistance / maxSpd + (decDuration + accEndTime) / 2;
        this.decStartTime = totalTime - decDuration;
        // 残距離が区間距離に達する前に加速が終了する場合は目標速度を補正する
        if (totalTime < (accEndTime + decDuration))
        {
            // 加速開始から加速終点に達する途中の残距離
            var dist1 = totalDistance * dec / (acc + dec);
            // 加速終点に達するまでの時間
            var acc1time = (float)System.Math.Sqrt(2 * dist1 / acc);
            // Too short to reach maxSpd, so the profile becomes a triangle with the distance split
            // dec : acc, e.g. distance 10, acc 5, dec 10: dist1 ≈ 6.67, acc1time ≈ 1.63, and
            // deceleration starts at the peak.
            this.accEndTime = acc1time;
            this.decStartTime = acc1time;
            // 減速開始点から減速終点に達する途中の残距離
            var dist2 = totalDistance * acc / (acc + dec);
            // 減速終点に達するまでの時間
            var dec2time = (float)System.Math.Sqrt(2 * dist2 / dec);
            this.totalTime = acc1time + dec2time;
            // Peak speed is the speed reached at acc1time, e.g. 5 * 1.63 ≈ 8.16.
            this.maxSpd = (acc * acc1time);
        }
        this.enabled = true;
    }
    public Vector3 GetNextPosition()
    {
        Vector3 nextPos = default;
        var distance = CalcNextDistance();
        // 位置更新
        nextPos.x = startPos.x + (targetPos.x - startPos.x) * distance / totalDistance;
        nextPos.y = startPos.y + (targetPos.y - startPos.y) * distance / totalDistance;
        nextPos.z = startPos.z + (targetPos.z - startPos.z) * distance / totalDistance;
        currentDistance = distance;

        // Reaching the full distance stops the stepping and snaps to the exact target.
        if (totalDistance <= currentDistance)
        {
            this.enabled = false;
            return this.targetPos;
        }
        else
        {
            return nextPos;
        }
    }
    // 次の位置算出のため距離を算出
    private float CalcNextDistance()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed timestep; the value below is a distance
        // along the line.
        elapsedTime += Time.deltaTime;
        float currentSpd = 0;
        if (elapsedTime <= accEndTime)
        {
            // Acceleration: acc * t² / 2.
            currentSpd = elapsedTime * (acc * elapsedTime) / 2;
        }
        else if (elapsedTime <= decStartTime)
        {
            // Cruise: distance covered while accelerating plus maxSpd times the time since.
            currentSpd = accEndTime * maxSpd / 2 + (elapsedTime - accEndTime) * maxSpd;
        }
        else if (elapsedTime <= totalTime)
        {
            // Deceleration: adds maxSpd * τ - dec * τ² / 2, where τ is the time since
            // decStartTime.
            currentSpd = accEndTime * maxSpd / 2 + (decStartTime - accEndTime) *
                        maxSpd + (elapsedTime - decStartTime) * (2 * maxSpd - dec * (elapsedTime - decStartTime)) / 2;
        }
        else
        {
            // Past totalTime the full distance is returned, which ends the motion.
            currentSpd = totalDistance;
        }
        return currentSpd;
    }
}
