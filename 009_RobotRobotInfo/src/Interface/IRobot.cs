using System;

using Robot.RobotInfo.Domain;

namespace Robot.RobotInfo.Interface
{
    /// <summary>
    /// ロボットのインターフェース
    /// </summary>
    public interface IRobot
    {
        /// <summary>
        /// オブジェクトのType
        /// </summary>
        Type Type { get; }

        /// <summary>
        /// メイン機構Unique ID
        /// </summary>
        int GetMainType();

        /// <summary>
        /// メカのUnique ID
        /// </summary>
        int SubType { get; }

        /// <summary>
        /// メカ名前
        /// </summary>
        string Name { get; }

        /// <summary>
        /// ベースのオフセット
        /// </summary>
        float BaseOffset { get; }

        /// <summary>
        /// ベースの高さ
        /// </summary>
        float BaseHeight { get; }

        /// <summary>
        /// 全軸の距離
        /// </summary>
        float[] LinkLengths { get; }

        /// <summary>
        /// ロボット向き
        /// </summary>
        float[] ArmDirOffset { get; }

        /// <summary>
        /// 接合部のオフセット
        /// </summary>
        float[] JointOffsets { get; }

        /// <summary>
        /// リンクのオフセット
        /// </summary>
        float[] ExtendOffsets { get; }

        /// <summary>
        /// Tool座標系オフセット
        /// </summary>
        float[] ToolOffset { get; }

        /// <summary>
        /// 関数概要:변換処理を行う（직교좌표 - > 축각도）
        /// </summary>
        /// <returns>축각도、エラー情報</returns>
        (float[], RobotError) GetAxisValue(float x, float y, float z,
                                          float rx, float ry, float rz, bool isInterpolationOperation);

        /// <summary>
        /// 関数概要:ツール座標系で指定距離分移動した際の位置を取得する
        /// </summary>
        /// <returns>이동 후 위치와 축각도、エラー情報</returns>
        (ValueTuple<float, float, float, float, float, float, float[]>, RobotError) GetPositionAfterMovingInToolCoordinate(float[] startAxValue, float distance, ToolCoordinate toolCoordinate);

        /// <summary>
        /// 関数概要:축각도에서 직교좌표를 구하는 함수
        /// </summary>
        /// <returns>직교좌표、エラー情報</returns>
        (ValueTuple<float, float, float, float, float, float>, RobotError) GetEndPositionValue(float[] axisValues);

        /// <summary>
        /// 関数概要:保間動作が可能か確認する
        /// </summary>
        /// <returns>처리결과</returns>
        RobotError CheckIsPossibleInterpolationOperation(float[] axisValues);
    }
}
