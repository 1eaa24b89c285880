/*
 * Declares MainWindow's button-operation codes and a parameter container made of sequential-layout
 * structs that group controller settings as bytes, ushorts, uints, floats and doubles.
 * ParamStructureDef holds one public field for each nested struct except S_OnOffTestRecordCfg.
 * These fields start zeroed, as value types do, and callers read and write them in place. The
 * constructor keeps the application's main window so the settings object can reach it. Field order
 * and type fix each struct's marshaled byte layout, so reordering or retyping one field moves
 * every field after it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace TelviLix
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The values are explicit and not contiguous (1, 2, then 19), so they must not be used as
        /// a dense index range. Casting any other int to this enum still succeeds and gives an
        /// unnamed value.
        /// </summary>
        public enum E_BtnOptType
        {
            eBtn_OPT_DEBUG = 1,             // 调频响应
            eBtn_OPT_STOP = 2,              // 释放电机

            eBtn_OPT_ON_OFF_TEST = 19,
        }
    }

    public class ParamStructureDef
    {
        /// <summary>
        /// As a const, 250 is copied into every assembly that reads it at compile time, so changing
        /// it requires rebuilding those assemblies.
        /// </summary>
        public const int MAX_VALUE = 250;
        public ParamStructureDef()
        {
            // The cast throws InvalidCastException if the main window is some other Window type,
            // and yields null if no main window is set yet. Application.MainWindow must be read on
            // the application's dispatcher thread, so construct this object there.
            mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow; 
        }

        // 17:霍尔提前角映射关系
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_HallLeadAngelMfpCfg
        {
            /// <summary>
            /// Nine angle bytes and byMfpEn take offsets 0–9. fMfpEk3 is then aligned to offset 12
            /// and the last four bytes follow at 16–19, so the struct marshals to 20 bytes.
            /// </summary>
            public byte byHallLA0;
            public byte byHallLA125;
            public byte byHallLA250;
            public byte byHallLA375;
            public byte byHallLA500;
            public byte byHallLA625;
            public byte byHallLA750;
            public byte byHallLA875;
            public byte byHallLA999;
            public byte byMfpEn;
            public float fMfpEk3;
            public byte byCarrierSel;
            public byte byRdsPu;
            public byte byHallPu;
            public byte byOuvpThr;
        }
        /// <summary>
        /// Writing m_sHallLAMfpCfg.byMfpEn = 1 through this object changes the stored struct.
        /// Copying the struct to a local and editing that local leaves this field unchanged, and
        /// the same holds for every struct field below.
        /// </summary>
        public S_HallLeadAngelMfpCfg m_sHallLAMfpCfg;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_HallParamCfg
        {
            /// <summary>
            /// Nine bytes fill offsets 0–8, so fHallLockSel is padded to offset 12. The twelve
            /// trailing bytes fill 16–27, giving 28 bytes when marshaled.
            /// </summary>
            public byte byHallMd;
            public byte byHallComMd;
            public byte byHall0RevEn;
            public byte byHall1RevEn;
            public byte byHall2RevEn;
            public byte byHallFgMd;
            public byte byHallForMd;  // 霍尔正向插值模式 0：轨迹预测  1：线性插值
            public byte byHallStaMd;  // 停机插值模式 
            public byte byHallCorMd;
            public float fHallLockSel;
            public byte byHallPllEn;
            public byte byHallLockSwi;
            public byte byHallStaOp;
            public byte byHallSwiMd;
            public byte byHallCalMd;
            public byte byHallSvMd;
            public byte byHallLockExt;
            public byte byHallLimSel;
            public byte byHallRsv1;
            public byte byHaDu;   // T型霍尔接口
            public byte byHaTi;
            public byte byHallAlignSpeed;
        }
        public S_HallParamCfg m_sHallParamCfg;


        // 24: 主控器硬件参数

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_MotorParamHwCfg
        {
            /// <summary>
            /// Marshaled offsets are: the byte at 0, floats at 4, 8, 12 and 16, byFanDaBeiShu at
            /// 20, fRV at 24 and byVdcAdj at 28, rounded up to 32 bytes. The trailing comments step
            /// by one per field, while offsets step by the field size plus padding.
            /// </summary>
            public byte byJiDuiShu;   // 24
            public float fDianZu;     // 25
            public float fDianGan;    // 26
            public float fFanDianDongShi; // 27
            public float fCaiYangDDianZu; // 28
            public byte byFanDaBeiShu;   // 29
            public float fRV;        // 2A
            public byte byVdcAdj;    // 2B
        }
        public S_MotorParamHwCfg m_sMotorParamHwCfg;

        #region[改版参数]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_OhterParamS5Cfg
        {
            /// <summary>
            /// Fifteen bytes take offsets 0–14, so wSpdBlk0 starts at 16 after one padding byte.
            /// Each of the four ushort fields holds 0–65535.
            /// </summary>
            public byte byMcOffSel;
            public byte byIdleTime;
            public byte byTsdSel;
            public byte byOvpThr;
            public byte byPwrFltSel;
            public byte byEtcEn;
            public byte byPwrAmpSel;
            public byte byLimitSel;
            public byte byITripEn;
            public byte byLimitITrip;
            public byte byIsdMd2Time;
            public byte byIsdFltSel;
            public byte byIsdThr;
            public byte byITripRe;
            public byte byUvpThr;
            public ushort wSpdBlk0;/* 81装载波比较寄存器 低8bit  */
            public ushort wSpdBlk1;
            public ushort wSpdBlk2;/* 80:[7:0]装载波比较寄存器 高8bit */
            public ushort wSpdBlkWid;//[6:5]:Spd阻塞带
            public byte byTheCompSel;/* 84.Theta对比值检测比较值选择 */
            public byte byOcpDa;/* 85 */
            public byte byCmp0ModSel;/* 86 */
            public byte byCmp0Hys;/* 87 */
            public byte byAmpSingle;/* 88 */
            public byte byAmpFs;/* 89 */
            public byte byOvpDis;/* 8A */
            public byte byOcpDis;/* 8A */
            public byte byOcpSel;/* 8B */
            public byte byOcpMod;/* 8C */
            public byte byStallTstQMax;/* 8D */
            public byte byStallTstInc;/* 8D */
            public byte byDirInv;//8E
            public byte byDirEn0;
            public byte byDirEn1;
            public byte byUdcUqEn;
            public byte byUdcBwEn;
            public byte byUdcBw;
            public float fludcDianGan;
            public byte byLimitEn;//控制接口限功率
        }
        /// <summary>
        /// The byOvpDis, byOcpDis, byOcpSel and byTsdSel values here are separate from the fields
        /// of the same name in m_eSpecialRegCfg. Writing one does not update the other.
        /// </summary>
        public S_OhterParamS5Cfg m_sOtherParamS5Cfg;
        #endregion
        // C4:运行参数1
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_StartCfg
        {
            /// <summary>
            /// Bytes and floats alternate, so each float costs padding. Offsets are 0, 4, 8, 12, 16
            /// and 17, for a marshaled size of 20 bytes.
            /// </summary>
            public byte byControlMode;
            public float fStartCurrent;
            public byte byFocEfreqAccx;
            public float fFocEfreqMinx;
            public byte byFocEfreqHold;
            public byte byCloSpeed;
        }
        public S_StartCfg m_sStartCfg;

        // C5: 运行参数2
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_RunCfg
        {
            /// <summary>
            /// Three bytes at 0–2, one padding byte, four floats at 4–19 and six bytes at 20–25,
            /// rounded to 28 bytes when marshaled.
            /// </summary>
            public byte byStaIncTime;
            public byte byStbInc;
            public byte byStaInc;
            public float fDqKp;
            public float fDqKi;
            public float fWKp;
            public float fWKi;
            public byte byTBlock;
            public byte byGliBlkEn;
            public byte byLowSpdEn;
            public byte byPwmFltEn;
            public byte byItripSrc;
            public byte byPwmOnoffhys;
            public byte byPwmOnoffhysClk;
        }
        public S_RunCfg m_sRunCfg;

        // C6:RPD PD ALIGN参数
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_RpdAlignCfg
        {
            /// <summary>
            /// All ten fields are bytes, so the struct marshals to exactly 10 bytes with no
            /// padding.
            /// </summary>
            public byte byRpdAlignEn;
            public byte byAlignTime;
            public byte byAlignDuty;
            public byte byRPD10;
            public byte byRPD11;
            public byte byRPD12;
            public byte byRPD20;
            public byte byRPD21;
            public byte byRPD123_2;
            /// <summary>
            /// This byRvsAlignEn is stored separately from the field of the same name in
            /// S_SpecialRegCfg.
            /// </summary>
            public byte byRvsAlignEn;
        }
        public S_RpdAlignCfg m_sIpdAlignCfg;

        // C7:风车高速切块
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_WindHandleCfg
        {
            /// <summary>
            /// The double dStaticSpeed aligns to 8, so it sits at offset 8 after two bytes and six
            /// padding bytes. The six trailing bytes fill 16–21 and the size rounds up to 24.
            /// </summary>
            public byte byRsdEn;
            public byte byRsdMode;
            public double dStaticSpeed;
            public byte byRevBrakeSpeed;
            public byte byForwardStaSpeed;
            // C9:风车高速切块
            public byte byRSD230;
            public byte byRSD231;
            public byte byRsdHallFilter;
            public byte byRsdBrakeEn;
        }
        public S_WindHandleCfg m_sWindHandleCfg;

        // CA:其他功能参数
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_OtherCfg
        {
            /// <summary>
            /// Thirteen byte fields, marshaled as 13 contiguous bytes.
            /// </summary>
            public byte bySpdCtrlMd;
            public byte byPwmOffDis;
            public byte byPwmRevEn;
            public byte byQuickSta;
            public byte byCurveEnSpd;
            public byte byFgMul;
            public byte byFgDiv;
            public byte byFgIdleSet;
            public byte byFgSet;
            public byte byFgRd;
            public byte byStartClk;
            public byte byFgRdMd;
            public byte bySlpDis;
        }
        public S_OtherCfg m_sOhterCfg;

        // CB: 保护参数设置
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_ProtectCfg
        {
            /// <summary>
            /// Five bytes take offsets 0–4. The two uint speed limits sit at 8 and 12 and are
            /// 32-bit despite the w prefix. byLockEmfThd is at 16, the two floats at 20 and 24, and
            /// the last two bytes at 28–29, for 32 bytes in all.
            /// </summary>
            public byte byFaultRecovTimes;
            public byte byLock0;
            public byte byLock1;
            public byte byLock2;
            public byte byLossPhaseEn;
            public uint wLockMinSpeed;
            public uint wLocMaxSpeed;
            public byte byLockEmfThd;
            public float fLockEmf;
            public float fLpNorhCurrent;
            public byte byOtpAdj;
            public byte byLtpAdj;
        }
        public S_ProtectCfg m_sProtectCfg;

        // CC: 核心基础参数
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_AppStartupCfg
        {
            /// <summary>
            /// Marshaled, this two-byte short occupies offsets 0–1, so byCircuitType lands at
            /// offset 2 and the struct pads to 4 bytes.
            /// </summary>
            public short i16SensorMode;//偏置0 0:不使用霍尔+注入，1:使用霍尔+注入
            public byte byCircuitType; //偏置1 客户应用线路选择, 0:三电阻拓扑，1：二电阻拓扑
        }
        public S_AppStartupCfg m_sAppStartupCfg;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_ExtendParamCfg
        {
            /// <summary>
            /// Layout: three bytes, one padding byte, wLimitSpeed at 4–7 and the sixteen byAddr
            /// bytes at 8–23. byAddr_94 is at 24, fMpf_K3 is aligned to 28, and the remaining
            /// fifteen bytes fill 32–46, rounding up to 48.
            /// </summary>
            public byte bySpeedVSet;      // P定义： IP_C9 [0]
            public byte byVRefSel;        // P定义： IP_C9 [1]
            public byte byFgTimeSel;      // P定义： IP_C9 [2]
            public uint wLimitSpeed;       // P定义： IP_CA + IP_CB

            public byte byAddr_A8;          // IP_c2
            public byte byAddr_A9;          // IP_C3
            public byte byAddr_AA;          // IP_C4
            public byte byAddr_AB;          // IP_C5
            public byte byAddr_AC;          // IP_C6
            public byte byAddr_AD;          // IP_C7
            public byte byAddr_AE;          // IP_C8
            public byte byAddr_AF;          // IP_C9

            public byte byAddr_B0;          // P定义： IP_CC
            public byte byAddr_B1;          // P定义： IP_CD
            public byte byAddr_B2;          // P定义： IP_CE
            public byte byAddr_B3;          // IP_CF
            public byte byAddr_B4;          // IP_D0
            public byte byAddr_B5;          // IP_D1
            public byte byAddr_B6;          // IP_D2
            public byte byAddr_B7;          // IP_D3

            public byte byAddr_94;          // IP_8C
            public float fMpf_K3;

            public byte byAddr_B8;          // IP_D8
            public byte byAddr_B9;          // IP_D9
            public byte byAddr_BA;          // IP_DA
            public byte byAddr_BB;          // IP_DB
            public byte byAddr_BC;          // IP_DC
            public byte byAddr_BD;          // IP_DD
            public byte byAddr_BE;          // IP_DE
            public byte byAddr_BF;          // IP_DF
 
            public byte byAddr_97;          // IP_87
            public byte byAddr_98;          // IP_88
            public byte byAddr_99;          // IP_89
            public byte byAddr_9A;          // IP_8A
            public byte byAddr_9B;          // IP_8B

            public byte byAddr_A1;          // IP_E1
            public byte byAddr_A2;          // IP_E2
        }
        public S_ExtendParamCfg m_sExtendCfg;


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_TargetSpeedCurveCfg
        {
            /// <summary>
            /// Four bytes at 0–3, wMinSpeed at 4–5, then wMaxSpeed at 8 after two padding bytes.
            /// Six floats fill 12–35 and six bytes fill 36–41, for 44 bytes. wMinSpeed cannot
            /// exceed 65535 even though wMaxSpeed is a uint.
            /// </summary>
            public byte byXON0;
            public byte byX_ON;
            public byte byX_Max;
            public byte byPreCtrlMode;
            public ushort wMinSpeed;
            public uint wMaxSpeed;
            public float fMinCurrent;
            public float fMaxCurrent; 
            public float fMinPower;   
            public float fMaxPower;   
            public float fMinSpeedVol;
            public float fMaxSpeedVol;
            public byte byYMaxSel;
            public byte byPwmX98En;
            public byte byY_ON;
            public byte byY_25;   
            public byte byY_50;   
            public byte byY_75;   
        }
        public S_TargetSpeedCurveCfg m_sTargetSpdCurve;
     
        // CD: FOC参数设置
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_FocParamCfg
        {
            /// <summary>
            /// Eight bytes at 0–7, wFreqBase at 8, three bytes at 10–12, fLeadAngleSet at 16,
            /// byEkNum at 20, wEbw at 22, fAtoBw at 24, byTSMIN at 28, fDTSEL at 32 and byKSILDE at
            /// 36, for 40 bytes.
            /// </summary>
            public byte bySMPMode;
            public byte byStaTsam0En;
            public byte byPllSmoEn;
            public byte byStaPllEn;
            public byte bySeg7En;
            public byte bySta7SegEn;
            public byte byAtanEn;
            public byte byStaSin;
            public ushort wFreqBase;
            public byte bySampleTime;
            public byte bySpdBw;
            public byte byEbwMode;
            public float fLeadAngleSet;
            public byte byEkNum;
            public ushort wEbw;
            public float fAtoBw;
            public byte byTSMIN;
            public float fDTSEL;
            public byte byKSILDE;
        }
        public S_FocParamCfg m_sFocParamCfg;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_SpecialRegCfg
        {
            /// <summary>
            /// Nineteen bytes run to offset 18, so fRV is padded to offset 20. The twenty trailing
            /// bytes fill 24–43, and the struct marshals to 44 bytes.
            /// </summary>
            public byte byOcpSel;
            public byte byIsdDirRev;
            public byte byOvpSel;
            public byte byTsdSel;
            public byte byDzSet;
            public byte byDpmDis;
            public byte byOvpDis;
            public byte byOcpDis;
            public byte byTsdDis;
            public byte byFocDis;
            public byte byBootMod;
            public byte byUvloDis;
            public byte byIdleBrakeEn;
            public byte byTSMin;
            //new add
            public byte byRvsAlignEn;
            public byte byRvsCutSel;
            public byte byNewSingle;
            public byte byDigTst;
            public byte byDigMoniCt;
            /// <summary>
            /// This fRV is stored separately from S_MotorParamHwCfg.fRV.
            /// </summary>
            public float fRV;
            public byte byTestMode;
            public byte byIrefDis;
            public byte ItripTrgDlyDis;
            public byte AnTrgDlyDis;
            public byte byOutMap;
            public byte byLRev;
            public byte bySvpwmDis;
            public byte byFocLdVoltKp;
            public byte byFocLqVoltKp;
            public byte byFocFluxVoltKp;
            public byte byOtpMod;
            public byte byHallOvMd;
            public byte byHallLttEn;
            public byte byDrvDisMod;
            public byte byStallTstEn;
            //new add
            public byte byCmp0CkSel;
            public byte byVspDivSel;
            public byte byUvloSel;
            public byte byLtpHysPd;
            public byte byLcpHys;

        }
        public S_SpecialRegCfg m_eSpecialRegCfg;
    
        /// <summary>
        /// Casting a byte to this enum accepts any value, including ones outside 0–2.
        /// </summary>
        public enum E_ControlMode
        {
            eFT32_CTRL_VOLTAGE_LOOP = 0x00, // 电压环控制
            eFT32_CTRL_CURRENT_LOOP = 0x01, // 电流环控制
            eFT32_CTRL_SPEED_LOOP   = 0x02, // 速度环控制
        }

        /// <summary>
        /// An enum field starts at 0, so a new object reports eFT32_CTRL_VOLTAGE_LOOP until this is
        /// assigned.
        /// </summary>
        public E_ControlMode m_eCtrlMode;

        private MainWindow mainWindow1;

        /// <summary>
        /// This is a plain wrapper over mainWindow1. The constructor fills it, and assigning
        /// through it replaces that reference for every later user of this object.
        /// </summary>
        public MainWindow mainWindow { get => mainWindow1; set => mainWindow1 = value; }

        #region[configureMode use]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_UserStatusInfoCtrlCfg // 22
        {
            /// <summary>
            /// Nine bytes, marshaled contiguously with no padding.
            /// </summary>
            public byte bySlaveId;
            public byte UID1;
            public byte bySpdCtrl;
            public byte bySpiDebug;
            public byte byDbgMd;
            public byte byMotorDir;
            public byte byPwmEn;
            public byte byFDS0;
            public byte byFDS1;
        }
        public S_UserStatusInfoCtrlCfg m_sUserStatusInfoCfg;
        #endregion

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_OnOffTestCfg
        {
            /// <summary>
            /// Five bytes at 0–4, four ushort counters at 6–13, then doubles aligned to 16, 24 and
            /// 32, and byDirSwitch at 40, for 48 bytes.
            /// </summary>
            public byte byOnOffTestEn;
            public byte byStartDuty;
            public byte byStopDuty;
            public byte byStartDuration;
            public byte byStopDuration;
            /// <summary>
            /// Each counter holds at most 65535. Incrementing past that wraps to 0 in C#'s default
            /// unchecked context, and a total such as 70000 cannot be stored.
            /// </summary>
            public ushort wTotalSetCnt;
            public ushort wExecutedCnt;
            public ushort wFailCnt;
            public ushort wPassCnt;
            public double dTgtSpeed;
            public double dMinDetectTime;
            public double dMaxDetectTime;
            public byte byDirSwitch;
        }
        public S_OnOffTestCfg m_sOnOffTestCfg;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct S_OnOffTestRecordCfg
        {
            /// <summary>
            /// Unlike the structs above, this one holds a string reference, so it is not a plain
            /// block of bytes. ParamStructureDef declares no field of this type.
            /// </summary>
            public DateTime dtBeginTime;
            public DateTime dtEndTime;
            public double dTimeInterval;
            public double dCurSpeed;
            /// <summary>
            /// This is null in a default-constructed record, so any code that formats it must
            /// handle null.
            /// </summary>
            public string strStatus;
            public byte byPassStatus;

        }
    }
}
