/*
 * Handles the end of a background run and drives a connected device through DllDebuggerAPI. When a
 * run ends, the code marks the result on flagEllipse, updates counters and rebuilds the status
 * bar. Device calls share one pattern: fill an S_PreReg block of register addresses and values,
 * select an operation with DLL_GPLB32SetOptType, then hand the block to a pass-through call.
 * Reading the chip ID pauses the _sTotalStepCnt counter, scans for the device, checks returned
 * register bytes, shows the IDs and then stops the motor. StopMotorFlow checks communication
 * before stopping a running motor. The remaining helpers turn configuration values into register
 * codes or Q-format fixed-point numbers, and shared fields carry state between the calls.
 */
using TelviLix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace TelviLix
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Completion handler for a BackgroundWorker run. It takes one of three branches: error,
        /// cancelled, or finished with an integer result. The cancelled and finished branches clear
        /// the status bar and rebuild it with the elapsed time.
        /// </summary>
        public void CompleteWork(Object sender, RunWorkerCompletedEventArgs e)
        {
            // The elapsed span is only meaningful if dtBeginTime was set when the run started.
            dtEndTime = System.DateTime.Now;
            TimeSpan ts = dtEndTime.Subtract(dtBeginTime);
            // Keeps hours, minutes, seconds and two fraction digits, e.g. "00:01:23.4567890"
            // becomes "00:01:23.45"; a whole-second span gives "00:00:05.00".
            String str1 = ts.ToString(@"hh\:mm\:ss\.ff");
            String tmpString;

            // Error is tested before Cancelled and before Result is read, because
            // RunWorkerCompletedEventArgs.Result throws when the run failed or was cancelled.
            if (e.Error != null)
            {
                lblMessage.Content = "ERROR";
                flagEllipse.Background = Brushes.Red;
                flagEllipse.BorderBrush = Brushes.Red;
                tmpString = string.Format("An error occurred: {0}", e.Error.Message);
                // The error branch leaves the status bar as it was and blocks on a modal box until
                // the user closes it.
                MessageBox.Show(tmpString);
            }
            else if (e.Cancelled)
            {
                lblMessage.Content = "PAUSE";
                BrushConverter bc = new BrushConverter();
                // The ARGB hex string gives an opaque colour that marks the paused state on both
                // the ellipse fill and its border.
                Brush brush = (Brush)bc.ConvertFromString("#FF0179ba");

                flagEllipse.Background = brush;
                flagEllipse.BorderBrush = brush;

                // Removing the storyboard from flagEllipse stops its animation, and nulling the
                // field keeps a later completion from removing it twice.
                if (myStoryboard != null)
                {
                    myStoryboard.Remove(flagEllipse);
                    myStoryboard = null;
                }

                // The bar is rebuilt from scratch, so each completion shows exactly six items: two
                // labels, the state text, the elapsed value, a 12x12 dot and the message text.
                statusBar1.Items.Clear();

                TextBlock t1 = new TextBlock();
                t1.Text = "Device:";
                t1.Width = 50;
                statusBar1.Items.Add(t1);
                TextBlock t2 = new TextBlock();
                t2.Text = "Pause...";
                t2.Width = 70;
                statusBar1.Items.Add(t2);
                TextBlock t3 = new TextBlock();
                t3.Text = "Elaps Time:";
                t3.Width = 80;
                statusBar1.Items.Add(t3);

                TextBlock lblPetElapTime = new TextBlock();
                lblPetElapTime.Text = str1;
                lblPetElapTime.Width = 80;
                statusBar1.Items.Add(lblPetElapTime);

                Ellipse s4 = new Ellipse();
                s4.HorizontalAlignment = HorizontalAlignment.Right;
                s4.VerticalAlignment = VerticalAlignment.Center;

                s4.Width = 12;
                s4.Height = 12;

                // The dot reuses the brush just given to flagEllipse, so its colour always matches
                // the outcome of this branch.
                s4.Fill = flagEllipse.Background;
                da.AutoReverse = false;

                statusBar1.Items.Add(s4);

                TextBlock lblStatus = new TextBlock();
                lblStatus.Text = lblMessage.Content.ToString();
                statusBar1.Items.Add(lblStatus);
            }
            else
            {
                int nChcekFlag = 0;
                int nChcekFlag1 = 0;
                String strBufTemp = "";
                tmpString = string.Format("Result = {0}", e.Result);
                // The worker must set an int Result: unboxing null or another type throws here. A
                // result of 0 counts as success and any other value as failure.
                if (0 == (int)e.Result)
                {
                    da.AutoReverse = false;

                    Color c = System.Windows.Media.Color.FromRgb(0, 255, 0);
                    SolidColorBrush mySolidColorBrush = new SolidColorBrush(c);

                    BrushConverter bc = new BrushConverter();
                    Brush brush = (Brush)bc.ConvertFromString("#FF73be1d");

                    flagEllipse.Background = brush;
                    flagEllipse.BorderBrush = brush;

                    // m_i32SuccCnt and m_i32FailCnt add up over runs, while m_dwOkFailFlag holds
                    // only the latest outcome (0 ok, 1 fail).
                    m_i32SuccCnt++;
                    m_dwOkFailFlag = 0;
                }
                else
                {
                    flagEllipse.Background = Brushes.Red;
                    flagEllipse.BorderBrush = Brushes.Red;
                    m_i32FailCnt++;
                    m_dwOkFailFlag = 1;
                }

                // The layout matches the pause branch, except that the state text is "Stop..." and
                // the first two items are left-aligned.
                statusBar1.Items.Clear();

                TextBlock t1 = new TextBlock();
                t1.Text = "Device:";
                t1.Width = 50;
                t1.HorizontalAlignment = HorizontalAlignment.Left;
                statusBar1.Items.Add(t1);
                TextBlock t2 = new TextBlock();
                t2.Text = "Stop...";
                t2.Width = 70;
                t2.HorizontalAlignment = HorizontalAlignment.Left;
                t2.VerticalAlignment = VerticalAlignment.Stretch;
                statusBar1.Items.Add(t2);
                TextBlock t3 = new TextBlock();
                t3.Text = "Elaps Time:";
                t3.Width = 80;
                statusBar1.Items.Add(t3);

                TextBlock lblPetElapTime = new TextBlock();
                lblPetElapTime.Text = str1;
                lblPetElapTime.Width = 80;
                statusBar1.Items.Add(lblPetElapTime);

                Ellipse s4 = new Ellipse();
                s4.HorizontalAlignment = HorizontalAlignment.Right;
                s4.VerticalAlignment = VerticalAlignment.Center;

                s4.Width = 12;
                s4.Height = 12;

                s4.Fill = flagEllipse.Background;
                da.AutoReverse = false;

                statusBar1.Items.Add(s4);

                TextBlock lblStatus = new TextBlock();
                if ((int)e.Result == 0)
                {
                    lblStatus.Text = lblMessage.Content.ToString();
                }
                else
                {
                    lblStatus.Text = " ";
                }
                lblStatus.Width = 80;
                lblStatus.Text = lblMessage.Content.ToString();

                statusBar1.Items.Add(lblStatus);

                // Unlike the pause branch, a finished run also removes myStaustStoryboard from
                // StatusLed and clears that field.
                if (myStoryboard != null)
                {
                    myStoryboard.Remove(flagEllipse);
                    myStoryboard = null;
                }

                myStaustStoryboard.Remove(StatusLed);
                myStaustStoryboard = null;
            }
        }

        /// <summary>
        /// Packs the slave ID from textBox_SlvID with the low bit of byUvloDis into one byte and
        /// sends it to address 0x88. For example, slave 0x20 with byUvloDis 1 gives (0x20 &lt;&lt;
        /// 1) + 1 = 0x41.
        /// </summary>
        private int WriteChipIDReg()
        {
            int nRet = 0;
            DllDebuggerAPI.S_PreReg sI2CAddr;
            sI2CAddr = new DllDebuggerAPI.S_PreReg();
            sI2CAddr.adwRegAdd = new uint[384];
            sI2CAddr.adwRegVal = new uint[384];
            sI2CAddr.byRegisterNum = 1;
            string strSlaveId = textBox_SlvID.Text;
            // Convert.ToByte with base 16 accepts an optional "0x" prefix, so the "0x{0:X2}" text
            // written by ShowChipIDInfo parses back. Non-hex text throws FormatException and
            // values above 0xFF throw OverflowException.
            byte bySlaveId = Convert.ToByte(strSlaveId, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = bySlaveId;

            byte bySlv = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;
            byte byUvloDis = m_sMotorParamCfg.m_eSpecialRegCfg.byUvloDis;

            sI2CAddr.adwRegVal[1] = (byte)((bySlv << 1) + (byUvloDis & 1));
            sI2CAddr.adwRegAdd[1] = 0x88;
           
            // The packed byte is stored in slot 38, the same slot btn_ReadID_Click fills from
            // register 136. ShowChipIDInfo undoes the packing by shifting right one bit.
            m_byREfuseArr[38] = (byte)(sI2CAddr.adwRegVal[1]);

            // Returns the DLL result unchanged; the callers in this file treat 0 as success.
            nRet = DllDebuggerAPI.DLL_GPLB32CmdPassThrough(1, ref sI2CAddr);
            if (nRet != 0) return nRet;

            return nRet;
        }

        /// <summary>
        /// Returns 2 when the operation type cannot be set, otherwise the pass-through result. Most
        /// device helpers below follow the same return convention.
        /// </summary>
        private int SetCurrentDevID()
        {
            int nRet = 0;
            byte byI2CAddr;
            DllDebuggerAPI.S_PreReg sI2CAddr;

            sI2CAddr = new DllDebuggerAPI.S_PreReg();
            sI2CAddr.adwRegAdd = new uint[384];
            sI2CAddr.adwRegVal = new uint[384];
            // Two entries are sent: the hex address typed in textBox_SetI2CAddr at address 0x36,
            // and the value 5 at address 0x37.
            sI2CAddr.byRegisterNum = 2;
            sI2CAddr.adwRegAdd[0] = 0x36;    // Slave device ID
            string stri2cAdd = textBox_SetI2CAddr.Text;
            byI2CAddr = Convert.ToByte(stri2cAdd, 16);
            sI2CAddr.adwRegVal[0] = byI2CAddr;

            sI2CAddr.adwRegAdd[1] = 0x37;
            sI2CAddr.adwRegVal[1] = 5;

            byte byPow = 4, byOpt = 5;
            bool bRdFlg = DllDebuggerAPI.DLL_GPLB32SetOptType(byPow, byOpt);
            if (!bRdFlg)
            {
                nRet = 2;
                return nRet;
            }
            // A non-zero pass-through result is returned at once; reaching the end means it was 0.
            nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(4, ref sI2CAddr);
            if (nRet != 0)
            {
                return nRet;
            }

            return nRet;
        }

        /// <summary>
        /// Sends the values 4 and 1 through pass-through mode 3 and reads the reply from the same
        /// block. On success, value 0 goes to m_bySlaveId and value 1 to m_byCommunicationStatus.
        /// </summary>
        private int GetCommStatusCmd()
        {
            int nRet = 0;
            // The status is cleared first, so after any failed step it reads 0. Callers must check
            // the return code before trusting the status.
            m_byCommunicationStatus = 0;
            DllDebuggerAPI.S_PreReg sI2CAddr;
            sI2CAddr = new DllDebuggerAPI.S_PreReg();
            sI2CAddr.adwRegAdd = new uint[384];
            sI2CAddr.adwRegVal = new uint[384];

            sI2CAddr.byRegisterNum = 2;
            ///如果通信异常则返回2；
            byte byPow = 4, byOpt = 5;
            bool bRdFlg = DllDebuggerAPI.DLL_GPLB32SetOptType(byPow, byOpt);
            if (!bRdFlg)
            {
                nRet = 2;
                return nRet;
            }
            sI2CAddr.adwRegVal[0] = 0x4;
            sI2CAddr.adwRegVal[1] = 1;
                                            // Check Connnect Value
            nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(3, ref sI2CAddr);

            // On failure the fields keep their earlier values (status already 0), and the reply
            // block is ignored.
            if (nRet != 0)
            {
                return nRet;
            }
            m_bySlaveId = (byte)(sI2CAddr.adwRegVal[0]);  ///下次连接使用m_bySlaveId
            m_byCommunicationStatus = (byte)(sI2CAddr.adwRegVal[1]); ///通讯状态可以查看档位
            return nRet;
        }

        /// <summary>
        /// Wraps GetCommStatusCmd. When the reply status is 0 it also publishes the returned slave
        /// ID to the configuration and to textBox_SetI2CAddr.
        /// </summary>
        private int GetCommStatus()
        {
            int nRet = 0;
            m_byCommunicationStatus = 0;

            nRet = GetCommStatusCmd();
            if (nRet != 0)
            {
                return nRet;
            }
            else
            {
                // Status 0 counts as a good link; StopMotorFlow and the scans treat status 1 as
                // failure. For example, m_bySlaveId 0x1A appears as "0x1A".
                if (m_byCommunicationStatus == 0)
                {
                    int nTmp = m_bySlaveId;
                    m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = (byte)(nTmp & 255);
                    string stri2cAdd = string.Format("0x{0:X2}", m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId);
                    textBox_SetI2CAddr.Text = stri2cAdd;
                }
                return nRet;
            }
        }

        /// <summary>
        /// Same exchange as the scan, but with byVal as the first operation-type argument,
        /// pass-through mode 4 and the values 4 and 0.
        /// </summary>
        private int SetVoltage55V(byte byVal)
        {
            int nRet = 0;

            DllDebuggerAPI.S_PreReg sI2CAddr;
            sI2CAddr = new DllDebuggerAPI.S_PreReg();
            sI2CAddr.byRegisterNum = 2;
            sI2CAddr.adwRegAdd = new uint[384];
            sI2CAddr.adwRegVal = new uint[384];
            // byVal is passed straight through, so the caller chooses that selector.
            byte byPowerNum = byVal, byOptType = 5;
            bool bSetFlag = DllDebuggerAPI.DLL_GPLB32SetOptType(byPowerNum, byOptType);
            if (!bSetFlag)
            {
                nRet = 2;
                return nRet;
            }
            // Set Voltage 55, 5.5V
            sI2CAddr.adwRegVal[0] = 0x4;
            sI2CAddr.adwRegVal[1] = 0;
            nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(4, ref sI2CAddr);

            if (nRet != 0)
            {
                return nRet;
            }

            return nRet;
        }

        /// <summary>
        /// Scans for the device with pass-through mode 3. Returns the DLL code, and sets
        /// isConnented only when the reply status is not 1.
        /// </summary>
        private int ScanI2CAddrDevID()
        {
            int nRet = 0;
            // Cleared first so that any early return leaves the window marked as not connected.
            isConnented = false;
            DllDebuggerAPI.S_PreReg sI2CAddr;
            sI2CAddr = new DllDebuggerAPI.S_PreReg();
            sI2CAddr.byRegisterNum = 2;
            sI2CAddr.adwRegAdd = new uint[384];
            sI2CAddr.adwRegVal = new uint[384];

            byte byPowerNum = 0x04, byOptType = 5;
            bool bSetFlag = DllDebuggerAPI.DLL_GPLB32SetOptType(byPowerNum, byOptType);
            if (!bSetFlag)
            {
                nRet = 2;
                return nRet;
            }

            sI2CAddr.adwRegVal[0] = 0x4;
            sI2CAddr.adwRegVal[1] = 0;
            nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(3, ref sI2CAddr);

            if (nRet != 0)
            {
                return nRet;
            }

            byte bySlaveId = 0;

            // The status is read from reply value 1, the same place GetCommStatusCmd reads it.
            m_byCommunicationStatus = (byte)(sI2CAddr.adwRegVal[1]);
            if (m_byCommunicationStatus == 1)
            {
                // Connect Failure
                string stmp = "Communication fail, Are you sure to connect the target?";

                // A status of 1 is logged to CSV and shown to the user, but nRet stays 0. Callers
                // must therefore also test m_byCommunicationStatus, as btn_ReadID_Click and
                // StopMotorFlow do.
                RecordOnOffError2CSV(stmp);
                MessageBox.Show(stmp, "Scan DID");
                return nRet;
            }
            else
            {
                // Any status other than 1, including values above 1, counts as connected.
                bySlaveId = (byte)(sI2CAddr.adwRegVal[0]);
                isConnented = true;
                isConnented = true;
            }

            return nRet;
        }

     
        /// <summary>
        /// Write-ID button handler. It cancels the background worker, probes the link with
        /// pass-through mode 4, and on success puts 0xFF in the address box, disables the run
        /// buttons and sends mode 7 with a zeroed single register.
        /// </summary>
        private void btn_WriteID_Click(object sender, RoutedEventArgs e)
        {
            int nRet = 0;
            // The worker is cancelled before any device traffic, so a running job does not share
            // the link with this exchange.
            CancelBackWorker();

            DllDebuggerAPI.S_PreReg sI2CAddr;
            sI2CAddr = new DllDebuggerAPI.S_PreReg();
            sI2CAddr.byRegisterNum = 1;
            sI2CAddr.adwRegAdd = new uint[384];
            sI2CAddr.adwRegVal = new uint[384];
            byte byPowerNum = 5, byOptType = 5;
            // If the operation type cannot be set, the handler returns without any message and
            // leaves the buttons unchanged.
            bool bSetFlag = DllDebuggerAPI.DLL_GPLB32SetOptType(byPowerNum, byOptType);
            if (!bSetFlag)
            {
                nRet = 2;
                return;
            }
            m_byCommunicationStatus = 0; // Clear
            // Scan DID
            // Invalid DID will be read out and stop reading ID action, make sure DID is right.
            nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(4, ref sI2CAddr);

            // Any non-zero pass-through result is turned into status 1, so the following test
            // handles USB failures and link failures alike.
            if (nRet != 0)
            {
                m_byCommunicationStatus = 1;
            }

            byte byDevID = 0;
            if (m_byCommunicationStatus == 1)
            {
                MessageBox.Show("Communication fail, Are you sure to connect the target?");
            }
            else
            {
                byDevID = 0xFF;
                string stri2cAdd = string.Format("0x{0:X2}", byDevID);
                textBox_SetI2CAddr.Text = stri2cAdd;

                // btnDebug and btnStartBw stay disabled until a later successful ID read
                // re-enables them with m_bFindDev.
                InitAllBtnDisplay(false);

                // The selector changes to 1 while byOptType stays 5 for the final mode 7 call.
                byPowerNum = 1;
                bSetFlag = DllDebuggerAPI.DLL_GPLB32SetOptType(byPowerNum, byOptType);

                sI2CAddr.byRegisterNum = 1;
                sI2CAddr.adwRegAdd[0] = 0x00;
                sI2CAddr.adwRegVal[0] = 0x00;
                nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(7, ref sI2CAddr);
            }
        }

        /// <summary>
        /// Pauses the polling counter. Only when _sTotalStepCnt is 1 does it clear the counter, set
        /// m_wMotorFlag and wait 20 ms. Otherwise nothing changes and it still returns 0.
        /// </summary>
        private int SurspendReadThread()
        {
            if (DllDebuggerAPI._sTotalStepCnt == 1)
            {
                DllDebuggerAPI._sTotalStepCnt = 0;
                m_wMotorFlag = 1;
                Thread.Sleep(20);
            }
            return 0;
        }

        /// <summary>
        /// Sets _sTotalStepCnt back to 1 whenever m_wMotorFlag is non-zero. The flag is never
        /// cleared here, so once any pause has happened, each later restore turns the counter on.
        /// </summary>
        private int RestoreReadThread()
        {
            if (m_wMotorFlag != 0) DllDebuggerAPI._sTotalStepCnt = 1;
            return 0;
        }


        /// <summary>
        /// Read-ID button handler. It pauses the counter, scans for the device, and reads register
        /// 1, then 134, then 136. Each failing check restores the counter and returns, and success
        /// ends by showing the IDs and issuing a stop.
        /// </summary>
        private void btn_ReadID_Click(object sender, RoutedEventArgs e)
        {
            int nRet = 0, i32Ret = 0;
            // A disabled button can still reach this handler when it is called directly, so the
            // guard stops the exchange when no device is connected.
            if (btn_ReadID.IsEnabled == false)
            {
               MessageBox.Show("please connect device...", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                return;
            }
            // Each return path below calls RestoreReadThread, so the pause is always undone.
            SurspendReadThread();
            DllDebuggerAPI.S_PreReg sI2CAddr;
            sI2CAddr = new DllDebuggerAPI.S_PreReg();
            sI2CAddr.adwRegAdd = new uint[384];
            sI2CAddr.adwRegVal = new uint[384];

            byte byPowerNum = 2, byOptType = 49;
            bool bSetFlag = DllDebuggerAPI.DLL_GPLB32SetOptType(byOptType, byPowerNum);
            sI2CAddr.byRegisterNum = 1;
            sI2CAddr.adwRegAdd[0] = 0x00;
            sI2CAddr.adwRegVal[0] = 0x00;
            i32Ret = DllDebuggerAPI.DLL_FT8215CmdPassThrough(7, ref sI2CAddr);
            // A non-zero code means the USB call failed. A status of 1 with code 0 has already
            // been reported by ScanI2CAddrDevID, so that branch returns silently.
            nRet = ScanI2CAddrDevID();
            if (nRet != 0)
            {
                RestoreReadThread();

                MessageBox.Show("usb communication fail.");
            }
            else if (m_byCommunicationStatus == 1)
            {
                RestoreReadThread();
                return;
            }
            else
            {
                // First check: register 1 must read back exactly 1, otherwise the handler returns
                // without a message.
                uint i;
                sI2CAddr.byRegisterNum = 1;
                sI2CAddr.adwRegAdd[0] = 1;
                sI2CAddr.adwRegVal[0] = 0x00;
                byOptType = 0x13;
                byPowerNum = 0x13;

                bSetFlag = DllDebuggerAPI.DLL_GPLB32SetOptType(byOptType, byPowerNum);
                i32Ret = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sI2CAddr);
                if (i32Ret != 0 || (byte)sI2CAddr.adwRegVal[0] != 1)
                {
                    RestoreReadThread();
                    return;
                }
                // Slot 39 therefore always holds 1 when it reaches ShowChipIDInfo, so the chip ID
                // box is updated.
                m_byREfuseArr[39] = (byte)(sI2CAddr.adwRegVal[0]);
                sI2CAddr.byRegisterNum = 1;
                sI2CAddr.adwRegAdd[0] = (uint)(134);
                sI2CAddr.adwRegVal[0] = 0;
                byOptType = 0x13;
                byPowerNum = 0x13;
                bSetFlag = DllDebuggerAPI.DLL_GPLB32SetOptType(byOptType, byPowerNum);
                if (!bSetFlag)
                {
                    RestoreReadThread();
                    nRet = 2;
                    return;
                }
                nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sI2CAddr);
                // Register 134's low byte is rejected when it is 0xFF, 0x55 or 0xAA.
                if (((byte)(0xff & sI2CAddr.adwRegVal[0]) == 0xff) || ((byte)(0xff & sI2CAddr.adwRegVal[0]) == 0x55) || ((byte)(0xff & sI2CAddr.adwRegVal[0]) == 0xaa))
                {
                    MessageBox.Show("Invalid Device.", "Warning!", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);
                    RestoreReadThread();
                    return;
                }
                // The low three bits of register 134 must be all clear or all set. For example,
                // 0x38 (bits 000) and 0x3F (bits 111) pass, while 0x3B (bits 011) shows "Error
                // Drivers.".
                if (nRet != 0 || ((byte)(0x7 & sI2CAddr.adwRegVal[0]) != 0 && (byte)(0x7 & sI2CAddr.adwRegVal[0]) != 7))
                {
                    MessageBox.Show("Error Drivers.", "Warning!", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.ServiceNotification);

                    RestoreReadThread();
                    return;
                }
                byOptType = 0x13;
                byPowerNum = 0x13;

                bSetFlag = DllDebuggerAPI.DLL_GPLB32SetOptType(byOptType, byPowerNum);
                if (!bSetFlag)
                {
                    RestoreReadThread();
                    nRet = 2;
                    return;
                }
                sI2CAddr.byRegisterNum = 1;
                // Register 136 holds the packed slave-ID byte; the register count is still 1 from
                // the earlier setup.
                sI2CAddr.adwRegAdd[0] = (uint)(136);
                nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sI2CAddr);
                if (nRet != 0)
                {
                    MessageBox.Show("usb communication fail.");
                    RestoreReadThread();
                    return;
                }
                i = 0;
                // The byte has the same layout WriteChipIDReg writes to slot 38: slave ID shifted
                // left one bit plus a low flag bit.
                byte wOfstJudgeFlag = ((byte)sI2CAddr.adwRegVal[0]);
                m_byREfuseArr[38] = (byte)wOfstJudgeFlag;
                // Slot 38 gives the displayed I2C address after a right shift, and slot 39 gives
                // the chip ID.
                ShowChipIDInfo((byte)m_byREfuseArr[38], (byte)m_byREfuseArr[39]);
                // The run buttons follow m_bFindDev rather than being forced on.
                InitAllBtnDisplay(m_bFindDev);
                RestoreReadThread();

                // Reset Velocity to 0 Start
                byte byTmpSpCtrlMd = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
                // The speed control mode is forced to 2 only for this stop and then put back.
                // StopMotorFlow treats 2 as the only mode in which it will stop a running motor
                // without the "stop motor first" warning.
                m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd = 2;
                m_eBtnOptType = E_BtnOptType.eBtn_OPT_STOP;
                ExecuteStopOperation();
                m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd = byTmpSpCtrlMd;
                // Reset Velocity to 0 End


            }
        }

        /// <summary>
        /// Enables or disables btnDebug and btnStartBw together, and always returns 0.
        /// </summary>
        private int InitAllBtnDisplay(Boolean bParamEn)
        {
            int nRet = 0;
            Boolean bBtnEn = bParamEn;

            btnDebug.IsEnabled = bBtnEn;
            btnStartBw.IsEnabled = bBtnEn;

            return nRet;
        }

        /// <summary>
        /// Shows the slave ID (the packed byte shifted right one bit) in both address boxes. For
        /// example, 0x41 becomes 0x20 and is shown as "0x20".
        /// </summary>
        private int ShowChipIDInfo(byte bySlaveId, byte byChipId)     //显示i2c地址和供应商ID
        {
            int nRet = 0;
            byte byI2CAddr = bySlaveId;

            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = (byte)((byI2CAddr >> 1) & 255);
            string stri2cAdd = string.Format("0x{0:X2}", m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId);
            textBox_SetI2CAddr.Text = stri2cAdd;
            textBox_SlvID.Text = stri2cAdd;

            // A chip ID of 0 leaves textBox_SetChipID with its previous text.
            if (byChipId != 0 )
            {
                string stri2cAddChipID = string.Format("0x{0:X2}", byChipId);
                textBox_SetChipID.Text = stri2cAddChipID;
            }

            return nRet;
        }
        /// <summary>
        /// SelectionChanged bubbles up from selectors inside the tabs, such as combo and list
        /// boxes. Only an event raised by a TabControl itself re-initialises the tab state.
        /// </summary>
        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nSelctTabItem;
            // The exact type match means a subclass of TabControl would not count.
            if (e.Source.GetType() == typeof(TabControl))
            {
                nSelctTabItem = tabControl1.SelectedIndex;
                InitTabControl((byte)nSelctTabItem);
            }
            else
            {
                // Marking inner-selector events handled stops them from bubbling further from
                // here.
                e.Handled = true;
            }
        }

        /// <summary>
        /// First restores the default visible and enabled state, then locks the run buttons, ID
        /// boxes and write button while tabItem5 is selected. m_byTabIndex ends as 0 or 5.
        /// </summary>
        private int InitTabControl(byte byTabIndex)
        {
            int nRet = 0;

            btnDebug.Visibility = Visibility.Visible;
            btnStartBw.Visibility = Visibility.Visible;
            textBox_SlvID.IsEnabled = true;
            textBox_UID1.IsEnabled = true;
            // Writing is offered only when reading is, so the write button stays off until a
            // device is connected.
            btn_WriteID.IsEnabled = btn_ReadID.IsEnabled;
            m_byTabIndex = 0;
            if (tabItem5.IsSelected == true)
            {
                btnDebug.Visibility = Visibility.Hidden;
                btnStartBw.Visibility = Visibility.Hidden;
                textBox_SlvID.IsEnabled = false;
                textBox_UID1.IsEnabled = false;
                btn_WriteID.IsEnabled = false;
                m_byTabIndex = 5;
            }
     
            return nRet;
        }


        /// <summary>
        /// Does nothing and returns 0 when m_wRunningSpeed is 0. Otherwise it writes zero to
        /// addresses 0x02 and 0x03, then waits until the chip reports speed 0.
        /// </summary>
        private int StopMotor()
        {
            int nRet = 0;
            bool bSetFlg;
            if (m_wRunningSpeed != 0)
            {
                DllDebuggerAPI.S_PreReg sI2CVal;
                sI2CVal = new DllDebuggerAPI.S_PreReg();
                sI2CVal.adwRegAdd = new uint[384];
                sI2CVal.adwRegVal = new uint[384];
                // Both entries are sent in one pass-through call with mode 1.
                sI2CVal.byRegisterNum = 2;
                sI2CVal.adwRegAdd[0] = 0x02;           // speed
                sI2CVal.adwRegVal[0] = 0;
                sI2CVal.adwRegAdd[1] = 0x03;
                sI2CVal.adwRegVal[1] = 0;

                byte byRegNum = 1, byOptType = 2;
                bSetFlg = DllDebuggerAPI.DLL_GPLB32SetOptType(byRegNum, byOptType);
                if (!bSetFlg)
                {
                    nRet = 2;
                    return nRet;
                }
                // The pause covers only the write, and RestoreReadThread runs on both the failure
                // path and the success path.
                SurspendReadThread();

                nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sI2CVal);
                if (nRet != 0)
                {
                    RestoreReadThread();
                    return nRet;
                }
                RestoreReadThread();

                // The loop reads the chip's status block itself (speed in bytes 4 and 5), so it
                // ends once the chip reports speed 0 whether or not the poller runs. There is no
                // timeout.
                DllDebuggerAPI.S_ByteArrayDef sMotorInfo = new DllDebuggerAPI.S_ByteArrayDef();
                sMotorInfo.byStatusBuf = new byte[64];
                // Starting from the last known speed makes the loop run at least once.
                ushort wSpeed = m_wRunningSpeed;
                while (wSpeed != 0)
                {
                    Thread.Sleep(20);
                    // Throws if m_DevList is empty: at least one listed device is required.
                    DllDebuggerAPI.DLL_GPLB32DownloaderGetNandID(m_DevList.ElementAt(0).m_strDevSN, 64, ref sMotorInfo, 1);
                    // Speed is big-endian in status bytes 4 and 5. For example, 0x01 and 0x2C give
                    // 300.
                    wSpeed = (ushort)((sMotorInfo.byStatusBuf[4] << 8) | sMotorInfo.byStatusBuf[5]);
                    if (wSpeed == 0)
                    {
                        SurspendReadThread();
                        Thread.Sleep(150);
                        break;
                    }
                }
            
                // The method ends by pausing the counter again, so it returns with polling paused.
                Thread.Sleep(50);
                SurspendReadThread();
            }
            return nRet;
        }


        /// <summary>
        /// Checks the link and the motor state before an operation. Returns 0 when the motor is
        /// already stopped or was stopped here, 1 when the user must stop it first or cancels, or a
        /// device error code.
        /// </summary>
        private int StopMotorFlow()
        {
            int nBeepFlag = SetCurrentDevID();

            DllDebuggerAPI.S_ByteArrayDef sMotorInfo;
            sMotorInfo = new DllDebuggerAPI.S_ByteArrayDef();
            sMotorInfo.byStatusBuf = new byte[64];

            byte byOpt = 0x04, byPow = 0x13;
            // Unlike other calls, this one passes 0x13 as the second argument.
            bool bSetFlg = DllDebuggerAPI.DLL_GPLB32SetOptType(byOpt, byPow);
            UInt32 u32StLen;
            u32StLen = 64;
            uint u32DevCnt = 1;
            string stDevSn;
            stDevSn = m_DevList.ElementAt(0).m_strDevSN;
            int nScChk = 0;
            // Up to three tries. A status of 1 retries; on the second try a full ScanI2CAddrDevID
            // runs and stops the flow if it also fails. Status 0 leaves the loop with the latest
            // status buffer.
            for( nScChk=0; nScChk<3; nScChk++)
            {
                nBeepFlag = DllDebuggerAPI.DLL_GPLB32DownloaderGetNandID(stDevSn, u32StLen, ref sMotorInfo, u32DevCnt);
                nBeepFlag = GetCommStatus();
                // A USB failure shows a message and is returned at once, skipping any later tries.
                if (nBeepFlag != 0)
                {
                    MessageBox.Show("usb communication fail.");
                    return nBeepFlag;
                }
                else if (m_byCommunicationStatus == 1)
                {
                    if (1 == nScChk)
                    {
                        nBeepFlag = ScanI2CAddrDevID();
                        if (nBeepFlag != 0)
                        {
                            MessageBox.Show("usb communication fail.");
                            return nBeepFlag;
                        }
                        else if (m_byCommunicationStatus == 1)
                        {
                            return nBeepFlag;
                        }
                    }
                    continue;
                }
                else
                {
                    break;
                }
            }

            // Byte 0 of the last status read decides the motor state: 0, 7 and 8 count as not
            // running.
            m_byMotorStatus = sMotorInfo.byStatusBuf[0];
            nScChk = 0;
            if (m_byMotorStatus == 0 || m_byMotorStatus == 7 || m_byMotorStatus == 8)
            {
                nBeepFlag = 0;
            }
            else
            {
                byte byMotorRunningStatus = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
                // A running motor is only stopped here when bySpdCtrlMd is 2; any other mode warns
                // and returns 1.
                if (byMotorRunningStatus != 2)
                {
                    MessageBoxResult result1 = MessageBox.Show("Please stop motor first and try again.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                    return 1;
                }

                // The on/off test skips the confirmation and stops the motor directly.
                if (m_eBtnOptType != E_BtnOptType.eBtn_OPT_ON_OFF_TEST)
                {
                    MessageBoxResult result2 = MessageBox.Show("Do you want to execute this operation? It will stop motor if you do", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.OK);
                    if (result2 == MessageBoxResult.Cancel)
                    {
                        // A cancel returns non-zero, so callers stop as on a failure.
                        return 1;
                    }
                }
                nBeepFlag = 0;
                // StopMotor's error code is passed on unchanged; on success the worker is
                // cancelled and the flow returns 0.
                nBeepFlag = StopMotor();
                if (nBeepFlag != 0)
                {
                    return nBeepFlag;
                }
                // Cancelling the worker after the stop keeps any job from running on a stopped
                // motor.
                CancelBackWorker();
                Thread.Sleep(20);
            }

            return nBeepFlag;
        }

        /// <summary>
        /// Converts a value to Q-format by multiplying by 2 to the power wFormatCnt and truncating
        /// toward zero. For example, 0.5 with Q15 gives 16384 and 1.3 with Q10 gives 1331.
        /// </summary>
        private uint GetQFamatVal(double fVal, ushort wFormatCnt)
        {
            uint nRet = 0;
            switch (wFormatCnt)
            {
                case 8: nRet = (uint)(fVal * 256.0); break;
                case 10: nRet = (uint)(fVal * 1024.0); break;
                case 11: nRet = (uint)(fVal * 2048.0); break;
                case 12: nRet = (uint)(fVal * 4096.0); break;
                case 13: nRet = (uint)(fVal * 8192.0); break;
                case 15: nRet = (uint)(fVal * 32768.0); break;
                // Q16 ignores the input and always returns 65535.
                case 16: nRet = 65535; break;
                // Any width not listed, such as 9 or 14, returns 0.
                default: break;
            }
            return nRet;
        }

        /// <summary>
        /// Rounds a value up into bands that grow by a factor of four and returns a base tied to
        /// the band. It also sets m_byPowerSel, from 0 to 7, to the band number.
        /// </summary>
        private ushort GetPowerExponent(ushort wPowerTmp)
        {
            ushort wPowerExponent = 0;
            // Values of 2 or less are reported and return 0 with selector 0. For example, 100
            // falls in the band up to 256, giving 64 and selector 3. Anything above 16384 gives
            // 16384 and selector 7.
            if (wPowerTmp <= 2)
            {
                m_byPowerSel = 0;
                MessageBox.Show("PowerExponent err");
            }
            else if (wPowerTmp <= (1 << 2)) { wPowerExponent = (1 << 1); m_byPowerSel = 0; }
            else if (wPowerTmp <= (1 << 4)) { wPowerExponent = (1 << 2); m_byPowerSel = 1; }
            else if (wPowerTmp <= (1 << 6)) { wPowerExponent = (1 << 4); m_byPowerSel = 2; }
            else if (wPowerTmp <= (1 << 8)) { wPowerExponent = (1 << 6); m_byPowerSel = 3; }
            else if (wPowerTmp <= (1 << 10)) { wPowerExponent = (1 << 8); m_byPowerSel = 4; }
            else if (wPowerTmp <= (1 << 12)) { wPowerExponent = (1 << 10); m_byPowerSel = 5; }
            else if (wPowerTmp <= (1 << 14)) { wPowerExponent = (1 << 12); m_byPowerSel = 6; }
            else { wPowerExponent = (1 << 14); m_byPowerSel = 7; }
            return wPowerExponent;
        }

        /// <summary>
        /// Scales a current by the shunt, the amplifier gain and the ADC reference, then converts
        /// it to Q15. For example, 1 with shunt 0.05, gain 4 and reference 5 gives 0.04, then 1310.
        /// </summary>
        private uint GetIValue(float fCurr_Value)
        {
            uint dwRet = 0;
            float fTmp = fCurr_Value * m_fHW_RSHUNT * m_fHW_AMPGAIN / m_fHW_ADC_REF;
            dwRet = GetQFamatVal(fTmp, 15);
            return dwRet;
        }

        /// <summary>
        /// Index 0 to 3 selects 4.5, 5, 3 or 4. Any other index falls back to 4.5, the same as
        /// index 0.
        /// </summary>
        private float GetAdcRefVoltage(byte byAdcIndex)
        {
            float fAdcRefVoltage = 4.5f;
            switch (byAdcIndex)
            {
                case 0: fAdcRefVoltage = 4.5f; break;
                case 1: fAdcRefVoltage = 5f; break;
                case 2: fAdcRefVoltage = 3f; break;
                case 3: fAdcRefVoltage = 4f; break;
                default: break;
            }
            return fAdcRefVoltage;
        }

        /// <summary>
        /// Index 0 to 3 selects a gain of 2, 4, 6 or 8. Any other index falls back to 2.
        /// </summary>
        private float GetAmpGain(byte byApmIndex)
        {
            float fAmpGain = 2f;
            switch (byApmIndex)
            {
                case 0: fAmpGain = 2f; break;
                case 1: fAmpGain = 4f; break;
                case 2: fAmpGain = 6f; break;
                case 3: fAmpGain = 8f; break;
                default: break;
            }
            return fAmpGain;
        }

        /// <summary>
        /// Maps the listed frequencies 100 to 4000 to codes 0 to 15 in rising order.
        /// </summary>
        private ushort GetFreqBaseIdx(ushort wFreqBaseIdx)
        {
            // An unlisted input keeps the default 11, which is also the code for 1600.
            ushort wFreqBase = 11;

            switch (wFreqBaseIdx)
            {
                case 100: wFreqBase = 0; break;
                case 160: wFreqBase = 1; break;
                case 200: wFreqBase = 2; break;
                case 250: wFreqBase = 3; break;
                case 320: wFreqBase = 4; break;
                case 400: wFreqBase = 5; break;
                case 500: wFreqBase = 6; break;
                case 640: wFreqBase = 7; break;
                case 800: wFreqBase = 8; break;
                case 1000: wFreqBase = 9; break;
                case 1280: wFreqBase = 10; break;
                case 1600: wFreqBase = 11; break;
                case 2000: wFreqBase = 12; break;
                case 2560: wFreqBase = 13; break;
                case 3200: wFreqBase = 14; break;
                case 4000: wFreqBase = 15; break;
            }

            return wFreqBase;
        }

        /// <summary>
        /// Fills m_fMotorVoltageBase, m_fMotorCurrentBase and m_fMotorSpeedBase from the
        /// configuration. It always returns 0.
        /// </summary>
        private int CacluCurrenAndSpeedBase()
        {
            byte byFactor = m_sMotorParamCfg.m_sExtendCfg.byVRefSel;
            float fVRef = GetAdcRefVoltage(byFactor);
            float fRv = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV;
            // For example, selector 1 (reference 5) with fRV 10 gives 5 * 10 / 1.732, about 28.87.
            float fVol = (float)(fVRef * fRv / 1.732);
            m_fMotorVoltageBase = fVol;

            byte byFanda = m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu;
            float fAmpGain = GetAmpGain(byFanda);
            float fRShunt = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu;
            // With reference 5, gain 4 and shunt 0.05 the current base is 25. A shunt of 0 gives
            // infinity rather than an exception, because the division is in float.
            float fCurr = fVRef / fAmpGain / fRShunt;
            m_fMotorCurrentBase = fCurr;

            ushort wFreq_Base = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            byte byDuiShu = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            // The division is done in int before the result becomes float, so the remainder is
            // dropped. For example, 60 * 1600 / 7 gives 13714, not 13714.29, and byJiDuiShu 0
            // throws DivideByZeroException.
            float fSpeed_Base = 60 * wFreq_Base / byDuiShu;
            m_fMotorSpeedBase = fSpeed_Base;
            return 0;
        }

        /// <summary>
        /// Exact float matches only. For example, 5.64f gives 2, while 5.6f or any value between
        /// the listed steps gives 7.
        /// </summary>
        private byte GetLeadAnglebyValue(float fLeadAngle)
        {
            float flead_Angle = fLeadAngle;
            byte nRet = 0;
            if (flead_Angle == 0) nRet = 0;
            else if (flead_Angle == 2.82f) nRet = 1;
            else if (flead_Angle == 5.64f) nRet = 2;
            else if (flead_Angle == 8.47f) nRet = 3;
            else if (flead_Angle == 11.3f) nRet = 4;
            else if (flead_Angle == 14.1f) nRet = 5;
            else if (flead_Angle == 16.9f) nRet = 6;
            else nRet = 7;

            return nRet;
        }

        /// <summary>
        /// The code has no value tables for the dead time, the open-loop minimum frequency and the
        /// lock EMF. Their register code is the value's position in the slider's tick list
        /// (App.xaml); a value that is no tick gives 0.
        /// </summary>
        private byte GetDtSelByValue(float fDTSEL)
        {
            return GetTickIdxByValue("Cfg_FocDTSEL", fDTSEL);
        }

        private byte GetFocEFreqMinVal(float fFocEfreqMinx)
        {
            return GetTickIdxByValue("Cfg_StartEfreqMin", fFocEfreqMinx);
        }

        private byte GetLockEmfVal(float fLockEmf)
        {
            return GetTickIdxByValue("Cfg_PtLockEmf", fLockEmf);
        }

        /// <summary>
        /// Looks up the named DoubleCollection resource and returns the index of the first tick
        /// equal to fValue. For example, with ticks 0, 0.5 and 1, the value 1 gives 2.
        /// </summary>
        internal byte GetTickIdxByValue(string strName, float fValue)
        {
            // FindResource throws when the key is missing, and the cast throws when the resource
            // is not a DoubleCollection.
            System.Windows.Media.DoubleCollection ticks = (System.Windows.Media.DoubleCollection)FindResource(strName);
            for (int i = 0; i < ticks.Count; i++)
            {
                // Each tick is narrowed to float before the comparison, so a double tick matches
                // the float value it was converted from.
                if ((float)ticks[i] == fValue)
                    return (byte)i;
            }
            // A first tick that matches and a value that matches no tick both give 0, so callers
            // cannot tell the two apart.
            return 0;
        }

        /// <summary>
        /// Returns the input unchanged.
        /// </summary>
        private byte GetRevBrakeSpeed( byte byRevBrakeSpeed)
        {
            byte byRet = 0;
            byRet = byRevBrakeSpeed;
            return byRet;
        }

        /// <summary>
        /// Maps a value to a code from 0 to 7. Codes 0 to 2 each accept three alternative values,
        /// and codes 3 to 7 accept one value each.
        /// </summary>
        private byte GetStaticSpeed(double isdStaTime)
        {
            byte nRet = 0;
            // The comparison is exact double equality, so 0.167 must arrive as that double. A
            // float 0.167f widens to a different double and, like any unlisted value, yields 0.
            if (isdStaTime == 28 || isdStaTime == 100 || isdStaTime == 0.5) nRet = 0;
            else if (isdStaTime == 24 || isdStaTime == 64 || isdStaTime == 0.25) nRet = 1;
            else if (isdStaTime == 20 || isdStaTime == 32 || isdStaTime == 0.167) nRet = 2;
            else if (isdStaTime == 16) nRet = 3;
            else if (isdStaTime == 8) nRet = 4;
            else if (isdStaTime == 4) nRet = 5;
            else if (isdStaTime == 2) nRet = 6;
            else if (isdStaTime == 1) nRet = 7;

            return nRet;
        }

    }
}
