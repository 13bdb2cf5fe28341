/*
 * Probes whether hardware can be reached, either a serial port or a TCP host, and reports the
 * outcome as true or false. The serial probe opens the port at 9600 baud, 8 data bits, no parity
 * and one stop bit, and waits for input. The TCP probe connects through the Connect extension
 * below, which bounds the wait with a timeout. The probe socket is closed on every path that
 * returns true or false.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;

namespace Bravora.Core.Utils
{
    public static class NetworkHelpers
    {
        public static bool IsSerialPortEnable(string name)
        {
            var port = new SerialPort
            {
                PortName = name,
                BaudRate = 9600,
                Parity = Parity.None,
                DataBits = 8,
                DtrEnable = false,
                RtsEnable = false,
                ReadBufferSize = 4096,
                WriteBufferSize = 4096,
                StopBits = StopBits.One,
                ReadTimeout = 1000
            };
            try
            {
                port.Open();
                var byteIn = new byte[6];
                // Returns true only if at least one byte arrives within ReadTimeout, 1000 ms. A
                // port that opens but stays silent times out and counts as not enabled.
                port.Read(byteIn, 0, 6);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                port.Close();
            }
        }

        public static bool IsTcpHostEnable(string host, int port)
        {
            // Only a literal IP address is accepted. A host name does not parse, and the method
            // returns false without any lookup.
            if (IPAddress.TryParse(host, out var addr))
            {
                var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                if (socket.Connect(new IPEndPoint(addr, port), TimeSpan.FromMilliseconds(500)))
                {
                    socket.Close();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Connect with a timeout: on timeout or refusal the socket is closed, so the caller cannot reuse it.
        /// </summary>
        public static bool Connect(this Socket socket, EndPoint endpoint, TimeSpan timeout)
        {
            var result = socket.BeginConnect(endpoint, null, null);
            // Waits at most the timeout for the attempt to finish. Success here only means it
            // completed, and EndConnect then throws if the connection was refused.
            var success = result.AsyncWaitHandle.WaitOne(timeout, true);
            try
            {
                if (success)
                {
                    socket.EndConnect(result);
                    return true;
                }
            }
            catch (SocketException)
            {
                // refused at once: nothing listens there
            }

            socket.Close();
            return false;
        }
    }
}
