/*
 * Exchanges data with a device through native MSPDLL.dll calls. Each SendData makes one blocking
 * write-and-read call, appends the reply to a staging buffer and runs filter. filter looks for a
 * frame and copies it into ReceiveDataBuff at the same offset. The two private counters are the
 * state SendData and filter share. The receive path never calls ShowReceiveData, so RcvDataEvent
 * and RxCount stay unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace TelviLix
{
    public class USB : CPortInterface
    {
        public const byte FINDDEVICE = 255;

        public const byte OPENDEVICE = 2;

        public const byte CLOSEDEVICE = 3;

        public const byte SENDDATALEN = 7;
        /// <summary>
        /// Reply area for a single native call; it is cleared before each send.
        /// </summary>
        public byte[] REVDARR = new byte[30];

        public byte[] ReceiveDataBuff = new byte[1024];

        public byte[] ReceiveDataBuffTemp = new byte[2048];

        private uint ReceiveDataBuffTempCount;
        private uint ReceiveDataBuffCount;

        /// <summary>
        /// Both counters are reset first, so no partial frame carries over from an earlier send.
        /// The length passed is always 7 bytes, whatever txdata holds. The reply is appended to
        /// ReceiveDataBuffTemp and scanned by filter before this returns.
        /// </summary>
        public void SendData(byte[] txdata)
        {
            Array.Clear(REVDARR, 0, REVDARR.Length);
            ReceiveDataBuffTempCount = 0u;
            ReceiveDataBuffCount = 0u;
            uint configMode = 2u;
            var syncFlag = 0u;
            var result = block_write_read(ref syncFlag, ref configMode, txdata, 7u, REVDARR, out ReceiveDataBuffTempCount);
            if (ReceiveDataBuffTempCount > 0)
            {
                // Waits 10 ms only when the call returned reply bytes.
                Thread.Sleep(10);
            }

            // ReceiveDataBuffCount was just reset to 0, so the reply lands at the start of
            // ReceiveDataBuffTemp.
            Array.Copy(REVDARR, 0, ReceiveDataBuffTemp, ReceiveDataBuffCount, ReceiveDataBuffTempCount);
            ReceiveDataBuffCount += (uint)Convert.ToInt16(ReceiveDataBuffTempCount);
            filter();
        }

        /// <summary>
        /// Stops at the first byte equal to 85 or 255. At an 85 it checks that byte i+6 equals the
        /// sum of bytes i+1, i+2 and i+4. Example: 85,2,3,x,4,y,9 passes because 2+3+4 = 9, and
        /// then 2+8 = 10 bytes from i onward are copied. Either way only the first 85 is examined.
        /// </summary>
        private void filter()
        {
            // When the count plus 7 exceeds 1024, nothing is scanned and both counters are
            // cleared.
            if (ReceiveDataBuffCount + 7 <= 1024)
            {
                for (var i = 0; i < ReceiveDataBuffCount + 7; i++)
                {
                    switch (ReceiveDataBuffTemp[i])
                    {
                        case 85:
                            if (ReceiveDataBuffTemp[i + 6] == (ReceiveDataBuffTemp[i + 1] + ReceiveDataBuffTemp[i + 2] + ReceiveDataBuffTemp[i + 4]))
                            {
                                for (int num = ReceiveDataBuffTemp[i + 1] + 8, j = i; j < i + num; j++)
                                {
                                    ReceiveDataBuff[j] = ReceiveDataBuffTemp[j];
                                }
                            }

                            // Only the staging count is cleared here; SendData resets both
                            // counters again before its next call.
                            ReceiveDataBuffTempCount = 0u;
                            return;
                        // A 255 byte drops all staged data without copying anything.
                        case 255:
                            ReceiveDataBuffTempCount = 0u;
                            ReceiveDataBuffCount = 0u;
                            return;
                    }
                }
            }

            ReceiveDataBuffTempCount = 0u;
            ReceiveDataBuffCount = 0u;
        }

        [DllImport("MSPDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int block_write_read(ref uint SyncFlag, ref uint ConfigMode, byte[] pDataBuf, uint DataLen, byte[] RecBuf, out uint RecCount);
        [DllImport("MSPDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MGetDevice(ref uint SyncFlag, ref uint ConfigMode, ref byte pDataBuf, uint DataLen, ref byte szBufOut, ref uint pActualLen);
        [DllImport("MSPDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MConnectDevice(ref uint SyncFlag, ref uint ConfigMode, ref byte pDataBuf, uint DataLen, ref byte szBufOut, ref uint pActualLen);
        [DllImport("MSPDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MDisconnectDevice();
    }
}
