/*
 * Validates motor hardware parameters typed into the main window and keeps the shared motor
 * configuration and its voltage-threshold labels in step. It also downloads a prepared bit buffer
 * to the connected device's flash. The download handler runs as one long blocking sequence. It
 * checks the connection, pauses the read thread and stops the motor, then reads, erases and
 * rewrites flash through DllDebuggerAPI pass-through calls. It verifies the result and sets
 * m_wDownloadFlag, which Downloadtimer later turns into the PASS or FAIL indicator. Bit2Byte and
 * Byte2Bit convert between buffers holding one 0/1 entry per byte and packed register bytes.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Win32; 

namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Holds the motor parameter configuration shared by the handlers below; assignments
        /// through it, such as fRV or byVdcAdj, change that one object in place, so later reads see
        /// them at once.
        /// </summary>
        public ParamStructureDef m_sMotorParamCfg { get; set; }

        #region editbox check

        /// <summary>
        /// Checks the sampling-resistor box on focus loss: the text must parse as a float between
        /// 0.001 and 2.000. Text that float.Parse rejects, including an empty box, takes the same
        /// path as an out-of-range number. The accepted value stays only in the text box; this
        /// handler does not copy it into m_sMotorParamCfg.
        /// </summary>
        private void textBox_CaiYandDianZu_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = this.textBox_CaiYandDianZu.Text;
            int errCode = 0;

            try
            {
                float thrVal = float.Parse(str);
                // Both bounds are inclusive, so 2.000 passes and 2.001 fails.
                if (thrVal < 0.001 || thrVal > 2.000f)
                {
                    MessageBox.Show("invalid value, please input float data between 0.001 and 2.000.");
                    errCode = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input float data between 0.001 and 2.000.");
                errCode = 1;
            }

            // errCode is 1 for both a parse failure and a range failure, so one restore path
            // serves both.
            if (errCode != 0)
            {
                // The restore source depends on whether a configuration was loaded: 1 uses the
                // stored fCaiYangDDianZu value, any other value the default text from the window
                // resources.
                if (m_byIsLoadDefault == 1)
                {
                    this.textBox_CaiYandDianZu.Text = this.m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu.ToString();
                }
                else
                {
                    this.textBox_CaiYandDianZu.Text = (string)this.FindResource("TextBox_CaiYandDianZu");
                }
            }
        }

        /// <summary>
        /// Checks the RV box on focus loss with an inclusive range of 1 to 200 and restores the
        /// text the same way as the sampling-resistor check. Unlike that check, it then always
        /// stores the box text into fRV and refreshes the OVP, UVP and OUVP labels, so those labels
        /// follow every accepted or restored value.
        /// </summary>
        private void textBox_RV_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = this.textBox_RV.Text;
            int errCode = 0;

            try
            {
                float thrVal = float.Parse(str);
                if (thrVal < 1f || thrVal > 200f)
                {
                    MessageBox.Show("invalid value, please input data between 1 and 200.");
                    errCode = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input data between 1 and 200.");
                errCode = 1;
            }

            if (errCode != 0)
            {
                if (m_byIsLoadDefault == 1)
                {
                    this.textBox_RV.Text = this.m_sMotorParamCfg.m_sMotorParamHwCfg.fRV.ToString();
                }
                else
                {
                    // On this path the resource string is parsed right after, so it must itself be
                    // a valid float for the store into fRV to succeed.
                    this.textBox_RV.Text = (string)this.FindResource("TextBox_RV");
                }
            }
            //Calculate OVP/UVP/OUVP trhesholds
            this.m_sMotorParamCfg.m_sMotorParamHwCfg.fRV = float.Parse(this.textBox_RV.Text);
            ShowOvpThrText();
            ShowUvpThrText();

            // HandleOuvpThrDisplay reads fRV, so it relies on the store into fRV above having run
            // first.
            HandleOuvpThrDisplay();
        }

        /// <summary>
        /// Shows the two selectable OUVP thresholds as fixed fractions of fRV: 0.0703125 and twice
        /// that, 0.140625. Each is formatted to three decimals with a V suffix; for example, fRV =
        /// 16 gives 1.125 V and 2.250 V.
        /// </summary>
        private void HandleOuvpThrDisplay()
        {
            radioBtn_OuvpThr0.Content = (0.0703125 * m_sMotorParamCfg.m_sMotorParamHwCfg.fRV).ToString("0.000 V");
            radioBtn_OuvpThr1.Content = (0.140625 * m_sMotorParamCfg.m_sMotorParamHwCfg.fRV).ToString("0.000 V");
        }

        /// <summary>
        /// The 12 option stores byVdcAdj 0 and the 65 option stores 1; nothing else is recalculated
        /// when either is chosen.
        /// </summary>
        private void radioButton_VdcAdj12_Checked(object sender, RoutedEventArgs e)
        {
            this.m_sMotorParamCfg.m_sMotorParamHwCfg.byVdcAdj = 0;
        }

        private void radioButton_VdcAdj65_Checked(object sender, RoutedEventArgs e)
        {
            this.m_sMotorParamCfg.m_sMotorParamHwCfg.byVdcAdj = 1;
        }
        #endregion

        #region Control Event Process

        /// <summary>
        /// Mirrors the on/off test check box into byOnOffTestEn as 1 or 0 and passes the same flag
        /// to InitOnOffConfig. IsChecked is a nullable bool, so only an explicit true enables it;
        /// an unset state counts as disabled.
        /// </summary>
        private void checkBox_EnNewOnOffTest_Click(object sender, RoutedEventArgs e)
        {
            bool bIsEnable = this.checkBox_EnNewOnOffTest.IsChecked == true;

            if (bIsEnable == true)
            {
                m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn = 1;
            }
            else
            {
                m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn = 0;
            }

            InitOnOffConfig(bIsEnable);

        }
        #endregion'

        #region Eflash Operations
        /// <summary>
        /// Polls m_wDownloadFlag, set by btn_WriteEfuse_Click. A value of 1 paints the verify
        /// indicator green with PASS and stops the timer, 2 paints it red with FAIL, and 0 leaves
        /// it unchanged. Only the PASS branch stops the timer, so after a FAIL it keeps ticking and
        /// repainting until the flag changes. Both branches re-enable btn_Verify.
        /// </summary>
        private void Downloadtimer_Tick(object sender, EventArgs e)
        {
            if (m_wDownloadFlag == 1)
            {
                // The tick blocks for 200 ms before PASS is shown.
                Thread.Sleep(200);
                OutputDebugString("1");
                Color nCol = Color.FromRgb(0, 255, 0);
				SolidColorBrush myBrush = new SolidColorBrush(nCol);
                // The brush actually applied is the one parsed from the hex string #73be1d; the
                // brush built on the line above is replaced before use.
                myBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#73be1d"); ;
                ellipse_Verify.Background = myBrush;
                ellipse_Verify.BorderBrush = myBrush;
                label_VerifyStatus.Content = "PASS";
                btn_Verify.IsEnabled = true;
                Downloadtimer.Stop();
            }
            else if (m_wDownloadFlag == 2)
            {
                OutputDebugString("2");
                ellipse_Verify.Background = System.Windows.Media.Brushes.Red;
                ellipse_Verify.BorderBrush = System.Windows.Media.Brushes.Red;
                label_VerifyStatus.Content = "FAIL";
                btn_Verify.IsEnabled = true;

            }
        }

        /// <summary>
        /// Downloads the selected buffer to device flash and verifies it, in a fixed order. It
        /// validates the connection and code file, pauses the read thread, stops the motor and
        /// builds the status bar. Then it reads current flash into the buffer, erases, writes the
        /// 110-entry backup area, writes the data area in two 374-entry chunks, checks the CRC,
        /// updates counters and starts Downloadtimer. Each hardware step runs only if the previous
        /// one returned 0; a failing step shows a message box and the rest are skipped.
        /// </summary>
        private void btn_WriteEfuse_Click(object sender, RoutedEventArgs e)
        {   
            ellipse_Verify.Background = System.Windows.Media.Brushes.LightGray;
            //--------------------------------
            //Step 1: check vilidity
            //---------------------------------
            if (btn_ReadID.IsEnabled == false || this.textBox_SetI2CAddr.Text.Length == 0)
            {
                // A disabled Read ID button or an empty I2C address box is taken to mean no device
                // is connected.
                MessageBox.Show("please connect device...", "Warning",
                     MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                return;
            }

            // A false result from VerifyClientID aborts before the read thread is paused or the
            // device is touched.
            if (VerifyClientID() == false)
            {
                return;
            }

            string str = this.textBox_CodeFile.Text;

            // Only the code file box is checked for text here; the data written later comes from
            // m_byWEfuseBitArr or m_byREfuseBitArr, not from this string.
            if (str.Length == 0)
            {
                MessageBox.Show("code file is empty, please generate or open first.");
                return;
            }

            // Data area start: 0x80 is 128, so the two data writes cover buffer entries 128 to 501
            // and 502 to 875.
            ushort wEfStartAdd = 0x80;
            ushort wDataLen = 0;

            //--------------------------------
            //Step 2: get bStart
            //---------------------------------
            int nRet = 0;
            // The read thread is paused before the motor is stopped; if StopMotorFlow returns
            // non-zero, the thread is resumed and the download is abandoned.
            SurspendReadThread();

            nRet = StopMotorFlow();

            if (nRet != 0)
            {
                RestoreReadThread();
                return;
            }

            ClearWriteEfuseStatus();

            // Resets the result flag so a still-running Downloadtimer shows nothing until this run
            // sets 1 or 2.
            m_wDownloadFlag = 0;
            // The status bar is rebuilt with seven items in this order: 0 Device label, 1 state
            // text, 2 elapsed label, 3 elapsed time, 4 ellipse, 5 message text, 6 progress bar.
            // Later code fetches items 3 and 6 by index, so inserting or reordering items here
            // breaks those lookups.
            statusBar1.Items.Clear();

            TextBlock tb = new TextBlock();//设置状态栏的段落样式
            tb.Text = "Device:";
            tb.Width = 50;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            statusBar1.Items.Add(tb);

            tb = new TextBlock();
            tb.Text = "downloading...";
            tb.Width = 80;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Stretch;
            statusBar1.Items.Add(tb);

            tb = new TextBlock();
            tb.Text = "Elaps Time:";
            tb.Width = 80;
            statusBar1.Items.Add(tb);

            tb = new TextBlock();
            tb.Text = "00:00:00";
            tb.Width = 80;
            statusBar1.Items.Add(tb);

            Ellipse el = new Ellipse();
            el.HorizontalAlignment = HorizontalAlignment.Right;
            el.VerticalAlignment = VerticalAlignment.Center;
            el.Width = 12;
            el.Height = 12;
            el.Fill = this.flagEllipse.Background;
            statusBar1.Items.Add(el);

            tb = new TextBlock();
            tb.Text = this.lblMessage.Content.ToString();
            tb.Width = 80;
            statusBar1.Items.Add(tb);

            ProgressBar progressBar = new ProgressBar();
            progressBar.Width = 600;
            progressBar.Height = 18;
            // Each stage animates the progress bar to its next value over one second: 20 here,
            // then 60, 80 and 100 as later steps pass.
            Duration duration = new Duration(TimeSpan.FromSeconds(1));     //进度条需要1秒才能完成

            DoubleAnimation doubleanimation = new DoubleAnimation(20, duration);//这里的20是你进度条的value
            progressBar.BeginAnimation(ProgressBar.ValueProperty, doubleanimation);
            ToolTip b = new ToolTip();
            b.Content = "write efs: 20%";
            progressBar.ToolTip = b;
            statusBar1.Items.Add(progressBar);
            dtBeginTime = DateTime.Now;

            int j = 0;
            // One 384-entry (6 * 64) register buffer is reused for every pass-through call;
            // byRegisterNum and the first address and value slots are rewritten before each call.
            DllDebuggerAPI.S_PreReg sEfuseCache = new DllDebuggerAPI.S_PreReg();
            sEfuseCache.adwRegAdd = new uint[6 * 64];
            sEfuseCache.adwRegVal = new uint[6 * 64];
            // Sets sPreReg's register count to 34, which also bounds how many slots of the new
            // buffer the loop below clears.
            sPreReg.byRegisterNum = 34;
            for (j = 0; j < sPreReg.byRegisterNum; j++)
            {
                sEfuseCache.adwRegAdd[j] = 0;
                sEfuseCache.adwRegVal[j] = 0;
            }

            ProgressBar progressBar1 = new ProgressBar();
            // Fetches the bar added above by its index 6; the ProgressBar created on the previous
            // line is replaced by it.
            progressBar1 = (ProgressBar)statusBar1.Items.GetItemAt(6);

            duration = new Duration(TimeSpan.FromSeconds(1));     //进度条需要1秒才能完成
            DoubleAnimation doubleanimation1 = new DoubleAnimation(60, duration);
            progressBar1.BeginAnimation(ProgressBar.ValueProperty, doubleanimation1);
            ToolTip c = new ToolTip();
            c.Content = "writing efs:60%";
            progressBar1.ToolTip = c;
            statusBar1.Items.Refresh();

            // Mode 0x01 with 2 data bytes precedes each single access to register 0xF4. Command 0
            // is sent with value 0, and the returned adwRegVal[0] is kept as the register content.
            byte byDataBytes = 0x02;
            byte byModeSel = 0x01;
            bool bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

            sEfuseCache.byRegisterNum = 1;
            sEfuseCache.adwRegAdd[0] = 0xF4;
            sEfuseCache.adwRegVal[0] = 0;
            nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sEfuseCache);

            byte byBFlashCh1 = (byte)sEfuseCache.adwRegVal[0]; //break flash通道暂存

            // Switches to mode 0x05 with 5 data bytes for the flash read; if the mode cannot be
            // set, the handler returns with nRet set to 2.
            byModeSel = 0x05;
            byDataBytes = 0x05;
            bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

            if (bRet == false)
            {
                nRet = 2;
                return;
            }
            //发送eflash操作命令
            ushort wReadCmd = 110; //读操作

            // 896 serves both as the offset of the second buffer copy and as the flash address of
            // the backup write.
            ushort wBitNum = 896;

            // wReadCmd, 110, is sent as the read value and also serves as the entry count of every
            // backup copy loop below.
            sEfuseCache.adwRegAdd[0] = 0;
            sEfuseCache.adwRegVal[0] = wReadCmd;

            nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sEfuseCache);

            if (nRet != 0)
            {
                MessageBox.Show("read bflash Fail...");
            }
            else
            {
                // Read-back entries 1 to 110 go into both halves of the selected buffer, at j and
                // at j + 896. Mode 1 fills m_byWEfuseBitArr, mode 2 fills m_byREfuseBitArr, and
                // any other mode copies nothing.
                if (m_byWriteBufSrcMode == 1)
                {
                    for (j = 0; j < wReadCmd; j++)
                    {
                        m_byWEfuseBitArr[j] = (byte)(sEfuseCache.adwRegVal[j + 1]);
                        m_byWEfuseBitArr[j + wBitNum] = (byte)(sEfuseCache.adwRegVal[j + 1]);

                    }
                }
                else if (m_byWriteBufSrcMode == 2)
                {
                    for (j = 0; j < wReadCmd; j++)
                    {
                        m_byREfuseBitArr[j] = (byte)(sEfuseCache.adwRegVal[j + 1]);
                        m_byREfuseBitArr[j + wBitNum] = (byte)(sEfuseCache.adwRegVal[j + 1]);
                    }
                }

                byModeSel = 0x01;
                byDataBytes = 0x02;
                bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

                sEfuseCache.byRegisterNum = 1;
                sEfuseCache.adwRegAdd[0] = 0xF4;
                sEfuseCache.adwRegVal[0] = 0;
                nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sEfuseCache);

                byBFlashCh1 = (byte)sEfuseCache.adwRegVal[0]; //break flash通道暂存

                // When bit 0x20 of register 0xF4 is set, the same value is written back with
                // command 1 before the next flash command. This check repeats before the erase and
                // before the backup write.
                if ((byBFlashCh1 & 0x20) == 0x20)
                {
                    byModeSel = 0x01;
                    byDataBytes = 0x02;
                    bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

                    sEfuseCache.byRegisterNum = 1;
                    sEfuseCache.adwRegAdd[0] = 0xF4;
                    sEfuseCache.adwRegVal[0] = byBFlashCh1;
                    nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sEfuseCache); //关闭break flash通路
                }
                // Mode 0x28 with address 0 and value 110 is sent with command 1; a non-zero result
                // stops the sequence with a message.
                byDataBytes = 0x05;
                byModeSel = 0x28;
                bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

                sEfuseCache.adwRegAdd[0] = 0x00;
                sEfuseCache.adwRegVal[0] = wReadCmd;
                nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sEfuseCache); //flash擦除操作
                if (nRet != 0)
                {
                    MessageBox.Show("chip erase flash Fail...");
                }
                else
                {
                    byModeSel = 0x01;
                    byDataBytes = 0x02;
                    bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

                    sEfuseCache.byRegisterNum = 1;
                    sEfuseCache.adwRegAdd[0] = 0xF4;
                    sEfuseCache.adwRegVal[0] = 0;
                    nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sEfuseCache);

                    byBFlashCh1 = (byte)sEfuseCache.adwRegVal[0]; //break flash通道暂存

                    if ((byBFlashCh1 & 0x20) == 0x20)
                    {
                        byModeSel = 0x01;
                        byDataBytes = 0x02;
                        bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

                        sEfuseCache.byRegisterNum = 1;
                        sEfuseCache.adwRegAdd[0] = 0xF4;
                        sEfuseCache.adwRegVal[0] = byBFlashCh1;
                        nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sEfuseCache); //关闭break flash通路
                    }

                    // Mode 0x85 write: address 896 and count 110, followed by entries 0 to 109 of
                    // the selected buffer in adwRegVal[1..110].
                    byDataBytes = 0x05;
                    byModeSel = 0x85;
                    bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

                    sEfuseCache.adwRegAdd[0] = wBitNum;
                    sEfuseCache.adwRegVal[0] = wReadCmd;

                    if (m_byWriteBufSrcMode == 1)
                    {
                        for (j = 0; j < wReadCmd; j++)
                        {
                            sEfuseCache.adwRegVal[j + 1] = m_byWEfuseBitArr[j];

                        }
                    }
                    else if (m_byWriteBufSrcMode == 2)
                    {
                        for (j = 0; j < wReadCmd; j++)
                        {
                            sEfuseCache.adwRegVal[j + 1] = m_byREfuseBitArr[j];
                        }
                    }

                    nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sEfuseCache); //flash写Bkflash操作

                    if (nRet != 0)
                    {
                        MessageBox.Show("write bkflash Fail...");
                    }
                    else
                    {
                        byModeSel = 0x01;
                        byDataBytes = 0x02;
                        bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

                        sEfuseCache.byRegisterNum = 1;
                        sEfuseCache.adwRegAdd[0] = 0xF4;
                        sEfuseCache.adwRegVal[0] = 0;
                        nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sEfuseCache);

                        byBFlashCh1 = (byte)sEfuseCache.adwRegVal[0]; //break flash通道暂存

                        byDataBytes = 0x05;
                        byModeSel = 0x85;
                        bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

                        // First data chunk: address 128, count 374, with data taken from buffer
                        // index 128 onward.
                        sEfuseCache.adwRegAdd[0] = wEfStartAdd;
                        wDataLen = 374;
                        sEfuseCache.adwRegVal[0] = wDataLen;
                        if (m_byWriteBufSrcMode == 1) //选取文件来源
                        {
                            for (j = 0; j < wDataLen; j++)
                            {
                                sEfuseCache.adwRegVal[j + 1] = m_byWEfuseBitArr[j + wEfStartAdd];

                            }
                        }
                        else if (m_byWriteBufSrcMode == 2)
                        {
                            for (j = 0; j < wDataLen; j++)
                            {
                                sEfuseCache.adwRegVal[j + 1] = m_byREfuseBitArr[j + wEfStartAdd];
                            }
                        }
                        nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sEfuseCache); //flash写edflash1操作

                        if (nRet != 0)
                        {
                            MessageBox.Show("write cflash1 Fail...");
                        }
                        else
                        {
                            // The second chunk continues where the first ended: address 128 + 374
                            // = 502, with buffer entries 502 to 875.
                            sEfuseCache.adwRegAdd[0] = (uint)(wEfStartAdd + wDataLen);
                            sEfuseCache.adwRegVal[0] = wDataLen;

                            if (m_byWriteBufSrcMode == 1)//选取文件来源
                            {
                                for (j = 0; j < wDataLen; j++)
                                {
                                    sEfuseCache.adwRegVal[j + 1] = m_byWEfuseBitArr[j + wEfStartAdd + wDataLen];

                                }
                            }
                            else if (m_byWriteBufSrcMode == 2)
                            {
                                for (j = 0; j < wDataLen; j++)
                                {
                                    sEfuseCache.adwRegVal[j + 1] = m_byREfuseBitArr[j + wEfStartAdd + wDataLen];
                                }
                            }
                            nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sEfuseCache); //flash写edflash2操作

                            if (nRet != 0)
                            {
                                MessageBox.Show("write cflash1 Fail...");
                            }
                            else
                            {
                                Thread.Sleep(10);
                                // In simulated-communication mode, sPreRReg's count is set to 58
                                // (29 * 2), the written buffer is packed into sPreRReg by
                                // Bit2Byte, and the result is logged.
                                if (checkBox_SimulateComm.IsChecked == true)
                                {
                                    sPreRReg.byRegisterNum = 29 * 2;
                                    if (m_byWriteBufSrcMode == 1)
                                    {
                                        Bit2Byte(sPreRReg.byRegisterNum, m_byWEfuseBitArr);
                                    }
                                    else if (m_byWriteBufSrcMode == 2)
                                    {
                                        Bit2Byte(sPreRReg.byRegisterNum, m_byREfuseBitArr);
                                    }
                                    LogWriteEfuseToTxt();
                                }
                                dtEndTime = DateTime.Now;
                                // Elapsed time runs from dtBeginTime, set when the status bar was
                                // built, so it covers the whole flash sequence.
                                TimeSpan ts = dtEndTime.Subtract(dtBeginTime);


                                // The display keeps hundredths. For example,
                                // 00:00:03.4521337 becomes 00:00:03.45.
                                string s1 = ts.ToString(@"hh\:mm\:ss\.ff");
                                TextBlock tb1 = new TextBlock();
                                tb1.Text = s1;

                                // Writes the elapsed text into status-bar item 3; the TextBlock
                                // created just above is replaced by that item.
                                tb1 = (TextBlock)statusBar1.Items.GetItemAt(3);
                                tb1.Text = s1;
                                statusBar1.Items.Refresh();

                                ProgressBar progressBar2 = new ProgressBar();
                                progressBar2 = (ProgressBar)statusBar1.Items.GetItemAt(6);

                                duration = new Duration(TimeSpan.FromSeconds(1));     //进度条需要1秒才能完成
                                DoubleAnimation doubleanimation2 = new DoubleAnimation(80, duration);//这里的80是你进度条的value
                                progressBar2.BeginAnimation(ProgressBar.ValueProperty, doubleanimation2);
                                ToolTip d = new ToolTip();
                                d.Content = "downloading:80%";
                                progressBar2.ToolTip = d;
                                statusBar1.Items.Refresh();

                                //check
                                nRet = HandleVerifyFlow(); //handle read and compare
                                // A non-zero return from HandleVerifyFlow only shows a message;
                                // counters, the flag and the timer are left untouched in that
                                // case.
                                if (nRet != 0)
                                {
                                    MessageBox.Show("read efuse fail");
                                }
                                else
                                {
                                    // CompreCrcVal gets m_wTgtSrcVal. A non-zero result counts a
                                    // failure and sets flag 2; zero counts a pass, sets flag 1 and
                                    // takes the bar to 100.
                                    nRet = CompreCrcVal(m_wTgtSrcVal); //handle read and compare
                                    if (nRet != 0)
                                    {
                                        m_dwFailCnt++;
                                        this.textBox_FailedCnt.Text = m_dwFailCnt.ToString();
                                        m_wDownloadFlag = 2;
                                    }
                                    else
                                    {
                                        m_dwPassCnt++;
                                        m_wDownloadFlag = 1;
                                        this.textBox_PassedCnt.Text = m_dwPassCnt.ToString();

                                        progressBar2 = new ProgressBar();
                                        progressBar2 = (ProgressBar)statusBar1.Items.GetItemAt(6);

                                        duration = new Duration(TimeSpan.FromSeconds(1));     //进度条需要1秒才能完成
                                        DoubleAnimation doubleanimation3 = new DoubleAnimation(100, duration);//这里的100是你进度条的value
                                        progressBar2.BeginAnimation(ProgressBar.ValueProperty, doubleanimation3);
                                        ToolTip e1 = new ToolTip();
                                        e1.Content = "downloading:100%";
                                        progressBar2.ToolTip = e1;
                                        statusBar1.Items.Refresh();

                                    }

                                    // The total is recomputed as pass plus fail rather than
                                    // incremented, so it always matches the two displayed
                                    // counters.
                                    m_dwTotalCnt = m_dwPassCnt + m_dwFailCnt;
                                    this.textBox_TotalCnt.Text = m_dwTotalCnt.ToString();
                                    // Mode 0x01 is set with byDataBytes still at 0x05 from the
                                    // data writes; then command 7 is sent with zero address and
                                    // value.
                                    byModeSel = 0x01;
                                    bRet = DllDebuggerAPI.DLL_GPLB32SetOptType(byModeSel, byDataBytes);

                                    sEfuseCache.byRegisterNum = 1;
                                    sEfuseCache.adwRegAdd[0] = 0x00;
                                    sEfuseCache.adwRegVal[0] = 0x00;
                                    nRet = DllDebuggerAPI.DLL_FT8215CmdPassThrough(7, ref sEfuseCache);

                                    // Starts the timer only if it is idle; its tick then turns
                                    // m_wDownloadFlag into the PASS or FAIL display.
                                    if (Downloadtimer.IsEnabled == false)
                                    {
                                        Downloadtimer.Start();
                                    }


                                }
                            }
                        }
                    }
                }
            }

        }



        /// <summary>
        /// Packs 0/1 entries into sPreRReg, with entry j + k becoming bit k. It fills 8 registers
        /// at addresses 0x80 to 0x87 from the start of byDataBuf, then 32 registers at 0x88 to 0xA7
        /// read from offset 0x80.
        /// </summary>
        private int Bit2Byte(ushort wByteNum, byte[] byDataBuf) //从文件
        {
            byte wNum = 8; //共用的为64个
            byte wNum1 = 32; //自用的为32个
            int i = 0;
            int j = 0;
            int k = 0;

            for (i = 0; i < wNum; i++)
            {
                sPreRReg.adwRegVal[i] = 0;
                sPreRReg.adwRegAdd[i] = 0;

                // The source offset steps by 8 inside each pair of registers and skips 6 entries
                // after each pair: i = 0, 1, 2, 3, 4 give j = 0, 8, 22, 30, 44.
                j = i * 8 + 6 * (i / 2);
                for (k = 0; k < 8; k++)
                {
                    // Entries are expected to be 0 or 1; for example, entries 1,0,1,0,0,0,0,0
                    // produce the value 0x05.
                    sPreRReg.adwRegVal[i] |= (byte)(byDataBuf[j + k] << k);
                }
                sPreRReg.adwRegAdd[i] = (byte)(0x80 + i);
            }

            i = 0;
            j = 0;
            k = 0;

            for (i = 0; i < wNum1; i++)
            {
                sPreRReg.adwRegVal[i + wNum] = 0;
                sPreRReg.adwRegAdd[i + wNum] = 0;

                // Uses the same spacing of two 8-entry groups then a 6-entry skip, offset by 128;
                // the last register, i = 31, gets j = 248 + 90 = 338 and reads entries 466 to 473.
                j = i * 8 + 6 * (i / 2);
                for (k = 0; k < 8; k++)
                {
                    sPreRReg.adwRegVal[i + wNum] |= (byte)(byDataBuf[0x80  + j + k] << k);
                }
                sPreRReg.adwRegAdd[i + wNum] = (byte)(0x88 + i);
            }

            return 0;
        }

        //从debugger文件转文件
        private int Byte2Bit(ushort wBitNum, byte[] byDataBuf)//从debugger文件导入
        {
            // Expands wBitNum packed bytes into m_byAdminREfuseBitArr, writing eight 0/1 entries
            // per byte, lowest bit first. wBitNum source bytes fill wBitNum * 8 entries; for
            // example, byte 0x05 becomes 1,0,1,0,0,0,0,0.
            int i = 0;

            for (i = 0; i < wBitNum; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    m_byAdminREfuseBitArr[i * 8 + j] = (byte)((byDataBuf[i] >> j) & 0x01);
                }
            }
            return 0;
        }

        #endregion
        

    }
}
