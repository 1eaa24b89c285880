/*
 * Loads a motor parameter set into a chip through the DllDebuggerAPI USB debugger, starts or stops
 * a background run, drives an on/off toggle test, and checks several motor parameter text boxes.
 * ExecuteDebugOpt first calls InitParamBeforeDebug, which reads the UI into m_sMotorParamCfg, runs
 * CalculateParam and packs 62 address/value pairs into sPreReg. It then merges bits read back from
 * the chip into the first three values and writes 57 registers, then the last 5. Unless
 * speed-control mode is 2, it clears bit 0 of register 0x04, then starts timer and the
 * BackgroundWorker bw. ExecuteStopOperation cancels the worker and restores button states, and the
 * on/off test parses its five boxes before starting timeThread. The parameter text boxes are reset
 * to a loaded or resource default when their input is out of range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Data.OleDb;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;
using System.Data;

using System.Windows.Input;
namespace TelviLix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns 1 when CalculateParam fails and 0 otherwise. Speed control and motor direction
        /// are backed up before ConverUIToParam overwrites them from the UI. They are put back when
        /// the on/off test is enabled or the pending operation is STOP, since the condition reduces
        /// to (byOnOffTestEn == 1 || m_eBtnOptType == STOP). Direction is restored only while
        /// checkBox_DirSwitch is ticked.
        /// </summary>
        private int InitParamBeforeDebug()
        {
            byte byBackupSpdCtrl = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl;
            byte byBackupDir = m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir;
            ConverUIToParam();
            if (!((m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn != 1) && (m_eBtnOptType != E_BtnOptType.eBtn_OPT_STOP)))
            {
                m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = byBackupSpdCtrl;
                if (checkBox_DirSwitch.IsChecked == true) m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir = byBackupDir;
            }


            bool bResult = false;
            bResult = CalculateParam();
            if (!bResult) return 1;

            int nIndex = 0;
            // Index 0..56 gets addresses 0x85..0xBD (0x85 + 56 = 0xBD), and indices 57..61 get 4,
            // 6, 2, 3 and 0xF2. Each value is m_byEfuseArr at the same index, so that array and
            // both sPreReg arrays need at least 62 entries.
            sPreReg.byRegisterNum = 62;
            byte byRegAdd = 0;
            for (nIndex = 0; nIndex < sPreReg.byRegisterNum; nIndex++)
            {
                if (nIndex <= 56)
                    sPreReg.adwRegAdd[nIndex] = (uint)(0x85 + nIndex);
                else
                {
                    if (nIndex == 57) byRegAdd = 4;
                    else if (nIndex == 58) byRegAdd = 6;
                    else if (nIndex == 59) byRegAdd = 2;
                    else if (nIndex == 60) byRegAdd = 3;
                    else byRegAdd = 0xF2;
                    sPreReg.adwRegAdd[nIndex] = byRegAdd;
                }
                sPreReg.adwRegVal[nIndex] = m_byEfuseArr[nIndex];
            }


            return 0;
        }
        /// <summary>
        /// Returns 0 on success. It returns 1 when parameters fail or a device is not ready, and 2
        /// when setting the operation type fails or the first read fails; otherwise it returns the
        /// last pass-through code. Several early returns leave the loop over m_DevList before later
        /// devices are handled. With an empty m_DevList the loop is skipped and the 0 from
        /// InitParamBeforeDebug is returned.
        /// </summary>
        int ExecuteDebugOpt()
        {

            int nRet = 1;
            bool bResult = false;
            nRet = InitParamBeforeDebug();
            if (nRet != 0) return nRet;


            //main logic start
            bResult = true;//initialzip state machine first
            // The status bar is rebuilt in a fixed order: label, device text, time label, time,
            // ellipse, status text, progress bar. The bar's position 6 is fetched later through
            // GetItemAt(6), so inserting or removing an item before it breaks those casts.
            statusBar1.Items.Clear();
            System.Windows.Controls.TextBlock textBlock_DevType = new System.Windows.Controls.TextBlock();
            textBlock_DevType.Text = "Device:";
            textBlock_DevType.Width = 50;
            textBlock_DevType.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            statusBar1.Items.Add(textBlock_DevType);

            System.Windows.Controls.TextBlock textBlock_DevSN = new System.Windows.Controls.TextBlock();
            textBlock_DevSN.Text = "Debugging...";
            textBlock_DevSN.Width = 80;
            textBlock_DevSN.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            textBlock_DevSN.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            statusBar1.Items.Add(textBlock_DevSN);

            System.Windows.Controls.TextBlock textBlock_ElaspsTimeLabel = new System.Windows.Controls.TextBlock();
            textBlock_ElaspsTimeLabel.Text = "Elaps Time:";
            textBlock_ElaspsTimeLabel.Width = 80;
            statusBar1.Items.Add(textBlock_ElaspsTimeLabel);

            System.Windows.Controls.TextBlock textBlock_ElaspsTime = new System.Windows.Controls.TextBlock();
            textBlock_ElaspsTime.Text = "00:00:00";
            textBlock_ElaspsTime.Width = 80;
            statusBar1.Items.Add(textBlock_ElaspsTime);

            System.Windows.Shapes.Ellipse ellipseElement = new System.Windows.Shapes.Ellipse();
            ellipseElement.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            ellipseElement.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            ellipseElement.Width = 12;
            ellipseElement.Height = 12;
            ellipseElement.Fill = System.Windows.Media.Brushes.YellowGreen;
            statusBar1.Items.Add(ellipseElement);

            System.Windows.Controls.TextBlock textBlock_Status = new System.Windows.Controls.TextBlock();
            StringBuilder sbMsg = new StringBuilder();
            sbMsg.Capacity = 30;
            // sbMsg first gets the motor status text for index 4. The same builder is then handed
            // to both fault-string lookups below.
            GetMotorStatusByIndex(sbMsg, 4);
            textBlock_Status.Text = sbMsg.ToString();
            textBlock_Status.Width = 80;
            statusBar1.Items.Add(textBlock_Status);

            System.Windows.Controls.ProgressBar pgBarTransChip = new System.Windows.Controls.ProgressBar();
            pgBarTransChip.Width = 600;
            pgBarTransChip.Height = 18;
            Duration duration = new Duration(TimeSpan.FromSeconds(1));
            DoubleAnimation doubleAnimation = new DoubleAnimation(20, duration);
            // Animates Value from its current value to 20 over one second; with the default
            // maximum of 100 this shows 20%.
            pgBarTransChip.BeginAnimation(System.Windows.Controls.Primitives.RangeBase.ValueProperty, doubleAnimation);
            ToolTip tpBarComm = new System.Windows.Controls.ToolTip();
            tpBarComm.Content = "downloading: 20%";
            pgBarTransChip.ToolTip = tpBarComm;
            statusBar1.Items.Add(pgBarTransChip);
            //chek fault
            m_byFaultStatus = 0;
            m_byFaultStatus2 = 0;

            textBox_FaultStatus.Text = m_byFaultStatus.ToString();
            GetFaultStringByIndex(sbMsg, m_byFaultStatus);

            m_byFaultStatus2 = 0;
            textBox_FaultStatus2.Text = m_byFaultStatus2.ToString();
            GetFaultStringByIndex2(sbMsg, m_byFaultStatus2);
            SurspendReadThread();
            int nDevIndex;
            int nIndex = 0;
            i32OptVal = 0;

            for (nDevIndex = 0; nDevIndex < m_DevList.Count; nDevIndex++)
            {

                string strDevSn = m_DevList.ElementAt(nDevIndex).m_strDevSN;
                // A device that finished its previous task is reset to ready. Any other state that
                // is not ready ends the whole operation with 1.
                if (m_DevList.ElementAt(nDevIndex).DevWorkState == CDevListItemData.WORKER_STATE.WS_ENDEDTASK)
                    m_DevList.ElementAt(nDevIndex).DevWorkState = CDevListItemData.WORKER_STATE.WS_READY;

                if (m_DevList.ElementAt(nDevIndex).DevWorkState != CDevListItemData.WORKER_STATE.WS_READY) return 1;

                m_dwOkFailFlag = 0;// the flag used to judge if ok or failed
                dtBeginTime = DateTime.Now;//record test begin time
                nRet = SetCurrentDevID();

                byte byType = 4;
                byte byPara = 19;
                
                bResult = DllDebuggerAPI.DLL_GPLB32SetOptType(byType, byPara);
                if (!bResult)
                {
                    nRet = 2;
                    break;
                }
                // Copies the first three addresses (0x85..0x87) with zeroed values and passes them
                // with mode 0. Afterwards adwRegVal is used as the chip's current contents.
                sPreCcfgReg.byRegisterNum = 3;
                for (int i = 0; i < sPreCcfgReg.byRegisterNum; i++)
                {
                    sPreCcfgReg.adwRegAdd[i] = sPreReg.adwRegAdd[i];
                    sPreCcfgReg.adwRegVal[i] = 0x00;
                }

                nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreCcfgReg);
                if (nRet != 0)
                {
                    nRet = 2;
                    break;
                }
                // Register 0 keeps its top two computed bits and takes the low six from the chip:
                // computed 0xC5 and chip 0x2A give 0xC0 | 0x2A = 0xEA. Register 1 keeps every
                // computed bit and ORs in the chip bits under mask 0xB7; register 2 ORs both whole
                // bytes.
                byte byTempVal = (byte)sPreCcfgReg.adwRegVal[0];
                byTempVal = (byte)(byTempVal & 0x3F);
                sPreReg.adwRegVal[0] = (byte)(sPreReg.adwRegVal[0] & 0xC0 | byTempVal);

                byTempVal = (byte)sPreCcfgReg.adwRegVal[1];
                byTempVal = (byte)(byTempVal & 0xB7);
                sPreReg.adwRegVal[1] = (byte)(sPreReg.adwRegVal[1] & 0xFF | byTempVal);

                byTempVal = (byte)sPreCcfgReg.adwRegVal[2];
                byTempVal = (byte)(byTempVal & 0xFF);
                sPreReg.adwRegVal[2] = (byte)(sPreReg.adwRegVal[2] & 0xFF | byTempVal);

                //exchange parameter  with chip reg
                nIndex = 0;
                // Only the first 57 entries are written here, with up to three attempts. A
                // pass-through or status error shows a message; it retries when the new on/off
                // test is ticked and returns otherwise. A communication status other than 1 counts
                // as success and leaves the loop. On the second attempt with status 1, the I2C
                // address scan runs, and a failed scan or a status still at 1 returns.
                sPreReg.byRegisterNum = 57;
                for (nIndex = 0; nIndex < 3; nIndex++)//Check Comm States
                {
                    nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreReg);
                    nRet |= GetCommStatus();
                    if (nRet != 0)
                    {
                        string strMsg = "usb communication fail";
                        if (m_isExitMsgBoxAuto)
                            MessageBoxTimeoutA(IntPtr.Zero, strMsg, "EDO", 0, 0, AUTO_EXIT_MSG_BOX_TIME);
                        else
                            MessageBox.Show(strMsg, "EDO");
                        if (checkBox_EnNewOnOffTest.IsChecked == true)
                            continue;
                        else
                            return nRet;
                    }
                    
                    if (m_byCommunicationStatus == 1)
                    {
                        if (nIndex == 1)//Scan AllAddr device 
                        {
                            nRet = ScanI2CAddrDevID();
                            if (nRet != 0)
                            {
                                string strMsg = "usb communication fail";
                                if (m_isExitMsgBoxAuto)
                                    MessageBoxTimeoutA(IntPtr.Zero, strMsg, "EDO Scan", 0, 0, AUTO_EXIT_MSG_BOX_TIME);
                                else
                                    MessageBox.Show(strMsg, "EDO Scan", MessageBoxButton.OK);
                                return nRet;
                            }
                            if (m_byCommunicationStatus == 1)
                            {
                                return nRet;
                            }
                        }
                    }
                    else
                        break;
                }
                // nIndex reaches 3 only when all three attempts ran without a break. With the
                // on/off test ticked this marks the run cancelled, yet the remaining writes below
                // still go ahead.
                if (checkBox_EnNewOnOffTest.IsChecked == true && nIndex == 3) { m_bCanceled = true; }


                System.Windows.Controls.ProgressBar pgBarTransChip1 = new System.Windows.Controls.ProgressBar();

                // Takes the progress bar added earlier at status bar index 6 and animates it to
                // 70%.
                pgBarTransChip1 = (System.Windows.Controls.ProgressBar)statusBar1.Items.GetItemAt(6);
                Duration duration1 = new Duration(TimeSpan.FromSeconds(1));
                DoubleAnimation doubleAnimation1 = new DoubleAnimation(70, duration1);
                pgBarTransChip1.BeginAnimation(System.Windows.Controls.Primitives.RangeBase.ValueProperty, doubleAnimation1);
                ToolTip tpBarComm1 = new System.Windows.Controls.ToolTip();
                tpBarComm1.Content = "downloading:70%";
                pgBarTransChip1.ToolTip = tpBarComm1;
                statusBar1.Items.Refresh();

                // The second stage copies entries 57..61 (addresses 4, 6, 2, 3, 0xF2) into
                // sPreCcfgReg. It sets sPreReg.byRegisterNum back to 57 + 5 = 62.
                sPreCcfgReg.byRegisterNum = 5;
                sPreReg.byRegisterNum = 57;
                sPreReg.byRegisterNum += sPreCcfgReg.byRegisterNum;
                byte byBackSpdCtrl = 0;
                for (nIndex = 0; nIndex < sPreCcfgReg.byRegisterNum; nIndex++)
                {
                    sPreCcfgReg.adwRegAdd[nIndex] = sPreReg.adwRegAdd[57 + nIndex];
                    sPreCcfgReg.adwRegVal[nIndex] = sPreReg.adwRegVal[57 + nIndex];
                }

                bResult = DllDebuggerAPI.DLL_GPLB32SetOptType(1, 2);//type is still send pre set reg
                if (!bResult)
                {
                    nRet = 2;
                    break;
                }

                // _sTotalStepCnt is a shared counter on DllDebuggerAPI that the start path sets to
                // 1 and cancel sets to 0. When the worker is still running it is zeroed, with a 10
                // ms pause, before the write.
                if (!bw.IsBusy)
                {
                    nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreCcfgReg);
                }
                else
                {
                    DllDebuggerAPI._sTotalStepCnt = 0;
                    Thread.Sleep(10);
                    nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreCcfgReg);
                }
                if (nRet != 0)
                    break;

                System.Windows.Controls.ProgressBar pgBarTransChip2 = new System.Windows.Controls.ProgressBar();

                pgBarTransChip2 = (System.Windows.Controls.ProgressBar)statusBar1.Items.GetItemAt(6);
                Duration duration2 = new Duration(TimeSpan.FromSeconds(1));
                DoubleAnimation doubleAnimation2 = new DoubleAnimation(90, duration2);
                pgBarTransChip2.BeginAnimation(System.Windows.Controls.Primitives.RangeBase.ValueProperty, doubleAnimation2);
                ToolTip tpBarComm2 = new System.Windows.Controls.ToolTip();
                tpBarComm2.Content = "downloading:90%";
                pgBarTransChip2.ToolTip = tpBarComm2;
                statusBar1.Items.Refresh();

                byBackSpdCtrl = 1; //进入上电toggle和裸片调试模式下
                // When bySpdCtrlMd is not 2, register 0x04 is read and written back with bit 0
                // cleared. For example, a read of 0x05 is written as 0x04. Only the write result
                // is checked; if it fails, a message appears and the method returns 2.
                byte byOvrdMd = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
                if (byOvrdMd != 2)//外部脉冲控制模式下不需要此步骤
                {
                    //send the start clear intial spd override cmnd
                    sPreCcfgReg.byRegisterNum = 1;
                    sPreCcfgReg.adwRegAdd[0] = 0x04;
                    sPreCcfgReg.adwRegVal[0] = 0x00;
                    byBackSpdCtrl = 0;
                    bResult = DllDebuggerAPI.DLL_GPLB32SetOptType(1, 2);//type is still send pre set reg
                    nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreCcfgReg);
                    byBackSpdCtrl = (byte)sPreCcfgReg.adwRegVal[0];
                    sPreCcfgReg.adwRegVal[0] = (uint)(byBackSpdCtrl & 0xfe);
                    nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreCcfgReg);
                    if (nRet != 0)
                    {
                        MessageBox.Show("clear override fail..");
                        return 2;
                    }
                }

                System.Windows.Controls.ProgressBar pgBarTransChip3 = new System.Windows.Controls.ProgressBar();

                pgBarTransChip3 = (System.Windows.Controls.ProgressBar)statusBar1.Items.GetItemAt(6);
                Duration duration3 = new Duration(TimeSpan.FromSeconds(1));
                DoubleAnimation doubleAnimation3 = new DoubleAnimation(100, duration3);
                pgBarTransChip3.BeginAnimation(System.Windows.Controls.Primitives.RangeBase.ValueProperty, doubleAnimation3);
                ToolTip tpBarComm3 = new System.Windows.Controls.ToolTip();
                tpBarComm3.Content = "100%, write register completely";
                pgBarTransChip3.ToolTip = tpBarComm3;
                statusBar1.Items.Refresh();

                m_byFaultStatus = 0;
                m_byFaultStatus2 = 0;
                // The worker gets i32OptVal, which is 0 here, and the timer starts with it only
                // when bw is idle. A worker that is still busy keeps running and no second run is
                // queued.
                DllDebuggerAPI._sTotalStepCnt = 1;
                if (!bw.IsBusy)
                {
                    timer.Start();
                    bw.RunWorkerAsync(i32OptVal);//task executed
                }

                var bc = new BrushConverter();
                Brush brushColor = (Brush)bc.ConvertFromString("#FF73be1d");
                flagEllipse.Background = brushColor;
                flagEllipse.BorderBrush = brushColor;

                lblMessage.Content = "Running...";


                // A nonzero idle time in the loaded config sets m_byStartTimeDelay to 1.
                if (m_sMotorParamCfg.m_sOtherParamS5Cfg.byIdleTime != 0) m_byStartTimeDelay = 1;
                // Both blink animations fade opacity from 1 to 0 in 0.5 s and reverse forever, one
                // full blink per second. myStoryboard is removed again in CancelBackWorker.
                da = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.5)));
                da.Name = "ani";
                //Increasing opacity attributes AutoReverse When true dynamic cycle
                da.AutoReverse = true;
                //Forever loop
                da.RepeatBehavior = RepeatBehavior.Forever;

                myStoryboard = new Storyboard();
                myStoryboard.Children.Add(da);

                Storyboard.SetTargetName(da, flagEllipse.Name);
                Storyboard.SetTargetProperty(da, new PropertyPath(System.Windows.Shapes.Ellipse.OpacityProperty));
                myStoryboard.Begin(flagEllipse, HandoffBehavior.SnapshotAndReplace, true);


                daStatusLed = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.5)));
                daStatusLed.Name = "ani";
                //Increasing opacity attributes AutoReverse When true dynamic cycle
                daStatusLed.AutoReverse = true;
                //Forever loop
                daStatusLed.RepeatBehavior = RepeatBehavior.Forever;

                myStaustStoryboard = new Storyboard();
                myStaustStoryboard.Children.Add(daStatusLed);

                Storyboard.SetTargetName(daStatusLed, StatusLed.Name);
                Storyboard.SetTargetProperty(daStatusLed, new PropertyPath(System.Windows.Shapes.Ellipse.OpacityProperty));
                // This storyboard targets the element named like StatusLed, but is begun with the
                // status bar ellipse as the containing object. CancelBackWorker does not stop it.
                myStaustStoryboard.Begin(ellipseElement, HandoffBehavior.SnapshotAndReplace, true);
            }
            return nRet;
        }
        /// <summary>
        /// Appends one row per call (time without year, executed count, description,
        /// m_byFaultStatus) to log\OnOffErrorInfo.csv under the application base directory.
        /// g_csvHelper is created with the path and column names on the first call and reused
        /// afterwards, so every later call writes through the same helper.
        /// </summary>
        public void RecordOnOffError2CSV(string errorInfo)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "log\\OnOffErrorInfo.csv";
            string[] strColumn = { "Time", "ExeCnt", "Desc", "Fault Code" };
            DataTable dtTemp = new DataTable();
            DataRow drItem = dtTemp.NewRow();
            foreach (var column in strColumn)
            {
                dtTemp.Columns.Add(column);
            }
            drItem["Time"] = DateTime.Now.ToString("MM/dd HH:mm:ss");
            drItem["ExeCnt"] = m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt;
            drItem["Desc"] = errorInfo;
            drItem["Fault Code"] = m_byFaultStatus;
            dtTemp.Rows.Add(drItem);

            if (g_csvHelper == null)
            {
                //如果目标csv路径不存在，则需要创建一个新的csv，并确认列名
                g_csvHelper = new CSVHelper(path, strColumn);
            }
            g_csvHelper.ExportDataTable2CSV(dtTemp);
        }
        /// <summary>
        /// Zeroes the shared step counter and asks bw to cancel; the worker stops only when its own
        /// code notices the request. It stops the timer and removes the flag blink. The 200 ms
        /// sleep blocks the calling thread.
        /// </summary>
        private void CancelBackWorker()
        {
            DllDebuggerAPI._sTotalStepCnt = 0;
            bw.CancelAsync();

            timer.Stop();
            if (myStoryboard != null) { myStoryboard.Remove(flagEllipse); myStoryboard = null; }
            Thread.Sleep(200);

        }
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Runs on a thread-pool thread, so ComputeFibonacci must not touch WPF controls directly.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Get the BackgroundWorker that raised this event.
            BackgroundWorker worker = sender as BackgroundWorker;
            // Assign the result of the computation
            // to the Result property of the DoWorkEventArgs
            // object. This is will be available to the 
            // RunWorkerCompleted eventhandler.
            e.Result = ComputeFibonacci(worker, e);
        }
        /// <summary>
        /// The STOP type is set first because InitParamBeforeDebug reads m_eBtnOptType; with STOP
        /// it restores the backed-up speed and direction.
        /// </summary>
        private void btnStartBw_Click(object sender, RoutedEventArgs e)
        {
            m_eBtnOptType = E_BtnOptType.eBtn_OPT_STOP;
            //should checkout is manual operation mode,after stop,must revert to manual OPT mode
            //should not close task,must supend it,so we can continue.
            ExecuteStopOperation();

        }
        /// <summary>
        /// Speed control is forced to 0 before ExecuteDebugOperation; that call's result is ignored
        /// and the method always returns true. If the on/off test is enabled,
        /// HandleOnoffDisplay(true) unlocks its controls. Otherwise the on/off button is disabled
        /// and debug and start are enabled. The run flags end as cancelled, not started and not
        /// stopping.
        /// </summary>
        bool ExecuteStopOperation()
        {
            byte byBackupSpdCtrl = 0;
            byBackupSpdCtrl = 0;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = byBackupSpdCtrl;
            int nRet = ExecuteDebugOperation();

            DllDebuggerAPI._sTotalStepCnt = 0;
            CancelBackWorker();

            timer.Stop();
            bool bIsMccFinished = true;

            // The variable is reused here to hold the on/off test enable flag, not a speed value.
            byBackupSpdCtrl = m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn;
            if (byBackupSpdCtrl == 1)
            {
                HandleOnoffDisplay(bIsMccFinished);

                // HandleOnoffDisplay(true) has just enabled btnDebug when the test flag is 1. This
                // line runs after it and disables the button again, so the order matters.
                btnDebug.IsEnabled = !bIsMccFinished;
            }
            else
            {
                btn_OnOffTest.IsEnabled = !bIsMccFinished;
                btnDebug.IsEnabled = bIsMccFinished;
                btnStartBw.IsEnabled = bIsMccFinished;
            }

            m_bCanceled = true;
            m_bStartFlag = false;
            m_bStopFlag = false;
            return true;

        }
        /// <summary>
        /// Applies the tick to the input boxes and buttons, then mirrors it into byOnOffTestEn.
        /// ExecuteStopOperation and HandleOnoffDisplay read that field.
        /// </summary>
        private void checkBox_EnOnOffTest_Click(object sender, RoutedEventArgs e)
        {
            bool bChecked = false;
            if (checkBox_EnNewOnOffTest.IsChecked == true) bChecked = true;
            else bChecked = false;
            InitOnOffConfig(bChecked);

            if (bChecked)
                m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn = 1;
            else
                m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn = 0;
        }
        /// <summary>
        /// Enables the five on/off input boxes as bChecked says. With a device found and the test
        /// ticked, only the on/off button is usable. Otherwise debug and start follow m_bFindDev.
        /// A device counts as found once Read ID or Write ID has filled textBox_SetI2CAddr, the
        /// address these buttons talk to. Always returns true.
        /// </summary>
        bool InitOnOffConfig(bool bChecked)
        {
            textBox_StartDuty.IsEnabled = bChecked;
            textBox_StopDuty.IsEnabled = bChecked;
            textBox_StartDurationTime.IsEnabled = bChecked;
            textBox_StopDurationTime.IsEnabled = bChecked;
            textBox_TotalOnOffCnt.IsEnabled = bChecked;
            // With m_bFindDev true but an empty address box, bFindDev is false, so the on/off,
            // debug and start buttons all end disabled.
            bool bFindDev = m_bFindDev && textBox_SetI2CAddr.Text.Length != 0;
            if (bFindDev && bChecked)
            {
                //toggle操作开启时禁用其他所有功能的选择
                btn_OnOffTest.IsEnabled = true;
                btnDebug.IsEnabled = false;
                btnStartBw.IsEnabled = false;
            }
            else
            {
                btn_OnOffTest.IsEnabled = false;
                btnDebug.IsEnabled = bFindDev;
                btnStartBw.IsEnabled = bFindDev;
            }
            return true;
        }
        /// <summary>
        /// Called with false to lock the on/off controls when a test starts, and with true to
        /// unlock them on stop or bad input. The input boxes follow bCtrlShow only while the
        /// checkbox is ticked. When byOnOffTestEn is 1, start takes the opposite state and debug
        /// the same. Always returns true.
        /// </summary>
        bool HandleOnoffDisplay(bool bCtrlShow)
        {
            byte byOnOffCtrlEn;
            if (checkBox_EnNewOnOffTest.IsChecked == true)
            { InitOnOffConfig(bCtrlShow); }
            checkBox_EnNewOnOffTest.IsEnabled = bCtrlShow;
            byOnOffCtrlEn = m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn;
            if (byOnOffCtrlEn == 1)
            {
                btnStartBw.IsEnabled = !bCtrlShow;
                btnDebug.IsEnabled = bCtrlShow;
            }
            return true;
        }
        private void btn_OnOffTest_Click(object sender, RoutedEventArgs e)
        {
            // The test starts only while the new on/off checkbox is ticked; otherwise the click
            // does nothing.
            if (checkBox_EnNewOnOffTest.IsChecked == true)
                btn_OnOffTest_Display_Click(sender, e);
        }

        private void btn_OnOffTest_Display_Click(object sender, RoutedEventArgs e)
        {
            byte byBackupSpdCtrl = 0;
            byBackupSpdCtrl = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl;
            DateTime dateTime = DateTime.Now;
            int movePastCount = 0;
            string str_excelLogFile_Date_Time = dateTime.ToString("yyyy_MM_dd_HH_mm_ss");
            // The .xls log name carries a second-resolution timestamp and sits under the current
            // working directory. That directory is not necessarily the base directory used by the
            // CSV log.
            m_strFilePath = System.Environment.CurrentDirectory + "\\log\\EPS01M06F3_Sensorless_" + str_excelLogFile_Date_Time + ".xls";

            bool bReQuestLoop = false;
            // Controls are locked before parsing; the catch block below unlocks them again.
            HandleOnoffDisplay(bReQuestLoop);

            byte byRetValue = 0;
            m_eBtnOptType = E_BtnOptType.eBtn_OPT_ON_OFF_TEST;
            string strTempVal = textBox_StartDuty.Text;
            UInt16 wUintValue;
            // Duties and durations must be decimal 0..255 and the total count 0..65535. Other text
            // makes Convert throw; the test then does not start and the controls are unlocked.
            try
            {
                // For example, "256" makes ToByte throw OverflowException and "abc" throws
                // FormatException. Both reach the catch, so no field after the bad one is updated.
                byRetValue = Convert.ToByte(strTempVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty = byRetValue;

                strTempVal = textBox_StopDuty.Text;
                byRetValue = Convert.ToByte(strTempVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty = byRetValue;

                strTempVal = textBox_StartDurationTime.Text;
                byRetValue = Convert.ToByte(strTempVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration = byRetValue;

                strTempVal = textBox_StopDurationTime.Text;
                byRetValue = Convert.ToByte(strTempVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration = byRetValue;

                strTempVal = textBox_TotalOnOffCnt.Text;
                wUintValue = Convert.ToUInt16(strTempVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt = wUintValue;
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 255, and a count between 0 and 65535.");
                HandleOnoffDisplay(true);
                return;
            }

            // Done and fail counters are reset to 0 and shown before the run.
            m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt = 0;
            m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt = 0;
            wUintValue = m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt;
            textBox_DoneCnt.Text = wUintValue.ToString();
            wUintValue = m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt;
            textBox_FailCnt.Text = wUintValue.ToString();

            byte byStartSec = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration;
            byte byStopSec = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration;
            // Durations are whole seconds, so a start duration of 5 gives a 5 s on period. A value
            // of 0 gives a zero interval.
            OnTimer.Interval = TimeSpan.FromSeconds(byStartSec);
            OffTimer.Interval = TimeSpan.FromSeconds(byStopSec);

            int nIndex = 0;
            int nRet = 0;
            byRetValue = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty;
            // The start duty goes into speed control before ExecuteDebugOperation, so the first
            // phase runs at that duty.
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = byRetValue;
            bool bResult = true;
            nRet = ExecuteDebugOperation();
            if (checkBox_SimulateComm.IsChecked == true)
            {
                LogWriteDataToTxt();
            }

            byte byBegin = 0;
            byte byEnd = 0;
            OutputDebugString("begin onoff test..\r\n");
            m_bFinishedTest = false;
            m_bCanceled = false;
            m_bStartFlag = true;
            m_bStopFlag = false;
            // A Thread can be started only once, so timeThread is started on the first test only.
            // Later tests rely on the flags set just above to drive the thread that is already
            // running.
            if (timeThread.ThreadState == System.Threading.ThreadState.Unstarted)
                timeThread.Start();
        }
        /// <summary>
        /// Returns 0 for a decimal byte from 1 to 20, otherwise 1 after a message. "0" fails the
        /// range test, and "300" overflows byte.Parse into the catch. On failure the box is reset
        /// to the loaded config value when m_byIsLoadDefault is 1, otherwise to the
        /// TextBox_JiDuiShu resource string.
        /// </summary>
        int CheckJiDuiShuValidation()
        {
            int nRet = 0;
            string strTempVal = textBox_JiDuiShu.Text;
            try
            {
                byte byType = byte.Parse(strTempVal);
                if (byType < 1 || byType > 20)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 1 and 20.");
                    nRet = 1;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("invalid value, please input decimal integer between 1 and 20.");
                nRet = 1;
            }

            if (nRet != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_JiDuiShu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu.ToString();
                else
                    textBox_JiDuiShu.Text = this.FindResource("TextBox_JiDuiShu") as string;
            }
            return nRet;

        }
        private void textBox_JiDuiShu_KeyDown(object sender, KeyEventArgs e)
        {

            // Enter runs the same validate, store and refresh sequence as losing focus. Derived
            // displays are refreshed only after the value is stored.
            if (e.Key == Key.Return)
            {
                int nResult = 0;
                nResult = CheckJiDuiShuValidation();
                if (nResult != 0) return;

                HandleJiDuiShuShow();

                if (textBox_LockMinSpeed.IsEnabled == false) ShowLockMinSpeedValue();

                DisplayReverseBrakeSpeedText();
            }
        }
        private void textBox_JiDuiShu_LostFocus(object sender, RoutedEventArgs e)
        {
            uint dwValInt = 0;
            int nResult = 0;
            nResult = CheckJiDuiShuValidation();
            if (nResult != 0) return;

            HandleJiDuiShuShow();
            if (textBox_LockMinSpeed.IsEnabled == false) ShowLockMinSpeedValue();
            DisplayReverseBrakeSpeedText();
        }
        /// <summary>
        /// Byte.Parse relies on CheckJiDuiShuValidation having passed first, or it can throw. The
        /// parsed value is stored in byJiDuiShu and 0 is returned.
        /// </summary>
        int HandleJiDuiShuShow()
        {
            uint dwValInt = 0;
            bool bIsSettingFlag = false;
            if (m_byIsLoadDefault == 1)
                bIsSettingFlag = false;
            else
                bIsSettingFlag = true;

            byte byJDS = Byte.Parse(textBox_JiDuiShu.Text);
            m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu = byJDS;

            return 0;
        }

        /// <summary>
        /// Accepts a float from 0 to 200 in the current culture's format. A valid value stays in
        /// the box and is not copied into m_sMotorParamCfg here. An invalid one is reset to the
        /// loaded value when m_byIsLoadDefault is 1, otherwise to the TextBox_DianZu resource.
        /// </summary>
        private void textBox_DianZu_LostFocus(object sender, RoutedEventArgs e)
        {
            int nResult = 0;
            string strTempVal = textBox_DianZu.Text;
            try
            {
                float strType = float.Parse(strTempVal);
                if (strType > 200 || strType < 0)
                {
                    MessageBox.Show("invalid value, please input float between 0.0 and 200.00");
                    nResult = 1;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("invalid value, please input float between 0.0 and 200.00.");
                nResult = 1;
            }

            if (nResult != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_DianZu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu.ToString();
                else
                    textBox_DianZu.Text = this.FindResource("TextBox_DianZu") as string; ;
            }

        }

        /// <summary>
        /// Same pattern as the resistance box, with range 0 to 1. A failing value falls back to
        /// fDianGan or the TextBox_DianGan resource.
        /// </summary>
        private void textBox_DianGan_LostFocus(object sender, RoutedEventArgs e)
        {
            string strTempVal = textBox_DianGan.Text;
            int nResult = 0;
            try
            {
                float fTempVal = float.Parse(strTempVal);
                if ((fTempVal < 0) || (fTempVal > 1))
                {
                    MessageBox.Show("invalid value, please input float data between 0.00000 and 1.00000.");
                    nResult = 1;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("invalid value, please input float data between 0.00000 and 1.00000.");
                nResult = 1;
            }

            if (nResult != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_DianGan.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan.ToString();
                else
                    textBox_DianGan.Text = this.FindResource("TextBox_DianGan") as string; ;
            }
        }

        /// <summary>
        /// Same pattern with range 0 to 100. A failing value falls back to fFanDianDongShi or the
        /// TextBox_FanDianDongShi resource.
        /// </summary>
        private void textBox_FanDianDongShi_LostFocus(object sender, RoutedEventArgs e)
        {
            string strTempVal = textBox_FanDianDongShi.Text;
            int nResult = 0;
            try
            {
                float fTempVal = float.Parse(strTempVal);
                if ((fTempVal < 0) || (fTempVal > 100))
                {
                    MessageBox.Show("invalid value, please input float data between 0.0000 and 100.0000.");
                    nResult = 1;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("invalid value, please input float data between 0.0000 and 100.0000.");
                nResult = 1;
            }

            if (nResult != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_FanDianDongShi.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi.ToString();
                else
                    textBox_FanDianDongShi.Text = this.FindResource("TextBox_FanDianDongShi") as string; ;
            }
        }

    }



}
