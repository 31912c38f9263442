/*
 * Simulates robot motion by turning motion requests into a stream of computed positions and
 * feeding them back to the caller through the GetPosition/SetPosition delegates. Each motion
 * simulator receives SendPosition and SendSpeed as callbacks and raises RequestStartTimerAction.
 * The service then runs that per-cycle action in one of two ways: a tight synchronous loop in
 * operation-time calculation mode, or a 100 ms System.Timers.Timer otherwise. Stop ends either
 * mode by setting stopRequested. Every computed position passes a NaN check, a hand-system update
 * and controller validation before SetPosition is called. Failures are stored in
 * LastOperationError and raised through NotifyOperationError. A table of six pallets supplies the
 * target cell for the pallet motions.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Robot.RobotInfo.Interface;
using Simulation.Domain;
using System.Timers;
using Timer = System.Timers.Timer;
using RobotError = Robot.RobotInfo.Interface.RobotError;

namespace Simulation.Interface
{
    // シミュレーション動作を管理するサービス
    public class SimulationService
    {
        //--------------------------------------
        // 定数
        //--------------------------------------

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Pclink2CommunicationService;

        // フリーラン周期
        private static readonly decimal NormalCycleTimeMmsec = 100;
        /// <summary>
        /// Second-unit twin of NormalCycleTimeMmsec; the two must stay consistent, because ticks
        /// fire at the millisecond value while elapsed time advances by the second value.
        /// </summary>
        private static readonly decimal NormalCycleTimeSec = new decimal(0.1);

        // 動作計算時間計算時周期
        private static readonly decimal CalcCycleTimeMmsec = 100;
        /// <summary>
        /// With these values, calculation mode uses the same 0.1 s step as free run, so calculated
        /// times match real-time runs step for step.
        /// </summary>
        private static readonly decimal CalcCycleTimeSec = new decimal(0.1);

        // テストモード時の速度制限
        public static readonly decimal TestModeInitSpd = 250;

        // MRC側の上限速度
        public static readonly decimal MRCSettingMaxSpeed = 2000;

        //--------------------------------------
        // フィールド
        //--------------------------------------

        private PtoPMotionSimulator pToPMotionSimulator;
        /// <summary>
        /// All simulators share this service's SendPosition/SendSpeed callbacks and Stop, so a
        /// validation failure in any of them ends the active motion.
        /// </summary>
        private LinearMotionSimulator linearMotionSimulator;
        private CircularMotionWithHelicalSimulator circularMotionSimulator;
        private ArchMotionSimulator archMotionSimulator;
        private JointAxisMotionSimulator jointAxisMotionSimulator;
        private WaitSimulator waitSimulator;
        /// <summary>
        /// Keys 1 to 6 are filled in the constructor and never added to or removed afterwards.
        /// </summary>
        private Dictionary<int, Pallet> palletTable;

        /// <summary>
        /// Replaced by a fresh, unstarted instance on every Stop, so StartTimerAction normally
        /// finds a non-null timer.
        /// </summary>
        private Timer motionTimer;
        private Timer pollingTimer;
        /// <summary>
        /// Remembers the last attached tick handler so the next start can detach it; otherwise
        /// handlers from earlier motions would pile up on a reused timer.
        /// </summary>
        private ElapsedEventHandler currentTimerEventHandler;

        private Action<Position> SetPosition;
        private Func<Position> GetPosition;
        private ControllerInfo controllerInfo;
        private Func<int> GetEndeffectorNum;
        private Func<IRobot> GetRobot;
        private Func<IRobotInfo> GetRobotInfo;

        /// <summary>
        /// Seconds accumulated since the current StartTimerAction call, advanced by one cycle
        /// before each action invocation.
        /// </summary>
        private decimal elapsedTime;

        /// <summary>
        /// Starts true so that WaitPositioningEnd returns at once when no motion has ever been
        /// started.
        /// </summary>
        private bool stopRequested = true;

        //--------------------------------------
        // プロパティ
        //--------------------------------------

        /// <summary>動作時間計算 計算後の作業時間[sec]</summary>
        public decimal CalculatedTimeSec { get; private set; }

        /// <summary>動作計算時間計算モードフラグ</summary>
        public bool CalcOperationTimeMode { get; private set; }

        /// <summary>テストモードにおける制限速度</summary>
        public decimal TestModeLimitSpd { get; private set; } = MRCSettingMaxSpeed;

        /// <summary>動作命令周期[msec]</summary>
        private decimal CurrentCycleTimeMmSec
        {
            get
            {
                // Both branches currently yield 100 ms; the property still decides which constant
                // is read, so changing one constant affects only its mode.
                if (CalcOperationTimeMode)
                {
                    return CalcCycleTimeMmsec;
                }
                else
                {
                    return NormalCycleTimeMmsec;
                }
            }
        }

        /// <summary>動作命令周期[sec]</summary>
        private decimal CurrentCycleTimeSec
        {
            get
            {
                // Must pick the same mode as CurrentCycleTimeMmSec, or the per-tick time step
                // would not match the timer interval.
                if (CalcOperationTimeMode)
                {
                    return CalcCycleTimeSec;
                }
                else
                {
                    return NormalCycleTimeSec;
                }
            }
        }

        /// <summary>現在のパレット番号</summary>
        public int CurrentPalletNum { get; private set; }

        /// <summary>シミュレータ更新イベント</summary>
        public event Action SimulationDataUpdated;

        /// <summary>現在のロボットの座標</summary>
        public Position CurrentRobotPositon => GetPosition();

        /// <summary>現在のロボットのジョイント角度</summary>
        public float[] CurrentJointPositon => GetPosition().AxisVal;

        /// <summary>オペレーションエラー発生時のイベントハンドラ</summary>
        public event Action<OperationError> NotifyOperationError;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SimulationService(Func<Position> GetPosition, Func<IRobot> GetRobot, Func<IRobotInfo> GetRobotInfo, Func<int> GetEndeffectorNum, Action<Position> SetPosition, ControllerInfo controllerInfo)
        {
            // The robot position is owned by the caller; the service only reads it through
            // GetPosition and writes it through SetPosition.
            this.GetPosition = GetPosition;
            this.GetRobot = GetRobot;
            this.GetRobotInfo = GetRobotInfo;
            this.GetEndeffectorNum = GetEndeffectorNum;
            this.SetPosition = SetPosition;
            this.controllerInfo = controllerInfo;

            // Each motion simulator is wired identically: start requests go to StartTimerAction,
            // stop requests to Stop, and errors to UpdateOperationError.
            pToPMotionSimulator = new PtoPMotionSimulator(SendPosition, SendSpeed, controllerInfo);
            pToPMotionSimulator.RequestStartTimerAction += StartTimerAction;
            pToPMotionSimulator.RequestStop += Stop;
            pToPMotionSimulator.NotifyOperationError += UpdateOperationError;

            linearMotionSimulator = new LinearMotionSimulator(SendPosition, SendSpeed, controllerInfo);
            linearMotionSimulator.RequestStartTimerAction += StartTimerAction;
            linearMotionSimulator.RequestStop += Stop;
            linearMotionSimulator.NotifyOperationError += UpdateOperationError;

            circularMotionSimulator = new CircularMotionWithHelicalSimulator(SendPosition, SendSpeed, controllerInfo);
            circularMotionSimulator.RequestStartTimerAction += StartTimerAction;
            circularMotionSimulator.RequestStop += Stop;
            circularMotionSimulator.NotifyOperationError += UpdateOperationError;

            archMotionSimulator = new ArchMotionSimulator(SendPosition, SendSpeed, controllerInfo);
            archMotionSimulator.RequestStartTimerAction += StartTimerAction;
            archMotionSimulator.RequestStop += Stop;
            archMotionSimulator.NotifyOperationError += UpdateOperationError;

            jointAxisMotionSimulator = new JointAxisMotionSimulator(SendPosition, SendSpeed, controllerInfo);
            jointAxisMotionSimulator.RequestStartTimerAction += StartTimerAction;
            jointAxisMotionSimulator.RequestStop += Stop;
            jointAxisMotionSimulator.NotifyOperationError += UpdateOperationError;

            // WaitSimulator gets no position or speed callbacks and no error event, so a wait can
            // only start and stop the timer action.
            waitSimulator = new WaitSimulator();
            waitSimulator.RequestStartTimerAction += StartTimerAction;
            waitSimulator.RequestStop += Stop;

            // Independent of motionTimer; created with the Timer default interval and used only to
            // raise SimulationDataUpdated between StartPolling and StopPolling.
            pollingTimer = new Timer();
            pollingTimer.Elapsed += (sender, e) => SimulationDataUpdated?.Invoke();

            palletTable = new Dictionary<int, Pallet>();
            // Pallet numbers 1 through 6, the same range that ChangePalletParameter accepts.
            for (int i = 1; i <= 6; i++)
            {
                palletTable.Add(i, new Pallet(num: i));
            }
        }

        /// <summary>
        /// Test Mode時のERROR解除
        /// </summary>
        public void ResetOperationError()
        {
            // Clearing goes through UpdateOperationError, so subscribers are notified of no_error
            // just as they are of a real error.
            UpdateOperationError(OperationError.no_error);
        }

        /// <summary>
        /// オペレーションエラーの更新
        /// </summary>
        /// <param name="error"></param>
        public void UpdateOperationError(OperationError error)
        {
            // The property is set before the event fires, so handlers that read LastOperationError
            // see the new value.
            LastOperationError = error;
            NotifyOperationError?.Invoke(error);
        }

        /// <summary>
        /// Primitiveモーション開始時に状態変数を初期化
        /// </summary>
        public void InitStatus()
        {
            // Called at the start of every motion so that an error or time result from the
            // previous motion does not leak into this one.
            UpdateOperationError(OperationError.no_error);
            CalculatedTimeSec = 0;
        }

        /// <summary>
        /// Primitiveモーション実行中に計算された、指令位置ロボットに渡す
        /// </summary>
        /// <param name="pos">Primitiveモーションに渡された指令位置</param>
        private void SendPosition(Position pos)
        {
            //いずれかのジョイントにパルス値の計算が完了してないと座標が NaN のまま帰ってくる。
            //この場合は速やかにシミュレーションを停止する。
            if (pos.ContainsNanValue() || pos.AxisVal.Contains(float.NaN))
            {
                // Stops without reporting an error, so LastOperationError keeps whatever value it
                // had.
                Stop();
                return;
            }

            // The hand system is updated from the new joint values before validation, so it
            // changes even when the position is then rejected.
            var robot = GetRobot();
            if (robot is IHandsystemSupportedRobot r)
            {
                var handsystem = r.GetHandSystem(pos.AxisVal);
                r.SetHandSystem(handsystem);
            }

            // On rejection the position is never applied, so the robot stays at its last valid
            // position while the motion is stopped.
            var currentError = controllerInfo.ValidiatePosition(pos);
            if (currentError != OperationError.no_error)
            {
                Stop();
                UpdateOperationError(currentError);
                return;
            }

            // Validated positions only; this is the single place where simulator-computed motion
            // reaches the caller.
            SetPosition(pos);
            // シミュレータの更新処理はコントローラ自身にやってもらうので呼ばない
        }

        /// <summary>
        /// Primitiveモーション実行中に計算された、TCP速度と軸速度の検証
        /// </summary>
        /// <param name="tcpSpeed">Primitiveモーションに渡されたTCP速度</param>
        /// <param name="axisSpeed">Primitiveモーションに渡された軸速度</param>
        private void SendSpeed(decimal tcpSpeed, decimal[] axisSpeed)
        {
            // The TCP check runs first; if it fails, the axis speeds are not checked and only one
            // error is reported. On success nothing is returned or stored.
            var currentError = controllerInfo.ValidiateTcpSpeed(tcpSpeed);
            if (currentError != OperationError.no_error)
            {
                Stop();
                UpdateOperationError(currentError);
                return;
            }

            currentError = controllerInfo.ValidiateAxisSpeed(axisSpeed);
            if (currentError != OperationError.no_error)
            {
                Stop();
                UpdateOperationError(currentError);
                return;
            }
        }

        /// <summary>シミュレーションを開始する</summary>
        private void StartTimerAction(Action<decimal, decimal> action)
        {
            // Resets the per-motion counters so that results from a previous run do not carry
            // over.
            CalculatedTimeSec = 0;
            elapsedTime = 0;
            stopRequested = false;

            // In calculation mode the action runs on the calling thread with no delay. It must
            // eventually trigger Stop (through RequestStop or a failed validation), or this loop
            // never ends. For example, a motion that stops on its 25th step leaves elapsedTime at
            // 2.5 s, which becomes CalculatedTimeSec.
            if (CalcOperationTimeMode)
            {
                while (!stopRequested)
                {
                    elapsedTime += CurrentCycleTimeSec;
                    action?.Invoke(elapsedTime, CurrentCycleTimeSec);
                }
                CalculatedTimeSec = elapsedTime;
                return;
            }

            // Normally already created by Stop; this covers the first start, before any Stop has
            // run.
            if (motionTimer == null)
            {
                motionTimer = new Timer((double)CurrentCycleTimeMmSec);
            }

            // Detaching the previous handler keeps exactly one action subscribed to the timer.
            if (currentTimerEventHandler != null)
            {
                motionTimer.Elapsed -= currentTimerEventHandler;
            }

            // The lock serializes ticks, because System.Timers.Timer raises Elapsed on pool
            // threads and a slow tick could otherwise overlap the next one and race on
            // elapsedTime.
            currentTimerEventHandler = (sender, e) =>
            {
                lock (this)
                {
                    elapsedTime += CurrentCycleTimeSec;

                    action?.Invoke(elapsedTime, CurrentCycleTimeSec);
                }
            };

            motionTimer.Elapsed += currentTimerEventHandler;
            // Returns immediately; the motion proceeds on timer ticks until something calls Stop.
            motionTimer.Start();
        }

        /// <summary>動作計算時間計算モードの切替</summary>
        public void ChangeCalcOperationTimeMode(bool isON)
        {
            CalcOperationTimeMode = isON;
        }

        /// <summary>シミュレーションを終了する</summary>
        public void Stop()
        {
            // Disposing and recreating the timer detaches every handler at once. The new timer is
            // created unstarted, with the interval of the current mode.
            motionTimer?.Stop();
            motionTimer?.Dispose();
            motionTimer = new Timer((double)CurrentCycleTimeMmSec);
            // This flag ends both the calculation-mode loop and WaitPositioningEnd; a tick already
            // in progress may still finish its action.
            stopRequested = true;
        }

        public void StartContJog(Axis targetAx, float speed)
        {
            InitStatus();

            // One cycle of continuous Cartesian jog: check that interpolation is possible from the
            // current joints, step the chosen axis, solve for the joints, then send the result
            // through SendPosition.
            Action<decimal, decimal> contJogMotion = (elapesedTime, cycleTime) =>
            {
                var robot = GetRobot();
                if (robot == null)
                {
                    return;
                }

                var dio = CurrentRobotPositon.AxisVal;
                var errorCodeDio = robot.CheckIsPossibleInterpolationOperation(dio);
                if (errorCodeDio != RobotError.no_error)
                {
                    Stop();
                    UpdateOperationError((OperationError)Enum.ToObject(typeof(OperationError), (int)errorCodeDio));
                    return;
                }

                // The step is speed times cycle time; for example, speed 50 with a 0.1 s cycle
                // moves the axis by 5 per tick.
                float axisVal = CurrentRobotPositon.GetAxPosition(targetAx) + speed * (float)CurrentCycleTimeSec;
                Position pos = CurrentRobotPositon;
                pos.SetAxPosition(targetAx, axisVal);

                float[] axisValues;
                RobotError errCode;
                (axisValues, errCode) = robot.GetAxisValue(pos.X, pos.Y, pos.Z, pos.Rx, pos.Ry, pos.Rz, true);

                if (errCode != RobotError.no_error)
                {
                    // An inverse-kinematics failure stops the jog and maps the RobotError value
                    // onto the OperationError with the same integer value.
                    UpdateOperationError((OperationError)Enum.ToObject(typeof(OperationError), (int)errCode));
                    Stop();
                    return;
                }

                // Rebuilt so the position carries the joint values that were just solved, not the
                // previous ones.
                pos = new Position(pos.X, pos.Y, pos.Z, pos.E1, pos.Rx, pos.Ry, pos.Rz, pos.E2, axisValues);
                if (robot is IHandsystemSupportedRobot r)
                {
                    // Uses the pre-step joints; SendPosition then updates the hand system again
                    // from the new joints.
                    var handsystem = r.GetHandSystem(CurrentRobotPositon.AxisVal);
                    r.SetHandSystem(handsystem);
                }
                SendPosition(pos);
            };
            StartTimerAction(contJogMotion);
        }

        /// <summary>
        /// 指令したジョイントのみを連続動作させる
        /// </summary>
        /// <param name="targetAxisNum">動作させる軸番号(1始まり)</param>
        /// <param name="speed"></param>
        public void StartContJogJointAxis(int targetAxisNum, float speed)
        {
            InitStatus();

            // One cycle of single-joint jog: step one joint, derive the pose by forward
            // kinematics, and send it.
            Action<decimal, decimal> contJogMotion = (elapesedTime, cycleTime) =>
            {
                var robot = GetRobot();
                if (robot == null)
                {
                    return;
                }

                // The axis number is 1-based. An out-of-range number makes every tick do nothing,
                // but the timer keeps running until Stop.
                if (CurrentJointPositon.Length < targetAxisNum)
                {
                    return;
                }

                // For example, speed 10 with a 0.1 s cycle advances the joint by 1 per tick.
                float axisVal = CurrentJointPositon[targetAxisNum - 1] + speed * (float)CurrentCycleTimeSec;
                // Works on a copy so that the current joint array is untouched unless the new pose
                // passes validation.
                var tmpCurrentJointPositons = (float[])CurrentJointPositon.Clone();
                tmpCurrentJointPositons[targetAxisNum - 1] = axisVal;

                var endPositionResult = robot.GetEndPositionValue(tmpCurrentJointPositons);
                if (endPositionResult.Item2 != RobotError.no_error)
                {
                    UpdateOperationError((OperationError)Enum.ToObject(typeof(OperationError), (int)endPositionResult.Item2));
                    Stop();
                    return;
                }

                var endPose = endPositionResult.Item1;
                // E1 and E2 are carried over from the current position, because forward kinematics
                // returns only the six pose values.
                var pos = new Position(endPose.Item1, endPose.Item2, endPose.Item3, CurrentRobotPositon.E1, endPose.Item4, endPose.Item5, endPose.Item6, CurrentRobotPositon.E2, tmpCurrentJointPositons);

                SendPosition(pos);
            };
            StartTimerAction(contJogMotion);
        }

        public bool StartStepJog(Axis targetAx, float speed, float distance)
        {
            InitStatus();

            // Applies the offset to the current position, then moves there linearly with fixed
            // acceleration and deceleration of 1000 and absolute targeting.
            Position pos = CurrentRobotPositon;
            pos.SetAxPosition(targetAx, pos.GetAxPosition(targetAx) + distance); // メンバの位置から指定距離だけ移動した時の座標を算出

            return StartLinearMotion(pos, speed, 1000, 1000, true);
        }

        public void StartContJogTool(ToolCoordinate targetAx, float speed)
        {
            InitStatus();

            // Same cycle as the Cartesian jog, but the step is taken along a tool-coordinate
            // direction, which gives both a pose and joint values.
            Action<decimal, decimal> contJogMotion = (elapesedTime, cycleTime) =>
            {
                var robot = GetRobot();
                if (robot == null)
                {
                    return;
                }

                var dio = CurrentRobotPositon.AxisVal;
                var errorCodeDio = robot.CheckIsPossibleInterpolationOperation(dio);
                if (errorCodeDio != RobotError.no_error)
                {
                    Stop();
                    UpdateOperationError((OperationError)Enum.ToObject(typeof(OperationError), (int)errorCodeDio));
                    return;
                }

                // For example, speed 20 with a 0.1 s cycle gives a 2 unit move per tick along the
                // tool axis.
                float currentCycleInterval = speed * (float)CurrentCycleTimeSec; // 現在の周期(msec)あたりの移動距離を求める

                float[] axisValues;
                RobotError errCode;
                var ((x, y, z, rx, ry, rz, axis), toolErrCode) = robot.GetPositionAfterMovingInToolCoordinate(CurrentRobotPositon.AxisVal, currentCycleInterval, targetAx);

                if (toolErrCode != RobotError.no_error)
                {
                    Stop();
                    UpdateOperationError((OperationError)Enum.ToObject(typeof(OperationError), (int)toolErrCode));
                    return;
                }
                Position pos = new Position(x, y, z, CurrentRobotPositon.E1, rx, ry, rz, CurrentRobotPositon.E2, axis);

                (axisValues, errCode) = robot.GetAxisValue(pos.X, pos.Y, pos.Z, pos.Rx, pos.Ry, pos.Rz, true);
                if (errCode != RobotError.no_error)
                {
                    UpdateOperationError((OperationError)Enum.ToObject(typeof(OperationError), (int)errCode));
                    Stop();
                    return;
                }

                pos = new Position(pos.X, pos.Y, pos.Z, pos.E1, pos.Rx, pos.Ry, pos.Rz, pos.E2, axisValues);
                if (robot is IHandsystemSupportedRobot r)
                {
                    var handsystem = r.GetHandSystem(CurrentRobotPositon.AxisVal);
                    r.SetHandSystem(handsystem);
                }

                SendPosition(pos);
            };
            StartTimerAction(contJogMotion);
        }

        public bool StartStepJogTool(ToolCoordinate targetAx, float speed, float distance)
        {
            InitStatus();

            // The whole tool-frame distance is computed in one call, and the linear motion then
            // travels there instead of stepping every cycle.
            var posAfter = GetRobot().GetPositionAfterMovingInToolCoordinate(CurrentRobotPositon.AxisVal, distance, targetAx);    // メンバの位置から指定距離だけ移動した時の座標を算出

            // Returns false without starting any motion; the error is already reported and the
            // timer is reset.
            if (posAfter.Item2 != RobotError.no_error)
            {
                Stop();
                UpdateOperationError((OperationError)Enum.ToObject(typeof(OperationError), (int)posAfter.Item2));
                return false;
            }

            Position pos = new Position(posAfter.Item1.Item1, posAfter.Item1.Item2, posAfter.Item1.Item3, CurrentRobotPositon.E1, posAfter.Item1.Item4, posAfter.Item1.Item5, posAfter.Item1.Item6, CurrentRobotPositon.E2, posAfter.Item1.Item7);

            return StartLinearMotion(pos, speed, 1000, 1000, true);
        }

        public bool StartPtoPMotion(Position targetPos, float targetSpd, float targetAcc, float targetDec, bool isAbsolute)
        {
            InitStatus();

            // The validated speed can differ from the request: it is clamped to 2000 when the
            // test-mode limit is still at its default.
            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            // The current position is read at this moment and becomes the start point of the
            // motion.
            return pToPMotionSimulator.Start(GetRobot(), GetRobotInfo(), GetEndeffectorNum(), CurrentRobotPositon, targetPos, validatedSpd, targetAcc, targetDec, isAbsolute);
        }

        public bool StartLinearMotion(Position targetPos, float targetSpd, float targetAcc, float targetDec, bool isAbsolute)
        {
            InitStatus();

            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            // Linear-path starts refresh the hand system from the current joints before handing
            // off; the point-to-point and joint starts do not.
            var robot = GetRobot();
            if (robot is IHandsystemSupportedRobot r)
            {
                var handsystem = r.GetHandSystem(CurrentRobotPositon.AxisVal);
                r.SetHandSystem(handsystem);
            }

            return linearMotionSimulator.Start(GetRobot(), GetRobotInfo(), GetEndeffectorNum(), CurrentRobotPositon, targetPos, validatedSpd, targetAcc, targetDec, isAbsolute);
        }

        public bool StartCircularMotion(Position targetPos, float targetSpd, float targetAcc, float targetDec, Position circularRelativeCenterPos, bool isCcw, bool isAbsolute, float toleranceRadius)
        {
            InitStatus();

            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            var robot = GetRobot();
            if (robot is IHandsystemSupportedRobot r)
            {
                var handsystem = r.GetHandSystem(CurrentRobotPositon.AxisVal);
                r.SetHandSystem(handsystem);
            }

            // This overload defines the arc by a centre position relative to the start, with a
            // tolerance radius. All three circular starts pass the same fixed (0, 0, 1) tuple.
            return circularMotionSimulator.StartOfCenterPosition(GetRobot(), GetRobotInfo(), GetEndeffectorNum(), CurrentRobotPositon, targetPos, validatedSpd, targetAcc, targetDec, circularRelativeCenterPos, (0, 0, 1), isCcw, isAbsolute, toleranceRadius);
        }

        public bool StartCircularMotion(Position targetPos, float targetSpd, float targetAcc, float targetDec, float radius, bool isCcw, bool isAbsolute)
        {
            InitStatus();

            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            var robot = GetRobot();
            if (robot is IHandsystemSupportedRobot r)
            {
                var handsystem = r.GetHandSystem(CurrentRobotPositon.AxisVal);
                r.SetHandSystem(handsystem);
            }

            // Defines the arc by radius and direction instead of a centre point.
            return circularMotionSimulator.StartOfRadius(GetRobot(), GetRobotInfo(), GetEndeffectorNum(), CurrentRobotPositon, targetPos, validatedSpd, targetAcc, targetDec, radius, (0, 0, 1), isCcw, isAbsolute);
        }

        public bool StartCircularMotionViaPoint(Position targetPos, float targetSpd, float targetAcc, float targetDec, (float X, float Y) viaPoint, bool isAbsolute)
        {
            InitStatus();

            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            var robot = GetRobot();
            if (robot is IHandsystemSupportedRobot r)
            {
                var handsystem = r.GetHandSystem(CurrentRobotPositon.AxisVal);
                r.SetHandSystem(handsystem);
            }

            // Defines the arc by an intermediate (X, Y) point that it passes through.
            return circularMotionSimulator.StartOfViaPoint(GetRobot(), GetRobotInfo(), GetEndeffectorNum(), CurrentRobotPositon, targetPos, validatedSpd, targetAcc, targetDec, viaPoint, (0, 0, 1), isAbsolute);
        }

        public bool StartArchMotion(Position targetPos, float targetSpd, float targetAcc, float targetDec, float upHeight, float maxHeight, float downDistance, bool isAbsolute)
        {
            InitStatus();

            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            var robot = GetRobot();
            if (robot is IHandsystemSupportedRobot r)
            {
                var handsystem = r.GetHandSystem(CurrentRobotPositon.AxisVal);
                r.SetHandSystem(handsystem);
            }

            // Arch motion is given a lift height, a maximum height and a descent distance, in
            // addition to the target.
            return archMotionSimulator.Start(GetRobot(), GetRobotInfo(), GetEndeffectorNum(), CurrentRobotPositon, targetPos, validatedSpd, targetAcc, targetDec, upHeight, maxHeight, downDistance, isAbsolute);
        }

        public bool StartJointAxisMotion(int targetAxisNum, float targetPos, float targetSpd, float targetAcc, float targetDec, bool isAbsolute)
        {
            InitStatus();

            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            // The joint move passes no end-effector number and does not refresh the hand system.
            return jointAxisMotionSimulator.Start(GetRobot(), GetRobotInfo(), CurrentRobotPositon, targetAxisNum, targetPos, validatedSpd, targetAcc, targetDec, isAbsolute);
        }

        public void Wait(decimal waitTimeMs)
        {
            InitStatus();
            // Wait also clears the previous error and time result, so a wait counts as a motion
            // for status purposes.
            waitSimulator.Start(waitTimeMs);
        }

        public void StartPolling()
        {
            // Only controls update notifications; motion runs whether or not polling is active.
            pollingTimer.Start();
        }

        public void StopPolling()
        {
            pollingTimer.Stop();
        }

        /// <summary>
        /// 位置決めが終了するまで待機する
        /// </summary>
        public Task WaitPositioningEnd() => Task.Run(async () =>
        {
            while (!stopRequested) await Task.Delay(200).ConfigureAwait(false);
        });


        //--------------------------------------
        // 原点復帰動作
        //--------------------------------------

        public bool StartHomeOperation(Axis targetAx, float speed)
        {
            InitStatus();

            // Homing a Cartesian axis means a linear move with that coordinate set to 0 and the
            // others unchanged.
            Position pos = CurrentRobotPositon;
            pos.SetAxPosition(targetAx, 0);

            return StartLinearMotion(pos, speed, 1000, 1000, true);
        }

        //--------------------------------------
        // パレット
        //--------------------------------------

        public bool ResetNextCellNumOfAllPallet()
        {
            // 全パレットの次セル番号を初期化する
            palletTable.Values.ToList().ForEach(p => p.ResetNextCellNum());
            // Always returns true, even though every pallet is reset.
            return true;
        }

        public bool ResetNextCellNum(int palletNum)
        {
            // Unknown pallet numbers return false and change nothing.
            if (!palletTable.ContainsKey(palletNum)) return false;
            palletTable[palletNum].ResetNextCellNum();
            return true;
        }

        /// <summary>
        /// コンソールからパレットの次セル番号を設定する
        /// </summary>
        public bool SetNextCellNum(int palletNum, int nextCellNum)
        {
            if (!palletTable.ContainsKey(palletNum)) return false;
            // Any range checking of nextCellNum happens inside Pallet; here only the pallet number
            // is checked.
            palletTable[palletNum].SetNextCellNum(nextCellNum);
            return true;
        }

        /// <summary>
        /// パレットパラメータのX,Y 及び行間の設定
        /// 通信用のDTOの Dims 構造体：(X方向_列数、Y方向_行数、計セル数) で計算している
        /// </summary>
        /// <param name="palletNum">パレット番号</param>
        /// <param name="colNum">パレットの X の行間</param>
        /// <param name="rowNum">パレットの Y の行間</param>
        /// <param name="sumCellNum">計セル数</param>
        /// <param name="a">パレットの原点座標</param>
        /// <param name="b">パレットの X,Y,Z 座標</param>
        /// <param name="route">アーム移動のルート（001b: 列優先（ジグザグ），010b: 列優先（往復），100b: 行優先（ジグザグ），111b: 行優先（往復））</param>
        public bool ChangePalletParameter(
            int palletNum,
            int colNum, int rowNum, int sumCellNum,
            Position a, Position b,
            PalletRoute route)
        {
            // 不正なパレット番号
            if (palletNum < 1 || 6 < palletNum) return false;

            // The range check above matches the table keys, so this lookup cannot miss.
            Pallet p = palletTable[palletNum];
            // A zero column or row count is replaced by 1; for example, colNum 0 becomes 1.
            // sumCellNum is stored unchanged.
            p.ColNum = colNum == 0 ? 1 : colNum;
            p.RowNum = rowNum == 0 ? 1 : rowNum;
            p.SumCellNum = sumCellNum;
            p.A = a;
            p.B = b;
            p.Route = route;
            // Resetting after the new layout makes the next pallet motion start again from the
            // first cell.
            p.ResetNextCellNum();
            return true;
        }

        /// <summary>
        /// パレットPTP
        /// </summary>
        /// <param name="palletNum">パレット番号</param>
        /// <param name="startPos">動作前のロボット座標</param>
        public bool StartPalletPtoP(int palletNum, Position startPos, float targetSpd, float targetAcc, float targetDec, bool isAbsolute)
        {
            // Set before any check, so it keeps the new number even when the speed check fails.
            CurrentPalletNum = palletNum;

            InitStatus();

            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            // A pallet number outside 1 to 6 throws KeyNotFoundException from the dictionary
            // indexer.
            Pallet p = palletTable[palletNum];
            // The target is derived from the supplied startPos, not from the current robot
            // position that is passed as the motion's start.
            Position targetPos = p.GetNextCellPosition(startPos);
            
            // Hands the simulator a callback that calls NotifyExecuted on this pallet.
            return pToPMotionSimulator.Start(GetRobot(), GetRobotInfo(), GetEndeffectorNum(), CurrentRobotPositon, targetPos, validatedSpd, targetAcc, targetDec, isAbsolute,
                () => p.NotifyExecuted());
        }

        public bool StartPalletLinear(int palletNum, Position startPos, float targetSpd, float targetAcc, float targetDec, bool isAbsolute)
        {
            CurrentPalletNum = palletNum;

            InitStatus();

            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            // Same lookup and target rule as the pallet point-to-point motion.
            Pallet p = palletTable[palletNum];
            Position targetPos = p.GetNextCellPosition(startPos);

            var robot = GetRobot();
            if (robot is IHandsystemSupportedRobot r)
            {
                var handsystem = r.GetHandSystem(CurrentRobotPositon.AxisVal);
                r.SetHandSystem(handsystem);
            }

            return linearMotionSimulator.Start(GetRobot(), GetRobotInfo(), GetEndeffectorNum(), CurrentRobotPositon, targetPos, validatedSpd, targetAcc, targetDec, isAbsolute, () => p.NotifyExecuted());
        }

        public bool StartPalletArch(
            int palletNum, Position startPos, float targetSpd, float targetAcc, float targetDec,
            float upHeight, float maxHeight, float downDistance, bool isAbsolute)
        {
            CurrentPalletNum = palletNum;

            InitStatus();

            var (error, validatedSpd) = CheckSpdBeforeOperation(targetSpd);
            if (error != OperationError.no_error) return false;

            // Same lookup and target rule as the other pallet motions.
            Pallet p = palletTable[palletNum];
            Position targetPos = p.GetNextCellPosition(startPos);

            var robot = GetRobot();
            if (robot is IHandsystemSupportedRobot r)
            {
                var handsystem = r.GetHandSystem(CurrentRobotPositon.AxisVal);
                r.SetHandSystem(handsystem);
            }

            return archMotionSimulator.Start(GetRobot(), GetRobotInfo(), GetEndeffectorNum(), CurrentRobotPositon, targetPos, validatedSpd, targetAcc, targetDec, upHeight, maxHeight, downDistance, isAbsolute, () => p.NotifyExecuted());
        }

        //--------------------------------------
        // エラー判定
        //--------------------------------------
        /// <summary>オペレーションエラーの取得</summary>
        public OperationError LastOperationError { get; private set; }

        //--------------------------------------
        // エラーログ
        //--------------------------------------

        /// <summary>Deadlock検知時のログ出力</summary>
        private enum ErrorList
        {
            OBSERVESTATECHANGE_SUSPECTED_OF_COMMUNICATIONDEADLOCK,
            OBSERVECONDITION_SUSPECTED_OF_COMMUNICATIONDEADLOCK,
            STARTCOMMUNICATIONASYNC_TARTET_NOT_SET,
        }

        //--------------------
        // 設定取得
        //--------------------

        /// <summary>パレット単体情報のクローンを取得</summary>
        public Pallet GetPalletInfo(int palletNum)
        {
            // Returns null for an unknown number and otherwise the result of Clone, not the stored
            // instance.
            if (!palletTable.ContainsKey(palletNum)) return null;
            return palletTable[palletNum].Clone();
        }


        //--------------------
        // シミュレータ直受動作
        //--------------------
        /// <summary>テストモードにおける制限速度の設定</summary>
        /// <param name="speed"></param>
        public void SetTestModeLimitSpd(decimal speed)
        {
            // Setting the limit back to 2000 restores the clamp behaviour in
            // CheckSpdBeforeOperation.
            TestModeLimitSpd = speed;
        }

        /// <summary>ツールオフセットを更新する</summary>
        public void UpdateToolOffset()
        {
            Position dio = CurrentRobotPositon;
            // Recomputes X, Y and Z by forward kinematics from the current joints, keeping the
            // orientation, E1, E2 and joint values. Only the pose part of the result is read.
            var (posX, posY, posZ, _, _, _) = GetRobot().GetEndPositionValue(dio.AxisVal).Item1;
            Position pos = new Position(posX, posY, posZ, dio.E1, dio.Rx, dio.Ry, dio.Rz, dio.E2, dio.AxisVal);

            SetPosition(pos);
        }

        /// <summary>ユーザーオフセットを更新する</summary>
        /// <param name="posBase"></param>
        /// <param name="userOfs"></param>
        public void UpdateUserOffset(Position posBase, float[] userOfs)
        {
            // Subtracts the first three offsets from the base position; for example, base X 300
            // with offset 100 gives X 200. userOfs must have at least three elements.
            Position pos = new Position(posBase.X - userOfs[0], posBase.Y - userOfs[1], posBase.Z - userOfs[2], posBase.E1, posBase.Rx, posBase.Ry, posBase.Rz, posBase.E2, posBase.AxisVal);

            SetPosition(pos);
        }

        public (OperationError Error, float ResultSpd) CheckSpdBeforeOperation(float targetSpd)
        {
            // 走行速度の制限チェック
            var currentError = controllerInfo.ValidiateTcpSpeed((decimal)targetSpd);
            // The controller TCP limit is checked first; a failure stops motion, records the error
            // and returns the original speed.
            if (currentError != OperationError.no_error)
            {
                Stop();
                UpdateOperationError(currentError);
                return (currentError, targetSpd);
            }

            // MRC上限速度の初期値と同じで未設定と見なし、2000mm/sを指定したとみなす
            if (TestModeLimitSpd == MRCSettingMaxSpeed && (decimal)targetSpd > MRCSettingMaxSpeed) return (OperationError.no_error, (float)MRCSettingMaxSpeed);

            // Reached only when the test-mode limit has been changed or the speed is at most 2000.
            // For example, with limit 2000 a request of 2500 is clamped to 2000 above. With limit
            // 250, a request of 300 fails here with tcp_spd_limit.
            currentError = ValidiateTestModeSpeed((decimal)targetSpd);
            if (currentError != OperationError.no_error)
            {
                Stop();
                UpdateOperationError(currentError);
                return (currentError, targetSpd);
            }

            return (OperationError.no_error, targetSpd);
        }

        private OperationError ValidiateTestModeSpeed(decimal targetSpd)
        {
            // The comparison is strict, so a speed exactly equal to the limit is accepted.
            if (targetSpd > TestModeLimitSpd) return OperationError.tcp_spd_limit;
            return OperationError.no_error;
        }
    }

}
