// Stand-in for the SDK of the USB debugger box (DllDebuggerAPI). The real SDK and box can't be
// had, so this class simulates one box with one motor-driver chip behind it: the box list, the
// chip's register file, its address check and scan, its 1024-bit one-time memory and a small
// motor model that the status read reports. Only the members the window calls are here.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TelviLix
{
    public static class DllDebuggerAPI
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct S_PreReg
        {
            public byte byRegisterNum;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 384)]
            public uint[] adwRegAdd;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 384)]
            public uint[] adwRegVal;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_DevMapInfo
        {
            public ushort wHubIndex;
            public ushort wPortIndex;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] tszDevSN;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct S_ByteArrayDef
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] byStatusBuf;
        }

        public delegate void PFN_GPL32DownloaderCallback();

        // The box reports nothing through the callback; the window only hands it over.
        public static void _DeviceStatusCallback()
        {
        }

        // Poll enable flag: written by the UI thread, read by the background worker.
        public static volatile int _sTotalStepCnt;

        private const string DEV_SN = "DBGBOX-SIM-0001";
        private const int MTP_BITS = 1024;
        private const int SPEED_STEP_PER_MS = 16;       // 0 to full scale (32768) in about 2 s
        private const int BRAKE_STEP_PER_MS = 256;      // full scale to 0 in about 130 ms
        private const byte CHIP_ADDR = 0x2A;            // the chip's 7-bit slave id at power-up

        private static readonly object s_oLock = new object();
        private static int s_i32BoxCnt = 1;             // the one box; 0 would be a pulled box
        private static byte s_byOptType, s_byOptPara;   // last DLL_GPLB32SetOptType pair
        private static byte s_byTargetAddr = CHIP_ADDR; // 7-bit address the box talks to
        private static readonly byte[] s_byReg = InitRegs();
        private static readonly byte[] s_byMtp = new byte[MTP_BITS]; // one byte (0/1) per bit
        private static int s_i32Speed;                  // running speed, full scale 32768
        private static ushort s_wTheta;
        private static byte s_byMotorStatus = (byte)ENUM_MOTOR_STATUS.STATUS_IDLE;
        private static int s_i32LastTick = Environment.TickCount;

        private static byte[] InitRegs()
        {
            byte[] byReg = new byte[256];
            byReg[0x01] = 1;            // chip id
            byReg[0x88] = CHIP_ADDR << 1; // slave id in bits 7:1, UvloDis in bit 0
            return byReg;
        }

        public static bool DLL_GPL32DownloaderInitialize(string strPorConfigFile, string strBinToLoadFile, PFN_GPL32DownloaderCallback pfnStatusCallback)
        {
            return true;
        }

        public static bool DLL_GPL32DownloaderEnumerateDevices()
        {
            return true;
        }

        public static int DLL_GPL32DownloaderGetDeviceCount()
        {
            lock (s_oLock)
            {
                return s_i32BoxCnt;
            }
        }

        public static int DLL_GPL32DownloaderGetDeviceSerial(int iIndex, StringBuilder strDevSN)
        {
            lock (s_oLock)
            {
                strDevSN.Clear();
                if (iIndex < 0 || iIndex >= s_i32BoxCnt)
                    return 1;
                strDevSN.Append(DEV_SN);
                return 0;
            }
        }

        public static bool DLL_GPDwnLibGetUSBPortInfoByIdx(int iIndex, ref S_DevMapInfo pstMapInfo)
        {
            lock (s_oLock)
            {
                if (iIndex < 0 || iIndex >= s_i32BoxCnt)
                    return false;
                pstMapInfo.wHubIndex = 1;
                pstMapInfo.wPortIndex = (ushort)(iIndex + 1);
                pstMapInfo.tszDevSN = new char[64];
                DEV_SN.CopyTo(0, pstMapInfo.tszDevSN, 0, DEV_SN.Length);
                return true;
            }
        }

        public static bool DLL_GPL32DownloaderSelectDevice(string lpszDeviceSN)
        {
            lock (s_oLock)
            {
                return s_i32BoxCnt > 0 && lpszDeviceSN == DEV_SN;
            }
        }

        public static bool DLL_GPL32DownloadPlugOutDevice(ushort wHubIndex, ushort wPortIndex, string lpszDeviceSN)
        {
            return true;
        }

        public static bool DLL_GPLB32SetOptType(byte byType, byte byPara)
        {
            lock (s_oLock)
            {
                if (s_i32BoxCnt == 0)
                    return false;
                s_byOptType = byType;
                s_byOptPara = byPara;
                return true;
            }
        }

        public static int DLL_GPLB32CmdPassThrough(int iCmd, ref S_PreReg sPreReg)
        {
            return DLL_FT8215CmdPassThrough(iCmd, ref sPreReg);
        }

        // Commands: 0 read, 1 write, 3 address check (val[1]=1) or scan (val[1]=0), 4 set target
        // address (entry 0x36), 7 mode change. Under opt (5|6, 5) read, (0x28, 5) erase and
        // (0x85, 5) program, commands 0 and 1 work on the one-time memory, in header mode: start bit in
        // adwRegAdd[0], count in adwRegVal[0], bits in adwRegVal[1..count]. Otherwise they work
        // on byRegisterNum register entries.
        public static int DLL_FT8215CmdPassThrough(int iCmd, ref S_PreReg sPreReg)
        {
            lock (s_oLock)
            {
                if (s_i32BoxCnt == 0)
                    return 1;
                byte byChipAddr = (byte)(s_byReg[0x88] >> 1);
                int i;
                switch (iCmd)
                {
                    case 0:
                    case 1:
                        if (s_byOptPara == 5 && (s_byOptType == 5 || s_byOptType == 6 || s_byOptType == 0x28 || s_byOptType == 0x85))
                            return MtpCmd(iCmd, sPreReg);
                        for (i = 0; i < sPreReg.byRegisterNum; i++)
                        {
                            if (iCmd == 0)
                                sPreReg.adwRegVal[i] = s_byReg[sPreReg.adwRegAdd[i] & 0xFF];
                            else
                                s_byReg[sPreReg.adwRegAdd[i] & 0xFF] = (byte)sPreReg.adwRegVal[i];
                        }
                        return 0;
                    case 3:
                        if (sPreReg.adwRegVal[1] == 0)
                            s_byTargetAddr = byChipAddr;
                        sPreReg.adwRegVal[0] = s_byTargetAddr;
                        sPreReg.adwRegVal[1] = (uint)(s_byTargetAddr == byChipAddr ? 0 : 1);
                        return 0;
                    case 4:
                        for (i = 0; i < sPreReg.byRegisterNum; i++)
                        {
                            if (sPreReg.adwRegAdd[i] == 0x36)
                                s_byTargetAddr = (byte)sPreReg.adwRegVal[i];
                        }
                        return 0;
                    case 7:
                        return 0;
                    default:
                        return 1;
                }
            }
        }

        private static int MtpCmd(int iCmd, S_PreReg sPreReg)
        {
            int i32Start = (int)sPreReg.adwRegAdd[0];
            int i32Cnt = (int)sPreReg.adwRegVal[0];
            if (i32Start + i32Cnt > MTP_BITS || i32Cnt >= sPreReg.adwRegVal.Length)
                return 1;
            int i;
            if (iCmd == 0)
            {
                for (i = 0; i < i32Cnt; i++)
                    sPreReg.adwRegVal[i + 1] = s_byMtp[i32Start + i];
            }
            else if (s_byOptType == 0x28)
            {
                // Erase clears the config and backup areas; bits 0..0x7F are the chip's own.
                for (i = 0x80; i < MTP_BITS; i++)
                    s_byMtp[i] = 0;
            }
            else if (s_byOptType == 0x85)
            {
                for (i = 0; i < i32Cnt; i++)
                    s_byMtp[i32Start + i] = (byte)(sPreReg.adwRegVal[i + 1] & 1);
            }
            else
            {
                return 1;
            }
            return 0;
        }

        // byteCnt 2: the speed-control word (regs 0x02:0x03). byteCnt 64: the status block,
        // [0] motor status, [1]/[48] fault bytes, big-endian words from [2] (2 THETA, 4 speed,
        // 6 UDC, ...).
        public static int DLL_GPLB32DownloaderGetNandID(string strDevSN, uint u32ByteCnt, ref S_ByteArrayDef sStatusBytesArray, uint u32Param)
        {
            lock (s_oLock)
            {
                if (s_i32BoxCnt == 0)
                    return 1;
                byte[] byBuf = sStatusBytesArray.byStatusBuf;
                if (u32ByteCnt == 2)
                {
                    byBuf[0] = s_byReg[0x02];
                    byBuf[1] = s_byReg[0x03];
                    return 0;
                }
                UpdateMotor();
                Array.Clear(byBuf, 0, byBuf.Length);
                byBuf[0] = s_byMotorStatus;
                byBuf[2] = (byte)(s_wTheta >> 8);
                byBuf[3] = (byte)s_wTheta;
                byBuf[4] = (byte)(s_i32Speed >> 8);
                byBuf[5] = (byte)s_i32Speed;
                byBuf[6] = 0x0C;    // UDC, a steady bus voltage reading
                return 0;
            }
        }

        // The motor runs up towards half the speed-control word (0..32767) at a fixed rate and
        // brakes down to it faster, using the time since the last status read. A brake from full
        // speed ends within the 200 ms the window waits after cancelling the poller, so a status
        // read after a Stop finds the motor idle.
        private static void UpdateMotor()
        {
            int i32Now = Environment.TickCount;
            int i32Ms = Math.Min(i32Now - s_i32LastTick, 10000);
            s_i32LastTick = i32Now;
            int i32Target = ((s_byReg[0x02] << 8) | s_byReg[0x03]) >> 1;
            if (s_i32Speed < i32Target)
                s_i32Speed = Math.Min(i32Target, s_i32Speed + i32Ms * SPEED_STEP_PER_MS);
            else
                s_i32Speed = Math.Max(i32Target, s_i32Speed - i32Ms * BRAKE_STEP_PER_MS);
            s_wTheta = (ushort)(s_wTheta + s_i32Speed);

            if (i32Target == 0)
                s_byMotorStatus = (byte)(s_i32Speed == 0 ? ENUM_MOTOR_STATUS.STATUS_IDLE : ENUM_MOTOR_STATUS.STATUS_BRAKE);
            else
                s_byMotorStatus = (byte)(s_i32Speed < i32Target ? ENUM_MOTOR_STATUS.STATUS_START : ENUM_MOTOR_STATUS.STATUS_RUN);
        }
    }
}
