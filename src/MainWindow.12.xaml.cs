/*
 * Runs a motor on/off cycling test and writes a one-row summary to a spreadsheet. Two mechanisms
 * drive the cycle. One is a background loop, DispatcherThread, that busy-waits on m_bStartFlag and
 * m_bStopFlag while the OnTimer and OffTimer tick handlers flip those flags. The other is
 * OnOffTimer_Tick, which switches between on and off phases by resetting its own interval. Each
 * phase change writes a duty value into bySpdCtrl and then calls ExecuteDebugOperation. During an
 * on phase, readTimer samples speed and records one PASS or FAIL result in m_OnOffTestTotalList.
 */
using System;
using System.IO.Ports;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using NPOI.SS.UserModel;
using System.Runtime.InteropServices;
using System.Windows.Threading;
namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Background loop for the flag-driven cycle. It never returns. Once m_bFinishedTest or
        /// m_bCanceled is set, every pass breaks at the first check and then sleeps 100 ms, for as
        /// long as either flag stays set.
        /// </summary>
        public void DispatcherThread()
        {
            while (true)
            {
                // The checking bytes make each timer start only once per wait loop. Each one
                // clears the other, so the on and off timers take turns within a cycle.
                byte byTimesToMakeCurrentPassed = 0;
                int i;
                byte byStartChecking = 0;
                byte byStopChecking = 0;
                //task operation
                ushort dCnt = m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt;
                for (i = 0; i < dCnt; i++)
                {
                    if (m_bFinishedTest || m_bCanceled)
                        break;
                    OutputDebugString("begin onoff..\r\n");
                    do
                    {
                        m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt = (ushort)(i+1);
                        if (byStartChecking == 0)
                        {

                            byStartChecking = 1;
                            OnTimer.Start();
                            byStopChecking = 0;
                        }
                    } while (m_bStartFlag);
                    OnTimer.Stop();
                    if (m_bFinishedTest || m_bCanceled)
                        break;
                    // The off phase waits the same way, until timer_OffTick clears m_bStopFlag.
                    do
                    {
                        if (byStopChecking == 0)
                        {
                            byStopChecking = 1;
                            OffTimer.Start();
                            byStartChecking = 0;

                        }
                    } while (m_bStopFlag);
                    OffTimer.Stop();

                    // UpdateCnt touches controls, so it is posted to the text box's dispatcher
                    // instead of being called from this thread.
                    textBox_DoneCnt.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(UpdateCnt));
                    System.Threading.Thread.Sleep(100);
                 }
                // i equals dCnt only when the loop ran to completion without a break. With dCnt =
                // 0 the loop body never runs, so the test is marked finished at once.
                if (dCnt == i)
                {
                    m_bFinishedTest = true;
                    OutputDebugString("finished\r\n");
                }
               
                System.Threading.Thread.Sleep(100);
            }
           
        }
        /// <summary>
        /// Runs on the UI thread through BeginInvoke. It shows the executed count. When the count
        /// reaches the total or the test is flagged finished, it restores the display and sends the
        /// stop duty.
        /// </summary>
        void UpdateCnt()
        {
            ushort dCnt = m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt;
            if (dCnt == m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt || m_bFinishedTest)
            {
                bool fixedRpm = true;
                HandleOnoffDisplay(fixedRpm);
                // fixedRpm is true here, so the debug button is always disabled at this point.
                btnDebug.IsEnabled = !fixedRpm;
                byte bySpdState = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty;
                m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = bySpdState;
                int iExecRet = ExecuteDebugOperation();
            }
            textBox_DoneCnt.Text = dCnt.ToString();
        }
        /// <summary>
        /// Ends the on phase of the flag-driven cycle. It sends the stop duty unless canceled, and
        /// it may reverse the motor direction for the next run. The two flag writes at the end
        /// release DispatcherThread from its first wait and hold it in the second.
        /// </summary>
        private void timer_OnTick(object sender, EventArgs e)
        {
            byte bySpdState = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = bySpdState;
            CancelBackWorker();
            int iExecRet = 0;
            
            if (!m_bCanceled)
              iExecRet = ExecuteDebugOperation();
            byte bySwitch = m_sMotorParamCfg.m_sOnOffTestCfg.byDirSwitch;
            byte byCurDir = m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir;
            // Direction flips only when both the configured byDirSwitch is 1 and the check box is
            // ticked. Only the stored byMotorDir changes here, between 0 and 1.
            if (bySwitch == 1 && this.checkBox_DirSwitch.IsChecked == true)
            {
                if (byCurDir == 1)
                    m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir = 0;
                else
                    m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir = 1;
            }
            m_bStartFlag = false;
            m_bStopFlag = true;
            OutputDebugString("start");
        }
        /// <summary>
        /// Ends the off phase. It loads the start duty and skips sending it when the test is
        /// canceled or the last cycle has already run. Setting m_bStartFlag true and m_bStopFlag
        /// false releases the second wait loop in DispatcherThread.
        /// </summary>
        private void timer_OffTick(object sender, EventArgs e)
        {
            int iExecRet = 0;
            byte bySpdState = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = bySpdState;
            bw.CancelAsync();
            bool bCondition = true;
            bCondition = m_bCanceled || m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt == m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt;
            if (!bCondition)
                iExecRet = ExecuteDebugOperation();
            m_bStartFlag = true;
            m_bStopFlag = false;
            OutputDebugString("stop");
            OutputDebugString(textBox_DoneCnt.Text);
        }
        /// <summary>
        /// Timer-driven variant of the cycle. Each tick either stops the test or switches phase,
        /// and it sets the interval for the next tick to that phase's duration.
        /// </summary>
        private void OnOffTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The test stops once wExecutedCnt reaches the total, or m_bStopFlag is set, or
                // the test is canceled. The message box text tells a cancel apart from a normal
                // finish.
                if(m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt >= m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt || m_bStopFlag ||m_bCanceled)
                {
                    OutputDebugString("OnOff test stop------");
                    dtFinalTime = DateTime.Now;
                    btn_OnOffTest.Content = "Test";
                    HandleOnoffDisplay(true);
                    OnOffTimer.Stop();
                    if (m_bCanceled)
                        MessageBox.Show("On off test stopped!", "Stop", MessageBoxButton.OK, MessageBoxImage.Information);
                    else
                        MessageBox.Show("On off test finished!", "Finish", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Exception");
            }

            int iExecRet = 0;
            byte ulMode;
            // m_bStartFlag true means an on phase is running, so this tick moves to off (mode 0).
            // Otherwise it starts an on phase (mode 1).
            if (m_bStartFlag == true)
                ulMode = 0;
            else
                ulMode = 1;
           
            switch (ulMode)
            {
                case 0://off
                    {
                       
                        OutputDebugString("Off time start------");
                        DateTime current = DateTime.Now;
                        dtFinalTime = current.AddSeconds(m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration);
                        m_bStartFlag = false;
                        OnOffTimer.Interval = TimeSpan.FromSeconds(m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration);
                        // readTimer still running means the on phase ended before any outcome was
                        // recorded, so the span up to now is stored instead, as a FAIL.
                        if (readTimer.IsEnabled == true)
                        {
                            //StopCheck
                            {
                                readTimer.Stop();
                                readTimer.IsEnabled = false;
                                TimeSpan period = current.Subtract(dtBeginOnTestTime);
                                // Speed is scaled from a signed 16-bit full range. For example,
                                // m_wRunningSpeed 16384 with m_fMotorSpeedBase 3000 gives about
                                // 1500.05.
                                double curSpeed = m_wRunningSpeed / 32767.0f * m_fMotorSpeedBase;
                                curSpeed = Math.Round(curSpeed, 2);
                                m_OnOffTestRecordS.dtBeginTime = dtBeginOnTestTime;
                                m_OnOffTestRecordS.dtEndTime = current;
                                m_OnOffTestRecordS.dCurSpeed = curSpeed;
                                m_OnOffTestRecordS.dTimeInterval = Math.Round(period.TotalSeconds, 2);
                                m_OnOffTestRecordS.strStatus = "FAIL";
                                m_OnOffTestRecordS.byPassStatus = 0;
                                m_OnOffTestTotalList.Add(m_OnOffTestRecordS);
                            }
                        }
                      
                        m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty;
                        // A cycle is counted only when its off phase begins. Failures are derived
                        // rather than counted: with 10 executed and 7 passed, wFailCnt is 3.
                        m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt++;
                         m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt = (ushort)(m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt - m_sMotorParamCfg.m_sOnOffTestCfg.wPassCnt);
                        OutputDebugString("exeCnt:"+m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt);
                    }
                    break;
                case 1://on
                    {

                        OutputDebugString("On time start------");
                        dtBeginOnTestTime = DateTime.Now;
                        m_bStartFlag = true;
                        m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty;
                        // Each phase sets the tick interval, so the next tick ends the on phase
                        // after byStartDuration seconds.
                        OnOffTimer.Interval = TimeSpan.FromSeconds(m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration);
                        // tEndTick is read but not used afterwards.
                        int tEndTick = Environment.TickCount;
                        readTimer.IsEnabled = true;
                        readTimer.Start();
                    }
                    break;
                default:
                    break;
            }
            // Runs for both phases and sends whichever duty was just written into bySpdCtrl.
            iExecRet = ExecuteDebugOperation();
        }

        /// <summary>
        /// Samples speed during an on phase and writes at most one record per phase, because every
        /// path that records also stops readTimer. If neither branch records before the off phase
        /// begins, OnOffTimer_Tick writes the FAIL record instead.
        /// </summary>
        private void readTimer_Tick(object sender, EventArgs e)
        {
            DateTime current = DateTime.Now;
            TimeSpan period = current.Subtract(dtBeginOnTestTime);
           
            double curSpeed = m_wRunningSpeed / 32767.0f * m_fMotorSpeedBase;
            curSpeed = Math.Round(curSpeed, 2);
            // Reaching the target speed ends sampling. The result is PASS only if the elapsed time
            // lies inside [dMinDetectTime, dMaxDetectTime], inclusive. For example, with the
            // window 1.0 to 3.0 s, reaching the target at 3.2 s is a FAIL.
            if (curSpeed >= m_sMotorParamCfg.m_sOnOffTestCfg.dTgtSpeed)
            {
                ParamStructureDef.S_OnOffTestRecordCfg sTestOverRecordS = new ParamStructureDef.S_OnOffTestRecordCfg();
                sTestOverRecordS.dtBeginTime = dtBeginOnTestTime;
                sTestOverRecordS.dtEndTime = current;
                sTestOverRecordS.dCurSpeed = curSpeed;
                sTestOverRecordS.dTimeInterval = Math.Round(period.TotalSeconds, 2);
                 OutputDebugString("speed:"+curSpeed+" time:"+period.TotalSeconds);
                if (period.TotalSeconds >= m_sMotorParamCfg.m_sOnOffTestCfg.dMinDetectTime && period.TotalSeconds <= m_sMotorParamCfg.m_sOnOffTestCfg.dMaxDetectTime)
                {
                    m_sMotorParamCfg.m_sOnOffTestCfg.wPassCnt++;
                    sTestOverRecordS.strStatus = "PASS";
                    sTestOverRecordS.byPassStatus = 1;
                    m_OnOffTestTotalList.Add(sTestOverRecordS);
                    // The last record is also kept in m_OnOffTestRecordS. The off-phase fallback
                    // reuses that same variable for its FAIL entry.
                    m_OnOffTestRecordS = sTestOverRecordS;
                    OutputDebugString("current speed " + curSpeed + " >= " + m_sMotorParamCfg.m_sOnOffTestCfg.dTgtSpeed +", pass cnt:"+ m_sMotorParamCfg.m_sOnOffTestCfg.wPassCnt);
                }
                else
                {
                    sTestOverRecordS.strStatus = "FAIL";
                    sTestOverRecordS.byPassStatus = 0;
                    m_OnOffTestTotalList.Add(sTestOverRecordS);
                    m_OnOffTestRecordS = sTestOverRecordS;
                }
                readTimer.Stop();
                readTimer.IsEnabled = false;

            }
            else
            {
             
                // The target was never reached. Once the full start duration has passed, the phase
                // is recorded as FAIL.
                if (period.TotalSeconds >= m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration)
                {
                    OutputDebugString("speed:" + curSpeed + " time:" + period.TotalSeconds);
                    ParamStructureDef.S_OnOffTestRecordCfg sTestOverRecordS = new ParamStructureDef.S_OnOffTestRecordCfg();
                    sTestOverRecordS.dtBeginTime = dtBeginOnTestTime;
                    sTestOverRecordS.dtEndTime = current;
                    sTestOverRecordS.dTimeInterval = Math.Round(period.TotalSeconds, 2);
                    // A rounded interval exactly equal to the duration is bumped by 0.01. For
                    // example, 5.00 is stored as 5.01.
                    if (sTestOverRecordS.dTimeInterval == m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration)
                        sTestOverRecordS.dTimeInterval += 0.01;
                    sTestOverRecordS.dCurSpeed = curSpeed;
                    sTestOverRecordS.strStatus = "FAIL";
                    sTestOverRecordS.byPassStatus = 0;
                    m_OnOffTestTotalList.Add(sTestOverRecordS);
                    m_OnOffTestRecordS = sTestOverRecordS;
                    readTimer.Stop();
                    readTimer.IsEnabled = false;
                }
            }
        }


        /// <summary>
        /// Builds one summary row stamped with the current local date and time and writes it to
        /// strFileName through ExcelHelper. The using block disposes the helper after the write.
        /// </summary>
        public void SaveAsExcel(string strFileName)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Date");
            dt.Columns.Add("Time");
            dt.Columns.Add("Body");
            dt.Columns.Add("FailIdx");
            dt.Columns.Add("RealCnt");
            dt.Columns.Add("FaultCode");
            dt.Columns.Add("Status");
            dt.Columns.Add("Remark");
            DataRow dr;
            int total = 0;
            DateTime dt1 = DateTime.Now;

            int k;

            dr = dt.NewRow();
            dr["Date"] = dt1.ToString("yyyy/MM/dd");
            dr["Time"] = dt1.ToString("HH:mm:ss");
            dr["Body"] = "EPS01M06F3_Sensorless";
            // FailIdx takes wFailCnt, the executed-minus-passed count set during off phases.
            k = m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt;
            dr["FailIdx"] = k;
            k = m_wFailRealCnt;
            dr["RealCnt"] = k;
            dr["FaultCode"] = m_byOldFaultVal;
            // Status depends only on the stored fault value: FAIL when it is non-zero, otherwise
            // "/".
            if (m_byOldFaultVal != 0)
                dr["Status"] = "FAIL";
            else
                dr["Status"] = "/";
            
            dr["Remark"] = m_strFailRemark;
            string strDebug = m_byOldFaultVal.ToString() + "_" + m_strFailRemark;
            OutputDebugString(strDebug);
            dt.Rows.Add(dr);
            using (ExcelHelper helper = new ExcelHelper(strFileName))
            {
                helper.DataTableToExcel(dt, 0, 1, "Sheet1", true, true);
            }
        }
    }
}
