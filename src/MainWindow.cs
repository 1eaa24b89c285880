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
        /// This is null until created. DoWork runs on a pool thread, so controls must be reached
        /// through the Dispatcher from there. ProgressChanged and RunWorkerCompleted come back on
        /// the UI thread when the worker is started from it.
        /// </summary>
        public BackgroundWorker bw = null;
        //define two ellipse button roll storyboard
        private Storyboard myStoryboard = null;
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
        /// WPF Opacity runs from 0 (invisible) to 1 (opaque). 0.5 leaves a disabled control visible
        /// but dimmed.
        /// </summary>
        const float CTRL_EN_OPACITY = 1f;
        const float CTRL_DIS_OPACITY = 0.5f;
        /// <summary>
        /// This is in milliseconds, so 1000 is one second.
        /// </summary>
        const int AUTO_EXIT_MSG_BOX_TIME = 1000; // unit:ms
        /// <summary>
        /// This holds DateTime.MinValue until assigned, so it has to be set before any elapsed time
        /// is measured from it.
        /// </summary>
        DateTime dtBeginOnTestTime;
        public const int ONOFF_SIMULATE_MOTOR = 1;
        /// <summary>
        /// A 0xFFFF seed with the polynomial 0x1021 (x^16 + x^12 + x^5 + 1) is the CCITT CRC-16
        /// setup. A CRC computed here only matches one computed elsewhere with the same seed and
        /// polynomial, so these two values must stay in step with whatever the result is compared
        /// against.
        /// </summary>
        public const UInt16 CRC_SEED = 0xFFFF;
        public const UInt16 POLY16 = 0x1021;
        public const int MAX_OFFSET_CNT = 3;
        /// <summary>
        /// 0x219 is the Win32 WM_DEVICECHANGE message. With it, wParam carries an event code that
        /// is compared against the DBT_ values below. These numbers are fixed by Windows, not
        /// chosen here.
        /// </summary>
        public const int WM_DEVICE_CHANGE = 0x219;                   // Device change event   
        /// <summary>
        /// The Windows event code in wParam when a new device has been added and is available.
        /// </summary>
        const int DBT_DEVICEARRIVAL = 0x8000;                          // system detected a new device    
        /// <summary>
        /// The Windows event code in wParam after a device has been removed.
        /// </summary>
        const int DBT_DEVICEREMOVECOMPLETE = 0x8004;                   // device is gone                         
        /// <summary>
        /// Because this is a const, every branch on it is fixed at compile time. Switching it needs
        /// a rebuild, and code guarded by a false const is unreachable.
        /// </summary>
        const bool SW_SIMULATOR = false;

        /// <summary>
        /// 25000 fits in a UInt16, whose limit is 65535; a value above that would need a wider
        /// type.
        /// </summary>
        const UInt16 cst_wSampleFreq = 25000;
        const float cst_fDOUTMAX = 0.051f;

        //Motor control method definition
        private const byte METHOD_PLL = 0x00;
        /// <summary>
        /// PLL and SMO differ only in bit 0 of the byte.
        /// </summary>
        private const byte METHOD_SMO = 0x01;

        //bit manipulation
        const byte cst_Disable = 0x00;
        /// <summary>
        /// The two states differ only in bit 0, so either can be tested with a mask of 0x01.
        /// </summary>
        const byte cst_Enable = 0x01;

        //Control loop scheme select
        const byte Voltage_LOOP = 0x00;    //02B  USR_bVolCtrlLoopSel
        /// <summary>
        /// The selector values run 0 to 3 with no gaps, so a byte outside that range matches none
        /// of them.
        /// </summary>
        const byte Current_LOOP = 1;
        const byte Speed_LOOP = 2;    //02B  USR_bVolCtrlLoopSel
        const byte Power_LOOP = 3;

        // SPEED Control Mode Select
        const byte SpdCtrlM_Anolog = 0;
        /// <summary>
        /// The speed-control modes run 0 to 2, so 3 and above match none of them.
        /// </summary>
        const byte SpdCtrlM_DIGITAL = 1;
        const byte SpdCtrlM_I2C = 2;

        /// <summary>
        /// This is 2π rounded to the roughly seven significant digits a float holds. Math.PI * 2 is
        /// 6.2831853..., so the difference is under 1e-6.
        /// </summary>
        const float cst_2PI = 6.283185f;
        public const UInt16 MAX_SPEED_CNT = 5;
        public const UInt16 MAX_SPEED_PWM_CNT = 6;
        public const UInt16 MAX_VOL_CNT = 5;

        DateTime dtInitTime;
        DateTime dtFinalTime;
        UInt16 m_wHubIndex;
        UInt16 m_wPortIndex;
        UInt32 m_dwOkFailFlag;
        public string FOLDER_ICON = @"Resource\FOLDER_ICON.png";
        public string TAG_ICON = @"Resource\tag.png";
        public string EDITABLE_ICON = @"Resource\edit.png";

        /// <summary>
        /// These start at zero until a base is set. Float division by a zero base yields Infinity
        /// or NaN instead of throwing, so a conversion made before they are set gives no exception
        /// to catch.
        /// </summary>
        private float m_fMotorSpeedBase = 0;
        private float m_fMotorVoltageBase = 0;
        private float m_fMotorCurrentBase = 0;


        /// <summary>
        /// This is a byte, so incrementing past 255 wraps to 0 in the default unchecked context.
        /// </summary>
        private byte m_byFlagEllipseStopCnt = 0;
        private byte m_byIsLoadDefault = 0;
        private bool m_isExitMsgBoxAuto = false;
        /// <summary>
        /// Unlike the DispatcherTimer fields, whose Tick runs on the UI thread, this is a plain
        /// Thread. It cannot touch WPF controls directly; access has to go through
        /// Dispatcher.Invoke or BeginInvoke.
        /// </summary>
        private System.Threading.Thread timeThread = null;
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
        FileScriptParser m_fileScriptParser;
        string m_strFilePath = null;
        string m_strFailRemark = null;

        C_DlgItemSetting45 m_dlgItemSetting45;
        /// <summary>
        /// The enum is stored in a byte; 0 and 1 are the only defined values.
        /// </summary>
        private enum E_BtnOptType : byte
        {
            Bt_in_OnOff = 0,    //from on-off page
            Bt_in_ReadID = 1,   //read id by change id
        };
        /// <summary>
        /// Bt_in_OnOff is 0, the enum's default, so this initialiser matches what an unset field
        /// would hold anyway.
        /// </summary>
        E_BtnOptType m_eBtnOptType = E_BtnOptType.Bt_in_OnOff;

        //constant define
        private float m_fHW_RSHUNT = 0.005f; //5mohm as sample resister
        private float m_fHW_AMPGAIN = 20;   // gain 20
        /// <summary>
        /// At these defaults the shunt voltage reaches the 3.3 V reference after the x20 gain at
        /// 3.3 / (20 × 0.005) = 33 A. Changing any of the three moves that full-scale point.
        /// </summary>
        private float m_fHW_ADC_REF = 3.3f; //ADC Ref is 3.3V

        //--------------------------------------------------
        // window controls
        internal Image SWIcon;
        internal Label SWTitle;
        internal Label SWTitle1;
        internal Button btn_WinMin;
        internal Button btn_WinMax;
        internal Button btn_WinClose;
        internal MenuItem menuOpen;
        internal MenuItem menuAbout;
        internal CheckBox checkBox_SimulateComm;
        internal CheckBox checkBox_AutoExitMsgBox;
        internal TreeView treeView1;
        internal GroupBox groupBox1;
        internal TextBox textBox_SlvID;
        internal Label label44;
        internal TextBox textBox_UID1;
        internal Label label45;
        internal TextBox textBox_SetI2CAddr;
        internal TextBox textBox_SetChipID;
        internal Button btn_ReadID;
        internal Button btn_WriteID;
        internal System.Windows.Controls.Primitives.StatusBar statusBar1;
        internal Ellipse StatusLed;
        internal TabControl tabControl1;
        internal TabItem tabItem7;
        internal GroupBox groupBox_TempParamCfg;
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
        internal ComboBox comboBox_HallMode;
        internal RadioButton radioBtn_HallComMd0;
        internal RadioButton radioBtn_HallComMd1;
        internal RadioButton radioBtn_HallComMd3;
        internal RadioButton radioBtn_Hall0RevDis;
        internal RadioButton radioBtn_Hall0RevEn;
        internal RadioButton radioBtn_Hall1RevDis;
        internal RadioButton radioBtn_Hall1RevEn;
        internal RadioButton radioBtn_Hall2RevDis;
        internal RadioButton radioBtn_Hall2RevEn;
        internal ComboBox comboBox_HallFgMd;
        internal RadioButton radioBtn_HallForMdDis;
        internal RadioButton radioBtn_HallForMDEn;
        internal RadioButton radioBtn_HallStaMdDis;
        internal RadioButton radioBtn_HallStaMdEn;
        internal RadioButton radioBtn_HallCorMdDis;
        internal RadioButton radioBtn_HallCorMdEn;
        internal RadioButton radioBtn_HallPllDis;
        internal RadioButton radioBtn_HallPllEn;
        internal RadioButton radioBtn_HallLockSwiDis;
        internal RadioButton radioBtn_HallLockSwiEn;
        internal RadioButton radioBtn_HallStaOpDis;
        internal RadioButton radioBtn_HallStaOpEn;
        internal RadioButton radioBtn_HallCalMdDis;
        internal RadioButton radioBtn_HallCallMdEn;
        internal RadioButton radioBtn_HallSvMdDis;
        internal RadioButton radioBtn_HallSvMdEn;
        internal RadioButton radioBtn_HallLockExtEn;
        internal RadioButton radioBtn_HallLockExtDis;
        internal Slider slider_HallLockSel;
        internal TextBlock textBlock_HallLockSel;
        internal Slider slider_HallSwiMd;
        internal TextBlock textBlock_HallSwiMd;
        internal Label label_HallPu;
        internal RadioButton radioBtn_HallPu0;
        internal RadioButton radioBtn_HallPu1;
        internal GroupBox groupBox_HallLeadAngle;
        internal Label label131;
        internal Slider slider_HallLa0;
        internal TextBlock textBlock_HallLa0;
        internal Label label132;
        internal Slider slider_HallLa125;
        internal TextBlock textBlock_HallLa125;
        internal Label label133;
        internal Slider slider_HallLa250;
        internal TextBlock textBlock_HallLa250;
        internal Label label134;
        internal Slider slider_HallLa375;
        internal TextBlock textBlock_HallLa375;
        internal Label label135;
        internal Slider slider_HallLa500;
        internal TextBlock textBlock_HallLa500;
        internal Label label136;
        internal Slider slider_HallLa625;
        internal TextBlock textBlock_HallLa625;
        internal Label label137;
        internal Slider slider_HallLa750;
        internal TextBlock textBlock_HallLa750;
        internal Label label138;
        internal Slider slider_HallLa875;
        internal TextBlock textBlock_HallLa875;
        internal Label label139;
        internal Slider slider_HallLa999;
        internal TextBlock textBlock_HallLa999;
        internal Grid grid_HallLACurve;
        internal ContentControl contentCtrl_HallLaCurve;
        internal TextBlock textBlock_HallLaCurvePosition;
        internal RadioButton radioBtn_HallLimSel0;
        internal RadioButton radioBtn_HallLimSel1;
        internal RadioButton radioBtn_HallRsv1_0;
        internal RadioButton radioBtn_HallRsv1_1;
        internal TabItem tabItem1;
        internal GroupBox groupBox_mortorHwParam;
        internal Label label_JiDuiShu;
        internal TextBox textBox_JiDuiShu;
        internal Label label_DianZu;
        internal TextBox textBox_DianZu;
        internal Label label_DianGan;
        internal TextBox textBox_DianGan;
        internal Label label_FanDianDongShi;
        internal TextBox textBox_FanDianDongShi;
        internal Label label_CaiYandDianZu;
        internal TextBox textBox_CaiYandDianZu;
        internal Label label_FanDaBeiShu;
        internal ComboBox comboBox_FanDaBeiShu;
        internal TextBox textBox_RV;
        internal RadioButton radioButton_VdcAdj12;
        internal RadioButton radioButton_VdcAdj65;
        internal GroupBox groupBox_FOCParamerters;
        internal ComboBox comboBox_SMPMode;
        internal Label label10;
        internal Slider slider_BaseFreq;
        internal TextBlock txtBlock_BaseFreq;
        internal Label label_BaseFreq;
        internal Label label_PllSmo;
        internal RadioButton radioButton_PllSmo_Dis;
        internal RadioButton radioButton_PllSmo_En;
        internal Label label11;
        internal Slider slider_SampleTime;
        internal TextBlock txtBlock_SampleTime;
        internal Label label_SampleTime;
        internal Label label_AOEN;
        internal RadioButton radioBtn_MfpDis;
        internal RadioButton radioBtn_MfpEn;
        internal Label label12;
        internal Slider slider_SPDBw;
        internal TextBlock txtBlock_SpdBw;
        internal Label label_AOEK3;
        internal TextBox textBox_MfpEk3;
        internal Label label_EBWMode;
        internal Slider slider_EBWMode;
        internal TextBlock txtBlock_EBwMode;
        internal Label label5;
        internal RadioButton radioButton_StaPll_Dis;
        internal RadioButton radioButton_StaPll_En;
        internal Label label14;
        internal Slider slider_LeadAngle;
        internal TextBlock txtBlock_LeadAngle;
        internal Label label_Angle;
        internal Label label6;
        internal ComboBox cmb_SegEn;
        internal Label label15;
        internal Slider slider_EKNum;
        internal TextBlock txtBlock_EKNum;
        internal Label label_SinAtan;
        internal RadioButton radioButton_Atan_Dis;
        internal RadioButton radioButton_Atan_En;
        internal Slider slider_TSMIN;
        internal TextBlock txtBlock_TSMIN;
        internal Label label_DTSEL0;
        internal Slider slider_DTSEL;
        internal TextBlock txtBlock_DTSEL;
        internal Label label_DTSEL;
        internal Label label_EBW;
        internal TextBox textBox_EBw;
        internal Label label_AtoBw;
        internal TextBox textBox_AtoBw;
        internal Slider slider_KSILDE;
        internal TextBlock txtBlock_KSILDE;
        internal GroupBox groupBox_StartConfig;
        internal ComboBox comboBox_ContrlMode;
        internal TextBox textBox_StartCurrent;
        internal Slider slider_EFreQAcc;
        internal TextBlock textBlock_EFreQAcc;
        internal Slider slider_EFreQMin;
        internal TextBlock textBlock_EFreQMin;
        internal RadioButton radioButton_CloSpeed_0x;
        internal RadioButton radioButton_CloSpeed_1x;
        internal RadioButton radioButton_CloSpeed_2x;
        internal RadioButton radioButton_CloSpeed_4x;
        internal Label label29;
        internal RadioButton radioButton_EFreQHold_1x;
        internal RadioButton radioButton_EFreQHold_2x;
        internal RadioButton radioButton_EFreQHold_4x;
        internal RadioButton radioButton_EFreQHold_8x;
        internal GroupBox groupBox_RunConfig;
        internal TextBox textBox_DQKp;
        internal RadioButton radioButton_StaIncTime_1s;
        internal RadioButton radioButton_StaIncTime_2s;
        internal RadioButton radioButton_StaIncTime_4s;
        internal RadioButton radioButton_StaIncTime_6s;
        internal TextBox textBox_DQKi;
        internal Slider slider_StbInc;
        internal TextBlock textBlock_StbInc;
        internal TextBox textBox_WKp;
        internal Slider slider_StaInc;
        internal TextBlock textBlock_StaInc;
        internal TextBox textBox_WKi;
        internal RadioButton radioBtn_ITripEn0;
        internal RadioButton radioBtn_ITripEn1;
        internal Slider slider_tblock;
        internal TextBlock textBlock_tblock;
        internal TabItem tabItem2;
        internal GroupBox groupBox_AligneCfg;
        internal Label label49;
        internal Label label52;
        internal Label label53;
        internal Label label54;
        internal Label label50;
        internal Label label51;
        internal Label label56;
        internal Label label55;
        internal ComboBox comboBox_RPDAlign;
        internal RadioButton radioBtn_RPD10_6us;
        internal RadioButton radioBtn_RPD10_4us;
        internal RadioButton radioBtn_RPD11_2us;
        internal RadioButton radioBtn_RPD11_4us;
        internal Slider slider_RPD12;
        internal TextBlock textBlock_RPD12;
        internal RadioButton radioBtn_RPD20_6us;
        internal RadioButton radioBtn_RPD20_4us;
        internal Slider slider_AlignDuty;
        internal TextBlock textBlock_AlignDuty;
        internal Slider slider_AlignTime;
        internal TextBlock textBlock_AlignTime;
        internal Slider slider_RPD21;
        internal TextBlock textBlock_RPD21;
        internal GroupBox groupBox_ShunniWindConfig;
        internal ComboBox comboBox_RSDMode;
        internal Label label82;
        internal RadioButton radioBtn_RvsAlignEn0;
        internal RadioButton radioBtn_RvsAlignEn1;
        internal RadioButton radioBtn_IsdFltSel0;
        internal RadioButton radioBtn_IsdFltSel1;
        internal RadioButton radioBtn_IsdFltSel2;
        internal RadioButton radioBtn_IsdFltSel3;
        internal Slider slider_StaticSpeed;
        internal TextBlock textBlock_StaticSpeed;
        internal RadioButton radioBtn_ForwardStaSpeed_1x;
        internal RadioButton radioBtn_ForwardStaSpeed_2x;
        internal RadioButton radioBtn_ForwardStaSpeed_4x;
        internal RadioButton radioBtn_ForwardStaSpeed_8x;
        internal Slider slider_ReverseBrakeSpeed;
        internal TextBlock textBlock_ReverseBrakeSpeed;
        internal ComboBox comboBox_RsdBrakeEn;
        internal GroupBox groupBox_OtherConfig;
        internal ComboBox comboBox_SpdCtrlMD;
        internal Label label41;
        internal RadioButton radioButton_PwmOnOffhys0;
        internal RadioButton radioButton_PwmOnOffhys1;
        internal Label label_StartClk;
        internal ComboBox comboBox_StartClk;
        internal Label label_SpeedVSet;
        internal ComboBox comboBox_SpeedVSet;
        internal Label label_quicksta;
        internal RadioButton radioBtn_QuickStaDis;
        internal RadioButton radioBtn_QuickStaEn;
        internal Label label_gliblk;
        internal RadioButton radioBtn_GliBlkEn0;
        internal RadioButton radioBtn_GliBlkEn1;
        internal TextBox textBox_LimitSpeed;
        internal Label label_MinSpeed;
        internal Label label_MaxSpeed;
        internal TextBox textBox_MinSpeed;
        internal TextBox textBox_MaxSpeed;
        internal Label label_XON0;
        internal Label label_XON;
        internal Slider slider_XON;
        internal TextBox textBox_XON;
        internal TextBlock textBlock_XON;
        internal Label label_XON_Percent;
        internal Slider slider_XMax;
        internal TextBox textBox_XMax;
        internal TextBlock textBlock_XMax;
        internal Label label_XMax;
        internal Slider slider_XON0;
        internal TextBox textBox_XON0;
        internal TextBlock textBlock_XON0;
        internal Label label_XON0_Percent;
        internal GroupBox groupBox_Curve;
        internal Grid gridCLCurve;
        internal Label labelPWM;
        internal Label labelRPM;
        internal TabItem tabItem3;
        internal GroupBox groupBox_ExtendCfg;
        internal Label label_AdcVRef;
        internal RadioButton radioBtn_45V;
        internal RadioButton radioBtn_50V;
        internal RadioButton radioBtn_30V;
        internal RadioButton radioBtn_40V;
        internal Label label_pwmflt;
        internal RadioButton radioBtn_PwmFltEn0;
        internal RadioButton radioBtn_PwmFltEn1;
        internal GroupBox groupBox_CurveCfg;
        internal TabItem tabItem8;
        internal ComboBox comboBox_FaultRestoreTimes;
        internal RadioButton radioBtn_LossPhaseDis;
        internal RadioButton radioBtn_LossPhaseEn;
        internal TextBox textBox_LPNorhCur;
        internal RadioButton radioBtn_Lock0Dis;
        internal RadioButton radioBtn_Lock0En;
        internal TextBox textBox_LockMinSpeed;
        internal RadioButton radioBtn_Lock1Dis;
        internal RadioButton radioBtn_Lock1En;
        internal TextBox textBox_LockMaxSpeed;
        internal RadioButton radioBtn_Lock2Dis;
        internal RadioButton radioBtn_Lock2En;
        internal Label label_LimitEn;
        internal ComboBox com_LimitEn;
        internal Slider slider_LockEmf;
        internal TextBox TextBox_LockEmf;
        internal Label label_LimitITrip;
        internal Slider slider_LimitITrip;
        internal TextBox textBox_LimitITrip;
        internal Label label_ItripSrc;
        internal RadioButton radioBtn_ItripSrc0;
        internal RadioButton radioBtn_ItripSrc1;
        internal Label label_OcpDis;
        internal System.Windows.Controls.Primitives.UniformGrid uniform_OcpDis;
        internal RadioButton radioBtn_OcpDis0;
        internal RadioButton radioBtn_OcpDis1;
        internal Label label_OcpDa;
        internal TextBox textBox_OcpDa;
        internal TextBlock textBlock_OcpDa_Voltage;
        internal Label label_OcpMod;
        internal RadioButton radioBtn_OcpMod0;
        internal RadioButton radioBtn_OcpMod1;
        internal RadioButton radioBtn_OcpMod2;
        internal Label label_OcpSel;
        internal RadioButton radioBtn_OcpSel0;
        internal RadioButton radioBtn_OcpSel1;
        internal RadioButton radioBtn_OcpSel2;
        internal RadioButton radioBtn_OcpSel3;
        internal Label label_OuvpThr;
        internal System.Windows.Controls.Primitives.UniformGrid uniform_OuvpThr;
        internal RadioButton radioBtn_OuvpThr0;
        internal RadioButton radioBtn_OuvpThr1;
        internal Label label_OvpThr;
        internal Slider slider_OvpThr;
        internal TextBox textBox_OvpThr;
        internal Label label_OvpThrUnit;
        internal Label label_UvpThr;
        internal Slider slider_UvpThr;
        internal TextBox textBox_UvpThr;
        internal Label label_UvpThrUnit;
        internal Label label_OtpDis;
        internal System.Windows.Controls.Primitives.UniformGrid uniform_OtpDis;
        internal RadioButton radioBtn_OtpDis0;
        internal RadioButton radioBtn_OtpDis1;
        internal Label label_OtpAdj;
        internal ComboBox comboBox_OtpAdj;
        internal Label label_LtpSel;
        internal ComboBox comboBox_LtpSel;
        internal Label label_LtpAdj;
        internal ComboBox comboBox_LtpAdj;
        internal Label label_LcpDa;
        internal TextBox textBox_LcpDa;
        internal Label label_LcpSel;
        internal ComboBox comboBox_LcpSel;
        internal Label label_IripRe;
        internal RadioButton radioBtn_IripRe0;
        internal RadioButton radioBtn_IripRe1;
        internal Label label_ntc;
        internal System.Windows.Controls.Primitives.UniformGrid uni_ntc;
        internal RadioButton radioBtn_EtcEn0;
        internal RadioButton radioBtn_EtcEn1;
        internal Slider slider_LockEmfThd;
        internal TextBlock textBlock_LockEmfThd;
        internal RadioButton radioBtn_CarrierSel0;
        internal RadioButton radioBtn_CarrierSel1;
        internal RadioButton radioBtn_CarrierSel2;
        internal RadioButton radioBtn_CarrierSel3;
        internal ComboBox comboBox_SlpDis;
        internal RadioButton radioBtn_McOffSel0;
        internal RadioButton radioBtn_McOffSel1;
        internal RadioButton radioBtn_McOffSel2;
        internal RadioButton radioBtn_McOffSel3;
        internal Slider slider_TheCompSel;
        internal TextBlock textBox_TheCompSel;
        internal Label label_PwrFltSel;
        internal RadioButton radioBtn_PwrFltSel0;
        internal RadioButton radioBtn_PwrFltSel1;
        internal RadioButton radioBtn_PwrFltSel2;
        internal RadioButton radioBtn_PwrFltSel3;
        internal Label label_CmpModeSel;
        internal ComboBox comboBox_CmpModeSel;
        internal RadioButton radioBtn_Cmp0Phy0;
        internal RadioButton radioBtn_Cmp0Phy1;
        internal RadioButton radioBtn_Cmp0Phy2;
        internal RadioButton radioBtn_Cmp0Phy3;
        internal RadioButton radioBtn_DirInv0;
        internal RadioButton radioBtn_DirInv1;
        internal Label label_DirEn0;
        internal RadioButton radioBtn_DirEn00;
        internal RadioButton radioBtn_DirEn01;
        internal Slider slider_LimitSel;
        internal TextBlock textBlock_LimitSel;
        internal RadioButton radioBtn_UdcUqEn0;
        internal RadioButton radioBtn_UdcUqEn1;
        internal Label label_LowSpdSel;
        internal ComboBox cmb_LowSpdSel;
        internal Label label_chargesel;
        internal ComboBox comboBox_chargesel;
        internal Label label_ThecompMd;
        internal RadioButton radioBtn_ThecompMd0;
        internal RadioButton radioBtn_ThecompMd1;
        internal Label label_udcBW_en;
        internal System.Windows.Controls.Primitives.UniformGrid uniform_BW_en;
        internal RadioButton radioBtn_udcBwDis;
        internal RadioButton radioBtn_udcBwEn;
        internal Label label_udcBW;
        internal Slider slider_udcBW;
        internal TextBox textBox_udcBW;
        internal TextBlock textBlock_udcBW;
        internal Label label_PwrAmpSel;
        internal ComboBox cmb_PwrAmpSel;
        internal ComboBox comboBox_FgDiv;
        internal Label label_FgIdleSet;
        internal RadioButton radioBtn_FgIdleSetDis;
        internal RadioButton radioBtn_FgIdleSetEn;
        internal ComboBox comboBox_FgMul;
        internal Label label_RDSPU;
        internal RadioButton radioBtn_RdsPu0;
        internal RadioButton radioBtn_RdsPu1;
        internal Label label_FgRdMd;
        internal ComboBox comboBox_FgRdMd;
        internal Label label_rdrev;
        internal RadioButton radioBtn_LowSpdEn0;
        internal RadioButton radioBtn_LowSpdEn1;
        internal Label label_FgMod;
        internal RadioButton radioBtn_FgMod0;
        internal RadioButton radioBtn_FgMod1;
        internal RadioButton radioBtn_FgPu0;
        internal RadioButton radioBtn_FgPu1;
        internal Label label_FGCloseDelaySet;
        internal RadioButton radioBtn_04s;
        internal RadioButton radioBtn_08s;
        internal RadioButton radioBtn_12s;
        internal RadioButton radioBtn_16s;
        internal TabItem tabItem4;
        internal GroupBox groupBox4;
        internal Label label87;
        internal Label label88;
        internal RadioButton radioBtn_dbgmd0;
        internal RadioButton radioBtn_dbgmd1;
        internal RadioButton radioBtn_dbgmd2;
        internal RadioButton radioBtn_dbgmd3;
        internal Label label89;
        internal Label label90;
        internal Label label91;
        internal Label label92;
        internal Label label93;
        internal Slider slider_SpdCtrl;
        internal TextBox textBox_SpdCtrl;
        internal Label label94;
        internal RadioButton radioBtn_MotorDirDis;
        internal RadioButton radioBtn_MotorDirEn;
        internal RadioButton radioBtn_PwmDis;
        internal RadioButton radioBtn_PwmEn;
        internal ComboBox comboBox_FocDebug12;
        internal ComboBox comboBox_FocDebug34;
        internal TextBox textBox_MotorStatus;
        internal Label lblMessage;
        internal Button flagEllipse;
        internal Label label_Speed;
        internal TextBox textBox_TargetSpeed;
        internal Label label_rpm;
        internal GroupBox groupBox5;
        internal Label label30;
        internal TextBox textBox_FaultStatus;
        internal TextBox textBox_FaultStatus2;
        internal Button ellipse_DuZhan;
        internal Button ellipse_LossPhase;
        internal Button ellipse_OverVoltage;
        internal Button ellipse_uvpsw;
        internal Button ellipse_OverTemp;
        internal Button ellipse_OverCurrent;
        internal Button ellipse_IrefErr;
        internal Label label_DuZhan;
        internal Label label_PhaseLoss;
        internal Label label_OVOL;
        internal Label label_UVPSW;
        internal Label label_TSD;
        internal Label label_OCP;
        internal Button ellipse_UnderVoltage;
        internal Button ellipse_ltp;
        internal Button ellipse_lcp;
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
        internal TextBox textBox_THETA;
        internal TextBox textBox_OMEGA;
        internal TextBox textBox_UDC;
        internal TextBox textBox_WOUT;
        internal TextBox textBox_UQ;
        internal TextBox textBox_UD;
        internal TextBox textBox_IA_MAX;
        internal TextBox textBox_IB_MAX;
        internal TextBox textBox_ITRIP;
        internal TextBox textBox_HallOmega;
        internal TextBox textBox_IPDPOSITION;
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
        internal TextBox textBox_IA_AREF;
        internal TextBox textBox_IB_AREF;
        internal TextBox textBox_IC_AREF;
        internal TextBox textBox_EMF;
        internal TextBox textBox_PWM_REAL;
        internal TextBox textBox_IQFDB;
        internal TextBox textBox_tim_arr;
        internal TextBox textBox_IC_MAX;
        internal TextBox textBox_POWER;
        internal TextBox textBox_RSV;
        internal TextBox textBox_StatusReg_SpdCtrl;
        internal GroupBox groupBox2;
        internal Label label_OnOffEn;
        internal Label label_StartDuty;
        internal Label label_StopDuty;
        internal Label label_TotalCnt;
        internal Label label_StartTime;
        internal Label label_StopTime;
        internal Label label_ExeCnt;
        internal Label label_FailCnt;
        internal CheckBox checkBox_EnNewOnOffTest;
        internal TextBox textBox_StartDuty;
        internal TextBox textBox_StopDuty;
        internal TextBox textBox_TotalOnOffCnt;
        internal TextBox textBox_StartDurationTime;
        internal TextBox textBox_StopDurationTime;
        internal TextBox textBox_DoneCnt;
        internal TextBox textBox_FailCnt;
        internal Label label_StartUnit;
        internal Label label_StopUnit;
        internal Label label_StartDurationUnit;
        internal Label label_StopDurationUnit;
        internal CheckBox checkBox_DirSwitch;
        internal TabItem tabItem5;
        internal GroupBox groupBox_TempSolution;
        internal Label label21;
        internal Label label22;
        internal Label label23;
        internal ComboBox comboBox_HallMd;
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
        internal Button btn_Generate;
        internal Button btn_WriteEfuse;
        internal Button btn_Verify;
        internal Button btn_Open;
        internal Label label_CodeFile;
        internal TextBox textBox_CodeFile;
        internal Label label_SrcCrc;
        internal Button ellipse_Verify;
        internal Label label_TargetCrc;
        internal Label label_VerifyStatus;
        internal Label label_SrcCodeFile;
        internal Label label_ChipCode;
        internal CheckBox checkBox_EnableWritingMode;
        internal Label label_WriteFile;
        internal Label label_VerifyFile;
        internal Label label_WriteTotalCnt;
        internal TextBox textBox_TotalCnt;
        internal Label label_WritePassedCnt;
        internal TextBox textBox_PassedCnt;
        internal Label label_WriteFailedCnt;
        internal TextBox textBox_FailedCnt;
        internal Label label_CodeFileAddress;
        internal Label label_Bin_I2CAddr;
        internal TabItem tabItemS6;
        internal TextBox textBox_RegBC;
        internal TextBox textBox_RegBD;
        internal Button btn_CodeTest;
        internal Button btnDebug;
        internal Button btnStartBw;
        internal Button btn_OnOffTest;
        //--------------------------------------------------

        // Import DLL for out put debug information .
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string message);

        /// <summary>
        /// No CharSet is given, so strings are marshalled as ANSI, which matches the A entry point.
        /// Characters outside the current ANSI code page are replaced during that conversion.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int MessageBoxTimeoutA(IntPtr hWnd, string msg, string caps, int type, int Id, int time);
    }
}
