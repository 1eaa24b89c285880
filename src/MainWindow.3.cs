/*
 * Copies parameter and status values into the window's WPF controls, and turns the two fault bytes
 * and the motor status byte into text and red lamps. It also runs the menu commands for opening,
 * saving and loading default configurations, debug, stop and the config dialog. These methods
 * share the m_paramClass and m_sMotorParamCfg parameter sets, the cached status fields, and the
 * sensor mode, circuit type and reload flag. A config change runs in a fixed order:
 * ClearUIContent, then the load (UpdateUserConfigToUI or LoadDefaultConfig), then
 * CircuitTypeParamDisplay applies the mode-specific display.
 */
using System;
using System.Windows;

namespace TelviLix
{
    public partial class MainWindow
    {
        /// <summary>
        /// Each of these settings but Charge select is shown as a pair of radio buttons. A value of
        /// 0 selects the "0" button and any other value selects the "1" button. Charge select
        /// has one button for each of its values 0 to 3.
        /// </summary>
        private void HandleSet6ParamDisplay()
        {
            if (0 == m_paramClass.FgMod)
                radioBtn_FgMod0.IsChecked = true;
            else
                radioBtn_FgMod1.IsChecked = true;
            if (0 == m_paramClass.FgPu)
                radioBtn_FgPu0.IsChecked = true;
            else
                radioBtn_FgPu1.IsChecked = true;
            if (0 == m_paramClass.ThecompMd)
                radioBtn_ThecompMd0.IsChecked = true;
            else
                radioBtn_ThecompMd1.IsChecked = true;
            if (0 == m_paramClass.OtpDis)
                radioBtn_OtpDis0.IsChecked = true;
            else
                radioBtn_OtpDis1.IsChecked = true;
            if (0 == m_paramClass.VspDivSel)
                radioBtn_VspDivSel0.IsChecked = true;
            else
                radioBtn_VspDivSel1.IsChecked = true;
            if (0 == m_paramClass.UvloSel)
                radioBtn_UvloSel0.IsChecked = true;
            else
                radioBtn_UvloSel1.IsChecked = true;
            if (0 == m_paramClass.LipHysPd)
                radioBtn_LtpHysPd0.IsChecked = true;
            else
                radioBtn_LtpHysPd1.IsChecked = true;
            if (0 == m_paramClass.LcpHys)
                radioBtn_LcpHys0.IsChecked = true;
            else
                radioBtn_LcpHys1.IsChecked = true;
            // Any value above 2, not only 3, selects the ChargeSel3 button.
            if (0 == m_paramClass.ChargeSel)
                radioBtn_ChargeSel0.IsChecked = true;
            else if (1 == m_paramClass.ChargeSel)
                radioBtn_ChargeSel1.IsChecked = true;
            else if (2 == m_paramClass.ChargeSel)
                radioBtn_ChargeSel2.IsChecked = true;
            else
                radioBtn_ChargeSel3.IsChecked = true;
            // The bindings under tabControl1 read m_paramClass again, as the constructor does.
            SetParamBinding(null);
            SetParamBinding(m_paramClass);
        }


        /// <summary>
        /// Flags the shown values as coming from a user file (1), where LoadDefaultConfig sets 0
        /// before the same refresh. Status boxes show whatever the cached status fields hold.
        /// Always returns true.
        /// </summary>
        private bool UpdateUserConfigToUI()
        {
            m_byIsLoadDefault = 1;
            this.HandleParamDisplay();
            this.InitStatusReg();
            return true;
        }

        /// <summary>
        /// Zeroes the cached status values that InitStatusReg prints. m_wSpdCtrl, which
        /// InitStatusReg also shows, is left as it is. Always returns 0.
        /// </summary>
        private int ClearStatusReg()
        {
            m_byMotorStatus = 0;
            m_byFaultStatus = 0;
            m_byFaultStatus2 = 0;
            m_wRunningSpeed = 0;
            m_wTheta = 0;
            m_wOmega = 0;
            m_wUDCVal = 0;
            m_wWOUTVal = 0;
            m_wUQVal = 0;
            m_wUDVal = 0;
            m_wIA_MaxVal = 0;
            m_wIB_MaxVal = 0;
            m_wIC_MaxVal = 0;
            m_wIA_ARefVal = 0;
            m_wIB_ARefVal = 0;
            m_wIC_ARefVal = 0;
            m_wEmfVal = 0;
            m_wPwmReal = 0;
            m_wIQFDBVal = 0;
            m_wTimArrVal = 0;
            m_wTrip = 0;
            m_wPower = 0;
            m_wHallOmega = 0;
            m_wRsv = 0;
            m_wIPDPositionVal = 0;
            return 0;
        }
        /// <summary>
        /// Puts the seven lamps of the first fault byte back to a light gray fill and a fixed hex
        /// border colour. GetFaultStringByIndex calls it first, so only bits set in the current
        /// byte stay red.
        /// </summary>
        private void InitStautsDisplay()
        {
            ellipse_DuZhan.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;
            ellipse_LossPhase.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;
            ellipse_uvpsw.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;
            ellipse_OverVoltage.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;
            ellipse_OverTemp.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;
            ellipse_OverCurrent.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;
            ellipse_IrefErr.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;

            System.Windows.Media.BrushConverter brushConverter = new System.Windows.Media.BrushConverter();
            System.Windows.Media.Brush mybrush = (System.Windows.Media.Brush)brushConverter.ConvertFromString("#b2b5b7");
            ellipse_DuZhan.BorderBrush = mybrush;
            ellipse_LossPhase.BorderBrush = mybrush;
            ellipse_uvpsw.BorderBrush = mybrush;
            ellipse_OverVoltage.BorderBrush = mybrush;
            ellipse_OverTemp.BorderBrush = mybrush;
            ellipse_OverCurrent.BorderBrush = mybrush;
            ellipse_IrefErr.BorderBrush = mybrush;
        }
        /// <summary>
        /// Same reset for the three lamps tied to the second fault byte.
        /// </summary>
        private void InitStautsDisplay2()
        {

            ellipse_lcp.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;
            ellipse_ltp.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;
            ellipse_UnderVoltage.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.LightGray;
            
            System.Windows.Media.BrushConverter brushConverter = new System.Windows.Media.BrushConverter();
            System.Windows.Media.Brush mybrush = (System.Windows.Media.Brush)brushConverter.ConvertFromString("#b2b5b7");
            ellipse_lcp.BorderBrush = mybrush;
            ellipse_ltp.BorderBrush = mybrush;
            ellipse_UnderVoltage.BorderBrush = mybrush;
        }
        /// <summary>
        /// Scans bits 0 to 7, lowest first. For each set bit it appends a name to strBuildTmp with
        /// no separator and turns the matching lamp red. Example: byIndex 0x05 sets bits 0 and 2,
        /// appends "StallOVOL", and reddens ellipse_DuZhan and ellipse_OverVoltage. Bit 7 has no
        /// case and is ignored. A zero byte only resets the lamps and leaves the builder unchanged.
        /// Always returns true.
        /// </summary>
        private bool GetFaultStringByIndex(System.Text.StringBuilder strBuildTmp, byte byIndex)
        {
            string str = strBuildTmp.ToString();
            int i = 0;
            byte resltTmp = 0x00;

            this.InitStautsDisplay();
            if (0 == byIndex)
            {
                return true;
            }

            for (i = 0; i < 8; i++)
            {
                // Masks a single bit. For i = 2 the mask is 4, so a nonzero result means bit 2 is
                // set.
                resltTmp = (byte)(byIndex & (1 << i));
                if (resltTmp > 0)
                {
                    switch (i)
                    {
                        case 0:
                            str = str + "Stall";
                            strBuildTmp.Append("Stall");
                            ellipse_DuZhan.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            ellipse_DuZhan.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            break;

                        case 1:
                            str = str + "LossPhase";
                            strBuildTmp.Append("LossPhase");
                            ellipse_LossPhase.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            ellipse_LossPhase.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            break;

                        case 2:
                            str = str + "OVOL";
                            strBuildTmp.Append("OVOL");
                            ellipse_OverVoltage.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            ellipse_OverVoltage.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            break;
                        case 3:
                            str = str + "UVPSW";
                            strBuildTmp.Append("UVPSW");
                            ellipse_uvpsw.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            ellipse_uvpsw.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            break;

                        case 4:
                            str = str + "TSD";
                            strBuildTmp.Append("TSD");
                            ellipse_OverTemp.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            ellipse_OverTemp.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            break;
                        case 5:
                            str = str + "OCP";
                            strBuildTmp.Append("OCP");
                            ellipse_OverCurrent.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            ellipse_OverCurrent.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            break;
                        case 6:
                            str = str + "IREF_ERR";
                            strBuildTmp.Append("IREF_ERR");
                            ellipse_IrefErr.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            ellipse_IrefErr.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            break;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Only bits 0 and 1 have cases, so 0x03 appends "UVOLLTP" and reddens the under-voltage
        /// and LTP lamps. Other bits change nothing beyond the lamp reset.
        /// </summary>
        private bool GetFaultStringByIndex2(System.Text.StringBuilder strBuildTmp, byte byIndex)
        {
            string str = strBuildTmp.ToString();
            int i = 0;
            byte resltTmp = 0x00;

            this.InitStautsDisplay2();
            if (0 == byIndex)
            {
                return true;
            }

            for (i = 0; i < 8; i++)
            {
                resltTmp = (byte)(byIndex & (1 << i));
                if (resltTmp > 0)
                {
                    switch (i)
                    {
                        case 0:
                            str = str + "UVOL";
                            strBuildTmp.Append("UVOL");
                            ellipse_UnderVoltage.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            ellipse_UnderVoltage.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            break;

                        case 1:
                            str = str + "LTP";
                            strBuildTmp.Append("LTP");
                            ellipse_ltp.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            ellipse_ltp.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Red;
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only the low four bits count, so 0xF3 and 0x03 give the same text. The shown labels
        /// follow this table, not the member names: STATUS_SLEEP reads "ALIGN" and STATUS_WAIT
        /// reads "SLEEP". A value with no case keeps the builder's current text.
        /// </summary>
        private bool GetMotorStatusByIndex(System.Text.StringBuilder strBuildTmp, byte byIndex)
        {
            string str = strBuildTmp.ToString();
            string resltTmp = strBuildTmp.ToString();

            byIndex = (byte)(byIndex & 0xf);
            switch (byIndex)
            {
                case (byte)ENUM_MOTOR_STATUS.STATUS_IDLE:
                    resltTmp = "IDLE";
                    break;
                case (byte)ENUM_MOTOR_STATUS.STATUS_INITIAL:
                    resltTmp = "INITIAL";
                    break;
                case (byte)ENUM_MOTOR_STATUS.STATUS_RSD:
                    resltTmp = "RSD";
                    break;
                case (byte)ENUM_MOTOR_STATUS.STATUS_START:
                    resltTmp = "START";
                    break;
                case (byte)ENUM_MOTOR_STATUS.STATUS_RUN:
                    resltTmp = "RUN";
                    break;
                case (byte)ENUM_MOTOR_STATUS.STATUS_BRAKE:
                    resltTmp = "BRAKE";
                    break;
                case (byte)ENUM_MOTOR_STATUS.STATUS_SLEEP:
                    resltTmp = "ALIGN";
                    break;
                case (byte)ENUM_MOTOR_STATUS.STATUS_FAULT:
                    resltTmp = "FAULT";
                    break;
                case (byte)ENUM_MOTOR_STATUS.STATUS_WAIT:
                    resltTmp = "SLEEP";
                    break;
                case (byte)ENUM_MOTOR_STATUS.STATUS_RPD:
                    resltTmp = "RPD";
                    break;
            }
            // Remove then Append replaces the builder's content instead of adding to it.
            int nLen = str.Length;
            if (nLen > 0)
                strBuildTmp.Remove(0, nLen);
            strBuildTmp.Append(resltTmp);

            return true;
        }
        /// <summary>
        /// Writes the cached status fields into their boxes. The motor status byte is shown as "0x"
        /// plus two hex digits, the fault bytes in decimal, and each word as "0x" plus four hex
        /// digits, so 4660 shows as "0x1234".
        /// </summary>
        private void InitStatusReg()
        {

            textBox_MotorStatus.Text = "0x" + this.m_byMotorStatus.ToString("X2");
            textBox_FaultStatus.Text = this.m_byFaultStatus.ToString();
            textBox_FaultStatus2.Text = this.m_byFaultStatus2.ToString();
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            // This is only the starting size; the builder grows if the text is longer.
            strBuilder.Capacity = 30;
            {
                // The label is filled from 0, not from m_byMotorStatus. It shows the text mapped
                // to status 0, or stays empty if no member equals 0.
                this.GetMotorStatusByIndex(strBuilder, (byte)0);
            }

            lblMessage.Content = strBuilder.ToString();
            textBox_TargetSpeed.Text = this.m_wRunningSpeed.ToString();
            string strtmp = string.Format("0x{0:X4}", this.m_wTheta);
            textBox_THETA.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wOmega);
            textBox_OMEGA.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wUDCVal);
            textBox_UDC.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wWOUTVal);
            textBox_WOUT.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wUQVal);
            textBox_UQ.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wUDVal);
            textBox_UD.Text = strtmp;

            strtmp = string.Format("0x{0:X4}", this.m_wIA_MaxVal);
            textBox_IA_MAX.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wIB_MaxVal);
            textBox_IB_MAX.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wIC_MaxVal);
            textBox_IC_MAX.Text = strtmp;

            strtmp = string.Format("0x{0:X4}", this.m_wIA_ARefVal);
            textBox_IA_AREF.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wIB_ARefVal);
            textBox_IB_AREF.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wIC_ARefVal);
            textBox_IC_AREF.Text = strtmp;

            strtmp = string.Format("0x{0:X4}", this.m_wEmfVal);
            textBox_EMF.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wPwmReal);
            textBox_PWM_REAL.Text = strtmp;

            strtmp = string.Format("0x{0:X4}", this.m_wIQFDBVal);
            textBox_IQFDB.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wTimArrVal);
            textBox_tim_arr.Text = strtmp;

            strtmp = string.Format("0x{0:X4}", this.m_wTrip);
            textBox_ITRIP.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wPower);
            textBox_POWER.Text = strtmp;

            strtmp = string.Format("0x{0:X4}", this.m_wHallOmega);
            textBox_HallOmega.Text = strtmp;
            strtmp = string.Format("0x{0:X4}", this.m_wRsv);
            textBox_RSV.Text = strtmp;

            strtmp = string.Format("0x{0:X4}", this.m_wIPDPositionVal);
            textBox_IPDPOSITION.Text = strtmp;

            strtmp = string.Format("0x{0:X4}", this.m_wSpdCtrl);
            textBox_StatusReg_SpdCtrl.Text = strtmp;
            return;
        }

        /// <summary>
        /// Order matters: the flag is set before the refresh, the parameter sets are rebuilt before
        /// any control reads them, and ConverUIToParam runs last, once the controls show the
        /// defaults. Always returns true.
        /// </summary>
        private bool LoadDefaultConfig()
        {
            m_byIsLoadDefault = 0;
            Init2DefaultConfig();
            this.HandleParamDisplay();
            this.InitStatusReg();
            ConverUIToParam();
            return true;
        }

        /// <summary>
        /// A fresh parameter set holding the defaults; a field not set here is 0. The texts that
        /// the edit boxes restore after invalid input while defaults are shown (the TextBox_* and
        /// Cfg_* resources) are the same values.
        /// </summary>
        private void Init2DefaultConfig()
        {
            m_sMotorParamCfg = new ParamStructureDef();
            // The register bits return to the constructor's defaults too; HandleParamDisplay
            // refreshes their bindings.
            m_paramClass = new ParamClassDef();
            m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu = 4;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu = 1;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan = 0.001f;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi = 1;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu = 0.1f;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fRV = 10;
            m_sMotorParamCfg.m_sFocParamCfg.wFreqBase = 1000;
            m_sMotorParamCfg.m_sFocParamCfg.wEbw = 100;
            m_sMotorParamCfg.m_sFocParamCfg.fAtoBw = 100;
            m_sMotorParamCfg.m_sStartCfg.byControlMode = 2;
            m_sMotorParamCfg.m_sStartCfg.fStartCurrent = 1;
            m_sMotorParamCfg.m_sRunCfg.fDqKp = 1;
            m_sMotorParamCfg.m_sRunCfg.fDqKi = 0.1f;
            m_sMotorParamCfg.m_sRunCfg.fWKp = 1;
            m_sMotorParamCfg.m_sRunCfg.fWKi = 0.1f;
            m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode = 1;
            m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed = 1;
            m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed = 100;
            m_sMotorParamCfg.m_sTargetSpdCurve.byPreCtrlMode = 2;
            m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed = 1000;
            m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent = 1;
            m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower = 10;
            m_sMotorParamCfg.m_sHallParamCfg.fHallLockSel = 0.0625f;
            // 8 is what the SMP mode handler picks for the default mode 0.
            m_clsDlgItemSet45.m_byCmp0ModSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel = 8;
        }
        /// <summary>
        /// Returns 1 when there is no commonConfigSetting. Otherwise it returns SaveConfig's code
        /// unchanged, with 0 meaning success, so a SaveConfig result of 1 looks the same as the
        /// missing-setting case.
        /// </summary>
        public int SaveSpecifyConfig(string filename)
        {
            int ret = 0;

            if (this.commonConfigSetting == null)
            {
                return 1;
            }

            string saveFileFullPathName = filename;
            ret = this.commonConfigSetting.SaveConfig(saveFileFullPathName);
            if (0 != ret)
            {
                return ret;
            }

            return 0;
        }


        /// <summary>
        /// Only stores the values, including m_isInCommand. Nothing on screen changes until
        /// CircuitTypeParamDisplay runs.
        /// </summary>
        public void SetSensorModeCircuitType(short sensorMode, byte CircuitType, bool isInCommand)
        {
            m_i16SensorMode = sensorMode;
            m_byCircuitType = CircuitType;
            m_isInCommand = isInCommand;
        }

        /// <summary>
        /// When true, the next CircuitTypeParamDisplay clears the UI and loads the defaults once,
        /// then sets the flag back to false.
        /// </summary>
        public void SetReloadFlag(bool reload)
        {
            m_bReload = reload;
        }

        /// <summary>
        /// The Config button: the dialog hands over the sensor mode and circuit type through the
        /// two methods above, and the window then applies them.
        /// </summary>
        private void btnConfig_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner keeps the dialog tied to this window. ShowDialog blocks until it
            // closes, and the stored mode is applied whatever the dialog's result.
            spWindow.Owner = this;
            spWindow.ShowDialog();
            CircuitTypeParamDisplay(this.m_i16SensorMode, this.m_byCircuitType);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
           
        }

        /// <summary>
        /// Marked handled, so a radio button or check box that takes the focus does not scroll the
        /// page to itself.
        /// </summary>
        private void RadioButton_Handler(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        private void CheckBox_Handler(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Reads the live key state on every key press, so the login window opens only while left
        /// Ctrl, F and T are all held together. ShowDialog blocks until the user closes it, and
        /// Close then runs on that closed window.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) && System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.F) && System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.T))
            {
                LoginWindow w = new TelviLix.LoginWindow();
                w.ShowDialog();
                w.Close();

            }
        }

        /// <summary>
        /// The dialog starts in the UserConfigFile folder under the current working directory.
        /// </summary>
        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            int ret = 0;

            Microsoft.Win32.OpenFileDialog openFileDialog_Obj = new Microsoft.Win32.OpenFileDialog();
            openFileDialog_Obj.InitialDirectory = System.Environment.CurrentDirectory + @"\UserConfigFile";
            openFileDialog_Obj.Filter = "pfd files(*.Pfd,*.pfd)|*.Pfd;*pfd|All files (*.*)|*.*";
            openFileDialog_Obj.FilterIndex = 1;
            openFileDialog_Obj.RestoreDirectory = true;

            if (true == openFileDialog_Obj.ShowDialog())
            {
                // The UI is cleared before the load, so a load that returns nonzero leaves the
                // controls cleared.
                this.ClearUIContent();

                ret = this.OpenSpecifyConfig(openFileDialog_Obj.FileName);
                // Any nonzero code is reported as a sensor mode or circuit type mismatch. The
                // message pairs this window's mode and type with the ones read into
                // commonConfigSetting.
                if (0 != ret)
                {
                    string strCurrentSensoreMode = GetSensorModeText(this.m_i16SensorMode);
                    string currCircuitType = GetCircuitTypeText(this.m_i16SensorMode, this.m_byCircuitType);

                    string strSensoreModeTmp = GetSensorModeText(this.commonConfigSetting.m_i16SensorMode);
                    string CircuitTypeTmp = GetCircuitTypeText(this.commonConfigSetting.m_i16SensorMode, this.commonConfigSetting.m_byCircuitType);

                    string messageBoxText = "The sensor mode or circuit type is not match!\r\n\r\n";
                    messageBoxText += String.Format("Current mode is \"{0:s}\", circuit type is \"{1:s}\".\r\n\r\n", strCurrentSensoreMode, currCircuitType);
                    messageBoxText += String.Format("But, in config file, the mode is \"{0:s}\", circuit type is \"{1:s}\".", strSensoreModeTmp, CircuitTypeTmp);
                    MessageBox.Show(messageBoxText, "NOT MATCH", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }
            else
            {
                return;
            }

            // On success, the check box follows m_byLogEn: checked only for 1, unchecked for any
            // other value.
            this.UpdateUserConfigToUI();
            this.checkBox_SimulateComm.IsChecked = false;
            if (1 == this.commonConfigSetting.m_byLogEn)
            {
                this.checkBox_SimulateComm.IsChecked = true;
            }
            CircuitTypeParamDisplay(this.m_i16SensorMode, this.m_byCircuitType);
            // Passes whether segment index 0 is selected.
            HandleGliStatus(cmb_SegEn.SelectedIndex == 0);
        }

        /// <summary>
        /// If the reload flag is set, CircuitTypeParamDisplay clears the UI and loads the defaults
        /// a second time.
        /// </summary>
        private void MenuLoadDefaultCfg_Click(object sender, RoutedEventArgs e)
        {
            bool ret = true;
            this.ClearUIContent();
            ret = LoadDefaultConfig();
            CircuitTypeParamDisplay(this.m_i16SensorMode, this.m_byCircuitType);
        }

        /// <summary>
        /// An enabled debug button stands in for a live connection. The operation type is set
        /// before ExecuteDebugOperation runs.
        /// </summary>
        private void MenuDebug_Click(object sender, RoutedEventArgs e)
        {

            int ret = 0;

            if (btnDebug.IsEnabled == false)
            {
                MessageBox.Show("please connect device..." ,"Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return;
            }

            m_eBtnOptType = E_BtnOptType.eBtn_OPT_DEBUG;
            ret = this.ExecuteDebugOperation();
        }
        /// <summary>
        /// Same pattern, with btnStartBw as the connection test.
        /// </summary>
        private void MenuStop_Click(object sender, RoutedEventArgs e)
        {
            if (btnStartBw.IsEnabled == false)
            {
                MessageBox.Show("please connect device...", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return;
            }
            m_eBtnOptType = E_BtnOptType.eBtn_OPT_STOP;
            this.ExecuteStopOperation();
        }
         

        /// <summary>
        /// Builds the About text from the window title followed by fixed lines.
        /// </summary>
        private void menuAbout_Click(object sender, RoutedEventArgs e)
        {
            string strMessage = this.Title + "\r\n\r\n";
            strMessage += "https://selmereltech.com\r\n\r\n";
            strMessage += "All rights reserved. © 2022 Selmerel Tech.";
            MessageBox.Show(strMessage, "About");
        }

        /// <summary>
        /// ConverUIToParam and the log flag run before the dialog opens, so they take effect even
        /// if the user cancels. The user configuration is refreshed and written only after a file
        /// is chosen.
        /// </summary>
        private void MenuSave_Click(object sender, RoutedEventArgs e)
        {
            int ret = 0;
            int i = 0;
            Microsoft.Win32.SaveFileDialog saveFileDialog_Obj = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog_Obj.Filter = "pfd files(*.pfd)|*.pfd";
            saveFileDialog_Obj.FilterIndex = 1;
            saveFileDialog_Obj.RestoreDirectory = true;

            ConverUIToParam();

            this.commonConfigSetting.m_byLogEn = 0;
            if (true == checkBox_SimulateComm.IsChecked)
            {
                this.commonConfigSetting.m_byLogEn = 1;
            }


            if (true == saveFileDialog_Obj.ShowDialog())
            {
                this.UpdateUIDataToUserCfg();
                ret = this.SaveSpecifyConfig(saveFileDialog_Obj.FileName.ToString());
                if (0 != ret)
                    MessageBox.Show("save config file failed.");
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Any value other than the sensor and sensorless modes, including an unknown one, gives
        /// "Full".
        /// </summary>
        public string GetSensorModeText(short sensorMode)
        {
            string strTmp = "";
            switch (sensorMode)
            {
                case (short)ENUM_SENSOR_MODE.SENSOR_MODE_SENSOR:
                    strTmp = "Sensor";
                    break;
                case (short)ENUM_SENSOR_MODE.SENSOR_MODE_SENSORLESS:
                    strTmp = "Sensorless";
                    break;
                case (short)ENUM_SENSOR_MODE.SENSOR_MODE_FULLFUNC:
                default:
                    strTmp = "Full";
                    break;
            }
            return strTmp;
        }

        /// <summary>
        /// Builds a resource key from the mode and type. Sensor mode with type 3 looks up
        /// "SensorCircuitType3". FindResource throws if that key does not exist. Full mode, or any
        /// other mode, gives "".
        /// </summary>
        public string GetCircuitTypeText(short sensorMode, byte CircuitType)
        {
            string strTmp = "";
            if (sensorMode == (short)ENUM_SENSOR_MODE.SENSOR_MODE_SENSOR)
            {
                strTmp = (string)this.FindResource("SensorCircuitType" + CircuitType.ToString());
            }
            else if (sensorMode == (short)ENUM_SENSOR_MODE.SENSOR_MODE_SENSORLESS)
            {
                strTmp = (string)this.FindResource("SensorlessCircuitType" + CircuitType.ToString());
            }

            return strTmp;
        }

        /// <summary>
        /// If the config dialog set the reload flag, the defaults replace whatever was just loaded
        /// before the mode-specific display runs. Full mode needs no further step.
        /// </summary>
        private void CircuitTypeParamDisplay(short sensorMode, byte CircuitType)
        {

            if (true == m_bReload)
            {
                this.ClearUIContent();
                LoadDefaultConfig();
                m_bReload = false;
            }

            if (sensorMode == (short)ENUM_SENSOR_MODE.SENSOR_MODE_FULLFUNC)
            {

            }
            else if (sensorMode == (short)ENUM_SENSOR_MODE.SENSOR_MODE_SENSOR)
            {
                this.ParamDisplayInSensorMode(CircuitType);
            }
            else if (sensorMode == (short)ENUM_SENSOR_MODE.SENSOR_MODE_SENSORLESS)
            {
                this.ParamDisplayInSensorlessMode(CircuitType);
            }

        }

        private void ParamDisplayInSensorMode(byte CircuitType)
        {
            switch (CircuitType)
            {
                case (byte)ENUM_SENSOR_CIRCUIT_TYPE.CIRCUIT_TYPE_SEN_HALFBRIDGE_INNER_BOOST:
                    break;
                case (byte)ENUM_SENSOR_CIRCUIT_TYPE.CIRCUIT_TYPE_SEN_HALFBRIDGE_OUTER_BOOST:
                    break;
                case (byte)ENUM_SENSOR_CIRCUIT_TYPE.CIRCUIT_TYPE_SEN_FULLBRIDGE_INNER_BOOST:
                    break;
                case (byte)ENUM_SENSOR_CIRCUIT_TYPE.CIRCUIT_TYPE_SEN_FULLBRIDGE_OUTER_BOOST:
                    break;
                case (byte)ENUM_SENSOR_CIRCUIT_TYPE.CIRCUIT_TYPE_THREE_SHUNT_RES:
                    break;
                case (byte)ENUM_SENSOR_CIRCUIT_TYPE.CIRCUIT_TYPE_SINGLE_SHUNT_RES_NCS32100Q1:
                    break;
                case (byte)ENUM_SENSOR_CIRCUIT_TYPE.CIRCUIT_TYPE_SINGLE_SHUNT_RES_NCS30100D_DONT_USE:
                    break;
            }
        }
    }
}
