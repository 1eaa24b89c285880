/*
 * Builds the main window of a motor-parameter tool and gets it ready to use. The constructor
 * clears the buffers, sizes the register structures, creates the timers and enumerates devices.
 * Window_Loaded then builds the navigation tree, loads the saved or default configuration and
 * creates the background worker. Picking a tree node sends its DisplayName through ShowContent,
 * which switches tabControl1 to the matching tab. The tabs bind to one shared ParamClassDef
 * instance held in m_paramClass. Most of the fields hold motor readings, counters and flags that
 * this file only sets to their starting values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using TelviLix;
using TelviLix.Properties;
using MessageBox = System.Windows.MessageBox;
using Image = System.Windows.Controls.Image;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using SystemColors = System.Windows.SystemColors;
using SystemFonts = System.Windows.SystemFonts;
using Application = System.Windows.Application;
using Border = System.Windows.Controls.Border;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using FileDialog = Microsoft.Win32.FileDialog;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Label = System.Windows.Controls.Label;
using TabControl = System.Windows.Controls.TabControl;
using TextBox = System.Windows.Controls.TextBox;
using Timer = System.Threading.Timer;
using Window = System.Windows.Window;
using System.Windows.Controls.Primitives;

namespace TelviLix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Brushes for the enabled and disabled look of controls, kept as fields so the two states
        /// share one colour pair.
        /// </summary>
        private Brush CTRL_EN_COLOR = Brushes.Black;
        private Brush CTRL_DIS_COLOR = Brushes.LightSlateGray;

        List<string> arrDeviceSN = new List<string>();
        List<string> arrPulloutDeviceSN = new List<string>();
        /// <summary>
        /// Public list of device entries, open to code outside the window, unlike the plain lists
        /// of serial numbers above it.
        /// </summary>
        public List<CDevListItemData> m_DevList = new List<CDevListItemData>();
        List<DllDebuggerAPI.S_DevMapInfo> arrPortMapInfo = new List<DllDebuggerAPI.S_DevMapInfo>();

        List<ParamStructureDef.S_OnOffTestRecordCfg> m_OnOffTestTotalList = new List<ParamStructureDef.S_OnOffTestRecordCfg>();
        List<double> m_TimeList = new List<double>();
        List<int> m_CountList = new List<int>();

        List<float> m_fTableCurveXList = new List<float>();
        List<float> m_fTableCurveYList = new List<float>();

        /// <summary>
        /// Two 128-byte efuse buffers. The constructor clears only their first 64 bytes.
        /// </summary>
        public byte[] m_byEfuseArr = new byte[128];
        public byte[] m_byREfuseArr = new byte[128];
        /// <summary>
        /// Bit-level efuse buffers of 10 * 128 = 1280 entries each. The constructor clears all of
        /// them in a single loop.
        /// </summary>
        public byte[] m_byWEfuseBitArr = new byte[10 * 128];
        public byte[] m_byREfuseBitArr = new byte[10 * 128];
        public byte[] m_byAdminREfuseBitArr = new byte[10 * 128];

        /// <summary>
        /// Three register blocks. The constructor gives each one 384-entry address and value
        /// arrays.
        /// </summary>
        DllDebuggerAPI.S_PreReg sPreReg = new DllDebuggerAPI.S_PreReg();
        DllDebuggerAPI.S_PreReg sPreRReg = new DllDebuggerAPI.S_PreReg();
        DllDebuggerAPI.S_PreReg sPreCcfgReg = new DllDebuggerAPI.S_PreReg();

        double m_ChartStep = 0.0f;
        string m_srcFilePath = string.Empty;

        /// <summary>
        /// Starts true and is not changed in this file.
        /// </summary>
        bool m_isDgv1ValueChangedEn = true;
        bool m_isInitialized = false;
        ParamStructureDef.S_OnOffTestRecordCfg m_OnOffTestRecordS;
        bool m_isWindowClosing = false;
        byte m_byPreFaultCode = 0;

        ParamClassDef m_paramClass = new ParamClassDef();

        PointCollection m_hallLaCurveDataSource = new PointCollection();
        internal short m_i16SensorMode = -1;
        internal byte m_byCircuitType = 0;
        bool m_bReload = false;

        public float flXMax = 0;
        public float flYMax = 0;

        private byte m_byI2CIDFlag = 1;
        private byte m_byI2CIDHight = 0;

        public TextBlock txtOldItem = new TextBlock();
        public TextBlock txtNewItem = new TextBlock();

        private byte m_byPreCtrlMode = 2;    //2018 1106初始化为2

        int i32Test = 0;

        byte m_byMotorStatus = 0;
        byte m_byFaultStatus = 0;
        byte m_byFaultStatus2 = 0;
        public ushort m_wRunningSpeed = 0;
        byte m_byStartTimeDelay = 0;
        ushort m_wTheta = 0;
        ushort m_wOmega = 0;
        ushort m_wUDCVal = 0;
        ushort m_wWOUTVal = 0;
        ushort m_wUQVal = 0;
        ushort m_wUDVal = 0;
        ushort m_wIA_MaxVal = 0;
        ushort m_wIB_MaxVal = 0;
        ushort m_wIC_MaxVal = 0;
        ushort m_wIA_ARefVal = 0;
        ushort m_wIB_ARefVal = 0;
        ushort m_wIC_ARefVal = 0;
        ushort m_wEmfVal = 0;
        ushort m_wPwmReal = 0;
        ushort m_wIQFDBVal = 0;
        ushort m_wTimArrVal = 0;
        ushort m_wTrip = 0;
        ushort m_wPower = 0;
        ushort m_wHallOmega = 0;
        ushort m_wRsv = 0;
        ushort m_wIPDPositionVal = 0;
        ushort m_wSpdCtrl = 0;
        byte m_byDebugFlag = 0;
        bool m_bFinishedTest = false;
        bool m_bCanceled = false;
        bool m_bIsFaultStop = false;
        ushort m_wDownloadFlag = 0;
        uint m_dwPassCnt = 0;
        uint m_dwFailCnt = 0;
        uint m_dwTotalCnt = 0;
        /// <summary>
        /// The downloader callback delegate is created once and kept in a field, so the delegate
        /// object lives as long as the window does.
        /// </summary>
        DllDebuggerAPI.PFN_GPL32DownloaderCallback pfnStatusCallback = new DllDebuggerAPI.PFN_GPL32DownloaderCallback(DllDebuggerAPI._DeviceStatusCallback);
        int i32Flag = 0;
        bool m_bFindDev = false;
        ushort wTestIndex = 0;
        ushort m_wFailRealCnt = 0;
        byte m_byOldFaultVal = 0;
        byte m_byFaultCnt = 0;
        byte m_byCommunicationStatus = 0;
        byte m_bySlaveId = 0;
        ushort m_wMotorFlag = 0;
        byte m_byTabIndex = 0;
        byte m_byPowerSel = 0;
        byte m_byPreRpdAlignSel = 0;
        bool m_bStartFlag = true;
        bool m_bStopFlag = false;
        bool isConnented = false;

        /// <summary>
        /// The order is fixed: InitializeComponent must run first because every later step touches
        /// named XAML controls. The icon paths are set before InitUserControl. The timers and
        /// worker fields exist before any device is enumerated.
        /// </summary>
        public MainWindow()
        {
            
            InitializeComponent();
            spWindow = new SpecialSettingWindow();

            // Only adds the SourceInitialized handler; it runs later, once the window has its
            // native handle.
            InitControlEvent();

            // Zeroes indexes 0–63 of each 128-byte efuse array; indexes 64–127 keep their values.
            for (int j = 0; j < 64; j++)
            {
                m_byEfuseArr[j] = 0;
            }

            for (int j = 0; j < 64; j++)
            {
                m_byREfuseArr[j] = 0;
            }

            // One loop covers all three 1280-byte bit arrays because they have the same length.
            for (int j = 0; j < (10 * 128); j++)
            {
                m_byWEfuseBitArr[j] = 0;
                m_byREfuseBitArr[j] = 0;
                m_byAdminREfuseBitArr[j] = 0;
            }

            m_fMotorSpeedBase = 0.0f;
            m_fMotorVoltageBase = 0.0f;
            m_fMotorCurrentBase = 0.0f;
            m_byIsLoadDefault = 0;

            // The icon paths are built from the process's current working directory, not from the
            // executable's folder. If the program starts from another folder, these image files
            // are looked up there.
            TAG_ICON = System.Environment.CurrentDirectory + "\\UIConfigFile\\Images\\png\\1.png";
            FOLDER_ICON = System.Environment.CurrentDirectory + "\\UIConfigFile\\Images\\Icon\\ft.ico";
            EDITABLE_ICON = System.Environment.CurrentDirectory + "\\UIConfigFile\\Images\\Icon\\favicon.ico";
            InitUserControl();

            // Reads the check box as the XAML left it; a null IsChecked counts as false. The
            // result picks which on/off test configuration InitOnOffConfig builds.
            bool isUseOnOffNew = checkBox_EnNewOnOffTest.IsChecked == true ? true : false;
            InitOnOffConfig(isUseOnOffNew);

            m_dwOkFailFlag = 0;
            m_wHubIndex = 0;
            m_wPortIndex = 0;

            m_byMotorStatus = 0;
            m_byFaultStatus = 0;
            m_byFaultStatus2 = 0;
            m_wRunningSpeed = 0;
            m_byFlagEllipseStopCnt = 5;
            // Both pre-write blocks use 32 registers per pass but hold 384 slots. So a full array
            // takes 384 / 32 = 12 passes of 32 entries.
            sPreReg.byRegisterNum = 32; //一次预烧写的次数,驱动程序上限是32次
            sPreReg.adwRegAdd = new uint[384];
            sPreReg.adwRegVal = new uint[384];

            sPreRReg.byRegisterNum = 32; //一次预烧写的次数,驱动程序上限是32次
            sPreRReg.adwRegAdd = new uint[384];
            sPreRReg.adwRegVal = new uint[384];

            // The CCFG block gets only its arrays here; its byRegisterNum keeps its default value
            // in this constructor.
            sPreCcfgReg.adwRegAdd = new uint[384];
            sPreCcfgReg.adwRegVal = new uint[384];

            // The config parser is created here, before Window_Loaded calls InitUIConfig, which
            // reads the saved file through it.
            commonConfigSetting = new FileScriptParser();

            m_clsDlgItemSet45 = new C_DlgItemSetting45();

            i32Flag = 1;
            // This timer ticks every 200 ms and the download timer every 50 ms. None of the timers
            // is started in this constructor.
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(200);
            timer.Tick += timer_Tick;

            Downloadtimer = new System.Windows.Threading.DispatcherTimer();
            Downloadtimer.Interval = TimeSpan.FromMilliseconds(50);
            Downloadtimer.Tick += Downloadtimer_Tick;

            // OnTimer ticks every 3 seconds. The debug message that follows is written when the
            // window is built, not when a test starts.
            OnTimer = new System.Windows.Threading.DispatcherTimer();
            OnTimer.Interval = TimeSpan.FromSeconds(3);
            OnTimer.Tick += timer_OnTick;
            OutputDebugString("begin on test..\r\n");

            // The thread is created but not started here, so DispatcherThread does not run until
            // Start is called on timeThread.
            timeThread = new System.Threading.Thread(DispatcherThread);

            // OffTimer, OnOffTimer and readTimer get only their Tick handlers here. Their
            // intervals keep the DispatcherTimer default until set.
            OffTimer = new System.Windows.Threading.DispatcherTimer();
            OffTimer.Tick += timer_OffTick;
            OnOffTimer = new System.Windows.Threading.DispatcherTimer();
            OnOffTimer.Tick += OnOffTimer_Tick;
            readTimer = new System.Windows.Threading.DispatcherTimer();
            readTimer.Tick += readTimer_Tick;

            // Devices are enumerated as the last step of setup, after all the timers and buffers
            // exist.
            this.EnumDevice();

            // Setting null first makes the second assignment a real change of DataContext.
            // Bindings inside tabControl1 then re-read m_paramClass even if it was already the
            // context.
            SetParamBinding(null);
            SetParamBinding(m_paramClass);
        }

        /// <summary>
        /// Everything bound inside tabControl1 takes its values from this one object; passing null
        /// detaches them.
        /// </summary>
        private void SetParamBinding(object dataSource)
        {
            tabControl1.DataContext = dataSource;
        }

        public void InitControlEvent()
        {
            SourceInitialized += win_SourceInitialized;
        }

        /// <summary>
        /// Resets the success and fail counters and rebuilds the status bar from nothing. This
        /// makes it safe to call more than once without adding duplicate items.
        /// </summary>
        public void InitUserControl()
        {
            // These buttons start disabled. Nothing in this file turns them back on.
            this.btnDebug.IsEnabled = false;
            this.btnStartBw.IsEnabled = false;
            this.btn_ReadID.IsEnabled = false;
            this.btn_WriteID.IsEnabled = false;

            m_i32TotalCnt = 0;
            m_i32SuccCnt = 0;
            m_i32FailCnt = 0;

            // The status bar items go in a fixed order: 0 label, 1 connection text, 2 label, 3
            // elapsed time, 4 status ellipse, 5 motor status, 6 footer text. That order sets each
            // item's index in statusBar1.Items.
            this.statusBar1.Items.Clear();
            TextBlock st1 = new TextBlock();
            st1.Text = "Device:";
            st1.Width = 50;
            statusBar1.Items.Add(st1);
            TextBlock stx = new TextBlock();
            stx.Text = "Disconnected";
            stx.Width = 80;
            statusBar1.Items.Add(stx);

            TextBlock sty = new TextBlock();
            sty.Text = "Elaps Time:";
            sty.Width = 80;
            statusBar1.Items.Add(sty);
            TextBlock elaspsTime = new TextBlock();
            elaspsTime.Text = "00:00:00";
            elaspsTime.Width = 80;
            statusBar1.Items.Add(elaspsTime);
            // A gray 12×12 circle that sits right-aligned as the status light.
            Ellipse redStatus = new Ellipse();
            redStatus.HorizontalAlignment = HorizontalAlignment.Right;
            redStatus.VerticalAlignment = VerticalAlignment.Center;
            redStatus.Width = 12;
            redStatus.Height = 12;
            redStatus.Fill = Brushes.Gray;
            statusBar1.Items.Add(redStatus);

            TextBlock memStatus = new TextBlock();
            // The builder gets a capacity of 30 before GetMotorStatusByIndex fills it with the
            // text for status index 0.
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Capacity = 30;
            GetMotorStatusByIndex(strBuilder, 0);
            memStatus.Width = 80;
            memStatus.Text = strBuilder.ToString();
            statusBar1.Items.Add(memStatus);

            TextBlock ftInfo = new TextBlock();
            ftInfo.Text = "All rights reserved.@2021 Selmerel Tech.";
            statusBar1.Items.Add(ftInfo);
        }

        /// <summary>
        /// Shows zero in all three counters and unchecks writing mode. It then passes false on to
        /// InitDownloadHShow. It returns true in every case.
        /// </summary>
        private bool InitDownloadPage()
        {
            textBox_TotalCnt.Text = "0";
            textBox_PassedCnt.Text = "0";
            textBox_FailedCnt.Text = "0";

            checkBox_EnableWritingMode.IsChecked = false;

            // The check box was set to false on the line above, so this cast never sees null here.
            InitDownloadHShow((bool)checkBox_EnableWritingMode.IsChecked);

            return true;
        }

        /// <summary>
        /// The result comes from LoadDefaultConfig when there is no saved path or the saved file
        /// fails to open. Otherwise it is true.
        /// </summary>
        private bool InitUIConfig()
        {
            bool bFlag = true;
            int i32Ret = 0;

            this.m_sMotorParamCfg = new ParamStructureDef();
            // CurrentConfig is the file path saved in the application settings.
            string strBuf = TelviLix.Properties.Settings.Default.CurrentConfig;

            // An empty saved path skips file loading and uses the defaults.
            if (strBuf.Length > 0)
            {
                // The window takes the saved file's sensor mode and circuit type first, so the
                // file matches them and Window_Loaded applies their layout.
                if (commonConfigSetting.LoadConfig(strBuf) == 0)
                    SetSensorModeCircuitType(commonConfigSetting.m_i16SensorMode, commonConfigSetting.m_byCircuitType, false);

                i32Ret = OpenSpecifyConfig(strBuf);
                // Any non-zero result from OpenSpecifyConfig counts as failure. The method then
                // returns right away with the default config, and UpdateUserConfigToUI is skipped.
                if (i32Ret != 0)
                {
                    bFlag = LoadDefaultConfig();
                    return bFlag;
                }
                // Only runs after the saved file opened with a result of 0, so the UI shows values
                // loaded from that file.
                this.UpdateUserConfigToUI();
            }
            else
                bFlag = LoadDefaultConfig();

            return bFlag;
        }

        /// <summary>
        /// Empties the item lists of the parameter combo boxes on each page and has
        /// m_clsDlgItemSet45 clear its own controls. It returns true in every case.
        /// </summary>
        private bool ClearUIContent()
        {
            comboBox_FanDaBeiShu.Items.Clear();
            comboBox_SMPMode.Items.Clear();
            comboBox_RPDAlign.Items.Clear();
            comboBox_RSDMode.Items.Clear();
            comboBox_RsdBrakeEn.Items.Clear();
            comboBox_ContrlMode.Items.Clear();
            comboBox_FaultRestoreTimes.Items.Clear();
            comboBox_SpdCtrlMD.Items.Clear();
            comboBox_StartClk.Items.Clear();
            comboBox_FocDebug12.Items.Clear();
            comboBox_FgDiv.Items.Clear();
            comboBox_FgMul.Items.Clear();
            comboBox_FgMul.Items.Clear();
            comboBox_FgRdMd.Items.Clear();
            comboBox_SpeedVSet.Items.Clear();
            comboBox_FocDebug34.Items.Clear();

            //UI Config
            byte byData = this.m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;
            string strData = string.Format("0x{0:X2}", byData);

            byData = this.m_sMotorParamCfg.m_sUserStatusInfoCfg.UID1;
            strData = string.Format("0x{0:X2}", byData);

            //config
            comboBox_OtpAdj.Items.Clear();
            comboBox_LtpAdj.Items.Clear();
            comboBox_SlpDis.Items.Clear();

            // The page-45 helper object clears its own controls, so those are not listed here.
            this.m_clsDlgItemSet45.ClearUIContent();

            //Run
            cmb_PwrAmpSel.Items.Clear();

            return true;
        }

        /// <summary>
        /// Runs after the XAML tree is ready. The tree must be filled before ShowContent runs. With
        /// nothing selected yet, ShowContent picks tab 0.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowTreeView_SensorLess();
            ShowContent();
            // Config loading comes after the tree and tab set-up and before the download page is
            // reset.
            InitUIConfig();
            InitDownloadPage();

            // The worker is created here, not in the constructor, so it exists only after the
            // window has loaded. It reports progress and can be cancelled.
            bw = new BackgroundWorker();
            bw.DoWork += bw_DoWork;
            bw.ProgressChanged += bw_ProgressChanged;
            bw.RunWorkerCompleted += CompleteWork;
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;

            // The flag is set before CircuitTypeParamDisplay runs, so that call sees the window as
            // already initialized.
            m_isInitialized = true;
            CircuitTypeParamDisplay(m_i16SensorMode, m_byCircuitType);
        }

        /// <summary>
        /// Shows the previous and new node names in quotes, then switches tabs to match the new
        /// selection.
        /// </summary>
        private void treeView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            PropertyNodeItem newItem = e.NewValue as PropertyNodeItem;
            PropertyNodeItem oldItem = e.OldValue as PropertyNodeItem;

            // When there is no old item, txtOldItem keeps its previous text instead of being
            // cleared.
            if (oldItem != null)
            {
                txtOldItem.Text = string.Format("'{0}'", oldItem.Name);
            }
            // A null new selection shows an empty pair of quotes ('').
            txtNewItem.Text = string.Format("'{0}'", newItem == null ? string.Empty : newItem.Name);

            ShowContent();
        }

        /// <summary>
        /// Each DisplayName is mapped to a tab index by exact, case-sensitive string match.
        /// Renaming a tree node means changing both the tree builder and this method.
        /// </summary>
        private void ShowContent()
        {
            PropertyNodeItem selectedItem = (PropertyNodeItem)treeView1.SelectedItem;
            // No selection, as on first load, falls back to the first tab.
            if (selectedItem == null)
            {
                tabControl1.SelectedIndex = 0;
                return;
            }

            string displayName = selectedItem.DisplayName;
            // Basic-parameter nodes and their group node go to tab 1; the function nodes below go
            // to tab 2. Tab 3 is never chosen by this method.
            if (displayName == "Setting1" || displayName == "Run" || displayName == "Startup"
                || displayName == "FOC Parameter" || displayName == "Motor & Hardware" || displayName == "SensorlessBasic")
            {
                tabControl1.SelectedIndex = 1;
                groupBox_mortorHwParam.Header.ToString();
            }
            else if (displayName == "Function" || displayName == "RSD" || displayName == "RPD & Align"
                || displayName == "FG & RD" || displayName == "SpeedCtrl" || displayName == "Align")
            {
                tabControl1.SelectedIndex = 2;
            }
            else if (displayName == "Curve" || displayName == "CurveCfg1" || displayName == "CurveCfg2")
            {
                // Curve nodes leave the tab unchanged, so whichever tab was showing stays visible.
                return;
            }
            else if (displayName == "SensorBasic" || displayName == "HallParamCfg"
                || displayName == "HallLeadAngleCfg" || displayName == "HallLACurve")
            {
                // The hall and sensor nodes also return without changing the tab.
                return;
            }
            else if (displayName == "Protect&Other" || displayName == "Protection" || displayName == "Other Cfg"
                || displayName == "FG" || displayName == "Other")
            {
                // Protection and other-settings nodes share tab 4. Display, OnOff and all other
                // names follow with tabs 5, 6 and 7.
                tabControl1.SelectedIndex = 4;
            }
            else if (displayName == "Display")
            {
                tabControl1.SelectedIndex = 5;
            }
            else if (displayName == "OnOff")
            {
                tabControl1.SelectedIndex = 6;
            }
            else
            {
                // Every name not listed above lands here, including Download.
                tabControl1.SelectedIndex = 7;
            }
        }

        /// <summary>
        /// Entry point for opening every node of a tree; the work is done by the recursive helper.
        /// </summary>
        public static void ExpandAll(TreeView treeView)
        {
            ExpandInternal(treeView);
        }

        /// <summary>
        /// Walks the bound items depth-first and expands the container for each one. It uses
        /// ItemsSource, so controls filled through Items alone are skipped.
        /// </summary>
        private static void ExpandInternal(ItemsControl targetItemContainer)
        {
            // A null container ends the recursion, as does a node with no bound child collection.
            if (targetItemContainer == null || targetItemContainer.ItemsSource == null)
                return;

            foreach (object item in targetItemContainer.ItemsSource)
            {
                // ContainerFromItem returns null for items whose containers have not been
                // generated yet. Those items are not expanded.
                TreeViewItem treeItem = targetItemContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (treeItem != null)
                {
                    treeItem.IsExpanded = true;
                    // When the children's containers are not ready, UpdateLayout forces them to be
                    // generated, so the next level of recursion can find them.
                    if (treeItem.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        treeItem.UpdateLayout();
                    }
                }
                // Called even when treeItem is null; the null check at the top of the helper ends
                // that branch.
                ExpandInternal(treeItem);
            }
        }

        /// <summary>
        /// Builds the tree that includes the hall-sensor group. Group nodes use FOLDER_ICON and
        /// leaf nodes use TAG_ICON. Each node's Name holds the description sentence that
        /// treeView1_SelectedItemChanged shows.
        /// </summary>
        private void ShowTreeView()
        {
            List<PropertyNodeItem> propertyList = new List<PropertyNodeItem>();

            // The sensor group's DisplayNames (SensorBasic, HallParamCfg, HallLeadAngleCfg,
            // HallLACurve) are the ones ShowContent returns early for.
            PropertyNodeItem SensorGroup = new PropertyNodeItem
            {
                DisplayName = "SensorBasic",
                Name = "This is the setting of hall parameters",
                Icon = FOLDER_ICON
            };
            PropertyNodeItem hallParam = new PropertyNodeItem
            {
                DisplayName = "HallParamCfg",
                Name = "It is the config of some hall parameters",
                Icon = TAG_ICON
            };
            SensorGroup.Children.Add(hallParam);

            PropertyNodeItem hallLeadAngle = new PropertyNodeItem
            {
                DisplayName = "HallLeadAngleCfg",
                Name = "It is the config of some hall parameters",
                Icon = TAG_ICON
            };
            SensorGroup.Children.Add(hallLeadAngle);

            PropertyNodeItem hallLACurve = new PropertyNodeItem
            {
                DisplayName = "HallLACurve",
                Name = "It is the config of some hall parameters",
                Icon = TAG_ICON
            };
            SensorGroup.Children.Add(hallLACurve);
            propertyList.Add(SensorGroup);

            PropertyNodeItem BasicGroup = new PropertyNodeItem
            {
                DisplayName = "SensorlessBasic",
                Name = "This is the setting of basic parameters",
                Icon = FOLDER_ICON
            };
            PropertyNodeItem ovPropertyGroup = new PropertyNodeItem
            {
                DisplayName = "Motor & Hardware",
                Name = "It is the config of motor parameters.",
                Icon = TAG_ICON
            };
            BasicGroup.Children.Add(ovPropertyGroup);

            PropertyNodeItem foc = new PropertyNodeItem
            {
                DisplayName = "FOC Parameter",
                Name = "It is the config of FOC parameters",
                Icon = TAG_ICON
            };
            BasicGroup.Children.Add(foc);

            PropertyNodeItem startup = new PropertyNodeItem
            {
                DisplayName = "Startup",
                Name = "It is the config of start current",
                Icon = TAG_ICON
            };
            BasicGroup.Children.Add(startup);

            PropertyNodeItem runPropertyGroup = new PropertyNodeItem
            {
                DisplayName = "Run",
                Name = "It is the config of running",
                Icon = TAG_ICON
            };
            BasicGroup.Children.Add(runPropertyGroup);
            propertyList.Add(BasicGroup);

            PropertyNodeItem AdvanceGroup = new PropertyNodeItem
            {
                DisplayName = "Function",
                Name = "This is the setting of advanced parameters",
                Icon = FOLDER_ICON
            };
            PropertyNodeItem rpdAlign = new PropertyNodeItem
            {
                DisplayName = "RPD & Align",
                Name = "It is the config of align",
                Icon = TAG_ICON
            };
            AdvanceGroup.Children.Add(rpdAlign);

            PropertyNodeItem rsd = new PropertyNodeItem
            {
                DisplayName = "RSD",
                Name = "It is the config of Wind parameter",
                Icon = TAG_ICON
            };
            AdvanceGroup.Children.Add(rsd);

            PropertyNodeItem fgRd = new PropertyNodeItem
            {
                DisplayName = "FG & RD",
                Name = "It is the config of protection parameters",
                Icon = TAG_ICON
            };
            AdvanceGroup.Children.Add(fgRd);

            PropertyNodeItem speedcontrol = new PropertyNodeItem
            {
                DisplayName = "SpeedCtrl",
                Name = "It is the config of others control info",
                Icon = TAG_ICON
            };
            AdvanceGroup.Children.Add(speedcontrol);
            propertyList.Add(AdvanceGroup);

            PropertyNodeItem CurveGroup = new PropertyNodeItem
            {
                DisplayName = "Curve",
                Name = "This is the setting of extend & curve parameters",
                Icon = FOLDER_ICON
            };
            PropertyNodeItem curveCfg1 = new PropertyNodeItem
            {
                DisplayName = "CurveCfg1",
                Name = "It is the config of some extend parameters",
                Icon = TAG_ICON
            };
            CurveGroup.Children.Add(curveCfg1);

            PropertyNodeItem curveCfg2 = new PropertyNodeItem
            {
                DisplayName = "CurveCfg2",
                Name = "It is the config of curve parameter",
                Icon = TAG_ICON
            };
            CurveGroup.Children.Add(curveCfg2);
            propertyList.Add(CurveGroup);

            // Protect&Other, Display, OnOff and Download are added here with no children, so
            // selecting them maps to tabs 4, 5, 6 and 7.
            PropertyNodeItem ProTrolGroup = new PropertyNodeItem
            {
                DisplayName = "Protect&Other",
                Name = "This is the setting of hall other parameters",
                Icon = FOLDER_ICON
            };
            propertyList.Add(ProTrolGroup);

            PropertyNodeItem displayGroup = new PropertyNodeItem
            {
                DisplayName = "Display",
                Name = "It shows motor status",
                Icon = FOLDER_ICON
            };
            propertyList.Add(displayGroup);

            PropertyNodeItem onoffGroup = new PropertyNodeItem
            {
                DisplayName = "OnOff",
                Name = "It shows how to test motor performance",
                Icon = FOLDER_ICON
            };
            propertyList.Add(onoffGroup);

            PropertyNodeItem downloadGroup = new PropertyNodeItem
            {
                DisplayName = "Download",
                Name = "It shows how to download and verify efuse",
                Icon = FOLDER_ICON
            };
            propertyList.Add(downloadGroup);
            // Replacing ItemsSource rebuilds the whole tree and drops any current selection.
            treeView1.ItemsSource = propertyList;
        }

        //TreeView树形结构绑定
        private void ShowTreeView_SensorLess()
        {
            // Builds the tree used at load, which has no hall-sensor group. Each top-level group
            // gets its own PNG icon from the working directory.
            List<PropertyNodeItem> propertyList = new List<PropertyNodeItem>();

            // The group node's own DisplayName, SensorlessBasic, is also in ShowContent's tab-1
            // list, so clicking the group opens the same tab as its children.
            PropertyNodeItem BasicGroup = new PropertyNodeItem
            {
                DisplayName = "SensorlessBasic",
                Name = "This is the setting of basic parameters",
                Icon = System.Environment.CurrentDirectory + "\\UIConfigFile\\Images\\png\\a1.png",
            };
            PropertyNodeItem ovPropertyGroup = new PropertyNodeItem
            {
                DisplayName = "Motor & Hardware",
                Name = "It is the config of motor parameters.",
                Icon = TAG_ICON
            };
            BasicGroup.Children.Add(ovPropertyGroup);

            PropertyNodeItem foc = new PropertyNodeItem
            {
                DisplayName = "FOC Parameter",
                Name = "It is the config of FOC parameters",
                Icon = TAG_ICON
            };
            BasicGroup.Children.Add(foc);

            PropertyNodeItem startup = new PropertyNodeItem
            {
                DisplayName = "Startup",
                Name = "It is the config of start current",
                Icon = TAG_ICON
            };
            BasicGroup.Children.Add(startup);

            PropertyNodeItem runPropertyGroup = new PropertyNodeItem
            {
                DisplayName = "Run",
                Name = "It is the config of running",
                Icon = TAG_ICON
            };
            BasicGroup.Children.Add(runPropertyGroup);
            propertyList.Add(BasicGroup);

            PropertyNodeItem AdvanceGroup = new PropertyNodeItem
            {
                DisplayName = "Function",
                Name = "This is the setting of advanced parameters",
                Icon = System.Environment.CurrentDirectory + "\\UIConfigFile\\Images\\png\\b1.png",
            };
            PropertyNodeItem rsd = new PropertyNodeItem
            {
                DisplayName = "RSD",
                Name = "It is the config of Wind parameter",
                Icon = TAG_ICON
            };
            AdvanceGroup.Children.Add(rsd);

            PropertyNodeItem align = new PropertyNodeItem
            {
                DisplayName = "Align",
                Name = "It is the config of align",
                Icon = TAG_ICON
            };
            AdvanceGroup.Children.Add(align);

            // This Curve leaf sits under Function but matches ShowContent's Curve branch, so it
            // leaves the tab unchanged instead of going to tab 2.
            PropertyNodeItem curve = new PropertyNodeItem
            {
                DisplayName = "Curve",
                Name = "This is the curve graph display.",
                Icon = TAG_ICON
            };
            AdvanceGroup.Children.Add(curve);

            PropertyNodeItem speedcontrol = new PropertyNodeItem
            {
                DisplayName = "SpeedCtrl",
                Name = "It is the config of others control info",
                Icon = TAG_ICON
            };
            AdvanceGroup.Children.Add(speedcontrol);
            propertyList.Add(AdvanceGroup);

            PropertyNodeItem ProTrolGroup = new PropertyNodeItem
            {
                DisplayName = "Protect&Other",
                Name = "This is the setting of protection and other parameters",
                Icon = System.Environment.CurrentDirectory + "\\UIConfigFile\\Images\\png\\c1.png",
            };
            PropertyNodeItem protectPropertyGroup = new PropertyNodeItem
            {
                DisplayName = "Protection",
                Name = "It is the config of protection parameters",
                Icon = TAG_ICON
            };
            ProTrolGroup.Children.Add(protectPropertyGroup);

            PropertyNodeItem fg = new PropertyNodeItem
            {
                DisplayName = "FG",
                Name = "It is the config of FG",
                Icon = TAG_ICON
            };
            ProTrolGroup.Children.Add(fg);

            PropertyNodeItem other = new PropertyNodeItem
            {
                DisplayName = "Other",
                Name = "This is the setting of other parameters.",
                Icon = TAG_ICON
            };
            ProTrolGroup.Children.Add(other);

            propertyList.Add(ProTrolGroup);

            PropertyNodeItem displayGroup = new PropertyNodeItem
            {
                DisplayName = "Display",
                Name = "It shows motor status",
                Icon = System.Environment.CurrentDirectory + "\\UIConfigFile\\Images\\png\\d1.png",
            };
            propertyList.Add(displayGroup);
            PropertyNodeItem onoffGroup = new PropertyNodeItem
            {
                DisplayName = "OnOff",
                Name = "It shows how to test motor performance",
                Icon = System.Environment.CurrentDirectory + "\\UIConfigFile\\Images\\png\\e1.png",
            };

            propertyList.Add(onoffGroup);

            PropertyNodeItem downloadGroup = new PropertyNodeItem
            {
                DisplayName = "Download",
                Name = "It shows how to download and verify efuse",
                Icon = System.Environment.CurrentDirectory + "\\UIConfigFile\\Images\\png\\f1.png",
            };
            propertyList.Add(downloadGroup);
            // Window_Loaded calls this before ShowContent, so the tree exists before the first tab
            // is chosen.
            treeView1.ItemsSource = propertyList;
        }
    }
}
