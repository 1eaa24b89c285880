/*
 * Tracks USB debugger devices as they are plugged in and pulled out, polls the connected device
 * for motor status in a background loop, and shows the decoded values in the window. EnumDevice
 * keeps three parallel lists in step: the serials, the device items and the port map entries. It
 * adds at most one device when i32Flag is 1, removes missing devices when it is 2, and builds the
 * seven-slot status bar that timer_Tick later indexes into. ComputeFibonacci is a BackgroundWorker
 * DoWork handler that reads a 64-byte status block, unpacks it into shared m_ fields and sleeps
 * after faults. timer_Tick reads those same fields to refresh text boxes and colours and, during
 * an on-off test, the fail count and Excel log. Hub and port indices for unplugging pass through
 * m_wHubIndex and m_wPortIndex, so the removal scan in EnumDevice must run before
 * PulloutUSBDevice.
 */
using Microsoft.Win32;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Re-enumerates devices through the DLL and brings the tracked lists and the UI in line
        /// with i32Flag: 1 adds a newly found device, and 2 handles devices that have gone. It
        /// returns false only when a DLL step fails, and true in every other case, including when
        /// there was nothing to do.
        /// </summary>
        public bool EnumDevice()
        {
            int i;
            int j = 0;
            StringBuilder strDevSN = new StringBuilder();
            // The DLL writes serials into this builder, so it is given room for 50 characters up
            // front.
            strDevSN.Capacity = 50;
            int result;
            bool ret = DllDebuggerAPI.DLL_GPL32DownloaderEnumerateDevices();
            // If enumeration fails, the method returns before any list or control is touched.
            if(!ret)
                return ret;

            // result is the number of devices the DLL now sees. It is compared below with how many
            // serials are already tracked.
            result = DllDebuggerAPI.DLL_GPL32DownloaderGetDeviceCount();
            int i32DeviceCnt = 0;

            int i32DeviceSN = Enumerable.Count<string>(arrDeviceSN);
            // Both early exits leave the state unchanged: adding is skipped while a device is
            // already tracked, and removing is skipped when nothing is tracked.
            if (i32Flag == 1)
            {
                if (i32DeviceSN > 0)
                {
                    return true;
                }
            }
            else if (i32Flag == 2)
            {
                if (i32DeviceSN == 0)
                {
                    return true;
                }
            }

            // A device count below the tracked count means at least one device was unplugged. Each
            // tracked serial that differs from the serial read at index i is moved to
            // arrPulloutDeviceSN, and its port entry is dropped.
            if (result < i32DeviceSN)
            {
                for (i = 0; i < i32DeviceSN; ++i)
                {
                    i32DeviceCnt = DllDebuggerAPI.DLL_GPL32DownloaderGetDeviceSerial(i, strDevSN);
                    j = 0;
                    // Iterating a ToArray snapshot lets items be removed from arrDeviceSN inside
                    // the loop.
                    foreach (var item in arrDeviceSN.ToArray())
                    {
                        if (item.CompareTo(strDevSN.ToString()) != 0)
                        {
                            arrPulloutDeviceSN.Add(item);
                            arrDeviceSN.Remove(item);
                            // The hub and port of the removed entry are kept in fields, because
                            // PulloutUSBDevice reads them rather than taking them as arguments. If
                            // several entries are removed, only the last one's values remain.
                            m_wHubIndex = Enumerable.ElementAt<DllDebuggerAPI.S_DevMapInfo>(arrPortMapInfo, j).wHubIndex;
                            m_wPortIndex = Enumerable.ElementAt<DllDebuggerAPI.S_DevMapInfo>(arrPortMapInfo, j).wPortIndex;
                            // j indexes the parallel arrPortMapInfo list. It advances only when an
                            // entry is kept, because RemoveAt shifts later entries down. Example:
                            // serials [A,B] with ports [pA,pB] and a read serial of B: A is
                            // removed at j=0, then B matches and j becomes 1.
                            arrPortMapInfo.RemoveAt(j);
                        }
                        else
                        {
                            ++j;
                        }
                    }
                }
            }

            if (i32Flag == 1)
            {
                for (i = 0; i < result; ++i)
                {
                    // Only index 0 is ever processed, so one call adds at most one device.
                    if (i >= 1)
                    {
                        return true;
                    }

                    // If the first device item is not idle, it is busy with a task and is not
                    // re-added.
                    if (m_DevList.Count > 0 && Enumerable.ElementAt<CDevListItemData>(m_DevList, i).DevWorkState != CDevListItemData.WORKER_STATE.WS_IDLE)
                    {
                        continue;
                    }

                    CDevListItemData pItem = new CDevListItemData();

                    try
                    {
                        i32DeviceCnt = DllDebuggerAPI.DLL_GPL32DownloaderGetDeviceSerial(i, strDevSN);
                        // An empty serial aborts with false before anything is added.
                        if (strDevSN == null || strDevSN.Length == 0)
                            return false;
                    }
                    catch (Exception ex)
                    {
                        // If reading the serial throws, "fail" is appended to the builder, and
                        // that text is used as the serial for the rest of this pass.
                        strDevSN.Append("fail");
                    }

                    // The port info is read before anything is added, so a failure leaves the
                    // lists as they were.
                    DllDebuggerAPI.S_DevMapInfo pstMapInfo = new DllDebuggerAPI.S_DevMapInfo();
                    ret = DllDebuggerAPI.DLL_GPDwnLibGetUSBPortInfoByIdx(i, ref pstMapInfo);
                    if(!ret)
                        return false;

                    // These three adds keep arrDeviceSN, m_DevList and arrPortMapInfo at matching
                    // indices. The removal scan above relies on that alignment.
                    pItem.DevWorkState = CDevListItemData.WORKER_STATE.WS_READY;
                    arrDeviceSN.Add(strDevSN.ToString());
                    pItem.m_strDevSN = strDevSN.ToString();
                    m_DevList.Add(pItem);
                    arrPortMapInfo.Add(pstMapInfo);

                    string strSN = new string(pstMapInfo.tszDevSN);

                    // Selects the device and loads its config. If this fails, the method returns
                    // false after the lists above have already been extended.
                    ret = PluginUSBDevice(strDevSN.ToString(), pstMapInfo.wHubIndex, pstMapInfo.wPortIndex);
                    if(!ret)
                        return false;

                    // The status bar is rebuilt in a fixed order: 0 label, 1 connection state, 2
                    // time label, 3 time, 4 coloured dot, 5 motor message, 6 notice. timer_Tick
                    // updates slots 4 and 5 by position, so this order must not change.
                    statusBar1.Items.Clear();

                    TextBlock textDevice = new TextBlock();
                    textDevice.Text = "Device:";
                    textDevice.Width = 50;
                    textDevice.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    statusBar1.Items.Add(textDevice);

                    TextBlock textState = new TextBlock();
                    textState.Text = "Connected";
                    textState.Width = 70;
                    textState.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    textState.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    statusBar1.Items.Add(textState);
                
                    TextBlock textElapstime = new TextBlock();
                    textElapstime.Text = "Elaps Time:";
                    textElapstime.Width = 80;
                    statusBar1.Items.Add(textElapstime);

                    TextBlock textElaps = new TextBlock();
                    textElaps.Text = "00:00:00"; //show time imformation here
                    textElaps.Width = 80;
                    statusBar1.Items.Add(textElaps);

                    Ellipse flag = new Ellipse();
                    flag.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    flag.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    flag.Width = 12;
                    flag.Height = 12;
                    // The dot takes the current colour of flagEllipse, so it matches the indicator
                    // in the main panel.
                    flag.Fill = this.flagEllipse.Background;
                    statusBar1.Items.Add(flag);

                    TextBlock text = new TextBlock();
                    text.Width = 80;
                    // The message slot starts with whatever lblMessage already shows. timer_Tick
                    // overwrites it on its next tick.
                    text.Text = this.lblMessage.Content.ToString();
                    statusBar1.Items.Add(text);

                    TextBlock textSelmerel = new TextBlock();
                    textSelmerel.Text = "All rights reserved.@2021 Selmerel Tech.";
                    statusBar1.Items.Add(textSelmerel);

                    // ID read and write become available only once a device has been added.
                    // m_bFindDev records that a device is present.
                    btn_ReadID.IsEnabled = true;
                    btn_WriteID.IsEnabled = true;
                    m_bFindDev = true;
                }
            }
            else if (i32Flag == 2)
            {
                // Each pulled-out serial is matched against m_DevList by exact string comparison.
                if (arrPulloutDeviceSN.Count > 0)
                {
                    int index = 0;
                    foreach (var item in arrPulloutDeviceSN)
                    {
                        for (index = 0; index < m_DevList.Count; ++index)
                        {
                            var strPlugOutDeviceSN = Enumerable.ElementAt<CDevListItemData>(m_DevList, index).m_strDevSN;

                            if (strPlugOutDeviceSN.CompareTo(item) == 0)
                            {
                                // For an entry in the middle of a task, the empty loop waits until
                                // its state becomes WS_ENDEDTASK. The state must therefore be
                                // changed elsewhere before the device is unplugged and removed.
                                // The status bar is not rebuilt on this branch.
                                if (Enumerable.ElementAt<CDevListItemData>(m_DevList, index).DevWorkState == CDevListItemData.WORKER_STATE.WS_DOINGTASK)
                                {
                                    do
                                    {
                                    } while (Enumerable.ElementAt<CDevListItemData>(m_DevList, index).DevWorkState != CDevListItemData.WORKER_STATE.WS_ENDEDTASK);

                                    PulloutUSBDevice(item);
                                    m_DevList.RemoveAt(index);
                                }
                                else
                                {
                                    // For an entry that is not busy, the device is unplugged and
                                    // removed. The status bar is then rebuilt in the same
                                    // seven-slot order, showing "Disconnected" and a grey dot.
                                    PulloutUSBDevice(item);
                                    m_DevList.RemoveAt(index);

                                    statusBar1.Items.Clear();

                                    TextBlock textDevice = new TextBlock();
                                    textDevice.Text = "Device:";
                                    textDevice.Width = 50;
                                    statusBar1.Items.Add(textDevice);

                                    TextBlock textState = new TextBlock();
                                    textState.Text = "Disconnected";
                                    textState.Width = 80;
                                    statusBar1.Items.Add(textState);

                                    TextBlock textElapstime = new TextBlock();
                                    textElapstime.Text = "Elaps Time:";
                                    textElapstime.Width = 80;
                                    statusBar1.Items.Add(textElapstime);

                                    TextBlock textElaps = new TextBlock();
                                    textElaps.Text = "00:00:00";
                                    textElaps.Width = 80;
                                    statusBar1.Items.Add(textElaps);

                                    Ellipse flag = new Ellipse();
                                    flag.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                    flag.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                    flag.Width = 12;
                                    flag.Height = 12;
                                    flag.Fill = System.Windows.Media.Brushes.Gray;
                                    statusBar1.Items.Add(flag);

                                    // The motor readings are reset to zero so the panel stops
                                    // showing values from the removed device.
                                    m_byMotorStatus = 0;
                                    m_byFaultStatus = 0;
                                    m_byFaultStatus2 = 0;
                                    m_wRunningSpeed = 0;
                                    BrushConverter bc = new BrushConverter();
                                    Brush _brush = (Brush)bc.ConvertFromString("#b2b5b7");
                                    this.flagEllipse.Background = Brushes.Gray;
                                    this.flagEllipse.BorderBrush = _brush;

                                    TextBlock text = new TextBlock();
                                    text.Width = 80;

                                    // With the status reset to zero, the text box shows "0x00",
                                    // and the message is the one GetMotorStatusByIndex gives for
                                    // status 0.
                                    this.textBox_MotorStatus.Text = "0x" + m_byMotorStatus.ToString("X2");
                                    StringBuilder strMsg = new StringBuilder();
                                    strMsg.Capacity = 30;
                                    GetMotorStatusByIndex(strMsg, m_byMotorStatus);
                                    this.lblMessage.Content = strMsg.ToString();
                                    text.Text = this.lblMessage.Content.ToString();
                                    statusBar1.Items.Add(text);

                                    TextBlock textSelmerel = new TextBlock();
                                    textSelmerel.Text = "All rights reserved.@2021 Selmerel Tech.";
                                    statusBar1.Items.Add(textSelmerel);
                                }
                            }
                        }
                    }
                }
                // These controls are disabled on every i32Flag 2 call, even when no tracked serial
                // matched.
                btnDebug.IsEnabled = false;
                btnStartBw.IsEnabled = false;
                btn_ReadID.IsEnabled = false;
                btn_WriteID.IsEnabled = false;
                btn_OnOffTest.IsEnabled = false;
                m_bFindDev = false;
            }

            return true;
        }

        /// <summary>
        /// Selects the device by serial, then loads the debugger config from a fixed relative path.
        /// It returns true only if both steps succeed. The hub and port arguments are not read
        /// here.
        /// </summary>
        private bool PluginUSBDevice(string lpszDeviceSN, ushort wHubIndex, ushort wPortIndex)
        {

            bool ret = false;
            
            ret = DllDebuggerAPI.DLL_GPL32DownloaderSelectDevice(lpszDeviceSN);
            if (!ret)
                return false;



            string strPath = "\\conf\\FS9236AS_Debugger.conf";
            ret = InitUserConfig(strPath);
            if (!ret)
                return false;
            return ret;

        }

        /// <summary>
        /// Unplugs the device using the hub and port held in m_wHubIndex and m_wPortIndex, not
        /// values tied to lpszDeviceSN, and returns whether the DLL call succeeded.
        /// </summary>
        private bool PulloutUSBDevice(string lpszDeviceSN)
        {
            if (!DllDebuggerAPI.DLL_GPL32DownloadPlugOutDevice(m_wHubIndex, m_wPortIndex, lpszDeviceSN))
                return false;
            return true;
        }

        /// <summary>
        /// Copies the readings that the polling loop stores in the m_ fields into the controls. It
        /// needs the seven-slot status bar from EnumDevice: with fewer than six items, the index
        /// accesses below throw.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {

            // The motor status is shown as two hex digits. For example, 5 becomes "0x05".
            this.textBox_MotorStatus.Text = "0x" + m_byMotorStatus.ToString("X2");
            StringBuilder strMsg = new StringBuilder();
            strMsg.Capacity = 30;
            GetMotorStatusByIndex(strMsg, m_byMotorStatus);
            this.lblMessage.Content = strMsg.ToString();
            TextBlock tbMsg = new TextBlock();
            // Slot 5 is the message TextBlock. The new instance created on the line above is
            // immediately replaced by the existing item.
            tbMsg = (TextBlock)statusBar1.Items[5];
            tbMsg.Text = this.lblMessage.Content.ToString();
            statusBar1.Items.Refresh();


            // In the fault state the indicator turns red, and both fault codes appear in their
            // text boxes as decimal numbers.
            if (m_byMotorStatus == (byte)E_STATE_DEFINE.MS_FAULT)
            {
                this.flagEllipse.Background = Brushes.Red;
                this.flagEllipse.BorderBrush = Brushes.Red;

                StringBuilder strStatus = new StringBuilder();
                strStatus.Capacity = 30;
                GetFaultStringByIndex(strStatus, m_byFaultStatus);
                textBox_FaultStatus.Text = m_byFaultStatus.ToString();
                GetFaultStringByIndex2(strStatus, m_byFaultStatus2);
                textBox_FaultStatus2.Text = m_byFaultStatus2.ToString();

                if (this.m_eBtnOptType == E_BtnOptType.eBtn_OPT_ON_OFF_TEST)
                {
                    // When stop-on-fault is set, the on-off test is marked as cancelled.
                    if (m_bIsFaultStop == true)
                    {
                        m_bCanceled = true;
                    }

                    if (m_byFaultStatus != 0)
                    {
                        // A fault is counted only when its code differs from the last one
                        // recorded, so a fault that persists across many ticks adds one to the
                        // count, not one per tick.
                        if (m_byOldFaultVal != m_byFaultStatus)
                        {
                            // The post-increment returns the old value, so the field is read again
                            // to display the new one. Example: wFailCnt 3 becomes 4, and "4" is
                            // shown.
                            ushort i16FailCnt = m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt++;
                            i16FailCnt = m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt;
                            textBox_FailCnt.Text = i16FailCnt.ToString();
                            // The number of test cycles executed when the failure happened is kept
                            // alongside the count.
                            m_wFailRealCnt = m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt;

                            m_byOldFaultVal = m_byFaultStatus;
                            OutputDebugString("old_val" + m_byOldFaultVal.ToString());
                            /*return default stop*/
                            byte byStopMode = 0;
                            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = byStopMode;
                            // The speed control value is set to 0 before the debug operation runs.
                            // The fail remark and the Excel save at m_strFilePath follow.
                            int ret = this.ExecuteDebugOperation();

                            string strPath = this.m_strFilePath;
                            m_strFailRemark = strStatus.ToString();
                            OutputDebugString(m_strFailRemark);
                            this.SaveAsExcel(strPath);
                        }
                    }
                    else
                    {
                        /*clear old_data*/
                        m_byOldFaultVal = 0;
                        // A zero fault code resets the remembered value, so the next nonzero code
                        // is counted even if it matches the earlier one.
                        OutputDebugString("clear old_val");
                    }
                }
            }
            else
            {
                // Outside the fault state, the indicator turns green only while the motor turns.
                // At speed 0 it keeps its previous colour.
                if (m_wRunningSpeed > 0)
                {
                    BrushConverter bc = new BrushConverter();
                    Brush _brush = (Brush)bc.ConvertFromString("#FF73be1d");
                    this.flagEllipse.Background = _brush;
                    this.flagEllipse.BorderBrush = _brush;
                }

                StringBuilder strStatus = new StringBuilder();
                strStatus.Capacity = 30;
                GetFaultStringByIndex(strStatus, m_byFaultStatus);
                textBox_FaultStatus.Text = m_byFaultStatus.ToString();
                // In this branch only the first fault code reaches a text box.
                // textBox_FaultStatus2 is left unchanged.
                GetFaultStringByIndex2(strStatus, m_byFaultStatus2);
            }

            // The raw speed is scaled so that 32768 equals m_fMotorSpeedBase, and the result is
            // truncated to a uint. Example: raw 16384 with a base of 3000 gives 0.5 × 3000 = 1500.
            uint u32Speed = (uint)((m_wRunningSpeed * 1.0f / 32768) * m_fMotorSpeedBase);


            Ellipse flag1 = new Ellipse();
            // Slot 4 is the status bar dot. It is recoloured to match flagEllipse.
            flag1 = (Ellipse)statusBar1.Items.GetItemAt(4);
            flag1.Fill = this.flagEllipse.Background;
            statusBar1.Items.Refresh();
           

            this.textBox_TargetSpeed.Text = u32Speed.ToString();
            // Each register is shown as four hex digits. For example, 6699 becomes "0x1A2B".
            string strMotorPara = string.Format("0x{0:X4}", m_wTheta);
            this.textBox_THETA.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wOmega);
            this.textBox_OMEGA.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wUDCVal);
            this.textBox_UDC.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wIPDPositionVal);
            this.textBox_IPDPOSITION.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wWOUTVal);
            this.textBox_WOUT.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wUQVal);
            this.textBox_UQ.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wUDVal);
            this.textBox_UD.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wIA_MaxVal);
            this.textBox_IA_MAX.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wIB_MaxVal);
            this.textBox_IB_MAX.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wIC_MaxVal);
            this.textBox_IC_MAX.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wIA_ARefVal);
            this.textBox_IA_AREF.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wIB_ARefVal);
            this.textBox_IB_AREF.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wIC_ARefVal);
            this.textBox_IC_AREF.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wEmfVal);
            this.textBox_EMF.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wPwmReal);
            this.textBox_PWM_REAL.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wIQFDBVal);
            this.textBox_IQFDB.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wTimArrVal);
            this.textBox_tim_arr.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wTrip);
            this.textBox_ITRIP.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wPower);
            this.textBox_POWER.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wHallOmega);
            this.textBox_HallOmega.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wRsv);
            this.textBox_RSV.Text = strMotorPara;
            strMotorPara = string.Format("0x{0:X4}", m_wSpdCtrl);
            this.textBox_StatusReg_SpdCtrl.Text = strMotorPara;

            // The slider limit is shifted left by 8 to match the raw WOUT scale. For example,
            // slider 10 gives 2560, so a WOUT of 0x0A00 or more turns the indicator red while
            // com_LimitEn has index 1 selected. Nothing in this method turns it back.
            int iTrip = Convert.ToInt32(slider_LimitITrip.Value);
            iTrip <<= 8;
            int iCurrent = Convert.ToInt32(m_wWOUTVal);
            if ((iCurrent >= iTrip) && (com_LimitEn.SelectedIndex == 1))
            {
                this.ellipse_lcp.Background = Brushes.Red;
                this.ellipse_lcp.BorderBrush = Brushes.Red;
            }
        }

        /// <summary>
        /// Runs as the BackgroundWorker's DoWork handler. It sets the communication mode, then
        /// polls the device in a loop until cancelled or until a read fails. The return value is 2
        /// if setup fails, -1 on cancellation and 1 after a failed pass.
        /// </summary>
        private int ComputeFibonacci(Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            int n = (int)e.Argument;
            int ret = 0;

            byte byCommSelectMode = 0;
            m_byFaultCnt = 0;
            DllDebuggerAPI.S_ByteArrayDef sStatusBytesArray;
            sStatusBytesArray = new DllDebuggerAPI.S_ByteArrayDef();
            // The status buffer holds 64 bytes. The decoding below reads offsets up to 48.
            sStatusBytesArray.byStatusBuf = new byte[64];

            byte eCommSelect = (byte)E_COMM_SELECT_DEFINE.E_COMM_SET_COMMAND;
            byte identify = 2;

            // If the DLL refuses the command-mode setting, the loop never starts and 2 is
            // returned.
            bool bFlag = DllDebuggerAPI.DLL_GPLB32SetOptType(eCommSelect, identify);
            if (!bFlag)
            {
                ret = 2;
                return ret;
            }

            DllDebuggerAPI.S_PreReg regStru = new DllDebuggerAPI.S_PreReg();

            // Room is made for 384 register addresses and values.
            regStru.adwRegAdd = new uint[384];
            regStru.adwRegVal = new uint[384];

            ClearStatusReg();

            while (true)
            {
                OutputDebugString("While true\r\n");
                try
                {
                    // Cancellation is checked once per pass, so a pending cancel waits out any
                    // fault sleep from the previous pass.
                    if (bw.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return -1;
                    }
                    uint u32ByteCnt = 64;
                    int i32Cnt = arrDeviceSN.Count;
                    string strSN;
                    // The first tracked serial is used. If none is tracked, a fixed default name
                    // is used instead.
                    if (0 != i32Cnt)
                        strSN = Enumerable.First<string>(arrDeviceSN);
                    else
                        strSN = "Selmerel Device1";

                    // Reads happen only while _sTotalStepCnt is positive. When it is not, ret and
                    // the buffer keep their values from the previous pass.
                    if (DllDebuggerAPI._sTotalStepCnt > 0)
                    {
                        u32ByteCnt = 2;

                        ret = DllDebuggerAPI.DLL_GPLB32DownloaderGetNandID(strSN, u32ByteCnt, ref sStatusBytesArray, 2);
                        if(ret == 0)
                        {
                            // The two speed-control bytes are combined high byte first. For
                            // example, 0x01 and 0x2C give 0x012C.
                            m_wSpdCtrl = (ushort)(sStatusBytesArray.byStatusBuf[0] << 8);
                            m_wSpdCtrl |= sStatusBytesArray.byStatusBuf[1];
                        }

                        u32ByteCnt = 64;
                        // Up to three 64-byte reads are made per pass. Each one also checks the
                        // communication status.
                        for (int j = 0; j < 3; ++j)
                        {

                            ret = DllDebuggerAPI.DLL_GPLB32DownloaderGetNandID(strSN, u32ByteCnt, ref sStatusBytesArray, 50);
                            if (ret != 0)
                            {
                                // A failed read restores the read thread and reports the failure.
                                // The report closes itself after a timeout when m_isExitMsgBoxAuto
                                // is set. ret becomes 1, which ends the outer loop below.
                                RestoreReadThread();
                                if (m_isExitMsgBoxAuto)
                                    MessageBoxTimeoutA(new System.IntPtr(0), "usb communication fail.", "", 0, 0, AUTO_EXIT_MSG_BOX_TIME);
                                else
                                    MessageBox.Show("usb communication fail.");
                                ret = 1;
                                break;
                            }

                            // The status is cleared before GetCommStatusCmd, so a value of 1
                            // afterwards comes from this call and not from an earlier pass.
                            m_byCommunicationStatus = (byte)0;
                            regStru.byRegisterNum = 2;
                            regStru.adwRegVal[0] = 0;//bit0--devicechipid
                            regStru.adwRegVal[1] = 1;//bit0--current_speed_cmd
                            ret = this.GetCommStatusCmd();	
                            if (ret != 0)
                            {
                                RestoreReadThread();
                                OutputDebugString("While--ret!=0--2\r\n");
                                if (m_isExitMsgBoxAuto)
                                    MessageBoxTimeoutA(new System.IntPtr(0), "usb communication fail.", "", 0, 0, AUTO_EXIT_MSG_BOX_TIME);
                                else
                                    MessageBox.Show("usb communication fail.");
                                ret = 1;
                                break;
                            }

                            // Status 1 leads to another read. On the second read (j == 1), the I2C
                            // address scan runs. If the status is still 1 after the scan, the pass
                            // fails with ret 1. Any other status ends the reads with the current
                            // ret.
                            if (m_byCommunicationStatus == 1)//i2c addr 0 or manully write para
                            {
                                if (j == 1)
                                {
                                    ret = this.ScanI2CAddrDevID();	//check I2C special addr return ret=0(no fail)
                                    if (ret != 0)
                                    {
                                        if (m_isExitMsgBoxAuto)
                                            MessageBoxTimeoutA(new System.IntPtr(0), "usb communication fail.", "", 0, 0, AUTO_EXIT_MSG_BOX_TIME);
                                        else
                                            MessageBox.Show("usb communication fail.");
                                        ret = 1;
                                        break;
                                    }

                                    if(m_byCommunicationStatus == 1)
                                    {
                                        ret = 1;
                                        break;
                                    }
                                }
                            }
                            else//some fault or i2c timeout
                            {
                                break;
                            }

                        }
                    }
                    // Only a pass with ret 0 goes on to decode the buffer. Otherwise i32Test is
                    // cleared and the loop exits, returning 1.
                    if (ret == 0)
                    {
                        ret = 0;
                        i32Test = 1;
                    }
                    else
                    {
                        OutputDebugString("While--ret!=0--3\r\n");
                        ret = 1;
                        i32Test = 0;
                        break;
                    }


                    // Byte 0 is the motor status, byte 1 the first fault code and byte 48 the
                    // second. Bytes 2 to 43 form 16-bit values, high byte first. Example: bytes 4
                    // and 5 of 0x40 and 0x00 give a running speed of 0x4000 = 16384.
                    m_byMotorStatus = sStatusBytesArray.byStatusBuf[0];
                    m_byFaultStatus = sStatusBytesArray.byStatusBuf[1];
                    m_byFaultStatus2 = sStatusBytesArray.byStatusBuf[48];
                    m_wRunningSpeed = sStatusBytesArray.byStatusBuf[4];
                    m_wRunningSpeed <<= 8;
                    m_wRunningSpeed |= sStatusBytesArray.byStatusBuf[5];
                    // Omega reports the same raw value as the running speed.
                    m_wOmega = m_wRunningSpeed;
                    m_wTheta = sStatusBytesArray.byStatusBuf[2];
                    m_wTheta <<= 8;
                    m_wTheta |= sStatusBytesArray.byStatusBuf[3];
                    m_wUDCVal = sStatusBytesArray.byStatusBuf[6];
                    m_wUDCVal <<= 8;
                    m_wUDCVal |= sStatusBytesArray.byStatusBuf[7];
                    m_wIPDPositionVal = sStatusBytesArray.byStatusBuf[8];
                    m_wIPDPositionVal <<= 8;
                    m_wIPDPositionVal |= sStatusBytesArray.byStatusBuf[9];
                    m_wWOUTVal = sStatusBytesArray.byStatusBuf[10];
                    m_wWOUTVal <<= 8;
                    m_wWOUTVal |= sStatusBytesArray.byStatusBuf[11];
                    m_wUQVal = sStatusBytesArray.byStatusBuf[12];
                    m_wUQVal <<= 8;
                    m_wUQVal |= sStatusBytesArray.byStatusBuf[13];
                    m_wUDVal = sStatusBytesArray.byStatusBuf[14];
                    m_wUDVal <<= 8;
                    m_wUDVal |= sStatusBytesArray.byStatusBuf[15];
                    m_wIA_MaxVal = sStatusBytesArray.byStatusBuf[16];
                    m_wIA_MaxVal <<= 8;
                    m_wIA_MaxVal |= sStatusBytesArray.byStatusBuf[17];
                    m_wIB_MaxVal = sStatusBytesArray.byStatusBuf[18];
                    m_wIB_MaxVal <<= 8;
                    m_wIB_MaxVal |= sStatusBytesArray.byStatusBuf[19];
                    m_wIC_MaxVal = sStatusBytesArray.byStatusBuf[20];
                    m_wIC_MaxVal <<= 8;
                    m_wIC_MaxVal |= sStatusBytesArray.byStatusBuf[21];
                    m_wIA_ARefVal = sStatusBytesArray.byStatusBuf[22];
                    m_wIA_ARefVal <<= 8;
                    m_wIA_ARefVal |= sStatusBytesArray.byStatusBuf[23];
                    m_wIB_ARefVal = sStatusBytesArray.byStatusBuf[24];
                    m_wIB_ARefVal <<= 8;
                    m_wIB_ARefVal |= sStatusBytesArray.byStatusBuf[25];
                    m_wIC_ARefVal = sStatusBytesArray.byStatusBuf[26];
                    m_wIC_ARefVal <<= 8;
                    m_wIC_ARefVal |= sStatusBytesArray.byStatusBuf[27];
                    m_wEmfVal = sStatusBytesArray.byStatusBuf[28];
                    m_wEmfVal <<= 8;
                    m_wEmfVal |= sStatusBytesArray.byStatusBuf[29];
                    m_wPwmReal = sStatusBytesArray.byStatusBuf[30];
                    m_wPwmReal <<= 8;
                    m_wPwmReal |= sStatusBytesArray.byStatusBuf[31];
                    m_wIQFDBVal = sStatusBytesArray.byStatusBuf[32];
                    m_wIQFDBVal <<= 8;
                    m_wIQFDBVal |= sStatusBytesArray.byStatusBuf[33];
                    m_wTimArrVal = sStatusBytesArray.byStatusBuf[34];
                    m_wTimArrVal <<= 8;
                    m_wTimArrVal |= sStatusBytesArray.byStatusBuf[35];
                    m_wTrip = sStatusBytesArray.byStatusBuf[36];
                    m_wTrip <<= 8;
                    m_wTrip |= sStatusBytesArray.byStatusBuf[37];
                    m_wPower = sStatusBytesArray.byStatusBuf[38];
                    m_wPower <<= 8;
                    m_wPower |= sStatusBytesArray.byStatusBuf[39];
                    m_wHallOmega = sStatusBytesArray.byStatusBuf[40];
                    m_wHallOmega <<= 8;
                    m_wHallOmega |= sStatusBytesArray.byStatusBuf[41];
                    m_wRsv = sStatusBytesArray.byStatusBuf[42];
                    m_wRsv <<= 8;
                    m_wRsv |= sStatusBytesArray.byStatusBuf[43];

                    // After an earlier fault, a stopped motor sets ret to 1. The fault branch
                    // below resets it to 0 if the motor is still in the fault state. Otherwise,
                    // ret 1 carries into the next pass and is used only if that pass makes no
                    // reads.
                    if (m_byFaultCnt == 1 && m_wRunningSpeed == 0)
                    {
                        OutputDebugString("While--ret!=0--4\r\n");
                        ret = 1;
                    }

      
                    // While the fault state lasts, the loop sleeps between polls: 800 ms for fault
                    // codes 4 or 8, and 5 s for any other code. It also records that a fault
                    // occurred and which code it was.
                    if (m_byMotorStatus == (byte)(E_STATE_DEFINE.MS_FAULT))
                    {
                        OutputDebugString("While--ms fault\r\n");
                        ret = 0;
                        if (m_byFaultStatus == 4 || m_byFaultStatus == 8)
                        {
                            OutputDebugString("While--U/O vol\r\n");
                            Thread.Sleep(800);
                        }
                        else
                        {
                            Thread.Sleep(5 * 1000);
                        }
                        m_byFaultCnt = 1;
                        m_byPreFaultCode = m_byFaultStatus;
                    }
                }
                catch (Exception ex)
                {

                }
            }

            // This is reached only by breaking out of the loop after a failed pass, when ret is 1.
            return ret;
        }
    }
}
