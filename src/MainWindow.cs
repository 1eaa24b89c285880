/*
 * Holds the state of the main WPF window: fields and constants with two Win32 imports. The fields
 * cover several groups: a background worker and storyboards, DispatcherTimer slots that all start
 * null, run and log counters, motor and hardware scaling constants, file and settings helpers, and
 * references to named controls. Code elsewhere in the class must create the timers, storyboards
 * and helper windows before using them. The alias TimerClass is needed because System.Threading
 * and System.Timers are both imported and both define a Timer type, so a bare Timer would be
 * ambiguous; TimerClass.Timer picks the System.Timers one. OutputDebugString is imported with
 * CharSet.Auto, so on current Windows the runtime binds it to the Unicode entry point
 * OutputDebugStringW.
 */
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using TimerClass = System.Timers;

namespace TelviLix
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Public and null until assigned, so other classes can reach it and any caller must check
        /// it before calling RunWorkerAsync or CancelAsync.
        /// </summary>
        public BackgroundWorker bw = null;
        //define two ellipse button roll storyboard
        private Storyboard myStoryboard = null;
        /// <summary>
        /// The timer fields below are System.Windows.Threading.DispatcherTimer objects. Their Tick
        /// handlers run on the window's dispatcher thread and may update controls directly, whereas
        /// a System.Timers.Timer raises Elapsed on a pool thread.
        /// </summary>
        private Storyboard myStaustStoryboard = null;
        //download timer to process hex file
        private System.Windows.Threading.DispatcherTimer timer = null;
        //finish downloading hex file when the last packet reply 
        System.Windows.Threading.DispatcherTimer Downloadtimer = null;

        //On Timer
        System.Windows.Threading.DispatcherTimer OnTimer = null;
        //OFF timer
        System.Windows.Threading.DispatcherTimer OffTimer = null;

        // OnOff timer
        System.Windows.Threading.DispatcherTimer OnOffTimer = null;

        // for read
        System.Windows.Threading.DispatcherTimer readTimer = null;

        // nowtime
        DateTime dtBeginTime, dtEndTime;
        /// <summary>
        /// WPF Opacity runs from 0 to 1, so enabled controls show fully opaque and disabled ones at
        /// half, 0.5.
        /// </summary>
        const float CTRL_EN_OPACITY = 1f;
        const float CTRL_DIS_OPACITY = 0.5f;
        /// <summary>
        /// Uses the same millisecond unit as the time argument of MessageBoxTimeoutA declared at
        /// the end; 1000 means one second.
        /// </summary>
        const int AUTO_EXIT_MSG_BOX_TIME = 1000; // unit:ms
        DateTime dtBeginOnTestTime;
        public const int ONOFF_SIMULATE_MOTOR = 1;
        /// <summary>
        /// Seed and polynomial for a 16-bit CRC: 0x1021 is the CCITT polynomial x^16 + x^12 + x^5 +
        /// 1. Starting the register at 0xFFFF rather than 0 makes leading zero bytes change the
        /// result.
        /// </summary>
        public const UInt16 CRC_SEED = 0xFFFF;
        public const UInt16 POLY16 = 0x1021;
        public const int MAX_OFFSET_CNT = 3;
        /// <summary>
        /// These match the Win32 values: WM_DEVICECHANGE is 0x0219, and its wParam carries the
        /// event code, 0x8000 when a device arrives and 0x8004 when its removal is complete.
        /// </summary>
        public const int WM_DEVICE_CHANGE = 0x219;                   // Device change event   
        const int DBT_DEVICEARRIVAL = 0x8000;                          // system detected a new device    
        const int DBT_DEVICEREMOVECOMPLETE = 0x8004;                   // device is gone                         
        /// <summary>
        /// As a const bool, any if on it is fixed at compile time, so flipping it needs a rebuild
        /// and the branch for the other value is compiled out.
        /// </summary>
        const bool SW_SIMULATOR = false;

        /// <summary>
        /// 25000 Hz gives a sample period of 1 / 25000 = 40 microseconds. The UInt16 type caps the
        /// value at 65535, so a higher rate needs a wider type.
        /// </summary>
        const UInt16 cst_wSampleFreq = 25000;
        const float cst_fDOUTMAX = 0.051f;

        //Motor control method definition
        private const byte METHOD_PLL = 0x00;
        private const byte METHOD_SMO = 0x01;

        //bit manipulation
        const byte cst_Disable = 0x00;
        const byte cst_Enable = 0x01;

        //Control loop scheme select
        const byte Voltage_LOOP = 0x00;    //02B  USR_bVolCtrlLoopSel
        /// <summary>
        /// The four loop schemes take byte codes 0 to 3, one each, so a new scheme needs a code
        /// outside that range.
        /// </summary>
        const byte Current_LOOP = 1;
        const byte Speed_LOOP = 2;    //02B  USR_bVolCtrlLoopSel
        const byte Power_LOOP = 3;

        // SPEED Control Mode Select
        const byte SpdCtrlM_Anolog = 0;
        /// <summary>
        /// Speed modes likewise use distinct byte codes 0, 1 and 2.
        /// </summary>
        const byte SpdCtrlM_DIGITAL = 1;
        const byte SpdCtrlM_I2C = 2;

        /// <summary>
        /// 2π rounded to float precision, 6.283185 against 6.2831853…; a float holds about seven
        /// significant digits, so more digits would not help.
        /// </summary>
        const float cst_2PI = 6.283185f;
        /// <summary>
        /// MAX_SPEED_PWM_CNT is 6 while MAX_SPEED_CNT and MAX_VOL_CNT are 5. Because they are
        /// public const, their values are copied into any other assembly that reads them when that
        /// assembly compiles, so changing one means rebuilding those assemblies as well.
        /// </summary>
        public const UInt16 MAX_SPEED_CNT = 5;
        public const UInt16 MAX_SPEED_PWM_CNT = 6;
        public const UInt16 MAX_VOL_CNT = 5;

        DateTime dtInitTime;
        DateTime dtFinalTime;
        UInt16 m_wHubIndex;
        UInt16 m_wPortIndex;
        UInt32 m_dwOkFailFlag;
        /// <summary>
        /// Verbatim strings, so the backslash is a path separator and not an escape. The paths are
        /// relative and resolve against whatever base the consuming code uses.
        /// </summary>
        public string FOLDER_ICON = @"Resource\FOLDER_ICON.png";
        public string TAG_ICON = @"Resource\tag.png";
        public string EDITABLE_ICON = @"Resource\edit.png";

        /// <summary>
        /// The three base values start at 0 and stay there until assigned. Any division by one of
        /// them before then yields infinity or NaN in float arithmetic rather than an exception.
        /// </summary>
        private float m_fMotorSpeedBase = 0;
        private float m_fMotorVoltageBase = 0;
        private float m_fMotorCurrentBase = 0;


        private byte m_byFlagEllipseStopCnt = 0;
        private byte m_byIsLoadDefault = 0;
        private bool m_isExitMsgBoxAuto = false;
        /// <summary>
        /// Null until a thread is created. A Thread object can be started only once, so each new
        /// run needs a new Thread.
        /// </summary>
        private System.Threading.Thread timeThread = null;
        /// <summary>
        /// Public counters, all starting at 0, which other classes can read or reset.
        /// </summary>
        public int m_i32TotalCnt = 0;
        public int m_i32SuccCnt = 0;
        public int m_i32FailCnt = 0;
        private bool m_isInCommand = false;
        // double animation for flash
        DoubleAnimation da;
        DoubleAnimation daStatusLed;

        DrawPolyLine m_hallLaCurveDpl = null;

        public int i32OptVal = 0;

        SpecialSettingWindow spWindow = null;

        //Log file helper
        CSVHelper g_csvHelper;

        //target source value
        public UInt16 m_wTgtSrcVal = 0;
        string m_strWriteBinFile = null;
        byte m_byWriteBufSrcMode = 0;

        string _strCurPath;
        ParamStructureDef m_paramStructDef;
        internal FileScriptParser commonConfigSetting;
        string m_strFilePath = null;
        string m_strFailRemark = null;

        C_DlgItemSetting45 m_clsDlgItemSet45;
        /// <summary>
        /// 0 is no member of E_BtnOptType: no button operation has run yet.
        /// </summary>
        E_BtnOptType m_eBtnOptType = 0;

        //constant define
        private float m_fHW_RSHUNT = 0.005f; //5mohm as sample resister
        /// <summary>
        /// With the 0.005 ohm shunt, gain 20 and 3.3 V reference as commented, a full-scale ADC
        /// reading of 3.3 V is 3.3 / 20 = 0.165 V across the shunt, that is 0.165 / 0.005 = 33 A.
        /// Each amp gives 0.005 × 20 = 0.1 V at the ADC.
        /// </summary>
        private float m_fHW_AMPGAIN = 20;   // gain 20
        private float m_fHW_ADC_REF = 3.3f; //ADC Ref is 3.3V

        //--------------------------------------------------
        // window controls
        internal Image SWIcon;
        /// <summary>
        /// References to window controls. They are internal, so other classes in this assembly can
        /// reach them, and they hold null until assigned.
        /// </summary>
        internal Label SWTitle;
        internal Label SWTitle1;
        internal Button btn_WinMin;
        internal Button btn_WinMax;
        internal Button btn_WinClose;
        internal Label label44;
        internal Label label45;
        internal Label label115;
        internal Label label116;
        internal Label label117;
        internal Label label118;
        internal Label label119;
        internal Label label120;
        internal Label label121;
        internal Label label122;
        internal Label label123;
        internal Label label124;
        internal Label label125;
        internal Label label126;
        internal Label label127;
        internal Label label128;
        internal Label label129;
        internal Label label130;
        /// <summary>
        /// Radio buttons come in sets sharing a name stem with 0/1/2/3 or Dis/En endings. Within
        /// one WPF container or GroupName, checking one unchecks the others.
        /// </summary>
        internal RadioButton radioBtn_HallComMd0;
        internal RadioButton radioBtn_HallComMd1;
        internal RadioButton radioBtn_HallComMd3;
        internal RadioButton radioBtn_HallLockSwiDis;
        internal RadioButton radioBtn_HallLockSwiEn;
        internal RadioButton radioBtn_HallStaOpDis;
        internal RadioButton radioBtn_HallStaOpEn;
        internal RadioButton radioBtn_HallCalMdDis;
        internal RadioButton radioBtn_HallCallMdEn;
        internal RadioButton radioBtn_HallLockExtEn;
        internal RadioButton radioBtn_HallLockExtDis;
        internal TextBlock textBlock_HallLockSel;
        internal Label label_HallPu;
        internal RadioButton radioBtn_HallPu0;
        internal RadioButton radioBtn_HallPu1;
        internal Label label131;
        internal TextBlock textBlock_HallLa0;
        internal Label label132;
        internal TextBlock textBlock_HallLa125;
        internal Label label133;
        internal TextBlock textBlock_HallLa250;
        internal Label label134;
        internal TextBlock textBlock_HallLa375;
        internal Label label135;
        internal TextBlock textBlock_HallLa500;
        internal Label label136;
        internal TextBlock textBlock_HallLa625;
        internal Label label137;
        internal TextBlock textBlock_HallLa750;
        internal Label label138;
        internal TextBlock textBlock_HallLa875;
        internal Label label139;
        internal TextBlock textBlock_HallLa999;
        internal RadioButton radioBtn_HallLimSel0;
        internal RadioButton radioBtn_HallLimSel1;
        internal RadioButton radioBtn_HallRsv1_0;
        internal RadioButton radioBtn_HallRsv1_1;
        internal TabItem tabItem1;
        internal Label label_JiDuiShu;
        internal Label label_DianZu;
        internal Label label_DianGan;
        internal Label label_FanDianDongShi;
        internal Label label_CaiYandDianZu;
        internal Label label_FanDaBeiShu;
        internal Label label10;
        internal TextBlock txtBlock_BaseFreq;
        internal Label label_BaseFreq;
        internal Label label11;
        internal Label label_SampleTime;
        internal Label label12;
        internal Label label5;
        internal Label label14;
        internal Label label_Angle;
        internal Label label6;
        internal Label label15;
        internal Slider slider_TSMIN;
        internal Label label_AtoBw;
        internal Slider slider_KSILDE;
        internal Label label29;
        internal RadioButton radioBtn_ITripEn0;
        internal RadioButton radioBtn_ITripEn1;
        internal TextBlock textBlock_tblock;
        internal TabItem tabItem2;
        internal Label label49;
        internal Label label50;
        internal Label label51;
        internal Label label55;
        internal Label label82;
        internal RadioButton radioBtn_IsdFltSel0;
        internal RadioButton radioBtn_IsdFltSel1;
        internal RadioButton radioBtn_IsdFltSel2;
        internal RadioButton radioBtn_IsdFltSel3;
        internal Label label_XON;
        internal TextBox textBox_XMax;
        internal TabItem tabItem3;
        internal GroupBox groupBox_ExtendCfg;
        internal GroupBox groupBox_CurveCfg;
        internal TabItem tabItem8;
        internal RadioButton radioBtn_OcpDis0;
        internal RadioButton radioBtn_OcpDis1;
        internal Label label_OcpMod;
        internal RadioButton radioBtn_OcpMod2;
        internal RadioButton radioBtn_CarrierSel0;
        internal RadioButton radioBtn_CarrierSel1;
        internal RadioButton radioBtn_CarrierSel2;
        internal RadioButton radioBtn_CarrierSel3;
        internal RadioButton radioBtn_McOffSel0;
        internal RadioButton radioBtn_McOffSel1;
        internal RadioButton radioBtn_McOffSel2;
        internal RadioButton radioBtn_McOffSel3;
        internal TextBlock textBox_TheCompSel;
        internal RadioButton radioBtn_Cmp0Phy0;
        internal RadioButton radioBtn_Cmp0Phy1;
        internal RadioButton radioBtn_Cmp0Phy2;
        internal RadioButton radioBtn_Cmp0Phy3;
        internal TextBlock textBlock_LimitSel;
        internal RadioButton radioBtn_UdcUqEn0;
        internal RadioButton radioBtn_UdcUqEn1;
        internal TabItem tabItem4;
        internal GroupBox groupBox4;
        internal Label label87;
        internal Label label88;
        internal Label label89;
        internal Label label91;
        internal Label label92;
        internal Label label93;
        internal Label label94;
        internal Label label_Speed;
        internal Label label_rpm;
        internal GroupBox groupBox5;
        internal Label label30;
        internal Label label_DuZhan;
        internal Label label_PhaseLoss;
        internal Label label_OVOL;
        internal Label label_UVPSW;
        internal Label label_TSD;
        internal Label label_OCP;
        internal GroupBox groupBox7;
        internal Label label31;
        internal Label label_OMEGA;
        internal Label label_UDC;
        internal Label label_WOUT;
        internal Label label_UQ;
        internal Label label_UD;
        internal Label label_IA_MAX;
        internal Label label_IB_MAX;
        internal Label label_ITRIP;
        internal Label label_HallOmega;
        internal Label label_IPDPOSITION;
        internal Label label_IA_AREF;
        internal Label label_IB_AREF;
        internal Label label_IC_AREF;
        internal Label label_EMF;
        internal Label label_PWM_REAL;
        internal Label label_IQFDB;
        internal Label label_tim_arr;
        internal Label label_IC_MAX;
        internal Label label_POWER;
        internal Label label_RSV;
        internal GroupBox groupBox2;
        internal Label label_OnOffEn;
        internal Label label_StartDuty;
        internal Label label_StopDuty;
        internal Label label_TotalCnt;
        internal Label label_StartTime;
        internal Label label_StopTime;
        internal Label label_ExeCnt;
        internal Label label_FailCnt;
        internal Label label_StartUnit;
        internal Label label_StopUnit;
        internal Label label_StartDurationUnit;
        internal Label label_StopDurationUnit;
        internal GroupBox groupBox_TempSolution;
        internal Label label21;
        internal Label label22;
        internal Label label23;
        internal ComboBox comboBox_HallSwiMd;
        internal ComboBox comboBox_PwmFlgSel;
        internal Label label73;
        internal Label label84;
        internal TextBox textBox_A8;
        internal Label label48;
        internal Label label57;
        internal Label label58;
        internal TextBox textBox_A9;
        internal TextBox textBox_AA;
        internal TextBox textBox_AB;
        internal TextBox textBox_AC;
        internal Label label59;
        internal Label label68;
        internal TextBox textBox_AD;
        internal Label label70;
        internal Label label71;
        internal Label label85;
        internal TextBox textBox_AE;
        internal TextBox textBox_AF;
        internal TextBox textBox_B0;
        internal TextBox textBox_B1;
        internal Label label43;
        internal Label label46;
        internal Label label47;
        internal TextBox textBox_B2;
        internal TextBox textBox_B3;
        internal TextBox textBox_B4;
        internal Label label95;
        internal Label label96;
        internal Label label97;
        internal TextBox textBox_B5;
        internal TextBox textBox_B6;
        internal TextBox textBox_B7;
        internal Label label98;
        internal TextBox textBox_94;
        internal Label label99;
        internal TextBox textBox_mpf_k3;
        internal Label label100;
        internal TextBox textBox_B8;
        internal Label label101;
        internal TextBox textBox_B9;
        internal Label label102;
        internal TextBox textBox_BA;
        internal Label label103;
        internal TextBox textBox_BB;
        internal Label label104;
        internal TextBox textBox_BC;
        internal Label label105;
        internal TextBox textBox_BD;
        internal Label label106;
        internal TextBox textBox_BE;
        internal Label label107;
        internal TextBox textBox_BF;
        internal Label label108;
        internal TextBox textBox_97;
        internal Label label109;
        internal TextBox textBox_98;
        internal Label label110;
        internal TextBox textBox_99;
        internal Label label111;
        internal TextBox textBox_9A;
        internal Label label112;
        internal TextBox textBox_9B;
        internal Label label113;
        internal TextBox textBox_A1;
        internal Label label114;
        internal TextBox textBox_A2;
        internal TabItem tabItem6;
        internal Label label_CodeFile;
        internal Label label_SrcCodeFile;
        internal Label label_ChipCode;
        internal Label label_WriteFile;
        internal Label label_VerifyFile;
        internal Label label_WriteTotalCnt;
        internal Label label_WritePassedCnt;
        internal Label label_WriteFailedCnt;
        internal Label label_CodeFileAddress;
        internal TabItem tabItemS6;
        //--------------------------------------------------

        // Import DLL for out put debug information .
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string message);

        /// <summary>
        /// No CharSet is given, so strings marshal as ANSI, which matches the A entry point.
        /// Passing IntPtr.Zero as hWnd gives the box no owner window, and the time argument is in
        /// milliseconds.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int MessageBoxTimeoutA(IntPtr hWnd, string msg, string caps, int type, int Id, int time);
    }
}
