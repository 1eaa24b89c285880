/*
 * Builds a register image for the chip, saves it as a .bin file and shows its CRC and address
 * byte. The same handlers copy the window's combo box and slider choices into m_sMotorParamCfg,
 * initialise the downloader library and track device plug and unplug. btn_Generate_Click fills
 * m_byWEfuseBitArr with one 0/1 value per byte, adds the CRC and ECC, and has
 * AddDisplayInfoForOffline append an encoded 256-byte trailer before WriteEfuse2Bin writes it out.
 * The selection handlers store each index as a byte in m_sMotorParamCfg and then rebuild the
 * captions that depend on it. WndProc only receives messages after win_SourceInitialized has
 * hooked it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Controls;
using DllDebuggerAPI = TelviLix.DllDebuggerAPI;

namespace TelviLix
{
    public partial class MainWindow : System.Windows.Window
    {
        private void btn_Generate_Click(object sender, RoutedEventArgs e)
        {

            // A fresh 1024-byte buffer is allocated on every click, so nothing from an earlier
            // generation carries over; it grows later when the trailer is appended.
            m_byWEfuseBitArr = new byte[1024];//16进制文件每字节是8比特
            // dwDevId is fixed at 7, so the model branch below always runs and always sets the
            // output path.
            byte dwDevId = 7;
            // The timestamp has one-second resolution, so two clicks within the same second
            // produce the same file name.
            string fileName = String.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now);

            if (dwDevId == 7) //通过dwDevId判断是哪个型号的
            {

                if (!m_isInCommand)
                {
                    //bin文件保存在当前目录的UserConfigFile下
                    fileName = Environment.CurrentDirectory + "\\UserConfigFile" + "\\FS92A6_" + fileName + ".bin";
                }
                else//命令行模式
                {
                    string curProject = Environment.CurrentDirectory;
                    curProject = curProject + "\\GenerateBIN";
                    // The first pass makes sure GenerateBIN exists and then appends the chip
                    // folder. The second pass creates that chip folder and appends the chip prefix
                    // again. The result is GenerateBIN\<chip>\<chip>_<timestamp>.bin.
                    for (int i = 0; i < 2; i++)
                    {
                        if (!Directory.Exists(curProject))//判断是否存在  
                        {
                            Directory.CreateDirectory(curProject);//创建新路径  
                        }
                        curProject = curProject + "\\FS92A6";
                    }
                    fileName = curProject + "_" + fileName + ".bin";
                }

                m_strWriteBinFile = fileName;

                textBox_CodeFile.Text = m_strWriteBinFile;
            }
            byte mode = 0;
            int iResult = 0;
            Array.Clear(m_byWEfuseBitArr, 0, m_byWEfuseBitArr.Length);
            // Any non-zero result stops generation before the buffers are filled or any file is
            // written.
            iResult = CreateDebugOrDwnFile(mode);
            if (iResult != 0)
            {
                MessageBox.Show("create bin file failed..");

                return;
            }
            // Zeroing the whole array first means every entry past the 54 copied below is 0 when
            // the CRC reads it.
            for (int i = 0; i < m_byEfuseArr.Length; i++)
            {
                m_byEfuseArr[i] = 0;
            }


            byte EeEfuseLenth = 54;
            for (int i = 0; i < EeEfuseLenth; i++)
            {
                // Register values 3 through 56 are copied, and the cast to byte keeps only the low
                // 8 bits of each one.
                m_byEfuseArr[i] = (byte)sPreReg.adwRegVal[i + 3];// 跳过前3个寄存器值
            }
            UInt16 Crc16 = 0;
            UInt16 wCrcPara = 0xffff;
            // This CRC covers the register bytes, not the bit buffer, and starts from 0xFFFF.
            Crc16 = crc16(m_byEfuseArr, 0, 66, wCrcPara);
            byte bStartAddr = 0x80;//fs92a6的Page0地址起始地址
            ConvertRegByte2MtpBitBuf(EeEfuseLenth, sPreReg);
            // The CRC is written after ConvertRegByte2MtpBitBuf and before calcECC and the second
            // crc16, so those later calls see it in place. It goes least significant bit first,
            // one 0/1 byte per bit, at offsets 0x80+726 = 854 through 869.
            for (int i = 0; i < 16; i++)
            {
                m_byWEfuseBitArr[bStartAddr + 726 + i] = (byte)((Crc16 >> i) & 0x01);
            }
            UInt16 endAddr = 748;
            calcECC(m_byWEfuseBitArr, endAddr);
            UInt16 crcResult = (UInt16)0;
            // The CRC shown in the label is taken before the trailer is appended, so it does not
            // depend on the random or timestamp bytes.
            crcResult = crc16(m_byWEfuseBitArr, bStartAddr, endAddr, wCrcPara);
            Crc16 = crcResult;
            string strCrc = String.Format("0x{0:X4}", Crc16);
            if (textBox_CodeFile.Text.Length > 0)
                label_SrcCrc.Content = strCrc;

            // Passing by ref swaps m_byWEfuseBitArr for the longer array, 1024 + 256 = 1280 bytes,
            // and that longer array is what gets written to the file.
            AddDisplayInfoForOffline(ref m_byWEfuseBitArr);


            {
                bool IsDebugDownLoad = true;
                string strPath = m_strWriteBinFile;//strPath是.bin

                // On failure the address label and m_byWriteBufSrcMode are left untouched.
                iResult = WriteEfuse2Bin(IsDebugDownLoad, m_byWEfuseBitArr, strPath);
                if (iResult != 0)
                    return;

                byte baseaddr = bStartAddr;//0x80
                // Each byte at 0x81 through 0x87 holds one 0/1 bit and is shifted to its own
                // position, while 0x80 is left out. For example, if only 0x81 and 0x87 are 1,
                // bByteVal is 0x82 and the shift below gives 0x41.
                byte bByteVal = (byte)((m_byWEfuseBitArr[baseaddr + 7] << 7)
                                + (m_byWEfuseBitArr[baseaddr + 6] << 6)
                                + (m_byWEfuseBitArr[baseaddr + 5] << 5)
                                + (m_byWEfuseBitArr[baseaddr + 4] << 4)
                                + (m_byWEfuseBitArr[baseaddr + 3] << 3)
                                + (m_byWEfuseBitArr[baseaddr + 2] << 2)
                                + (m_byWEfuseBitArr[baseaddr + 1] << 1));

                string strAddr = string.Format("0x{0:X2}", bByteVal>>1);

                label_Bin_I2CAddr.Content = strAddr;

                // The flag is set only after the file was written successfully.
                m_byWriteBufSrcMode = 1;

                if (checkBox_SimulateComm.IsChecked == true)
                {
                    LogWriteDataToTxt();
                }
            }

        }

        /// <summary>
        /// Appends a 256-byte block to the caller's array and replaces the caller's reference with
        /// the new, longer array.
        /// </summary>
        private void AddDisplayInfoForOffline(ref byte[] buffer)
        {
            Byte[] newBuf = new byte[buffer.Length + 256];
            Byte[] tempBuf = new byte[256];
            Array.Copy(buffer, newBuf, buffer.Length);

            tempBuf[0] = 0x46;//F
            tempBuf[1] = 0x54;//T
            tempBuf[2] = 0x4C;//L
            tempBuf[3] = 0x58;//X
            tempBuf[4] = 0x38;//8
            tempBuf[5] = 0x31;//1
            tempBuf[6] = 0x30;//0
            tempBuf[7] = 0x31;//1

            // The string is copied one char per byte into bytes 12 to 19, and the loop after it
            // zeroes up to byte 29. A string longer than 18 chars would run into bytes 30 and 31.
            string strChipArr = string.Empty;
            strChipArr = "FS9236AS";
            tempBuf[8] = 0x30;//0
            tempBuf[9] = 0x30;//0
            tempBuf[10] = 0x30;
            tempBuf[11] = 0x00;
            for (int i = 0; i < strChipArr.Length; i++)
            {
                tempBuf[12 + i] = (Byte)strChipArr.ToCharArray()[i];
            }
            for (int i = 12 + strChipArr.Length; i < 30; i++)//补全 
            {
                tempBuf[i] = (Byte)0x00;
            }
            // Bytes 30 and 31 repeat the last two bytes of the incoming buffer. With the 1024-byte
            // image these are offsets 1022 and 1023.
            tempBuf[30] = buffer[buffer.Length - 2];//倒数第二个字节
            tempBuf[31] = buffer[buffer.Length - 1];//倒数第一个字节

            // The "u" format yields a digits-and-separators string ending in Z. Removing the
            // space, dashes, colons and letters leaves 14 digits, yyyyMMddHHmmss, stored at bytes
            // 32 to 45.
            string strDatetime = DateTime.Now.ToString("u").Replace(" ", "").Replace("-", "").Replace(":", "");
            //日期中的无意义字符去掉
            strDatetime = System.Text.RegularExpressions.Regex.Replace(strDatetime, "[a-z]", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            char[] byArrDate = strDatetime.ToCharArray();
            for (int i = 0; i < strDatetime.Length; i++)
            {
                tempBuf[32 + i] = (Byte)byArrDate[i];
            }

            // Bytes 46 to 249 get random values. Each one comes from a new Random seeded with the
            // first four bytes of a new Guid, and Next(0, 256) gives 0 to 255 inclusive.
            for (int i = 32 + strDatetime.Length; i < 250; i++)//补全
            {
                Byte[] guid_bytes = Guid.NewGuid().ToByteArray();
                int iSeed = BitConverter.ToInt32(guid_bytes, 0);
                Random random = new Random(iSeed);
                int iNewRandom = random.Next(0, 256);
                tempBuf[i] = (Byte)iNewRandom;
            }
            tempBuf[250] = 0x64;//d
            tempBuf[251] = 0x54;//T
            tempBuf[252] = 0x54;//T
            tempBuf[253] = 0x4B;//K
            UInt16 checkSum = 0x00;
            // The CRC is stored low byte first. It is computed before the nibble step below, so
            // the stored CRC bytes get transformed as well.
            checkSum = crc16(tempBuf, 0, 254, 0xFFFF); //tempBuf除去最后的2字节，其它全字节校验
            tempBuf[254] = (byte)(checkSum & 0xFF); //先低后高
            tempBuf[255] = (byte)((checkSum & 0xFF00) >> 8);

            byte caddr = 4;
            byte nbit = 8;
            UInt16 valData;
            // With caddr 4 and nbit 8, each byte b becomes the low byte of (b*257) >> 4, which
            // swaps its two nibbles. For example, 0xA3 gives 0xA3A3 >> 4 = 0x0A3A, stored as 0x3A.
            // The UInt16 cannot overflow, because 255*257 = 0xFFFF.
            for (int i = 0; i < 256; i++)
            {
                valData = (UInt16)tempBuf[i];

                valData += (UInt16)(valData << nbit);
                tempBuf[i] = (byte)(valData >> (nbit - caddr % nbit));
            }

            // The transformed block goes directly after the original data, at offset
            // buffer.Length.
            System.Array.Copy(tempBuf, 0, newBuf, buffer.Length, tempBuf.Length);
            buffer = newBuf;
        }

        //--------------------------------common window
        #region mode_common_28

        private void textBox_FailedCnt_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void textBox_PassedCnt_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void slider_WOutMax_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }




        /// <summary>
        /// Shows the align duty as (value + 1) * 1.5; for example, 9 displays 15.
        /// </summary>
        private int HandleAlignDutyDisplay(byte byAlignDuty)
        {
            float fAlignAngle = (float)((byAlignDuty + 1) * 1.5); //10进制，
            textBlock_AlignDuty.Text = fAlignAngle.ToString();
            return 0;
        }

        /// <summary>
        /// Shows the align time as (value + 1) * 0.2048 with two decimals; for example, 4 gives
        /// 1.024, shown as 1.02.
        /// </summary>
        private int HandleAlignTimeDisplay(byte byAlignTime)
        {
            float fAlignMsTime = (float)((byAlignTime + 1) * 0.2048); //10进制，
            textBlock_AlignTime.Text = fAlignMsTime.ToString("#0.00");
            return 0;
        }

        /// <summary>
        /// Enables the controls whose values the chosen mode packs into the registers: duty and
        /// time for modes 0 and 1, RPD10, RPD11 and RPD12 for 2 and 3, RPD12 and RPD21 for 4.
        /// </summary>
        private void HandleAlignDisplay(byte byRpdAlignEn)
        {
            bool bAlign = byRpdAlignEn < 2;
            bool bRpd1 = byRpdAlignEn == 2 || byRpdAlignEn == 3;
            slider_AlignDuty.IsEnabled = bAlign;
            slider_AlignTime.IsEnabled = bAlign;
            radioBtn_RPD10_6us.IsEnabled = bRpd1;
            radioBtn_RPD10_4us.IsEnabled = bRpd1;
            radioBtn_RPD11_2us.IsEnabled = bRpd1;
            radioBtn_RPD11_4us.IsEnabled = bRpd1;
            // RPD12 is enabled for every value from 2 up. That makes it the only enabled control
            // for values above 4.
            slider_RPD12.IsEnabled = byRpdAlignEn >= 2;
            slider_RPD21.IsEnabled = byRpdAlignEn == 4;
        }

        //slider
        //xmax
        private void slider_XMax_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = sender as Slider;
            // The cast to byte drops any fractional part of the slider value.
            byte bySliderVal = (byte)slider.Value;
            m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max = bySliderVal;

            // With factors 50 and 64 the shown value is 0.78125 times the slider. For example, 64
            // gives 50.00, or in voltage mode 50/100*4.5*10/7, which shows as 3.21.
            HandleTxtBlkCurveDisplay(textBlock_XMax, (ushort)bySliderVal, (ushort)50, (ushort)64, true);
        }

        //xon0
        private void slider_XON0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ushort wSliderVal = (ushort)slider_XON0.Value;
            m_sMotorParamCfg.m_sTargetSpdCurve.byXON0 = (byte)wSliderVal;

            // 25/32 gives the same 0.78125 ratio. Because the last argument is false, this value
            // is always shown as the plain scaled number, whatever the speed-control mode.
            HandleTxtBlkCurveDisplay(textBlock_XON0, wSliderVal, (ushort)25, (ushort)32, false);
        }

        //xon
        private void slider_XON_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ushort wSliderVal = (ushort)slider_XON.Value;
            m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON = (byte)wSliderVal;

            HandleTxtBlkCurveDisplay(textBlock_XON, wSliderVal, (ushort)50, (ushort)64, true);
        }

        //txtblock
        private int HandleTxtBlkCurveDisplay(TextBlock txbBlk, UInt16 wWOutMaxVal, UInt16 wFactor1, UInt16 wFactor2, bool bl)
        {
            // The division uses a float divisor, so integer factors such as 50 and 64 do not
            // truncate to 0.
            float fFactor2 = wFactor2;
            float fPercent = wFactor1 / fFactor2;
            float fWoutAbs = fPercent * wWOutMaxVal;

            if (bl)
            {
                // The speed-control combo box is read at display time, so a stored slider value is
                // re-rendered whenever the mode changes and this method is called again.
                if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                {
                    float fFLL = 4.5f;
                    fWoutAbs = fWoutAbs / 100f;
                    float fWoutTmp = fWoutAbs * fFLL * 10 / 7.0f;
                    txbBlk.Text = string.Format("{0:F2}", fWoutTmp);
                }
                else
                {
                    txbBlk.Text = string.Format("{0:F2}", fWoutAbs);
                }
            }
            else
                txbBlk.Text = string.Format("{0:F2}", fWoutAbs);
            // Every caption refresh also redraws the curve through HandleCtrlModeCurveShow.
            HandleCtrlModeCurveShow();

            return 0;
        }

        //txtblock
        private int HandleTxtBlkCurveDisplay(TextBlock txbBlk, UInt16 wWOutMaxVal)
        {
            // The scale is 100/128 per step, the same ratio as 50/64; for example, 64 gives 50.00.
            float fWoutAbs = (float)(100.0 / 128 * wWOutMaxVal);
            txbBlk.Text = string.Format("{0:F2}", fWoutAbs);
            HandleCtrlModeCurveShow();

            return 0;
        }

        #endregion mode_common_28
        //--------------------------------common window

        #region mode_common_28

        //combo box

        //电机驱动大小
        private void comboBox_FanDaBeiShu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu = (byte)comboBox_FanDaBeiShu.SelectedIndex;
        }

        //smp模式选择
        private void comboBox_SMPMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection gives index -1. This guard stops that from being cast and stored
            // as the SMP mode.
            if (this.comboBox_SMPMode.SelectedIndex == -1)
            {
                e.Handled = true;
                return;

            }
            byte bySMPMode = (byte)comboBox_SMPMode.SelectedIndex;
            m_sMotorParamCfg.m_sFocParamCfg.bySMPMode = bySMPMode;

            if (bySMPMode == 0)  //非SMP
            {
                label_ntc.IsEnabled = true;
                label_ntc.Visibility = Visibility.Visible;
                // The NTC label and unit are moved back to row 13, column 2 each time the non-SMP
                // choice is made.
                label_ntc.SetValue(Grid.RowProperty, 13);
                label_ntc.SetValue(Grid.ColumnProperty, 2);

                radioBtn_EtcEn0.IsEnabled = true;
                radioBtn_EtcEn0.Visibility = Visibility.Visible;

                radioBtn_EtcEn1.IsEnabled = true;
                radioBtn_EtcEn1.Visibility = Visibility.Visible;

                uni_ntc.Visibility = Visibility.Visible;
                uni_ntc.SetValue(Grid.RowProperty, 13);
                uni_ntc.SetValue(Grid.ColumnProperty, 2);
                uni_ntc.SetValue(Grid.ColumnSpanProperty, 2);
                uni_ntc.Margin = new Thickness(50, 2, 0, 0);
                // Setting SelectedIndex here changes the compare-mode combo box as a side effect
                // of choosing the SMP mode.
                comboBox_CmpModeSel.SelectedIndex = 8;//默认选800kHz
            }
            else
            {
                label_ntc.IsEnabled = false;
                label_ntc.Visibility = Visibility.Hidden;

                // EtcEn0 is checked before being hidden, so SMP mode always leaves that option
                // selected.
                radioBtn_EtcEn0.IsChecked = true;
                radioBtn_EtcEn0.IsEnabled = false;
                radioBtn_EtcEn0.Visibility = Visibility.Hidden;

                radioBtn_EtcEn1.IsEnabled = false;
                radioBtn_EtcEn1.Visibility = Visibility.Hidden;
                comboBox_CmpModeSel.SelectedIndex = 12;//smp 才显示16k，默认选16k

            }
        }

        //模式选择
        private void comboBox_ContrlMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The control mode must be stored first, because HandleSpdCtrlShow reads it from
            // m_sMotorParamCfg rather than taking it as an argument.
            m_sMotorParamCfg.m_sStartCfg.byControlMode = (byte)comboBox_ContrlMode.SelectedIndex;

            byte byCtrlMode = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
            HandleSpdCtrlShow(byCtrlMode);

            byte SpdCtrlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            HandleCurveCfgSpeedDisplay(SpdCtrlMode);
        }

        //rpd align
        private void comboBox_RPDAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn = (byte)comboBox_RPDAlign.SelectedIndex;
            byte byRPDAlign = m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn;
            HandleAlignDisplay(byRPDAlign);
        }



        //异常恢复次数
        private void comboBox_FaultRestoreTimes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sProtectCfg.byFaultRecovTimes = (byte)comboBox_FaultRestoreTimes.SelectedIndex;
        }
        //调速方法
        private void comboBox_SpdCtrlMD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The value is stored before HandleSpdCtrlShow and the caption refreshes run, and
            // those read the stored or selected state.
            m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd = (byte)comboBox_SpdCtrlMD.SelectedIndex;

            byte byCtrlMode = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
            HandleSpdCtrlShow(byCtrlMode);
            // Both branches redraw the same two captions. The numbers still differ between modes
            // because HandleTxtBlkCurveDisplay checks the combo index itself; only the unit labels
            // change here.
            if (byCtrlMode == 0)
            {
                ushort wXOnVal = (ushort)slider_XON.Value;
                ushort wXMaxVal = (ushort)slider_XMax.Value;

                HandleTxtBlkCurveDisplay(textBlock_XON, wXOnVal, 50, 64, true);
                HandleTxtBlkCurveDisplay(textBlock_XMax, wXMaxVal, 50, 64, true);

                label_XON_Percent.Content = "V";
                label_XMax.Content = "V";
            }
            else
            {
                ushort wXOnVal = (ushort)slider_XON.Value;
                ushort wXMaxVal = (ushort)slider_XMax.Value;
                HandleTxtBlkCurveDisplay(textBlock_XON, wXOnVal, 50, 64, true);
                HandleTxtBlkCurveDisplay(textBlock_XMax, wXMaxVal, 50, 64, true);

                label_XON_Percent.Content = "%";
                label_XMax.Content = "%";
            }

        }

        //启动时钟
        private void comboBox_StartClk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOhterCfg.byStartClk = (byte)comboBox_StartClk.SelectedIndex;
        }
        //comboBox_FgDiv_SelectionChanged
        private void comboBox_FgDiv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOhterCfg.byFgDiv = (byte)comboBox_FgDiv.SelectedIndex;
        }
        //comboBox_FgMul_SelectionChanged
        private void comboBox_FgMul_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOhterCfg.byFgMul = (byte)comboBox_FgMul.SelectedIndex;
        }
        //comboBox_FgRdMd_SelectionChanged
        private void comboBox_FgRdMd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOhterCfg.byFgRdMd = (byte)comboBox_FgRdMd.SelectedIndex;
        }


        //Foc Debug
        private void comboBox_FocDebug12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS0 = (byte)comboBox_FocDebug12.SelectedIndex;
        }
        private void comboBox_FocDebug34_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS1 = (byte)comboBox_FocDebug34.SelectedIndex;
        }

        private int HandleSpdCtrlShow(byte bySpdCtrlMd)
        {
            string PWMText = "";
            string SpeedText = "";

            byte byCtrlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            // The second if/else below runs after this one. For every mode except 3, its captions
            // (0.8%, 0.1%, PWM:) replace the ones set here.
            if (bySpdCtrlMd == 0 ||
                bySpdCtrlMd == 1)
            {
                radioButton_PwmOnOffhys0.Content = "0.8%";
                radioButton_PwmOnOffhys1.Content = "1.6%";
                PWMText = "PWM:";
            }
            else
            {
                radioBtn_MotorDirDis.IsEnabled = true;
                radioBtn_MotorDirEn.IsEnabled = true;
            }

            // Mode 3 is the only one that shows frequency hysteresis captions and the CLOCK:
            // label.
            if (bySpdCtrlMd == 3)
            {
                radioButton_PwmOnOffhys0.Content = "8 Hz";
                radioButton_PwmOnOffhys1.Content = "20 Hz";
                PWMText = "CLOCK:";
            }
            else
            {
                radioBtn_MotorDirDis.IsEnabled = true;
                radioBtn_MotorDirEn.IsEnabled = true;
                radioButton_PwmOnOffhys0.Content = "0.8%";
                radioButton_PwmOnOffhys1.Content = "0.1%";
                PWMText = "PWM:";
            }

            // A control mode above 3 matches no case, so the speed label is cleared to an empty
            // string.
            switch (byCtrlMode)
            {
                case 0:
                    SpeedText = "OutDuty:";
                    break;
                case 1:
                    SpeedText = "CUR:";
                    break;
                case 2:
                    SpeedText = "RPM:";
                    break;
                case 3:
                    SpeedText = "POWER:";
                    break;
            }

            labelPWM.Content = PWMText;
            labelRPM.Content = SpeedText;

            return 0;
        }

        #endregion mode_common_28



        #region SPI Deubg

        private void radioBtn_SPIDebugDis_Checked(object sender, RoutedEventArgs e)
        {
            bool? bSpiDebugEnabled = false;
            if (bSpiDebugEnabled == true)
                HandleSpiDebug(1);
        }

        private void radioBtn_SPIDebugEn_Checked(object sender, RoutedEventArgs e)
        {
            bool? bSpiDebugEnabled = false;
            if (bSpiDebugEnabled == true)
                HandleSpiDebug(0);
        }

        private int HandleSpiDebug(byte bySpiDebug)
        {

            return 0;
        }

        #endregion SPI Deubg


        //----------初始化
        //初始化配置文件
        public bool InitUserConfig(string strConfigFile)
        {
            try
            {
                // All paths are built from the current working directory. strConfigFile is
                // appended with no separator, so it must begin with one.
                string strPorConfigFile = Environment.CurrentDirectory + "\\conf" + "\\FS9236AS_Debugger.ini";
                // m_strFilePath is set before the library call, so it keeps this value even when
                // initialisation fails.
                m_strFilePath = Environment.CurrentDirectory + "\\log" + "\\FS9236AS_OnoffTest.xls";
                string strBinToLoadFile = Environment.CurrentDirectory + strConfigFile;
                bool bResult = DllDebuggerAPI.DLL_GPL32DownloaderInitialize(strPorConfigFile, strBinToLoadFile, pfnStatusCallback);
                if (bResult == false)
                    return false;

                // The current path is recorded only after the library reports success.
                _strCurPath = strConfigFile;
            }
            catch (Exception e)
            {
                // Any exception from the library call shows two messages and reports failure
                // instead of propagating.
                MessageBox.Show(e.Message);
                MessageBox.Show("load dll failed.");
                return false;
            }

            return true;
        }


        private void win_SourceInitialized(object sender, EventArgs e)
        {
            // The window handle exists once SourceInitialized fires, so the hook is added at this
            // point. If no HwndSource is found, device messages are not observed.
            var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }

        //硬件设备插拔
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // handled is never set, so device-change messages still reach default processing
                // after this handler.
                if (WM_DEVICE_CHANGE == msg)
                {
                    int pid = wParam.ToInt32();
                    OutputDebugString(pid.ToString());

                    // For arrival the flag becomes 1 if any removable drive is present. For
                    // completed removal it becomes 2, and other event codes leave it at 0.
                    i32Flag = 0;
                    switch (pid)
                    {
                        case 0x8000:        //DBT_DEVICEARRIVAL
                            {
                                //设备接入
                                DriveInfo[] allDrives = DriveInfo.GetDrives();

                                foreach (DriveInfo d in allDrives)
                                {
                                    if (d.DriveType == DriveType.Removable)//可移动设备
                                    {
                                        i32Flag = 1; //发现可移动驱动器
                                        break;
                                    }
                                }

                                break;
                            }
                        case 0x8004:        //DBT_DEVICEREMOVECOMPLETE
                            {
                                //设备移除
                                i32Flag = 2;
                                break;
                            }
                    }
                    // Whatever the event code, the device list is re-enumerated. If that fails,
                    // the method returns early with the flag still at the value chosen by the
                    // switch.
                    bool bResult = DllDebuggerAPI.DLL_GPL32DownloaderEnumerateDevices();
                    if (bResult == false)
                        return IntPtr.Zero;
                    int iCout = DllDebuggerAPI.DLL_GPL32DownloaderGetDeviceCount();
                    // The device count overrides the flag from the switch, so EnumDevice runs with
                    // 1 when any device is found and 2 otherwise. The flag returns to 0
                    // afterwards.
                    if (iCout > 0)
                        i32Flag = 1;
                    else
                        i32Flag = 2;
                    EnumDevice();

                    i32Flag = 0;
                }
            }
            catch (Exception e)
            {
                // Exceptions, including any from the library calls, are reported and swallowed so
                // the message loop keeps running.
                MessageBox.Show(e.Message);
            }

            return IntPtr.Zero;
        }
    }
}
