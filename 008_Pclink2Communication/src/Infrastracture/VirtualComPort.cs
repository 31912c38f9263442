/*
 * Serial-port connector that opens a named COM port and exchanges a request and its reply.
 * SendReceiveAsync completes a TaskCompletionSource from whichever comes first: a port error
 * event, enough received bytes, a write exception or the timeout delay. TrySetResult lets the
 * first outcome win and ignores the rest. Each handler unhooks itself, and the error handler is
 * also unhooked once the task completes by any path. Connect reports failures as a failed AckNack
 * instead of throwing.
 */
using Pclink2Communication.Domain;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Pclink2Communication.Infrastracture
{
    public class VirtualComPort : IConnector
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.VirtualComPort;


        private System.IO.Ports.SerialPort port;

        public VirtualComPort(string com, string description)
        {
            Name = com;
            port = new System.IO.Ports.SerialPort(com);
            Description = description;
        }

        public string Name { get; }

        public bool IsConnecting => port.IsOpen;

        /// <summary>
        /// Checks the system's current list of port names, so it tells whether the port exists,
        /// regardless of whether it is open.
        /// </summary>
        public bool Alive => System.IO.Ports.SerialPort.GetPortNames().Contains(Name);

        public string Description { get; }

        public void Disconnect()
        {
            if (port.IsOpen)
            {
                port.Close();
            }
        }

        enum ErrorList
        {
            PORTERRORRECEIVED_HARDWARE_FRAMING,
            CONNECT_OTHREAPPLICATOIN_USED,
            PORTERRORRECEIVED_CHARACTERBUFFER_OVERRUN,
            PORTERRORRECEIVED_INPUTBUFFER_OVERFLOW,
            PORTERRORRECEIVED_HARDWARE_PARITY,
            PORTERRORRECEIVED_OUTPUTBUFFER_FULL,
            SENDRECEIVE_READTIMEOUT,
            CONNECT_NOT_EXIST,
            SENDRECEIVE_PORT_NOT_OPEN,
            SENDRECEIVEASYNC_PORT_NOT_OPEN,
            SENDRECEIVEASYNC_READTIMEOUT,
            SENDRECEIVEASYNC_WRITE_FAILD,
            CONNECT_ALREADY_OPENED,
            CONNECT_UNKNOWN_FAIL,
        }


        public Task<Tuple<AckNack, byte[]>> SendReceiveAsync(int timeOut, int expectedResponseSize, byte[] sendData)
        {
            var tcs = new TaskCompletionSource<Tuple<AckNack, byte[]>>();
            // Zero-filled buffer of the expected size, returned on the not-open and port-error
            // paths. Timeout and write failure return an empty array instead, so callers need to
            // check Success before using the bytes.
            var ret = new byte[expectedResponseSize];

            if (!port.IsOpen)
            {
                var notOpendError = new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.SENDRECEIVEASYNC_PORT_NOT_OPEN));
                tcs.TrySetResult(new Tuple<AckNack, byte[]>(notOpendError, ret));
                return tcs.Task;
            }

            // ポートエラー検出
            System.IO.Ports.SerialErrorReceivedEventHandler errHandler = null;
            errHandler = new System.IO.Ports.SerialErrorReceivedEventHandler((sender, e) =>
            {
                Error error = null;
                switch (e.EventType)
                {
                    case System.IO.Ports.SerialError.Frame:
                        error = new Error(assemblyCode, classCode, (byte)ErrorList.PORTERRORRECEIVED_HARDWARE_FRAMING);
                        break;
                    case System.IO.Ports.SerialError.Overrun:
                        error = new Error(assemblyCode, classCode, (byte)ErrorList.PORTERRORRECEIVED_CHARACTERBUFFER_OVERRUN);
                        break;
                    case System.IO.Ports.SerialError.RXOver:
                        error = new Error(assemblyCode, classCode, (byte)ErrorList.PORTERRORRECEIVED_INPUTBUFFER_OVERFLOW);
                        break;
                    case System.IO.Ports.SerialError.RXParity:
                        error = new Error(assemblyCode, classCode, (byte)ErrorList.PORTERRORRECEIVED_HARDWARE_PARITY);
                        break;
                    case System.IO.Ports.SerialError.TXFull:
                        error = new Error(assemblyCode, classCode, (byte)ErrorList.PORTERRORRECEIVED_OUTPUTBUFFER_FULL);
                        break;
                }

                port.ErrorReceived -= errHandler;
                tcs.TrySetResult(new Tuple<AckNack, byte[]>(new AckNack(error), ret));
            });
            port.ErrorReceived += errHandler;
            // Covers completion by data, timeout or write failure, where the error handler would
            // otherwise stay attached.
            tcs.Task.ContinueWith(t => { port.ErrorReceived -= errHandler; });


            // 応答受信 
            System.IO.Ports.SerialDataReceivedEventHandler dataHandler = null;
            dataHandler = new System.IO.Ports.SerialDataReceivedEventHandler((sender, e) =>
            {
                // Re-checked because DataReceived can also fire before the threshold is met. With
                // an expected size of 8, a buffer of 5 bytes keeps waiting, while 8 are read in
                // one go and any extra bytes stay in the buffer.
                if (port.ReceivedBytesThreshold <= port.BytesToRead)
                {
                    ret = new byte[expectedResponseSize];
                    port.Read(ret, 0, ret.Length);

                    port.DataReceived -= dataHandler;
                    tcs.TrySetResult(new Tuple<AckNack, byte[]>(new AckNack(), ret));
                }
            });
            port.DataReceived += dataHandler;


            // 送信動作開始
            try
            {
                port.ReadTimeout = timeOut;
                // Makes DataReceived wait for the whole expected reply. The setter rejects values
                // below 1, so an expected size of 0 ends in the write-failure result.
                port.ReceivedBytesThreshold = expectedResponseSize;

                // Old bytes are dropped first so that a late reply to an earlier request is not
                // counted towards this one.
                port.DiscardInBuffer();
                port.DiscardOutBuffer();

                port.Write(sendData, 0, sendData.Length);
            }
            catch (Exception ex)
            {
                tcs.TrySetResult(new Tuple<AckNack, byte[]>(new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.SENDRECEIVEASYNC_WRITE_FAILD, ex)), new byte[0]));
                port.DataReceived -= dataHandler;
            }

            // Started on every path that gets here, including after a write failure or an already
            // received reply. If the result is set by then, TrySetResult does nothing and only the
            // data handler is removed.
            Task.Delay(timeOut).ContinueWith(t =>
            {
                tcs.TrySetResult(new Tuple<AckNack, byte[]>(new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.SENDRECEIVEASYNC_READTIMEOUT)), new byte[0]));
                port.DataReceived -= dataHandler;
            });

            return tcs.Task;
        }


        public Task<AckNack> ConnectAsync()
        {
            return Task.Run(() => { return Connect(); });
        }

        public AckNack Connect()
        {
            // Exceptions are mapped by type: UnauthorizedAccessException to
            // CONNECT_OTHREAPPLICATOIN_USED, IOException to CONNECT_NOT_EXIST, and anything else
            // to CONNECT_UNKNOWN_FAIL.
            try
            {
                // An already open port is closed and the call reports CONNECT_ALREADY_OPENED, so a
                // second Connect leaves the port closed and a third opens it again.
                if (port.IsOpen)
                {
                    port.Close();
                    return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.CONNECT_ALREADY_OPENED));
                }
                port.PortName = Name;
                port.Open();

                return new AckNack();
            }
            catch (UnauthorizedAccessException ex)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.CONNECT_OTHREAPPLICATOIN_USED, ex));
            }
            catch (System.IO.IOException ex)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.CONNECT_NOT_EXIST, ex));
            }
            catch (Exception ex)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.CONNECT_UNKNOWN_FAIL, ex));
            }
        }

        public void Dispose()
        {
            port.Dispose();
        }
    }
}
