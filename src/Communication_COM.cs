/*
 * Opens a named serial port at 8 data bits, writes outgoing bytes after draining unread input, and
 * passes incoming bytes to the base class through ShowReceiveData. Data can only arrive after
 * Connect or ConnectEx, because only they attach RcvData to DataReceived. RcvData runs on the
 * thread SerialPort raises that event on, so RcvDataEvent handlers and the RxCount notification
 * run there too.
 */
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace TelviLix
{
    public delegate void RcvDataHandler(byte[] bytes);

    public class CCOM : CPortInterface
    {
        private SerialPort _serialPort = new SerialPort();
        public SerialPort serialPort => _serialPort;

        public bool ConnectEx(string strPortName, int dwBaudRate)
        {
            _serialPort.PortName = strPortName;
            _serialPort.BaudRate = dwBaudRate;
            _serialPort.DataBits = 8;
            _serialPort.DataReceived += RcvData;
            _serialPort.Open();
            bConnect = _serialPort.IsOpen;
            return bConnect;
        }

        /// <summary>
        /// Returns false without touching the port when GetPortNames lists no ports. Otherwise it
        /// opens strPortName whether or not that name is in the list, and Open throws if the port
        /// cannot be opened.
        /// </summary>
        public bool Connect(string strPortName, int dwBaudRate)
        {
            try
            {
                var array = SerialPort.GetPortNames();
                var array2 = array;
                var num = 0;
                if (num >= array2.Length)
                {
                    bConnect = false;
                    return bConnect;
                }
                var text = array2[num];
                _ = 1;
            }
            finally
            {
            }

            _serialPort.PortName = strPortName;
            _serialPort.BaudRate = dwBaudRate;
            _serialPort.DataBits = 8;
            _serialPort.DataReceived += RcvData;
            _serialPort.Open();
            bConnect = _serialPort.IsOpen;
            return bConnect;
        }

        public void Disconnect()
        {
            _serialPort.Close();
            bConnect = false;
        }

        /// <summary>
        /// Any bytes already waiting are read and dropped, with a 10 ms pause per pass, so the
        /// write starts with an empty input queue.
        /// </summary>
        public async void SendData(byte[] data)
        {
            if (!_serialPort.IsOpen)
            {
                _serialPort.Open();
            }

            while (_serialPort.BytesToRead > 0)
            {
                var buffer = new byte[_serialPort.BytesToRead];
                _serialPort.Read(buffer, 0, buffer.Length);
                await Task.Delay(10);
            }

            _serialPort.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Each pass reads up to 2048 bytes, forwards them, then sleeps 100 ms so data arriving in
        /// pieces is gathered within this one call. It ends when nothing is left to read.
        /// </summary>
        private void RcvData(object sender, SerialDataReceivedEventArgs e)
        {
            var array = new byte[2048];
            int num;
            for (; _serialPort.BytesToRead > 0; ShowReceiveData(array, 0, num), Thread.Sleep(100))
            {
                num = _serialPort.Read(array, 0, 2048);
            }
        }
    }
}
