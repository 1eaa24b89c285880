/*
 * Verifies a device's efuse/flash image against a reference bin file. The verify handler stops the
 * motor, reads the image in blocks through DllDebuggerAPI pass-through calls, computes a CRC-16
 * over it and compares that with the source CRC text held in label_SrcCrc. Opening a bin file
 * loads a 1280-byte image into m_byREfuseBitArr, writes its CRC into that label and sets
 * m_byWriteBufSrcMode to 2; the label and the mode are the state the verify path reads. Both sides
 * take the CRC over the same range, 748 elements from 0x80. Helpers save or load buffers as bin
 * files and pack register bytes one bit per element into 22-element blocks that hold six check
 * bits each.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.IO;
using System.Threading;
using System.Windows.Interop;
using System.Xml.Serialization;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HPSF;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region btn_Verify_Click
        /// <summary>
        /// Requires a connected device, a passing client-ID check and a non-empty code-file path.
        /// It then pauses the read thread and stops the motor before any device traffic. It
        /// rebuilds the status bar, reads the image, has HandleVerifyFlow compute its CRC, and
        /// records the outcome in m_wDownloadFlag (1 match, 2 mismatch) before starting
        /// Downloadtimer.
        /// </summary>
        private void btn_Verify_Click(object sender, RoutedEventArgs e)
        {
            //00 . Check connect
            if (!btn_ReadID.IsEnabled || (0 == textBox_SetI2CAddr.Text.Length))
            {
                MessageBox.Show("please connect device...", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return;
            }

            //0.1 Check if need to verify clientID.
            if(!VerifyClientID())
            {
                return;
            }
            string strFilePath = null;
            strFilePath = textBox_CodeFile.Text;
            if (0 == strFilePath.Length)
            {
                MessageBox.Show("code file is empty, please generate or open first.");
                return;
            }
            //1. Stop Motor and Suspend Read Thread.
            int errorcode = 0;
            OutputDebugString("38");//write 38 to debug window

            // The read thread is suspended first so it does not use the device while the motor is
            // stopped and the efuse is read.
            SurspendReadThread();
            errorcode = StopMotorFlow();

            if (0 != errorcode)
            {
                // Stopping the motor failed, so the read thread is resumed here and nothing is
                // read.
                RestoreReadThread();
                return;
            }
            // Resets the verify indicator and the target CRC. m_wDownloadFlag is set to 0 so the
            // result of an earlier run is not reused while this one runs.
            ClearWriteEfuseStatus();
            m_wDownloadFlag = 0;
            System.Threading.Thread.Sleep(50);
            //start reading
            {
                // The status bar is rebuilt from scratch, and the order of the Add calls fixes the
                // indexes used later: index 3 is the elapsed-time text and index 6 the progress
                // bar, both fetched with GetItemAt.
                statusBar1.Items.Clear();

                // Add the first item
                //==================0.Device Connect Status==================================
                TextBlock tbDevice = new TextBlock();
                tbDevice.Text = "Device:";
                tbDevice.Width = 50;
                tbDevice.HorizontalAlignment = HorizontalAlignment.Left;
                statusBar1.Items.Add(tbDevice);//add 0


                TextBlock tbTimeRiter = new TextBlock();
                tbTimeRiter.Text = "reading efuse...";
                tbTimeRiter.Width = 80;
                tbTimeRiter.HorizontalAlignment = HorizontalAlignment.Left;
                tbTimeRiter.VerticalAlignment = VerticalAlignment.Stretch;
                statusBar1.Items.Add(tbTimeRiter);//add 1

                //==================1.Time Riter==================================
                TextBlock tbTips = new TextBlock();
                tbTips.Text = "Elaps Time:";
                tbTips.Width = 80;
                statusBar1.Items.Add(tbTips);//add 2

                TextBlock tbTime = new TextBlock();
                tbTime.Text = "00:00:00";
                tbTime.Width = 80;
                statusBar1.Items.Add(tbTime);   //add 3

                //////////////////////////////////////////////////////////////////////////
                //==================2. Flag bar==================================
                // Add the second item, an ellipse 
                System.Windows.Shapes.Ellipse myEllipse = new System.Windows.Shapes.Ellipse();
                myEllipse.HorizontalAlignment = HorizontalAlignment.Right;
                myEllipse.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                myEllipse.Width = 12;
                myEllipse.Height = 12;
                // The status-bar dot copies the current brush of flagEllipse.
                myEllipse.Fill = flagEllipse.Background;
                statusBar1.Items.Add(myEllipse); //4



                //==================2. Progress bar==================================
                TextBlock tbDisplayBar = new TextBlock();
                tbDisplayBar.Text = lblMessage.Content.ToString();
                tbDisplayBar.Width = 80;
                statusBar1.Items.Add(tbDisplayBar);//add 5


                // Add the second item,  ProgressBar
                ProgressBar myProgressBar = new ProgressBar();
                myProgressBar.Width = 600;
                myProgressBar.Height = 18;
                Duration duration = new Duration(TimeSpan.FromSeconds(1));
                // Animates the bar's value from its start to 20 over one second.
                DoubleAnimation doubleanimation = new DoubleAnimation(20, duration);
                myProgressBar.BeginAnimation(ProgressBar.ValueProperty, doubleanimation);
                System.Windows.Controls.ToolTip toolTip = new System.Windows.Controls.ToolTip();
                toolTip.Content = "reading: 20%";
                myProgressBar.ToolTip = toolTip;
                statusBar1.Items.Add(myProgressBar); //add 6

                //显示进度
                dtBeginTime = System.DateTime.Now;

                ProgressBar pb = new ProgressBar();
                // The freshly created ProgressBar is replaced at once by the one stored at index
                // 6, which is then animated on to 40.
                pb = (ProgressBar)statusBar1.Items.GetItemAt(6);
                Duration N_duration = new Duration(TimeSpan.FromSeconds(1));
                DoubleAnimation Ndoubleanimation = new DoubleAnimation(40, N_duration);
                pb.BeginAnimation(ProgressBar.ValueProperty, Ndoubleanimation);
                System.Windows.Controls.ToolTip toolTipN = new System.Windows.Controls.ToolTip();
                toolTipN.Content = "reading efs:60%";
                pb.ToolTip = toolTipN;
                statusBar1.Items.Refresh();
            }

            {
                byte byBitAdd = 0x02;
                byte byBitVal = 1;
                bool bRst = false;
                int i = 0;

                DllDebuggerAPI.S_PreReg psPreReg = new DllDebuggerAPI.S_PreReg();
                psPreReg.adwRegAdd = new uint[384];
                psPreReg.adwRegVal = new uint[384];
                sPreReg.byRegisterNum = 50;
                for (i = 0; i <sPreReg.byRegisterNum; i++)
                {
                    psPreReg.adwRegAdd[i] = 0;
                    psPreReg.adwRegVal[i] = 0;
                }

                byBitAdd = 0x02;
                byBitVal = 1;
                // Selects operation type with value 1 at bit address 0x02 before the
                // single-register read below.
                bRst = DllDebuggerAPI.DLL_GPLB32SetOptType(byBitVal, byBitAdd);

                // Reads register 0xF4 with adwRegVal[0] set to 0; the low byte of adwRegVal[0]
                // after the call is taken as the chip id.
                psPreReg.byRegisterNum = 1;
                psPreReg.adwRegAdd[0] = 0xf4;
                psPreReg.adwRegVal[0] = 0;
                errorcode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref psPreReg);
                //get chp_id
                byte byChip_id = (byte)psPreReg.adwRegVal[0];

                byBitVal = 5;
                byBitAdd = 5;
                // Operation type 5 at address 5 selects the mode for the block read below, and
                // HandleVerifyFlow uses the same pair for its first two reads. A failed selection
                // ends the handler.
                bRst = DllDebuggerAPI.DLL_GPLB32SetOptType(byBitVal, byBitAdd);
                if (!bRst)
                {
                    errorcode = 2;
                    return;
                }
                // uFlashAdd serves as a count here: adwRegAdd[0] = 0 is the start, adwRegVal[0] =
                // 0x6E asks for 110 values, and those values come back from adwRegVal[1] on.
                UInt16 uFlashAdd = 0x06e;
                UInt16 uAdminFalshAdd = 0x0000;
                UInt16 u16Len = 0x0380;//896
                psPreReg.adwRegAdd[0] = 0x00;
                psPreReg.adwRegVal[0] = uFlashAdd;
                errorcode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref psPreReg);
                if (0 != errorcode)
                {
                    MessageBox.Show("read bflash Fail...");
                    return;
                }

                // The 110 values are written twice into the reference buffer chosen by
                // m_byWriteBufSrcMode, at offsets 0..109 and 0x380..0x3ED (896..1005). Mode 1
                // fills m_byWEfuseBitArr, mode 2 fills m_byREfuseBitArr, and any other mode leaves
                // both untouched.
                if(m_byWriteBufSrcMode == 1)
                {
                    for (i = 0; i < uFlashAdd; i++)
                    {
                        m_byWEfuseBitArr[i] = (byte)psPreReg.adwRegVal[i + 1];
                        m_byWEfuseBitArr[i + u16Len] = (byte)psPreReg.adwRegVal[i + 1];
                    }
                }
                else if(m_byWriteBufSrcMode == 2)
                {
                    for (i = 0; i < uFlashAdd; i++)
                    {
                        m_byREfuseBitArr[i] = (byte)psPreReg.adwRegVal[i + 1];
                        m_byREfuseBitArr[i + u16Len] = (byte)psPreReg.adwRegVal[i + 1];
                    }
                }
                // HandleVerifyFlow leaves its CRC in m_wTgtSrcVal, which CompreCrcVal then checks
                // against the source CRC text.
                errorcode = HandleVerifyFlow();
                if (0 != errorcode)
                {
                    MessageBox.Show("read efuse fail");
                    return;
                }
                else
                {
                    //compare crc_val to check if the write is correct.
                     errorcode = CompreCrcVal(m_wTgtSrcVal);

                    // A nonzero result means the device CRC differs from the source CRC, recorded
                    // as m_wDownloadFlag 2; equal CRCs give 1.
                    if (0 != errorcode)
                    {
                        m_wDownloadFlag = 2;
                    }
                    else
                    {
                        m_wDownloadFlag = 1;
                    }
                    Thread.Sleep(10);
                    //end_time
                    dtEndTime = System.DateTime.Now;
                    TimeSpan interval = dtEndTime.Subtract(dtBeginTime);
                    // The display keeps hundredths. For example, "00:00:01.2345678" becomes
                    // "00:00:01.23".
                    string strInterval = interval.ToString(@"hh\:mm\:ss\.ff");
                    TextBlock tbInterval = new TextBlock();
                    tbInterval.Text = strInterval;
                    // The TextBlock built just above is discarded; the elapsed time is written
                    // into the one at index 3 of the status bar.
                    tbInterval = (TextBlock)statusBar1.Items.GetItemAt(3);
                    tbInterval.Text = strInterval;
                    statusBar1.Items.Refresh();

                    //4set progressbar 100%
                    ProgressBar pbTmp = new ProgressBar();
                    pbTmp = (ProgressBar)statusBar1.Items.GetItemAt(6);
                    Duration NN_duration = new Duration(TimeSpan.FromSeconds(1));
                    // Animates the same index-6 bar to 100 to mark the read as finished.
                    DoubleAnimation NNdoubleanimation = new DoubleAnimation(100, NN_duration);
                    pbTmp.BeginAnimation(ProgressBar.ValueProperty, NNdoubleanimation);
                    System.Windows.Controls.ToolTip toolTipN = new System.Windows.Controls.ToolTip();
                    toolTipN.Content = "100%, read efuse completely";
                    pbTmp.ToolTip = toolTipN;
                    statusBar1.Items.Refresh();

                    Thread.Sleep(100);
                    //启动动态检测定时器
                    if (!Downloadtimer.IsEnabled)
                    {
                        Downloadtimer.Start();
                    }
                }
            }
        }
        /// <summary>
        /// 读取芯片flash数据并计算crc
        /// </summary>
        /// <returns>成功返回0</returns>
        public int HandleVerifyFlow()
        {
            // Rebuilds the device image in m_byAdminREfuseBitArr (1280 elements, cleared first)
            // with four block reads. Each read uses adwRegAdd[0] as the start, adwRegVal[0] as the
            // count, and returns data from adwRegVal[1]. It then stores the CRC-16 of elements
            // 0x80..0x36B, seeded with 0xFFFF, in m_wTgtSrcVal. A failed read shows a message and
            // returns its code, leaving m_wTgtSrcVal at 0.
            int errorcode = 0;
            m_wTgtSrcVal = 0;

            DllDebuggerAPI.S_PreReg psPreReg = new DllDebuggerAPI.S_PreReg();
            psPreReg.adwRegAdd = new uint[384];
            psPreReg.adwRegVal = new uint[384];
            // Only the first 68 entries are zeroed; each read fills adwRegVal from index 1 up to
            // its count.
            psPreReg.byRegisterNum = 68;
            for (int i = 0; i < psPreReg.byRegisterNum; i++)
            {
                psPreReg.adwRegAdd[i] = 0;
                psPreReg.adwRegVal[i] = 0;
            }

            //clear Arrary
            for (int i = 0; i < 1280; i++)
            {
                m_byAdminREfuseBitArr[i] = 0;
            }

            // 0x80 is where the CRC region starts and 0x2EC (748) is its length. u16Len 0x6E (110)
            // is the size of each header block, read at 0 and at 0x380.
            UInt16 uFlashAdd = 0x080;
            UInt16 uFlashLakAdd = 0x02ec;

            UInt16 u16Len = 0x006e;
            UInt16 uBWrAdd = 0x0000;
            UInt16 uBRdAdd = 0x0380;

            byte byBitAdd;
            byte byBitVal;
            bool bRst;
            int x;

            //Step 01: Read BFlash Flag in Admin
            byBitAdd = 0x05;
            byBitVal = 5;
            // Mode 5 is selected for the two header-block reads.
            bRst = DllDebuggerAPI.DLL_GPLB32SetOptType(byBitVal, byBitAdd);
            psPreReg.adwRegAdd[0] = 0;
            psPreReg.adwRegVal[0] = u16Len;
            errorcode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref psPreReg);
            if (0 != errorcode)
            {
                MessageBox.Show("read abflash Fail...");
                return errorcode;
            }
            // The first header block from address 0 lands in admin[0..109].
            for (x = 0; x < u16Len; x++)
            {
                m_byAdminREfuseBitArr[x] = (byte)psPreReg.adwRegVal[x + 1];
            }

            //Step 02: Read Bkflash in Admin
            psPreReg.adwRegAdd[0] = uBRdAdd;
            // The second header block is read from 0x380 and stored at admin[0x380..0x3ED] below,
            // but it is compared with the reference buffer at offset uBWrAdd, which is 0.
            psPreReg.adwRegVal[0] = u16Len;
            errorcode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref psPreReg);
            if (0 != errorcode)
            {
                MessageBox.Show("read bkflash Fail...");
                return errorcode;
            }

            // Each value is compared with the reference buffer for the current mode and a text is
            // built for any difference; the CRC, not these comparisons, decides the verify result.
            if (m_byWriteBufSrcMode == 1)//chip flash
            {
                for (x = 0; x < u16Len; x++)
                {
                    if (m_byWEfuseBitArr[uBWrAdd + x] != psPreReg.adwRegVal[1 + x])
                    {
                        string missmatch = "rbkgloc:" + x + "gsrc:" + m_byWEfuseBitArr[uBWrAdd + x] + "gtgt:" + psPreReg.adwRegVal[1 + x];
                    }
                }
            }
            if (m_byWriteBufSrcMode == 2)//file
            {
                for (x = 0; x < u16Len; x++)
                {
                    if (m_byREfuseBitArr[uBWrAdd + x] != psPreReg.adwRegVal[1 + x])
                    {
                        string missmatch = "rbkoloc:" + x + "osrc:" + m_byREfuseBitArr[uBWrAdd + x] + "otgt:" + psPreReg.adwRegVal[1 + x];
                    }
                }
            }

            for (x = 0; x < u16Len; x++)
            {
                m_byAdminREfuseBitArr[uBRdAdd + x] = (byte)psPreReg.adwRegVal[x + 1];
            }

            //Step 03: Read Flash0 in Admin
            byBitVal = 6;
            byBitAdd = 0x05;
            // Mode 6 is selected for the two data reads that cover the CRC region.
            bRst = DllDebuggerAPI.DLL_GPLB32SetOptType(byBitVal, byBitAdd);
            psPreReg.adwRegAdd[0] = uFlashAdd;
            // The first data read takes 0x176 (374) values from 0x80 and stores them at
            // admin[0x80..0x1F5].
            UInt16 uLen = 0x0176;
            psPreReg.adwRegVal[0] = uLen;
            errorcode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref psPreReg);
            if (0 != errorcode)
            {
                MessageBox.Show("read flash Fail...");
                return errorcode;
            }
            for (x = 0; x < uLen; x++)
            {
                m_byAdminREfuseBitArr[uFlashAdd + x] = (byte)psPreReg.adwRegVal[x + 1];
            }

            if (m_byWriteBufSrcMode == 1)//chip flash
            {
                for (x = 0; x < uLen; x++)
                {
                    if (m_byWEfuseBitArr[uFlashAdd + x] != psPreReg.adwRegVal[1 + x])
                    {
                        string missmatch = "rcgloc:" + x + "gsrc:" + m_byWEfuseBitArr[uFlashAdd + x] + "gtgt:" + psPreReg.adwRegVal[1 + x];
                    }
                }
            }
            if (m_byWriteBufSrcMode == 2)//file
            {
                for (x = 0; x < uLen; x++)
                {
                    if (m_byREfuseBitArr[uFlashAdd + x] != psPreReg.adwRegVal[1 + x])
                    {
                        string missmatch = "roloc:" + x + "osrc:" + m_byREfuseBitArr[uFlashAdd + x] + "otgt:" + psPreReg.adwRegVal[1 + x];
                    }
                }
            }

            //Step 04: Read Flash 02EC in Admin
            psPreReg.adwRegAdd[0] = (UInt16)(uFlashAdd + uLen);
            // The second read starts at 0x80 + 0x176 = 0x1F6 and reads 0x2EC - 0x176 = 374 values,
            // ending at 0x36B. The two reads together give exactly the 748 elements the CRC
            // covers, and each read plus its count slot (375 entries) fits in the 384-entry
            // arrays.
            UInt16 uLen2Ret = (UInt16)(uFlashLakAdd - uLen);
            psPreReg.adwRegVal[0] = uLen2Ret;
            errorcode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref psPreReg);
            if (0 != errorcode)
            {
                MessageBox.Show("read flash Fail...");
                return errorcode;
            }
            for (x = 0; x < uLen2Ret; x++)
            {
                m_byAdminREfuseBitArr[uFlashAdd + uLen + x] = (byte)psPreReg.adwRegVal[x + 1];
            }

            if (m_byWriteBufSrcMode == 1)//chip flash
            {
                for (x = 0; x < uLen2Ret; x++)
                {
                    if (m_byWEfuseBitArr[uFlashAdd + uLen + x] != psPreReg.adwRegVal[1 + x])
                    {
                        string missmatch = "rcgloc:" + x + "gsrc:" + m_byWEfuseBitArr[(uFlashAdd + uLen) + x] + "gtgt:" + psPreReg.adwRegVal[1 + x];
                    }
                }
            }
            if (m_byWriteBufSrcMode == 2)//file
            {
                for (x = 0; x < uLen2Ret; x++)
                {
                    if (m_byREfuseBitArr[(uFlashAdd + uLen) + x] != psPreReg.adwRegVal[1 + x])
                    {
                        string missmatch = "roloc:" + x + "osrc:" + m_byREfuseBitArr[(uFlashAdd + uLen) + x] + "otgt:" + psPreReg.adwRegVal[1 + x];
                    }
                }
            }

            //m_byAdminREfuseBitArr:admin
            m_wTgtSrcVal = crc16(m_byAdminREfuseBitArr, uFlashAdd, uFlashLakAdd, 0xffff);

            return errorcode;
        }

        #endregion

        #region log the efuse data to the txt file with the same name of read
        /// <summary>
        /// Get efuse data
        /// </summary>
        /// <returns> Open the file, return 0</returns>

        public int LogEfuse2Bin(string strUserFilePath)
        {
            // Writes the full 1280-element image from the last HandleVerifyFlow to
            // strUserFilePath, creating or overwriting the file, then calls LogReadEfueToTxt. That
            // call runs even if the binary write failed. The returned value is WriteEfuse2Bin's
            // code: 0 on success, 1 on failure.
            int errorcode = 0;
            ushort wWriteNum = 0;

            wWriteNum = m_wTgtSrcVal;

            errorcode = WriteEfuse2Bin(true, m_byAdminREfuseBitArr, strUserFilePath);
            //STEP 3.2. Read efuse
            LogReadEfueToTxt();

            return errorcode;
        }
        #endregion

        /// <summary>
        /// clear verify status
        /// </summary>
        /// <returns></returns>
        private int ClearWriteEfuseStatus()
        {
            // Run before each verify so old results do not show: the indicator turns grey, the
            // status text is emptied and the target CRC reads 0x0000.
            ellipse_Verify.Background = Brushes.LightGray;
            label_VerifyStatus.Content = "";
            ushort wCrcVal = 0;
            string strData = string.Format("0x{0:X4}", wCrcVal);
            label_TargetCrc.Content = strData;
            return 0;
        }
        /// <summary>
        /// compare to crcVal and display it as target crc, it uses in the verifying flow.
        /// </summary>
        /// <param name="wCrcVal"></param>
        /// <returns></returns>
        private int CompreCrcVal(ushort wCrcVal)
        {
            // Parses label_SrcCrc as hex; Convert.ToUInt16 with base 16 accepts the "0x" prefix
            // that DoOpenOperation writes, so "0x1A2B" gives 0x1A2B. It returns 0 when that equals
            // wCrcVal and 1 otherwise, and shows wCrcVal as the target CRC either way. Label text
            // that is not hex makes Convert throw.
            int errorcode = 0;
            string strTmp = null;

            //STEP: COMPARE WITH CRCW
            strTmp = label_SrcCrc.Content.ToString();
            ushort wCrcKey = Convert.ToUInt16(strTmp, 16);
            if (wCrcKey == wCrcVal)
            {
                errorcode = 0;
            }
            else
            {
                errorcode = 1;
            }

            string strData = string.Format("0x{0:X4}", wCrcVal);
            label_TargetCrc.Content = strData;
            return errorcode;
        }
        /// <summary>
        /// Opens a file chooser in UserConfigFile under the current directory; cancelling does
        /// nothing, and a chosen path goes to DoOpenOperation.
        /// </summary>
        private void btn_Open_Click(object sender, RoutedEventArgs e)
        {
            int errorcode = 0;
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.InitialDirectory = System.Environment.CurrentDirectory + "\\UserConfigFile";
            openFileDialog.Filter = "Bin files(*.Bin,*.bin)|*.Bin;*bin" 
                + "|All files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            //打开文件兑换框对话框
            if (openFileDialog.ShowDialog() == true)
            {
                string path = openFileDialog.FileName;
                DoOpenOperation(path);
            }
        }
        /// <summary>
        /// Loads a bin into m_byREfuseBitArr. On success it records the path in the text box, the
        /// tooltip and m_strWriteBinFile, shows the source CRC and I2C address, and sets
        /// m_byWriteBufSrcMode to 2 so verify uses this buffer. It always returns 0. A read failure
        /// has already shown its message in WriteEfuse2Bin.
        /// </summary>
        private int DoOpenOperation(string strTmp)
        {
            //1. Get Filename and Write to filepath
            ushort u16CrcVal = 0;
            int errorcode = 0;
            String strPath = strTmp;
            errorcode = WriteEfuse2Bin(false, m_byREfuseBitArr, strPath);
            //Log to the editbox
            if (0 == errorcode)
            {
                textBox_CodeFile.Text = strPath;
                textBox_CodeFile.ToolTip = strPath;
                m_strWriteBinFile = strPath;
                //2. Read CRC && Display Crc in label_SrcCrc
                byte byVersion = 0x07;
                // byVersion is fixed at 0x07, so this block always runs.
                if (0x07 == byVersion)
                {
                    ushort u16ShiftTmp = 0xffff;
                    ushort u16KeyAdd = 0x0080;
                    ushort u16KeyLength = 0x02EC;
                    // Uses the same range and seed as HandleVerifyFlow (748 elements from 0x80,
                    // seed 0xFFFF), so the file CRC and the device CRC can be compared directly.
                    u16CrcVal = crc16(m_byREfuseBitArr, u16KeyAdd, u16KeyLength, u16ShiftTmp);
                    //KeyAdd
                    int i32AccKeyAdd = u16KeyAdd;
                    //I2C_ADDR
                    byte I2cRegAddr = (byte)((m_byREfuseBitArr[i32AccKeyAdd + 7] << 7) + (m_byREfuseBitArr[i32AccKeyAdd + 6] << 6) + (m_byREfuseBitArr[i32AccKeyAdd + 5] << 5) +
                       (m_byREfuseBitArr[i32AccKeyAdd + 4] << 4) + (m_byREfuseBitArr[i32AccKeyAdd + 3] << 3) +
                       (m_byREfuseBitArr[i32AccKeyAdd + 2] << 2) +
                        (m_byREfuseBitArr[i32AccKeyAdd + 1] << 1));
                    //3. Display I2C address in label_Bin_I2CAddr
                    string strData = string.Format("0x{0:X2}", (byte)(I2cRegAddr >> 1));
                    // The address is built from elements 0x81..0x87, each shifted by its offset,
                    // and the sum is then shifted right once; with one bit per element this is
                    // bits 1..7 of the first packed byte. For example, elements 1,0,1,0,0,0,0 give
                    // 0x02 + 0x08 = 0x0A, shown as "0x05".
                    label_Bin_I2CAddr.Content = strData;
                }
                string strCrcData = string.Format("0x{0:X4}", u16CrcVal);
                label_SrcCrc.Content = strCrcData;

                //4. Releate status
                m_byWriteBufSrcMode = 2;
            }
            else if (2 == errorcode)
            {
                // A file of the wrong length stops Downloadtimer; the buffer, mode and labels keep
                // their previous contents.
                Downloadtimer.Stop();
                MessageBox.Show("invalid file length.");
            }
            return 0;
        }
        private void textBox_FailedCnt_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void textBox_PassedCnt_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// IsChecked is a bool?, so a null (indeterminate) state is ignored; otherwise the value
        /// enables or disables the download controls.
        /// </summary>
        private void checkBox_EnableWritingMode_Click(object sender, RoutedEventArgs e)
        {
            //Get Checked State
            bool? bchecked = checkBox_EnableWritingMode.IsChecked;
            if (null != bchecked)
            {
                bool bTmpChecked = (bool)bchecked;
                InitDownloadHShow(bTmpChecked);
            }
        }
        /// <summary>
        /// When check download, the button can be used
        /// </summary>
        /// <param name="bChecked"></param>
        /// <returns></returns>
        private int InitDownloadHShow(bool bChecked)
        {
            // The write and verify buttons and the three counter boxes follow the checkbox state;
            // the method always returns 0.
            btn_WriteEfuse.IsEnabled = bChecked;
            btn_Verify.IsEnabled = bChecked;
            textBox_TotalCnt.IsEnabled = bChecked;
            textBox_PassedCnt.IsEnabled = bChecked;
            textBox_FailedCnt.IsEnabled = bChecked;
            return 0;
        }
        /// <summary>
        /// calculate the crc val of Buf
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private ushort crc16(byte[] buf, ushort wStartAddr, ushort length, ushort u16shift)
        {
            // Computes a CRC-16 with polynomial 0x1021, seeded with u16shift, over length elements
            // starting at buf[wStartAddr]. Each element is loaded into the high byte of data and
            // used for eight iterations. Each iteration XORs crc with data, shifts both left, and
            // XORs in 0x1021 when tmp has the bit given by the class constant DBT_DEVICEARRIVAL.
            // For length 0x2EC this is 5984 iterations over elements 0x80..0x36B; length 0 returns
            // the seed.
            ushort crc = u16shift;
            ushort data = 0;
            ushort ptr = wStartAddr;
            for (int i = 0; i < length * 8; i++)
            {
                if (0 == (i % 8))
                    data = (ushort)(buf[ptr++] << 8);
                ushort tmp = (ushort)(crc ^ data);
                crc = (ushort)(crc << 1);
                data = (ushort)(data << 1);
                if (0 != (tmp & DBT_DEVICEARRIVAL))
                    crc ^= 0x1021;
            }
            return crc;
        }
        /// <summary>
        /// write the efuse buffer to the *.bin, or read the *.bin to the buffer.
        ///參數： bWriteFlag: true, write from buffer to user file; false, read from user file to buffer.
        /// return:              0 success, 1 fail, 2 invalid file length.
        /// </summary>
        private int WriteEfuse2Bin(bool bWriteFlag, byte[] pbyDataBuf, String strFilePath)
        {
            // With true, writes all of pbyDataBuf to strFilePath using FileMode.Create, which
            // makes a new file or truncates an existing one. With false, fills pbyDataBuf in place
            // (byDataTmp is the same array) only if the file is exactly 0x500 (1280) bytes; any
            // other length returns 2 and leaves the buffer unchanged. Exceptions are shown in a
            // message box and return 1.
            int rc = 0;

            string strFilePathTmp = strFilePath;
            if (bWriteFlag)//buf to user file
            {
                //file send outside
                try
                {
                    FileStream stream = new FileStream(strFilePathTmp, FileMode.Create);
                    BinaryWriter writer = new BinaryWriter(stream);
                    if (null == pbyDataBuf)
                    {
                        MessageBox.Show("write buffer invalid.");
                        return 1;
                    }
                    writer.Write(pbyDataBuf);
                    writer.Close();
                    stream.Close();
                    rc = 0;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    rc = 1;
                }
            }
            else//user file to buf
            {
                //read from file
                try
                {
                    FileStream fs = new FileStream(strFilePathTmp, FileMode.Open);
                    BinaryReader br = new BinaryReader(fs);
                    if (0x500 == fs.Length)
                    {
                        byte[] byDataTmp = pbyDataBuf;
                        br.Read(byDataTmp, 0, (int)fs.Length);
                        rc = 0;
                    }
                    else
                        rc = 2;
                    br.Close();
                    fs.Close();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    rc = 1;
                }
            }
            return rc;
        }
        private int CreateDebugOrDwnFile(byte byDebugMode)
        {
            // Runs InitParamBeforeDebug, then parses the slave ID and UID1 text boxes as hex bytes
            // into m_sMotorParamCfg.m_sUserStatusInfoCfg. The parsing happens whatever
            // InitParamBeforeDebug returned, and the method returns that code. Convert.ToByte
            // throws on non-hex text or on values above 0xFF.
            int rc = 0;
            rc = InitParamBeforeDebug();
            //将textbox转换成数值
            //8bit:
            string textBox_SlvID_Text;
            textBox_SlvID_Text = textBox_SlvID.Text;
            byte bySlvID = Convert.ToByte(textBox_SlvID_Text, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = bySlvID;
            byte byTmp = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;//test
            byte byUvloDis = m_sMotorParamCfg.m_eSpecialRegCfg.byUvloDis;//  test
            //8bit:
            string textBox_UID1_Text;
            textBox_UID1_Text = textBox_UID1.Text;
            byte byUid1 = Convert.ToByte(textBox_UID1_Text, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.UID1 = byUid1;
            int i32RetLength = 0;
            int i32RetTmp = 0;

            i32RetLength = 0x20;
            if (0 != rc)
                return rc;
            return rc;
        }
        /// <summary>
        /// Treats the buffer from 0x80 as 22-element blocks: 16 data elements at i..i+15 and six
        /// check elements at i+16..i+21. Each check element is the XOR parity, masked to bit 0, of
        /// eight chosen data elements, and slots 18 and 19 are inverted. A length of 0x2EC gives
        /// exactly 34 blocks, at 0x80, 0x96 and so on up to 0x356, with the last check element at
        /// 0x36B. The method always returns 0.
        /// </summary>
        private ushort calcECC(byte[] dwBuf, ushort i32Len)
        {
            byte ECCLen = 0x80;
            for (int i = ECCLen; i < i32Len + ECCLen; i = i + 22)
            {
                dwBuf[16 + i] = (byte)((dwBuf[1 + i] ^ dwBuf[2 + i] ^ dwBuf[3 + i] ^ dwBuf[5 + i] ^ dwBuf[8 + i] ^ dwBuf[9 + i] ^ dwBuf[11 + i] ^ dwBuf[14 + i]) & 1);
                dwBuf[17 + i] = (byte)((dwBuf[0 + i] ^ dwBuf[1 + i] ^ dwBuf[2 + i] ^ dwBuf[4 + i] ^ dwBuf[6 + i] ^ dwBuf[8 + i] ^ dwBuf[10 + i] ^ dwBuf[12 + i]) & 1);
                dwBuf[18 + i] = (byte)(~(dwBuf[0 + i] ^ dwBuf[3 + i] ^ dwBuf[4 + i] ^ dwBuf[7 + i] ^ dwBuf[9 + i] ^ dwBuf[10 + i] ^ dwBuf[13 + i] ^ dwBuf[15 + i]) & 1);
                dwBuf[19 + i] = (byte)(~(dwBuf[0 + i] ^ dwBuf[1 + i] ^ dwBuf[5 + i] ^ dwBuf[6 + i] ^ dwBuf[7 + i] ^ dwBuf[11 + i] ^ dwBuf[12 + i] ^ dwBuf[13 + i]) & 1);
                dwBuf[20 + i] = (byte)((dwBuf[2 + i] ^ dwBuf[3 + i] ^ dwBuf[4 + i] ^ dwBuf[5 + i] ^ dwBuf[6 + i] ^ dwBuf[7 + i] ^ dwBuf[14 + i] ^ dwBuf[15 + i]) & 1);
                dwBuf[21 + i] = (byte)((dwBuf[8 + i] ^ dwBuf[9 + i] ^ dwBuf[10 + i] ^ dwBuf[11 + i] ^ dwBuf[12 + i] ^ dwBuf[13 + i] ^ dwBuf[14 + i] ^ dwBuf[15 + i]) & 1);
            }
            return 0;
        }
        /// <summary>
        /// 将调试的datapath的寄存器数组放入MTP内存中bit数组中
        /// </summary>
        /// <param name="psPreReg"></param>
        /// <returns></returns>
        private int ConvertRegByte2MtpBitBuf(byte byByteNum, DllDebuggerAPI.S_PreReg psPreReg)
        {
            // Expands byByteNum register bytes, taken from adwRegVal[3] on, into m_byWEfuseBitArr
            // one bit per element, least significant bit first, starting at 0x80. The offset j =
            // 8i + 6*(i/2) leaves a six-element gap after every two bytes, so each pair fills the
            // 16 data slots of one calcECC block. For example, byte 0 goes to 0x80..0x87, byte 1
            // to 0x88..0x8F, and byte 2 to 0x96 (j = 16 + 6 = 22), leaving 0x90..0x95 for check
            // bits.
            int rc = 0;
            int i = 0, j = 0, m = 0;
            byte ucStartByteAdd = 0x80;
            byte ucDwStartByteAdd = 3;
            //转换byByteNum个字节
            for (i = 0; i < byByteNum; i++)
            {
                j = (i * 8) + (6 * (i / 2));
                //将byte寄存器转换成8bit 每字节8bit
                for (m = 0; m < 8; m++)
                {
                    m_byWEfuseBitArr[ucStartByteAdd + (j + m)] = (byte)((psPreReg.adwRegVal[ucDwStartByteAdd + i] >> m) & 1);
                }
            }
            return rc;
        }
    }
}
