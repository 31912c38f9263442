/*
 * Holds three validation callbacks supplied by the caller, for a position, a TCP speed and an
 * array of axis speeds. Each is exposed through a method that invokes it and returns its
 * OperationError; the simulators call the speed checks before starting a move.
 */
using System;

namespace Simulation.Domain
{
    public class ControllerInfo
    {
        private Func<Position, OperationError> ValidiatePositionFunc { get; }
        private Func<decimal, OperationError> ValidiateTcpSpeedFunc { get; }
        private Func<decimal[], OperationError> ValidiateAxisSpeedFunc { get; }
        /// <summary>
        /// The callbacks are stored as given and not checked here.
        /// </summary>
        public ControllerInfo(Func<Position, OperationError> ValidiatePosition,
        Func<decimal, OperationError> ValidiateTcpSpeed,
        Func<decimal[],OperationError> ValidiateAxisSpeed)
        {
            this.ValidiatePositionFunc = ValidiatePosition;
            this.ValidiateTcpSpeedFunc = ValidiateTcpSpeed;
            this.ValidiateAxisSpeedFunc = ValidiateAxisSpeed;
        }

        public OperationError ValidiatePosition(Position pos)
        {
            return this.ValidiatePositionFunc.Invoke(pos);
        }

        public OperationError ValidiateTcpSpeed(decimal tcpSpeed)
        {
            return this.ValidiateTcpSpeedFunc.Invoke(tcpSpeed);
        }

        public OperationError ValidiateAxisSpeed(decimal[] axSpeeds)
        {
            return this.ValidiateAxisSpeedFunc.Invoke(axSpeeds);
        }
    }
}
