/*
 * Reshapes the parameter window for one circuit variant and handles a few of its events. A layout
 * routine hides, locks and moves controls. The slave ID box is checked when it loses focus, and
 * the debug button runs the debugger operation. After a successful debug run, and only when
 * checkBox_SimulateComm is checked, the staged register list sPreReg is copied and written as a
 * text report in the log folder of the current directory. Other log routines write the same kind
 * of report from sPreReg or sPreRReg through WriteArrayToTxt, and separate helpers save and read
 * back '|' separated string lists.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using NPOI.SS.UserModel;

//厂商名称缩写+芯片型号+应用名称，此处为FT8101
namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Interface funcitons
        /// <summary>
        /// Hides tabItem7, moves the selection off tab 0, and for CircuitType 0 reshapes the tabs.
        /// Each setting that does not apply is first forced to a fixed value, then disabled and
        /// hidden. The controls still in use are then given new grid rows and columns. Any other
        /// CircuitType changes only the tabs.
        /// </summary>
        private void ParamDisplayInSensorlessMode(byte CircuitType)
        {
            // A width of 0 keeps the tab item in the tab control but leaves no header to click.
            tabItem7.Width = 0;

            // This runs for every CircuitType, before the type check. For example, index 0 becomes
            // 1 while index 3 stays 3.
            if (tabControl1.SelectedIndex == 0)
            {
                tabControl1.SelectedIndex = 1;
            }
            // Only type 0 has a branch; any other value ends the method after the tab changes
            // above.
            if (CircuitType == 0)
            {
                //ADC Sample
                label_DTSEL0.SetValue(Grid.RowProperty, 8);  // 第8行
                slider_DTSEL.SetValue(Grid.RowProperty, 8);  // 第8行
                txtBlock_DTSEL.SetValue(Grid.RowProperty, 8);// 第8行
                label_DTSEL.SetValue(Grid.RowProperty, 8);   // 第8行

                // RpdConfig232
                comboBox_RPDAlign.Items.Remove(FindResource("Cfg_AlignIPDEn2") as string);
                // The removed entry is whichever list item equals the string stored under that
                // resource key. FindResource throws if the key is not defined.
                comboBox_RPDAlign.Items.Remove(FindResource("Cfg_AlignIPDEn3") as string);
                comboBox_RPDAlign.Items.Remove(FindResource("Cfg_AlignIPDEn4") as string);

                // From here each unused setting follows one pattern: pick its fixed value first
                // (IsChecked, SelectedIndex, Value or Text), then disable and hide it. Hidden,
                // unlike Collapsed, keeps the control's grid space, so the other rows do not
                // shift.
                label52.Visibility = Visibility.Hidden;
                label52.IsEnabled = false;
                // IsChecked is set while the button is still enabled, which pins the group to this
                // option regardless of the user's earlier choice.
                radioBtn_RPD10_6us.IsChecked = true;
                radioBtn_RPD10_6us.IsEnabled = false;
                radioBtn_RPD10_6us.Visibility = Visibility.Hidden;
                radioBtn_RPD10_4us.IsEnabled = false;
                radioBtn_RPD10_4us.Visibility = Visibility.Hidden;
                label53.Visibility = Visibility.Hidden;
                label53.IsEnabled = false;
                radioBtn_RPD11_2us.IsChecked = true;
                radioBtn_RPD11_2us.IsEnabled = false;
                radioBtn_RPD11_2us.Visibility = Visibility.Hidden;
                radioBtn_RPD11_4us.IsEnabled = false;
                radioBtn_RPD11_4us.Visibility = Visibility.Hidden;
                label54.Visibility = Visibility.Hidden;
                label54.IsEnabled = false;
                // Hidden sliders are reset to 0 so they cannot keep a value the user set before.
                slider_RPD12.Value = 0;
                slider_RPD12.IsEnabled = false;
                slider_RPD12.Visibility = Visibility.Hidden;
                textBlock_RPD12.IsEnabled = false;
                textBlock_RPD12.Visibility = Visibility.Hidden;
                label56.Visibility = Visibility.Hidden;
                label56.IsEnabled = false;
                slider_RPD21.Value = 0;
                slider_RPD21.IsEnabled = false;
                slider_RPD21.Visibility = Visibility.Hidden;
                textBlock_RPD21.IsEnabled = false;
                textBlock_RPD21.Visibility = Visibility.Hidden;

                //MotorCfg
                label_RDSPU.IsEnabled = false;
                label_RDSPU.Visibility = Visibility.Hidden;
                radioBtn_RdsPu0.IsChecked = true;
                radioBtn_RdsPu0.IsEnabled = false;
                radioBtn_RdsPu0.Visibility = Visibility.Hidden;
                radioBtn_RdsPu1.IsEnabled = false;
                radioBtn_RdsPu1.Visibility = Visibility.Hidden;
                label_rdrev.IsEnabled = false;
                label_rdrev.Visibility = Visibility.Hidden;
                radioBtn_LowSpdEn0.IsChecked = true;
                radioBtn_LowSpdEn0.IsEnabled = false;
                radioBtn_LowSpdEn0.Visibility = Visibility.Hidden;
                radioBtn_LowSpdEn1.IsEnabled = false;
                radioBtn_LowSpdEn1.Visibility = Visibility.Hidden;
                label_FgRdMd.IsEnabled = false;
                label_FgRdMd.Visibility = Visibility.Hidden;
                // SelectedIndex is a position in the combo box's item list, so each fixed index
                // used in this method depends on the item order defined for that box.
                comboBox_FgRdMd.SelectedIndex = 0;
                comboBox_FgRdMd.IsEnabled = false;
                comboBox_FgRdMd.Visibility = Visibility.Hidden;
                label_FgMod.IsEnabled = false;
                label_FgMod.Visibility = Visibility.Hidden;
                radioBtn_FgMod0.IsChecked = true;
                radioBtn_FgMod0.IsEnabled = false;
                radioBtn_FgMod0.Visibility = Visibility.Hidden;
                radioBtn_FgMod1.IsEnabled = false;
                radioBtn_FgMod1.Visibility = Visibility.Hidden;

                // Only one speed control mode is taken out of the list; the combo box itself stays
                // visible with its other modes.
                comboBox_SpdCtrlMD.Items.Remove(FindResource("Cfg_OtherSpdCtrlMD3") as string);
                label_StartClk.IsEnabled = false;
                label_StartClk.Visibility = Visibility.Hidden;
                comboBox_StartClk.SelectedIndex = 0;
                comboBox_StartClk.IsEnabled = false;
                comboBox_StartClk.Visibility = Visibility.Hidden;
                label_SpeedVSet.IsEnabled = false;
                label_SpeedVSet.Visibility = Visibility.Hidden;
                comboBox_SpeedVSet.SelectedIndex = 0;
                comboBox_SpeedVSet.IsEnabled = false;
                comboBox_SpeedVSet.Visibility = Visibility.Hidden;
                label41.IsEnabled = false;
                label41.Visibility = Visibility.Hidden;
                radioButton_PwmOnOffhys0.IsChecked = true;
                radioButton_PwmOnOffhys0.IsEnabled = false;
                radioButton_PwmOnOffhys0.Visibility = Visibility.Hidden;
                radioButton_PwmOnOffhys1.IsEnabled = false;
                radioButton_PwmOnOffhys1.Visibility = Visibility.Hidden;
                label_quicksta.IsEnabled = false;
                label_quicksta.Visibility = Visibility.Hidden;
                radioBtn_QuickStaDis.IsChecked = true;
                radioBtn_QuickStaDis.IsEnabled = false;
                radioBtn_QuickStaDis.Visibility = Visibility.Hidden;
                radioBtn_QuickStaEn.IsEnabled = false;
                radioBtn_QuickStaEn.Visibility = Visibility.Hidden;
                label_pwmflt.IsEnabled = false;
                label_pwmflt.Visibility = Visibility.Hidden;
                radioBtn_PwmFltEn0.IsChecked = true;
                radioBtn_PwmFltEn0.IsEnabled = false;
                radioBtn_PwmFltEn0.Visibility = Visibility.Hidden;
                radioBtn_PwmFltEn1.IsEnabled = false;
                radioBtn_PwmFltEn1.Visibility = Visibility.Hidden;

                //ADC Sample
                label_AdcVRef.IsEnabled = false;
                label_AdcVRef.Visibility = Visibility.Hidden;
                // The reference voltage is pinned to the first of the four buttons before all four
                // are hidden.
                radioBtn_45V.IsChecked = true;
                radioBtn_45V.IsEnabled = false;
                radioBtn_45V.Visibility = Visibility.Hidden;
                radioBtn_50V.IsEnabled = false;
                radioBtn_50V.Visibility = Visibility.Hidden;
                radioBtn_30V.IsEnabled = false;
                radioBtn_30V.Visibility = Visibility.Hidden;
                radioBtn_40V.IsEnabled = false;
                radioBtn_40V.Visibility = Visibility.Hidden;
                label_XON0.IsEnabled = false;
                label_XON0.Visibility = Visibility.Hidden;
                // The slider is zeroed, and its text box, text block and percent label are hidden
                // with it.
                slider_XON0.Value = 0;
                slider_XON0.IsEnabled = false;
                slider_XON0.Visibility = Visibility.Hidden;
                textBox_XON0.IsEnabled = false;
                textBox_XON0.Visibility = Visibility.Hidden;
                textBlock_XON0.IsEnabled = false;
                textBlock_XON0.Visibility = Visibility.Hidden;
                label_XON0_Percent.IsEnabled = false;
                label_XON0_Percent.Visibility = Visibility.Hidden;
                label_ItripSrc.IsEnabled = false;
                label_ItripSrc.Visibility = Visibility.Hidden;
                radioBtn_ItripSrc0.IsChecked = true;
                radioBtn_ItripSrc0.IsEnabled = false;
                radioBtn_ItripSrc0.Visibility = Visibility.Hidden;
                radioBtn_ItripSrc1.IsEnabled = false;
                radioBtn_ItripSrc1.Visibility = Visibility.Hidden;

                // Branches on the shown text of the sample mode combo box with an exact string
                // match on "SingleRes"; any other item text takes the else path.
                if (comboBox_SMPMode.SelectionBoxItem.ToString() == "SingleRes")
                {
                    label_ntc.IsEnabled = true;
                    label_ntc.Visibility = Visibility.Visible;
                    // In SingleRes mode the temperature option stays visible and moves to row 14,
                    // column 2. Its button group spans two columns and sits 50 units to the right
                    // of the label.
                    label_ntc.SetValue(Grid.RowProperty, 14);
                    label_ntc.SetValue(Grid.ColumnProperty, 2);
                    radioBtn_EtcEn0.IsEnabled = true;
                    radioBtn_EtcEn0.Visibility = Visibility.Visible;
                    radioBtn_EtcEn1.IsEnabled = true;
                    radioBtn_EtcEn1.Visibility = Visibility.Visible;
                    uni_ntc.Visibility = Visibility.Visible;
                    uni_ntc.SetValue(Grid.RowProperty, 14);
                    uni_ntc.SetValue(Grid.ColumnProperty, 2);
                    uni_ntc.SetValue(Grid.ColumnSpanProperty, 2);
                    uni_ntc.Margin = new System.Windows.Thickness(50, 2, 0, 0);
                }
                else
                {
                    label_ntc.IsEnabled = false;
                    label_ntc.Visibility = Visibility.Hidden;
                    // In other modes the first option is forced before both buttons are hidden,
                    // the same pattern as the other unused settings.
                    radioBtn_EtcEn0.IsChecked = true;
                    radioBtn_EtcEn0.IsEnabled = false;
                    radioBtn_EtcEn0.Visibility = Visibility.Hidden;
                    radioBtn_EtcEn1.IsEnabled = false;
                    radioBtn_EtcEn1.Visibility = Visibility.Hidden;
                }

                //IripConfig
                label_IripRe.IsEnabled = false;
                label_IripRe.Visibility = Visibility.Hidden;
                radioBtn_IripRe0.IsEnabled = false;
                radioBtn_IripRe0.Visibility = Visibility.Hidden;
                radioBtn_IripRe1.IsChecked = true;
                radioBtn_IripRe1.IsEnabled = false;
                radioBtn_IripRe1.Visibility = Visibility.Hidden;

                //PwmConfig_0
                label_LcpDa.IsEnabled = false;
                label_LcpDa.Visibility = Visibility.Hidden;
                // Both the hidden text box and m_paramClass.LcpDa are set to 63, so the model
                // field holds the value directly and the box shows the same number.
                textBox_LcpDa.Text = "63";
                m_paramClass.LcpDa = 63;
                textBox_LcpDa.IsEnabled = false;
                textBox_LcpDa.Visibility = Visibility.Hidden;

                //ProtectConfig
                label_CmpModeSel.IsEnabled = false;
                label_CmpModeSel.Visibility = Visibility.Hidden;
                // The comparator mode follows the same sample mode test as above: index 8 for
                // SingleRes, index 12 otherwise. The index is chosen before the box is hidden.
                if (comboBox_SMPMode.SelectionBoxItem.ToString() == "SingleRes")
                {
                    comboBox_CmpModeSel.SelectedIndex = 8;
                }
                else
                {
                    comboBox_CmpModeSel.SelectedIndex = 12;
                }
                comboBox_CmpModeSel.IsEnabled = false;
                comboBox_CmpModeSel.Visibility = Visibility.Hidden;
                label_LowSpdSel.IsEnabled = false;
                label_LowSpdSel.Visibility = Visibility.Hidden;
                // The low speed selection is fixed at list position 3 before it is hidden.
                cmb_LowSpdSel.SelectedIndex = 3;
                cmb_LowSpdSel.IsEnabled = false;
                cmb_LowSpdSel.Visibility = Visibility.Hidden;
                label_ThecompMd.IsEnabled = false;
                label_ThecompMd.Visibility = Visibility.Hidden;
                radioBtn_ThecompMd0.IsChecked = true;
                radioBtn_ThecompMd0.IsEnabled = false;
                radioBtn_ThecompMd0.Visibility = Visibility.Hidden;
                radioBtn_ThecompMd1.IsEnabled = false;
                radioBtn_ThecompMd1.Visibility = Visibility.Hidden;
                label_OcpSel.IsEnabled = false;
                label_OcpSel.Visibility = Visibility.Hidden;
                radioBtn_OcpSel0.IsEnabled = false;
                radioBtn_OcpSel0.Visibility = Visibility.Hidden;
                radioBtn_OcpSel1.IsChecked = true;
                radioBtn_OcpSel1.IsEnabled = false;
                radioBtn_OcpSel1.Visibility = Visibility.Hidden;
                radioBtn_OcpSel2.IsEnabled = false;
                radioBtn_OcpSel2.Visibility = Visibility.Hidden;
                radioBtn_OcpSel3.IsEnabled = false;
                radioBtn_OcpSel3.Visibility = Visibility.Hidden;
                label_LcpSel.IsEnabled = false;
                label_LcpSel.Visibility = Visibility.Hidden;
                comboBox_LcpSel.SelectedIndex = 0;
                comboBox_LcpSel.IsEnabled = false;
                comboBox_LcpSel.Visibility = Visibility.Hidden;

                // PROT_CTRL3 20
                label_FgIdleSet.IsEnabled = false;
                label_FgIdleSet.Visibility = Visibility.Hidden;
                // The idle setting is pinned to its disabled option. The close delay group below
                // is pinned to radioBtn_04s, the first of its four buttons.
                radioBtn_FgIdleSetDis.IsChecked = true;
                radioBtn_FgIdleSetDis.IsEnabled = false;
                radioBtn_FgIdleSetDis.Visibility = Visibility.Hidden;
                radioBtn_FgIdleSetEn.IsEnabled = false;
                radioBtn_FgIdleSetEn.Visibility = Visibility.Hidden;
                label_FGCloseDelaySet.IsEnabled = false;
                label_FGCloseDelaySet.Visibility = Visibility.Hidden;
                radioBtn_04s.IsChecked = true;
                radioBtn_04s.IsEnabled = false;
                radioBtn_04s.Visibility = Visibility.Hidden;
                radioBtn_08s.IsEnabled = false;
                radioBtn_08s.Visibility = Visibility.Hidden;
                radioBtn_12s.IsEnabled = false;
                radioBtn_12s.Visibility = Visibility.Hidden;
                radioBtn_16s.IsEnabled = false;
                radioBtn_16s.Visibility = Visibility.Hidden;
                label_PwrFltSel.IsEnabled = false;
                label_PwrFltSel.Visibility = Visibility.Hidden;
                radioBtn_PwrFltSel0.IsEnabled = false;
                radioBtn_PwrFltSel0.Visibility = Visibility.Hidden;
                radioBtn_PwrFltSel1.IsChecked = true;
                radioBtn_PwrFltSel1.IsEnabled = false;
                radioBtn_PwrFltSel1.Visibility = Visibility.Hidden;
                radioBtn_PwrFltSel2.IsEnabled = false;
                radioBtn_PwrFltSel2.Visibility = Visibility.Hidden;
                radioBtn_PwrFltSel3.IsEnabled = false;
                radioBtn_PwrFltSel3.Visibility = Visibility.Hidden;

                // PROT_CTRL4 21
                label_DirEn0.IsEnabled = false;
                label_DirEn0.Visibility = Visibility.Hidden;
                radioBtn_DirEn00.IsEnabled = false;
                radioBtn_DirEn00.Visibility = Visibility.Hidden;
                radioBtn_DirEn01.IsChecked = true;
                radioBtn_DirEn01.IsEnabled = false;
                radioBtn_DirEn01.Visibility = Visibility.Hidden;

                label_chargesel.IsEnabled = false;
                label_chargesel.Visibility = Visibility.Hidden;
                // The charge selection is fixed at list position 2.
                comboBox_chargesel.SelectedIndex = 2;
                comboBox_chargesel.IsEnabled = false;
                comboBox_chargesel.Visibility = Visibility.Hidden;

                label90.IsEnabled = false;
                label90.Visibility = Visibility.Hidden;
                radioBtn_PwmDis.IsChecked = true;
                radioBtn_PwmDis.IsEnabled = false;
                radioBtn_PwmDis.Visibility = Visibility.Hidden;
                radioBtn_PwmEn.IsEnabled = false;
                radioBtn_PwmEn.Visibility = Visibility.Hidden;

                // Pl_Ctrl0 4D
                label_udcBW_en.SetValue(Grid.RowProperty, 7);//第7行
                // From here the controls still in use are repositioned. Every label, slider, text
                // box and text block of one setting gets the same row number so they stay on one
                // line.
                uniform_BW_en.SetValue(Grid.RowProperty, 7); ;//第7行
                label_udcBW.SetValue(Grid.RowProperty, 8);   //第8行
                slider_udcBW.SetValue(Grid.RowProperty, 8);  //第8行
                textBox_udcBW.SetValue(Grid.RowProperty, 8); //第8行
                textBlock_udcBW.SetValue(Grid.RowProperty, 8);//第8行

                // PhaseFunction 51
                label_LimitEn.SetValue(Grid.RowProperty, 6);//第6行
                label_LimitEn.SetValue(Grid.ColumnProperty, 0);//第0列
                com_LimitEn.SetValue(Grid.RowProperty, 6);  //第6行
                com_LimitEn.SetValue(Grid.ColumnProperty, 1);//第1列
                // The limit combo box now sits in column 1. It gets a fixed width of 80 and left
                // alignment within that cell.
                com_LimitEn.Width = 80;
                com_LimitEn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                label_LimitITrip.SetValue(Grid.RowProperty, 7);    //第7行
                slider_LimitITrip.SetValue(Grid.RowProperty, 7);   //第7行
                textBox_LimitITrip.SetValue(Grid.RowProperty, 7);  //第7行
                //Pl_Ctrl5 55
                label_LtpSel.SetValue(Grid.RowProperty, 16); //第16行
                comboBox_LtpSel.SetValue(Grid.RowProperty, 16);//第16行
                // LtpAdj goes to row 15, above LtpSel in row 16. It spans columns 3 and 4, and its
                // -20 left margin pulls it toward its label in column 2.
                label_LtpAdj.SetValue(Grid.RowProperty, 15);  //第15行
                comboBox_LtpAdj.SetValue(Grid.RowProperty, 15);//第15行
                label_LtpAdj.SetValue(Grid.ColumnProperty, 2);   //第2列
                comboBox_LtpAdj.SetValue(Grid.ColumnProperty, 3);//第3列
                comboBox_LtpAdj.SetValue(Grid.ColumnSpanProperty, 2);//跨2列
                comboBox_LtpAdj.Margin = new System.Windows.Thickness(-20, 0, 0, 0);

                // OtpConfig 62
                label_OtpDis.SetValue(Grid.RowProperty, 14);   //第14行
                uniform_OtpDis.SetValue(Grid.RowProperty, 14); //第14行
                label_OtpAdj.SetValue(Grid.RowProperty, 15); //第15行
                comboBox_OtpAdj.SetValue(Grid.RowProperty, 15);//第15行

                // OcpConfig 63
                label_OcpDis.SetValue(Grid.RowProperty, 8);    //第8行
                uniform_OcpDis.SetValue(Grid.RowProperty, 8);  //第8行
                label_OcpDa.SetValue(Grid.RowProperty, 9);   //第9行
                textBox_OcpDa.SetValue(Grid.RowProperty, 9); //第9行
                textBlock_OcpDa_Voltage.SetValue(Grid.RowProperty, 9);//第9行

                // OvpUvpConfig 64
                label_OuvpThr.SetValue(Grid.RowProperty, 11);    //第11行
                uniform_OuvpThr.SetValue(Grid.RowProperty, 11);  //第11行
                label_OvpThr.SetValue(Grid.RowProperty, 12);   //第12行
                slider_OvpThr.SetValue(Grid.RowProperty, 12); //第12行
                textBox_OvpThr.SetValue(Grid.RowProperty, 12); //第12行
                label_OvpThrUnit.SetValue(Grid.RowProperty, 12); //第12行
                label_UvpThr.SetValue(Grid.RowProperty, 13);   //第13行
                slider_UvpThr.SetValue(Grid.RowProperty, 13); //第13行
                textBox_UvpThr.SetValue(Grid.RowProperty, 13); //第13行
                label_UvpThrUnit.SetValue(Grid.RowProperty, 13); //第13行
                label_PwrAmpSel.SetValue(Grid.RowProperty, 9); //第9行
                cmb_PwrAmpSel.SetValue(Grid.RowProperty, 9);//第9行
            }
        }
        #endregion
        #region Event processing functions
        private void textBox_SlvID_LostFocus(object sender, RoutedEventArgs e)
        {
            // Set to 1 for any rejected input, whether the text failed to parse or parsed above
            // 0x7F.
            int isNumberFlag = 0;
            // Skips the check while the window is closing, so losing focus during shutdown does
            // not open a message box.
            if (m_isWindowClosing)
                return;
            string strTmp = textBox_SlvID.Text;
            try
            {
                // Parses the text as base 16 with an optional "0x" prefix; for example, "7F" and
                // "0x7F" both give 127. Non-hex characters, or a value above 0xFF, throw and reach
                // the catch below.
                byte nTmp = Convert.ToByte(strTmp, 16);
                // Only 0x00 to 0x7F, the 7 bit range, is accepted. Values 0x80 to 0xFF parse but
                // are rejected here.
                if (nTmp > 0x7F)
                {
                    MessageBox.Show("invalid value, please input hex format integer between 0x00 and 0x7F.");
                    isNumberFlag = 1;
                }
            }
            catch (System.Exception)
            {
                MessageBox.Show("invalid value, please input hex format integer between 0x00 and 0x7F.");
                isNumberFlag = 1;
            }
            // A rejected value resets the box. An accepted value is left exactly as typed and is
            // not reformatted.
            if (isNumberFlag != 0)
            {
                // When m_byIsLoadDefault is 1, the value comes from the loaded configuration; for
                // example, bySlaveId 0x2A is shown as "0x2A". Otherwise the text stored under the
                // Cfg_UserCfgSlvID resource is restored.
                if (m_byIsLoadDefault == 1)
                {
                    byte nValueGet = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;
                    string strValueGet = string.Format("0x{0:X2}", nValueGet);
                    textBox_SlvID.Text = strValueGet;
                }
                else
                {
                    textBox_SlvID.Text = FindResource("Cfg_UserCfgSlvID") as string;
                }
            }
        }
        private void textBox_UID1_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        private void btnDebug_Click(object sender, RoutedEventArgs e)
        {
            int opt_Rslt = 0;

            // m_eBtnOptType is set before the call, so it already names the debug operation while
            // ExecuteDebugOperation runs.
            m_eBtnOptType = E_BtnOptType.eBtn_OPT_DEBUG;
            opt_Rslt = ExecuteDebugOperation();
        }
        #endregion
        #region Other functions
        /******************************************************************
         * * Function name    :	ExecuteDebugOperation
            * * Description        :	execute debugger operation
               * * Arguments        :	NONE
                  * * Return             :	<0 : FAIL
                     * * Date               :	2022.12.30
                        *******************************************************************/
        private Int32 ExecuteDebugOperation()
        {
            Int32 ret = 0;
            // ExecuteDebugOpt's return code is passed back unchanged, and only 0 counts as success
            // here.
            ret = ExecuteDebugOpt();
            if (ret == 0)
            {
                // m_byDebugFlag is set only on success; a failed run leaves it unchanged.
                m_byDebugFlag = 1;
                // IsChecked is a nullable bool, so comparing with true treats unchecked and
                // indeterminate alike, and both skip the log.
                if (checkBox_SimulateComm.IsChecked == true)
                {
                    // The report is written after the flag is set. Its boolean result does not
                    // affect ret.
                    LogWriteDataToTxt();
                }
            }
            return ret;
        }
        /// <summary>
        /// Copies the staged register list sPreReg into a new S_PreReg with 384 address slots and
        /// 384 value slots, then writes it as the register write report. Returns true whatever
        /// WriteArrayToTxt reports.
        /// </summary>
        private bool LogWriteDataToTxt()
        {
            bool b = true;
            DllDebuggerAPI.S_PreReg dbugPreReg = new DllDebuggerAPI.S_PreReg();
            dbugPreReg.adwRegAdd = new UInt32[384];
            dbugPreReg.adwRegVal = new UInt32[384];
            int i = 0;
            dbugPreReg.byRegisterNum = sPreReg.byRegisterNum;
            // Only the first byRegisterNum entries are copied. The remaining slots stay 0 and are
            // never printed, because the writer loops over the same count.
            for (i = 0; i < sPreReg.byRegisterNum; i++)
            {
                dbugPreReg.adwRegAdd[i] = sPreReg.adwRegAdd[i];
                dbugPreReg.adwRegVal[i] = sPreReg.adwRegVal[i];
            }
            // The path is built from the current working directory, not the program's own folder.
            // If that log subfolder does not exist, opening the file fails inside WriteArrayToTxt,
            // which catches the error and returns false.
            string strPath = System.Environment.CurrentDirectory + "\\log\\logWriteReg.txt";
            WriteArrayToTxt(dbugPreReg, strPath);

            return b;
        }

        /// <summary>
        /// Performs the same copy and write as LogWriteDataToTxt, from sPreReg to logReadReg.txt.
        /// Unlike the other three log routines, it is public.
        /// </summary>
        public bool LogReadDataToTxt()
        {
            bool b = true;
            DllDebuggerAPI.S_PreReg dbugPreReg = new DllDebuggerAPI.S_PreReg();
            dbugPreReg.adwRegAdd = new UInt32[384];
            dbugPreReg.adwRegVal = new UInt32[384];
            int i = 0;
            dbugPreReg.byRegisterNum = sPreReg.byRegisterNum;
            for (i = 0; i < sPreReg.byRegisterNum; i++)
            {
                dbugPreReg.adwRegAdd[i] = 0;
                dbugPreReg.adwRegVal[i] = 0;
                dbugPreReg.adwRegAdd[i] = sPreReg.adwRegAdd[i];
                dbugPreReg.adwRegVal[i] = sPreReg.adwRegVal[i];
            }
            string strPath = System.Environment.CurrentDirectory + "\\log\\logReadReg.txt";
            WriteArrayToTxt(dbugPreReg, strPath);

            return b;
        }
        /// <summary>
        /// Writes the efuse report from sPreRReg, taking both addresses and values from it, to
        /// logWriteEfuse.txt.
        /// </summary>
        private bool LogWriteEfuseToTxt()
        {
            bool b = true;
            DllDebuggerAPI.S_PreReg dbugPreReg = new DllDebuggerAPI.S_PreReg();
            dbugPreReg.adwRegAdd = new UInt32[384];
            dbugPreReg.adwRegVal = new UInt32[384];
            int i = 0;
            dbugPreReg.byRegisterNum = sPreRReg.byRegisterNum;
            for (i = 0; i < sPreRReg.byRegisterNum; i++)
            {
                dbugPreReg.adwRegAdd[i] = sPreRReg.adwRegAdd[i];
                dbugPreReg.adwRegVal[i] = sPreRReg.adwRegVal[i];
            }
            string strPath = System.Environment.CurrentDirectory + "\\log\\logWriteEfuse.txt";
            WriteArrayToTxt(dbugPreReg, strPath);

            return b;
        }
        /// <summary>
        /// Takes addresses from sPreRReg but values from m_byREfuseArr. That array must hold at
        /// least byRegisterNum entries, in the same order as the addresses, because the indexing
        /// here is outside any try block.
        /// </summary>
        private bool LogReadEfueToTxt()
        {
            bool b = true;
            DllDebuggerAPI.S_PreReg dbugPreReg = new DllDebuggerAPI.S_PreReg();
            dbugPreReg.adwRegAdd = new UInt32[384];
            dbugPreReg.adwRegVal = new UInt32[384];
            int i = 0;
            dbugPreReg.byRegisterNum = sPreRReg.byRegisterNum;
            for (i = 0; i < sPreRReg.byRegisterNum; i++)
            {
                dbugPreReg.adwRegAdd[i] = sPreRReg.adwRegAdd[i];
                // The value at index i in m_byREfuseArr is paired with the address at index i.
                dbugPreReg.adwRegVal[i] = m_byREfuseArr[i];
            }
            string strPath = System.Environment.CurrentDirectory + "\\log\\logReadEfuse.txt";
            WriteArrayToTxt(dbugPreReg, strPath);

            return b;
        }
        /// <summary>
        /// Joins the strings with '|' and writes them to path, replacing any existing file; for
        /// example, {"A","B","C"} is written as "A|B|C". Returns false for a null argument or when
        /// any step throws. An empty array also returns false, because its empty text has no last
        /// character to trim.
        /// </summary>
        private bool ArrayToTxt(string[] array, string path)
        {
            if (path == null || array == null)
            {
                return false;
            }
            try
            {
                string str = "";
                foreach (string s in array)
                {
                    str += s;
                    str += "|";
                }
                // Removes the '|' appended after the last element.
                str = str.Substring(0, str.Length - 1);
                // FileMode.Create truncates an existing file or creates a new one.
                FileStream fileStream = new FileStream(path, FileMode.Create);
                StreamWriter writer = new StreamWriter(fileStream);
                writer.Write(str);
                writer.Flush();
                writer.Close();
                fileStream.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the whole file and splits it on '|', the reverse of ArrayToTxt: "A|B|C" yields
        /// three strings, and an empty file yields one empty string. A null path, or any read
        /// failure such as a missing file, returns null.
        /// </summary>
        private string[] TxtToArray(string path)
        {
            if (path == null)
            {
                return null;
            }
            try
            {
                string str = "";
                StreamReader reader = new StreamReader(path);
                str = reader.ReadToEnd();
                reader.Close();
                string[] array = str.Split('|');
                return array;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Formats a register list as a text report, with a fixed heading and then one line for
        /// each of the first byRegisterNum entries, and writes it to path with FileMode.Create.
        /// Returns false for a null path or for any exception during formatting or writing.
        /// </summary>
        private bool WriteArrayToTxt(DllDebuggerAPI.S_PreReg sPregParm, string path)
        {
            UInt32 dwAdd = 0;
            UInt32 dwVal = 0;
            string str = "" ;
            string strBuffer = "";
            string strBufferVal = "";
            bool isHead = true;
            if (path == null)
            {
                return false;
            }
            try
            {
                if (isHead)
                {
                    str += "        SelmerelTech  EPS01M06F3_Sensorless  Debugger    \r\n";
                    str += "----------------------------------------------------------------\r\n";
                    str += "      Type      Value";
                    str += "\r\n";
                    str += "----------------------------------------------------------------\r\n";
                    isHead = false;
                }
                // Entries beyond byRegisterNum are ignored, so a count of 0 writes only the
                // heading.
                for (int i = 0; i < sPregParm.byRegisterNum; i++)
                {
                    dwAdd = sPregParm.adwRegAdd[i];
                    dwVal = sPregParm.adwRegVal[i];
                    // Casting to byte keeps the low 8 bits, and X2 pads to two upper case hex
                    // digits. For example, address 0x1A3 with value 0x0105 prints as "   Reg[0xA3]
                    // =  0x05", and 0x7 prints as 07.
                    byte valAdd = (byte)dwAdd;
                    strBuffer = String.Format("   Reg[0x{0:X2}]", valAdd);
                    byte valVal = (byte)dwVal;
                    strBufferVal = String.Format(" 0x{0:X2}", valVal);
                    str += strBuffer;
                    str +=" = ";
                    str += strBufferVal;
                    str += "\r\n";
                }
                // Removes the last character of the assembled text before it is written.
                str = str.Substring(0, str.Length - 1);
                FileStream fileStream = new FileStream(path, FileMode.Create);
                StreamWriter writer = new StreamWriter(fileStream);
                writer.Write(str);
                writer.Flush();
                writer.Close();
                fileStream.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Behaves like TxtToArray: reads the whole file and splits it on '|', returning null for a
        /// null path or a failed read.
        /// </summary>
        private string[] ReadTxtToArray(string path)
        {
            if (path == null)
            {
                return null;
            }
            try
            {
                string str = "";
                StreamReader reader = new StreamReader(path);
                str = reader.ReadToEnd();
                reader.Close();
                string[] array = str.Split('|');
                return array;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
