/*
 * Event handlers for the motor-parameter window's input controls: they validate text entries, copy
 * slider, combo-box and check-box values into the shared m_sMotorParamCfg structure, and refresh
 * the read-outs that depend on them. Each text box is checked when it loses focus: the text is
 * parsed and range-checked, and on failure a message is shown and the text is restored. The
 * restored text comes from m_sMotorParamCfg when m_byIsLoadDefault is 1, and from a XAML resource
 * string otherwise. The speed and current limits are recomputed through CacluCurrenAndSpeedBase
 * before each check. The nine Hall lead-angle sliders redraw a cumulative curve, and mouse moves
 * over that curve are mapped back to data coordinates through a saved copy of its points.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using MessageBox = System.Windows.MessageBox;
using TelviLix;

namespace TelviLix
{
    public partial class MainWindow //定义与窗体UI中的控件交互相关的代码部分
    {
        #region 定义和实现与控件交互相关的代码

        /// <summary>
        ///实现 textBox_DQKi 控件的 lost_focus 代码
        /// </summary>
        private void textBox_DQKi_LostFocus(object sender, RoutedEventArgs e)
        {
            // A valid entry stays in the box as typed; this handler only rejects and restores, and
            // does not write the value into m_sMotorParamCfg.
            string temp = textBox_DQKi.Text;
            int ret = 0;
            float value = 0;
            try
            {
                // float.Parse uses the current culture, so the decimal separator follows the
                // system settings. Empty or non-numeric text throws and is handled by the catch
                // below.
                value = float.Parse(temp);
                // Both ends are inclusive: "0.5" and "0" pass, "0.51" and "-0.01" fail.
                if ((value < 0.0) || (value > 0.5))
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and 0.500");
                    ret = 1;
                }
            }
            catch (Exception)
            {
                // A parse failure shows the same message as an out-of-range value, so the user
                // sees one prompt for either kind of bad input.
                MessageBox.Show("invalid value, please input float data between 0.0 and 0.500");
                ret = 1;
            }

            // ret is 1 after either failure path, so both share a single restore step.
            if(ret != 0)
            {
                // With any value other than 1 the text comes from the resource "Cfg_RunDQKI".
                // FindResource throws if that key is not found in the element tree or the
                // application resources.
                if (m_byIsLoadDefault == 1)
                    textBox_DQKi.Text = m_sMotorParamCfg.m_sRunCfg.fDqKi.ToString();
                else
                    textBox_DQKi.Text = (string)FindResource("Cfg_RunDQKI");
            }
        }

        /// <summary>
        ///实现 textBox_WKp 控件的 lost_focus 代码
        /// </summary>
        private void textBox_WKp_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same validate-then-restore pattern as the DQKi box, with a wider range.
            string temp = textBox_WKp.Text;
            int ret = 0;
            float value = 0;
            try
            {
                value = float.Parse(temp);
                // Inclusive range of 0.0 to 4.0: "4" passes and "4.01" fails.
                if ((value < 0.0) || (value > 4.0))
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and 4.0");
                    ret = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input float data between 0.0 and 4.0");
                ret = 1;
            }

            if (ret != 0)
            {
                // The fallback source is the fWKp field or the resource "Cfg_RunWKP".
                if (m_byIsLoadDefault == 1)
                    textBox_WKp.Text = m_sMotorParamCfg.m_sRunCfg.fWKp.ToString();
                else
                    textBox_WKp.Text = (string)FindResource("Cfg_RunWKP");
            }
        }

        /// <summary>
        ///实现 textBox_WKi 控件的 lost_focus 代码
        /// </summary>
        private void textBox_WKi_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same pattern and the same 0 to 0.5 range as the DQKi box, restored from fWKi or
            // "Cfg_RunWKI".
            string temp = textBox_WKi.Text;
            int ret = 0;
            float value = 0;
            try
            {
                value = float.Parse(temp);
                if ((value < 0.0) || (value > 0.5))
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and 0.500");
                    ret = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input float data between 0.0 and 0.500");
                ret = 1;
            }

            if (ret != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_WKi.Text = m_sMotorParamCfg.m_sRunCfg.fWKi.ToString();
                else
                    textBox_WKi.Text = (string)FindResource("Cfg_RunWKI");
            }
        }

        /// <summary>
        ///实现 textBox_LockMinSpeed 控件的 lost_focus 代码
        /// </summary>
        private void textBox_LockMinSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            //update motor freq base first
            m_fMotorVoltageBase = 0;
            // The three bases are reset and CacluCurrenAndSpeedBase is called on every focus loss.
            // The limit below is then read from m_fMotorSpeedBase, so it follows the motor
            // settings as they stand at that moment.
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;
            CacluCurrenAndSpeedBase();

            int ret = 0;
            // The cap is a quarter of the speed base, truncated to an integer. A base of 3000
            // gives 750, and 3003 gives 750.75, which becomes 750.
            uint freq_max = (uint)(m_fMotorSpeedBase / 4);
            string temp = textBox_LockMinSpeed.Text;
            uint value = 0;
            try
            {
                // UInt32.Parse rejects signs that give negatives ("-1"), decimals ("1.5") and
                // empty text by throwing. Only the upper bound therefore needs an explicit check.
                value = UInt32.Parse(temp);
                if (value > freq_max)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and " + freq_max.ToString());
                    ret = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and " + freq_max.ToString());
                ret = 1;
            }
            
            if (ret != 0)
            {
                // The restore source is the protection config field wLockMinSpeed, or the resource
                // "Cfg_PtLockMinSpeed".
                if (m_byIsLoadDefault == 1)
                    textBox_LockMinSpeed.Text = m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed.ToString();
                else
                    textBox_LockMinSpeed.Text = (string)FindResource("Cfg_PtLockMinSpeed");

            }
        }

        /// <summary>
        ///实现 textBox_LockMaxSpeed 控件的 lost_focus 代码
        /// </summary>
        private void textBox_LockMaxSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            //update motor freq base first
            m_fMotorVoltageBase = 0;
            // Same base refresh as the lock-min-speed box, so both limits are derived from one
            // freshly computed base.
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;
            CacluCurrenAndSpeedBase();

            int ret = 0;
            // Here the cap is the whole truncated speed base. A base of 3000.9 gives 3000, and
            // 3000 is itself accepted because the check uses >.
            uint freq_max = (uint)(m_fMotorSpeedBase);
            string temp = textBox_LockMaxSpeed.Text;
            uint value = 0;
            try
            {
                value = UInt32.Parse(temp);
                if (value > freq_max)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and " + freq_max.ToString());
                    ret = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and " + freq_max.ToString());
                ret = 1;
            }

            if (ret != 0)
            {
                // Restored from wLocMaxSpeed in the protection config, or from
                // "Cfg_PtLockMaxSpeed".
                if (m_byIsLoadDefault==1)
                    textBox_LockMaxSpeed.Text = m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed.ToString();
                else
                    textBox_LockMaxSpeed.Text = (string)FindResource("Cfg_PtLockMaxSpeed");
            }
        }

        /// <summary>
        ///实现 textBox_LPNorhCur 控件的 lost_focus 代码
        /// </summary>
        private void textBox_LPNorhCur_LostFocus(object sender, RoutedEventArgs e)
        {
            //update motor freq base first
            m_fMotorVoltageBase = 0;
            // This check uses the current base rather than the speed base, so the refresh is done
            // here too.
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;
            CacluCurrenAndSpeedBase();

            int ret = 0;
            // The cap is half the current base and is not truncated. A base of 10.0 allows 0.0
            // through 5.0 inclusive.
            float freq_max = (m_fMotorCurrentBase / 2);//iBase
            string temp = textBox_LPNorhCur.Text;
            float value = 0;
            try
            {
                value = float.Parse(temp);
                // Unlike the integer boxes, a float can parse as negative, so the lower bound is
                // checked explicitly.
                if (value > freq_max || value < 0)
                {
                    // The bound in the message is formatted with float.ToString, so it can show
                    // several decimals, e.g. 2.75.
                    MessageBox.Show("invalid value, please input float data between 0.0 and " + freq_max.ToString());
                    ret = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input float data between 0.0 and " + freq_max.ToString());
                ret = 1;
            }

            if (ret != 0)
            {
                // Restored from fLpNorhCurrent or from the resource "Cfg_PtLPNorhCurrent".
                if (m_byIsLoadDefault == 1)
                    textBox_LPNorhCur.Text = m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent.ToString();
                else
                    textBox_LPNorhCur.Text = (string)FindResource("Cfg_PtLPNorhCurrent");
            }
        }

        /// <summary>
        ///实现 textBox_LimitSpeed 控件的 lost_focus 代码
        /// </summary>
        private void textBox_LimitSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            //update motor freq base first
            m_fMotorVoltageBase = 0;
            // Same base refresh; the limit below is taken from m_fMotorSpeedBase.
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;
            CacluCurrenAndSpeedBase();

            int ret = 0;
            float speedBase = (m_fMotorCurrentBase);
            // The limit is one below the truncated speed base. A base of 3000.7 becomes 3000, so 0
            // to 2999 are accepted; a base below 1 leaves the limit at 0.
            uint freq_max = (uint)(m_fMotorSpeedBase);
            if (freq_max > 0)
                freq_max--;
            string temp = textBox_LimitSpeed.Text;
            uint value = 0;
            try
            {
                // As in the other integer boxes, negative, fractional or empty text throws, and
                // only the upper bound is compared.
                value = UInt32.Parse(temp);
                if (value > freq_max)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and " + freq_max.ToString());
                    ret = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and " + freq_max.ToString());
                ret = 1;
            }

            if (ret != 0)
            {
                // This value lives in the extended config (wLimitSpeed) rather than the protection
                // config; its resource fallback is "Cfg_RunLimitSpeed".
                if (m_byIsLoadDefault == 1)
                    textBox_LimitSpeed.Text = m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed.ToString();
                else
                    textBox_LimitSpeed.Text = (string)FindResource("Cfg_RunLimitSpeed");
            }
        }

        /// <summary>
        ///实现 textBox_XON0 控件的 lost_focus 代码
        /// </summary>
        private void textBox_XON0_LostFocus(object sender, RoutedEventArgs e)
        {
            // Integer box with a fixed 5-bit range, so it needs no base refresh.
            int ret = 0;
            string temp = textBox_XON0.Text;
            UInt16 value = 0;
            try
            {
                // UInt16.Parse throws for text above 65535 or below 0. Values from 32 to 65535 are
                // caught by the check instead, and both paths give the same message.
                value = UInt16.Parse(temp);
                // 0x1F is 31, matching the range given in the message.
                if (value > 0x1F)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 31.");
                    ret = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 31.");
                ret = 1;
            }

            if (ret != 0)
            {
                // Restored from byXON0 of the target speed curve, or from "Cfg_CurveCfgXON0Def".
                if (m_byIsLoadDefault == 1)
                    textBox_XON0.Text = m_sMotorParamCfg.m_sTargetSpdCurve.byXON0.ToString();
                else
                    textBox_XON0.Text = (string)FindResource("Cfg_CurveCfgXON0Def");
            }
        }

        /// <summary>
        ///实现 textBox_XON 控件的 lost_focus 代码
        /// </summary>
        private void textBox_XON_LostFocus(object sender, RoutedEventArgs e)
        {
            int ret = 0;
            string temp = textBox_XON.Text;
            UInt16 value = 0;
            try
            {
                value = UInt16.Parse(temp);
                // 0x3F is 63, a 6-bit range; otherwise this follows the XON0 handler.
                if (value > 0x3F)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 63.");
                    ret = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 63.");
                ret = 1;
            }

            if (ret != 0)
            {
                // Restored from byX_ON or from "Cfg_CurveCfgXONDef".
                if (m_byIsLoadDefault == 1)
                    textBox_XON.Text = m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON.ToString();
                else
                    textBox_XON.Text = (string)FindResource("Cfg_CurveCfgXONDef");
            }
        }

        /// <summary>
        ///实现 textBox_WOutMax 控件的 lost_focus 代码
        /// </summary>
        private void textBox_WOutMax_LostFocus(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        ///实现 textBox_SpdCtrl 控件的 lost_focus 代码
        /// </summary>
        private void textBox_SpdCtrl_LostFocus(object sender, RoutedEventArgs e)
        {
            int ret = 0;
            string temp = textBox_SpdCtrl.Text;
            // Parsed as a byte, so text above 255 throws and is handled by the catch. Values 101
            // through 255 parse but fail the check.
            byte value = 0;
            try
            {
                value = byte.Parse(temp);
                if (value > 100)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 100.");
                    ret = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 100.");
                ret = 1;
            }

            if (ret != 0)
            {
                // Restored from the user status config field bySpdCtrl, or from
                // "Cfg_UserCfgSpdCtrlDef".
                if (m_byIsLoadDefault == 1)
                    textBox_SpdCtrl.Text = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl.ToString();
                else
                    textBox_SpdCtrl.Text = (string)FindResource("Cfg_UserCfgSpdCtrlDef");
            }
        }

        /// <summary>
        ///实现 checkBox_DirSwitch 控件的 Checked 代码
        /// </summary>
        private void checkBox_DirSwitch_Checked(object sender, RoutedEventArgs e)
        {
            // byDirSwitch mirrors IsChecked; a null (indeterminate) state counts as not checked
            // and stores 0.
            if (checkBox_DirSwitch.IsChecked == true)
                m_sMotorParamCfg.m_sOnOffTestCfg.byDirSwitch = 1;
            else
                m_sMotorParamCfg.m_sOnOffTestCfg.byDirSwitch = 0;
        }

        /// <summary>
        ///实现 comboBox_RSDMode 控件的 SelectionChanged 代码
        /// </summary>
        private void comboBox_RSDMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This handler only constrains the RSD selection against the Hall mode. It never
            // writes byRsdMode itself.
            ComboBox combobox = sender as ComboBox;
            // Clearing the list (ClearUIContent) leaves no selection to check.
            if (combobox.SelectedIndex < 0) return;

            // The Hall mode is read from comboBox_HallMd's index, not from a stored config value.
            byte hall_md = (byte)comboBox_HallMd.SelectedIndex;
            // For Hall mode indices 1, 5 and 7, only RSD index 1 is allowed. For every other Hall
            // mode this first test passes.
            bool bhandle = (hall_md == 1) || (hall_md == 5) || (hall_md == 7) ? (combobox.SelectedIndex == 1) : true;
            if (!bhandle)
            {
                // The selection is forced back silently. Setting SelectedIndex raises this handler
                // again, and with index 1 every check passes, so the re-entry stops there.
                combobox.SelectedIndex = 1;

                return;
            }

            // hall_md==3 only supports RSD Mode selection 1 or 3
            bhandle = (hall_md != 0x3) || ((combobox.SelectedIndex == 1) || (combobox.SelectedIndex == 3));
            if (!bhandle)
            {
                // The quoted current mode is looked up by the stored byRsdMode, not by the index
                // just chosen, so the text shows the config value.
                string warning_string = "If hall_md equals 0, RSD Mode can only choose \"RSD1\" / \"RSD2\" / \"RSD3\" selection."
               + " But now RSD Mode is \"" + combobox.Items[m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode].ToString() + "\""
               + ". So change RSD Mode selection to \"RSD1\".";
                MessageBox.Show(warning_string, "Message", MessageBoxButton.OK, MessageBoxImage.Warning);
                // The reset re-enters this handler with index 1, which the Hall mode 3 rule
                // accepts.
                combobox.SelectedIndex = 1;
                return;
            }

            // hall_md==0 only supports RSD Mode selection 1, 2 or 3
            bhandle = (hall_md != 0x0) || ((combobox.SelectedIndex == 1) || (combobox.SelectedIndex == 2) || (combobox.SelectedIndex == 3));
            if (!bhandle)
            {
                string warning_string = "If hall_md equals 0, RSD Mode can only choose \"RSD1\" / \"RSD2\" / \"RSD3\" selection."
               + " But now RSD Mode is \"" + combobox.Items[m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode].ToString() + "\""
               + ". So change RSD Mode selection to \"RSD1\".";
                MessageBox.Show(warning_string, "Message", MessageBoxButton.OK, MessageBoxImage.Warning);
                // As above, the re-entry with index 1 passes all three checks.
                combobox.SelectedIndex = 1;
                return;
            }
        }

        /// <summary>
        ///实现 comboBox_RsdBrakeEn 控件的 SelectionChanged 代码
        /// </summary>
        private void comboBox_RsdBrakeEn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection, SelectedIndex is -1, which the unchecked cast stores as 255.
            m_sMotorParamCfg.m_sWindHandleCfg.byRsdBrakeEn = (byte)comboBox_RsdBrakeEn.SelectedIndex;
        }

        /// <summary>
        ///实现 slider_AlignDuty 控件的 引用的方法 代码
        /// </summary>
        private void slider_AlignDuty_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's double value is truncated toward zero, so 12.9 is stored as 12.
            byte value = (byte)slider_AlignDuty.Value;
            m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty = value;
            // The value is stored before the display helper is called, so the helper sees the same
            // number either way.
            HandleAlignDutyDisplay(value);
        }

        /// <summary>
        ///实现 slider_AlignTime 控件的 引用的方法 代码
        /// </summary>
        private void slider_AlignTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            byte value = (byte)slider_AlignTime.Value;
            m_sMotorParamCfg.m_sIpdAlignCfg.byAlignTime = value;
            HandleAlignTimeDisplay(value);
        }

        /// <summary>
        ///实现 slider_HallLockSel 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLockSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The lock selection is stored as a float without rounding, unlike the byte-valued
            // sliders.
            float value = (float)slider_HallLockSel.Value;
            m_sMotorParamCfg.m_sHallParamCfg.fHallLockSel = (float)value;
            // The lock-min-speed text is recomputed from the slider only while the box is
            // disabled. While it is enabled, the user's typed value is left alone.
            if (textBox_LockMinSpeed.IsEnabled == false)
                ShowLockMinSpeedValue();
        }

        /// <summary>
        ///实现 slider_HallSwiMd 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallSwiMd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast to UInt16 truncates the fraction, and the cast to byte keeps the low eight
            // bits, e.g. 300 would become 44.
            UInt16 value = (UInt16)slider_HallSwiMd.Value;
            m_sMotorParamCfg.m_sHallParamCfg.byHallSwiMd = (byte)value;
            // The label is looked up from the stored byte, so it always matches what was written
            // to the config.
            textBlock_HallSwiMd.Text = m_clsDlgItemSet45.GetHallSwiStrByIdx(m_sMotorParamCfg.m_sHallParamCfg.byHallSwiMd);
        }

        /// <summary>
        ///实现 slider_HallLa0 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLa0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Each of the nine lead-angle sliders writes one point of the curve and then rebuilds
            // the whole curve. Only the field written differs between the handlers.
            UInt16 value = (UInt16)slider_HallLa0.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA0 = (byte)value;
            HandleLACurveShow();
        }

        /// <summary>
        ///实现 slider_HallLa125 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLa125_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_HallLa125.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA125 = (byte)value;
            HandleLACurveShow();
        }

        /// <summary>
        ///实现 slider_HallLa250 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLa250_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_HallLa250.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA250 = (byte)value;
            HandleLACurveShow();
        }

        /// <summary>
        ///实现 slider_HallLa375 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLa375_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_HallLa375.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA375 = (byte)value;
            HandleLACurveShow();
        }

        /// <summary>
        ///实现 slider_HallLa500 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLa500_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_HallLa500.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA500 = (byte)value;
            HandleLACurveShow();
        }

        /// <summary>
        ///实现 slider_HallLa625 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLa625_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_HallLa625.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA625 = (byte)value;
            HandleLACurveShow();
        }

        /// <summary>
        ///实现 slider_HallLa750 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLa750_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_HallLa750.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA750 = (byte)value;
            HandleLACurveShow();
        }

        /// <summary>
        ///实现 slider_HallLa875 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLa875_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_HallLa875.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA875 = (byte)value;
            HandleLACurveShow();
        }

        /// <summary>
        ///实现 slider_HallLa999 控件的 引用的方法 代码
        /// </summary>
        private void slider_HallLa999_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_HallLa999.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA999 = (byte)value;
            HandleLACurveShow();
        }

        /// <summary>
        /// Rebuilds the Hall lead-angle curve from the nine stored slider bytes and installs a new
        /// DrawPolyLine in contentCtrl_HallLaCurve. It also saves a copy of the data points for the
        /// mouse-move read-out. It does nothing while m_sMotorParamCfg is null.
        /// </summary>
        void HandleLACurveShow()
        {
            if (m_sMotorParamCfg == null)
                return;

            #region 算法1.0
            // Nine points spaced 12.5 % apart cover 0 to 100 %, matching the 0, 125 … 999 field
            // names.
            int ptCnt = 9;
            float[] xData = new float[ptCnt];
            float[] yData = new float[ptCnt];
            float[] lacor = new float[ptCnt];

            lacor[0] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA0;
            lacor[1] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA125;
            lacor[2] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA250;
            lacor[3] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA375;
            lacor[4] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA500;
            lacor[5] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA625;
            lacor[6] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA750;
            lacor[7] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA875;
            lacor[8] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA999;

            for (int i = 0; i < ptCnt; i++)
            {
                // x runs 0, 12.5, 25 … 100 as i runs from 0 to 8.
                xData[i] = (float)(i * 12.5);
                // Each slider step is worth 11.25/16 = 0.703125 degrees, so a byte of 16 gives
                // 11.25° and 8 gives 5.625°.
                yData[i] = (float)(lacor[i] / 16.0 * 11.25);
            }

            // The lacor array is reused to hold a running sum, so each point's y is the total of
            // all increments up to it. Bytes 16, 16, 0 give y values 11.25, 22.5, 22.5.
            for (int i = 0; i < lacor.Length; i++)
            {
                // The first point has nothing before it, so its value is its own increment.
                if (i == 0)
                    lacor[i] = yData[i];
                else
                    lacor[i] = lacor[i - 1] + yData[i];
            }

            // Points are in data units: percent on x and degrees on y, as the XUnit and YUnit
            // labels say.
            PointCollection polyPts = new PointCollection();
            for (int i = 0; i < ptCnt; i++)
            {
                Point ptByIdx = new Point(xData[i], lacor[i]);
                polyPts.Add(ptByIdx);
            }

            // A new DrawPolyLine replaces the previous one on every call; m_hallLaCurveDpl is what
            // the mouse handler reads.
            m_hallLaCurveDpl = new DrawPolyLine()
            {
                DataSource = polyPts,
                XUnit = "%",
                YUnit = "°",
                PolyPen = new Pen(Brushes.Yellow, 1.0),
                DashPen = new Pen(Brushes.LightGray, 1.0),
                AxisPen = new Pen(Brushes.Yellow, 1.0),
                TextColor = Brushes.LightBlue
            };
            this.contentCtrl_HallLaCurve.Content = m_hallLaCurveDpl;
            // The clone gives m_hallLaCurveDataSource its own copy of the data-space points,
            // separate from the collection handed to the drawing control.
            m_hallLaCurveDataSource = polyPts.Clone();
            #endregion //算法1.0


        }

        /// <summary>
        ///实现 grid_HallLACurve 控件的 MouseMove 代码
        /// </summary>
        private void grid_HallLACurve_MouseMove(object sender, MouseEventArgs e)
        {
            // Until HandleLACurveShow has run once there is no curve, so the read-out is not
            // touched.
            if (m_hallLaCurveDpl == null)
                return;
            // The pointer position is taken relative to the same content control that hosts the
            // curve, so it is in the same space as GetCurvePoints.
            Point hallLaPos = e.GetPosition(contentCtrl_HallLaCurve);
            // The drawn points are indexed in parallel with m_hallLaCurveDataSource: the i-th
            // screen vertex is matched to the i-th data point.
            PointCollection pts = m_hallLaCurveDpl.GetCurvePoints();
            double hallLaDisX = 0.0;
            double hallLaDisY = 0.0;

            // The loop walks each segment from i to i+1 and stops at the first one that contains
            // the pointer's x.
            for (int i = 0; i < m_hallLaCurveDataSource.Count - 1; i++)
            {
                Point pt1 = pts[i];
                Point pt2 = pts[i + 1];
                // A pointer exactly over a vertex reports that vertex's data values directly, with
                // no interpolation.
                if (hallLaPos.X == pt1.X)
                {
                    hallLaDisX = m_hallLaCurveDataSource[i].X;
                    hallLaDisY = m_hallLaCurveDataSource[i].Y;
                    break;
                }
                else if (hallLaPos.X == pt2.X)
                {
                    hallLaDisX = m_hallLaCurveDataSource[(i + 1)].X;
                    hallLaDisY = m_hallLaCurveDataSource[(i + 1)].Y;
                    break;
                }
                else
                {
                    // Both ends are exclusive here, because exact vertex hits were handled above.
                    if (hallLaPos.X > pt1.X && hallLaPos.X < pt2.X)
                    {
                        // The horizontal pixel offset is scaled by the ratio of the segment's data
                        // length to its screen length. Both lengths are full straight-line
                        // lengths, not x-only spans.
                        double mDistanceOnUI = Math.Sqrt(Math.Pow((pt2.X - pt1.X), 2) + Math.Pow((pt2.Y - pt1.Y), 2));
                        double mDistanceOnDataSource = Math.Sqrt(Math.Pow((m_hallLaCurveDataSource[(i + 1)].X - m_hallLaCurveDataSource[i].X), 2) + Math.Pow((m_hallLaCurveDataSource[(i + 1)].Y - m_hallLaCurveDataSource[i].Y), 2));
                        // Example: a 50-pixel segment whose data length is 25, with the pointer 10
                        // pixels in, gives 10/50*25 = 5 data units past the segment's start x.
                        hallLaDisX = (hallLaPos.X - pt1.X) / mDistanceOnUI * mDistanceOnDataSource;
                        hallLaDisX = hallLaDisX + m_hallLaCurveDataSource[i].X;
                        // y is then read from the straight line through the two data points at the
                        // computed x.
                        hallLaDisY = PointYAtOneLine(m_hallLaCurveDataSource[i], m_hallLaCurveDataSource[i + 1], hallLaDisX);
                        break;
                    }
                }
            }
            // A pointer outside every segment leaves both values at 0, so the read-out shows "X:
            // 0.0, Y: 0.000".
            this.textBlock_HallLaCurvePosition.Text = string.Format("X: {0:F1}, Y: {1:F3}", hallLaDisX, hallLaDisY);
        }

        /// <summary>
        /// Returns the y of the line through two points at a given x, using slope k and intercept
        /// b. Example: (0,0) and (12.5,11.25) give k = 0.9, so x = 5 returns 4.5.
        /// </summary>
        public double PointYAtOneLine(Point point1, Point point2, double x)
        {
            double y = 0;
            double k = 0;
            double b = 0;
            if (point1.X != point2.X)
            {
                k = (point2.Y - point1.Y) / (point2.X - point1.X);
                b = point1.Y - k * point1.X;
                y = k * x + b;
            }
            else
            {
                // When the two points share an x, the slope is undefined, so point1's y is
                // returned instead of dividing by zero.
                y = point1.Y;
            }
            return y;
        }

        /// <summary>
        ///实现 textBox_MfpEk3 控件的 lost_focus 代码
        /// </summary>
        private void textBox_MfpEk3_LostFocus(object sender, RoutedEventArgs e)
        {
          
        }

        /// <summary>
        ///实现 slider_PwrAmpSel 控件的 引用的方法 代码
        /// </summary>
        private void slider_PwrAmpSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
              
        }

        /// <summary>
        ///实现 slider_LimitSel 控件的 引用的方法 代码
        /// </summary>
        private void slider_LimitSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is truncated to a byte and stored with no display update.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitSel = (byte)slider_LimitSel.Value;
        }

        /// <summary>
        ///实现 slider_TsdSel 控件的 引用的方法 代码
        /// </summary>
        private void slider_TsdSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
              
        }

        /// <summary>
        ///实现 slider_OvpThr 控件的 引用的方法 代码
        /// </summary>
        private void slider_OvpThr_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_OvpThr.Value;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byOvpThr = (byte)value;
            ShowOvpThrText();
        }
        /// <summary>
        /// show the ovp thr text according to the ovpthr paramValue
        /// </summary>
        private void ShowOvpThrText()
        {
            // Converts the stored over-voltage code into a voltage for textBox_OvpThr, using the
            // reference voltage picked by the radio buttons and the divider factor fRV.
            byte OvpThrVal = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOvpThr;
            float Rv = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV;
            float AdcRef = GetAdcRefVoltage(m_sMotorParamCfg.m_sExtendCfg.byVRefSel);
            float realVol = 0;
            float ovpThr = 0;

            // The first checked button wins in the order 4.5, 5.0, 3.0, 4.0 V. If none is checked,
            // realVol stays 0 and the result is 0.
            if (radioBtn_45V.IsChecked == true)
                realVol = 4.5f;
            else if (radioBtn_50V.IsChecked == true)
                realVol = 5.0f;
            else if (radioBtn_30V.IsChecked == true)
                realVol = 3.0f;
            else if (radioBtn_40V.IsChecked == true)
                realVol = 4.0f;

            // A code of 0 shows 0. Otherwise the threshold is (code+1)/32 of the reference times
            // Rv, e.g. 5.0 V, code 15 and Rv 10 give 5*16/32*10 = 25.000.
            if (OvpThrVal == 0)
                ovpThr = 0;
            else
                ovpThr = (realVol * (OvpThrVal + 1) / 32.0f) * Rv;

            // The result is formatted to three decimal places.
            textBox_OvpThr.Text = ovpThr.ToString("0.000");
        }

        /// <summary>
        ///实现 slider_UvpThr 控件的 引用的方法 代码
        /// </summary>
        private void slider_UvpThr_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_UvpThr.Value;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byUvpThr = (byte)value;
            ShowUvpThrText();
        }
        /// <summary>
        /// Converts the stored under-voltage code into a voltage for textBox_UvpThr, choosing the
        /// reference from the same radio buttons as the over-voltage read-out.
        /// </summary>
        private void ShowUvpThrText()
        {
            byte UvpThrVal = m_sMotorParamCfg.m_sOtherParamS5Cfg.byUvpThr;
            float Rv = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV;
            float AdcRef = GetAdcRefVoltage(m_sMotorParamCfg.m_sExtendCfg.byVRefSel);
            float realVol = 0;
            float uvpThr;

            if (radioBtn_45V.IsChecked == true)
                realVol = 4.5f;
            else if (radioBtn_50V.IsChecked == true)
                realVol = 5.0f;
            else if (radioBtn_30V.IsChecked == true)
                realVol = 3.0f;
            else if (radioBtn_40V.IsChecked == true)
                realVol = 4.0f;

            // Unlike the over-voltage read-out, there is no +1 and no zero special case. Code 16
            // with 5.0 V and Rv 10 gives 25.000, and code 0 gives 0.000.
            uvpThr = realVol * (UvpThrVal) / 32.0f * Rv;
            textBox_UvpThr.Text = uvpThr.ToString("0.000");
        }
        /// <summary>
        ///实现 slider_TheCompSel 控件的 引用的方法 代码
        /// </summary>
        private void slider_TheCompSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_TheCompSel.Value;
            // Stored only; nothing on screen depends on this value here.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byTheCompSel = (byte)value;
        }

        /// <summary>
        ///实现 slider_LimitITrip 控件的 引用的方法 代码
        /// </summary>
        private void slider_LimitITrip_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 value = (UInt16)slider_LimitITrip.Value;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitITrip = (byte)value;
            // In sensor mode 2 with the limit enabled (index 1), a trip level of 0 is not kept.
            if (m_i16SensorMode == 2)
            {
                if ((com_LimitEn.SelectedIndex == 1) && (slider_LimitITrip.Value == 0))
                {
                    // Setting Value raises this handler again, which stores 1. On that pass the
                    // condition no longer holds, so the recursion ends.
                    slider_LimitITrip.Value = 1;
                }
            }
        }

        /// <summary>
        ///实现 comboBox_HallMode 控件的 SelectionChanged 代码
        /// </summary>
        private void comboBox_HallMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo index is mapped to the stored Hall mode: 0 and 1 are kept, and 2, 3 and 4
            // become 3, 5 and 7 through index*2-1.
            byte dataHallModeValIdx = (byte)comboBox_HallMode.SelectedIndex;
            if (dataHallModeValIdx > 1)
            {
                m_sMotorParamCfg.m_sHallParamCfg.byHallMd = (byte)(dataHallModeValIdx * 2 - 1);
                // Only the mapped modes (3, 5, 7) refresh the lock-min-speed display.
                ShowLockMinSpeedValue();
            }
            else
            {
                m_sMotorParamCfg.m_sHallParamCfg.byHallMd = dataHallModeValIdx;
            }
            byte selVal = m_sMotorParamCfg.m_sHallParamCfg.byHallMd;
        }

        /// <summary>
        ///实现 comboBox_HallFgMd 控件的 SelectionChanged 代码
        /// </summary>
        private void comboBox_HallFgMd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The stored FG mode is the combo index itself.
            m_sMotorParamCfg.m_sHallParamCfg.byHallFgMd = (byte)comboBox_HallFgMd.SelectedIndex;
            byte selVal = m_sMotorParamCfg.m_sHallParamCfg.byHallFgMd;
        }

        /// <summary>
        ///实现 comboBox_CmpModeSel 控件的 SelectionChanged 代码
        /// </summary>
        private void comboBox_CmpModeSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The comparator mode is stored as the raw combo index.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel = (byte)comboBox_CmpModeSel.SelectedIndex;
            byte selVal = m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel;
        }

        /// <summary>
        ///实现 radioBtn_HallSvMdDis 控件的 引用的方法 代码
        /// </summary>
        private void radioBtn_HallSvMdDis_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        ///实现 radioBtn_HallSvMdEn 控件的 引用的方法 代码
        /// </summary>
        private void radioBtn_HallSvMdEn_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        ///实现 radioBtn_RvsAlignEn0 控件的 引用的方法 代码
        /// </summary>
        private void radioBtn_RvsAlignEn0_Checked(object sender, RoutedEventArgs e)
        {
            // Only byRvsAlignEn changes here. The display refresh is driven by byRpdAlignEn, which
            // both radio handlers pass through unchanged.
            m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn = 0;
            HandleAlignDisplay(m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn);
        }

        /// <summary>
        ///实现 radioBtn_RvsAlignEn1 控件的 引用的方法 代码
        /// </summary>
        private void radioBtn_RvsAlignEn1_Checked(object sender, RoutedEventArgs e)
        {
            // Mirror of the handler above, setting the flag to 1.
            m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn = 1;
            HandleAlignDisplay(m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn);
        }

        /* hexadecimal format check TEXTBOX reg begin */
        private int IsIllegalHexadecimal(string text)
        {
            // Returns 1 when the text contains any character that is not 0-9, A-F or a-f,
            // whitespace included, and 0 otherwise. An empty string has nothing to match, so it
            // returns 0.
            int ret = 0;

            if (System.Text.RegularExpressions.Regex.IsMatch(text, "([^A-Fa-f0-9]|\\s+?)+"))
                ret = 1;

            return ret;
        }

        /// <summary>
        ///实现 textBox_RegBA 控件的 PreviewTextInput 代码
        /// </summary>
        private void textBox_RegBA_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled stops the typed character from reaching the box, so only
            // hex digits can be keyed in.
            if (IsIllegalHexadecimal(e.Text) == 1)
            {
                TextBox cont = sender as TextBox;
                e.Handled = true;
            }
        }

        /// <summary>
        ///实现 textBox_RegBB 控件的 PreviewTextInput 代码
        /// </summary>
        private void textBox_RegBB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same hex-only filter as register box BA.
            if (IsIllegalHexadecimal(e.Text) == 1)
            {
                TextBox cont = sender as TextBox;
                e.Handled = true;
            }
        }

        /// <summary>
        ///实现 textBox_RegBC 控件的 PreviewTextInput 代码
        /// </summary>
        private void textBox_RegBC_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same hex-only filter as register box BA.
            if (IsIllegalHexadecimal(e.Text) == 1)
            {
                TextBox cont = sender as TextBox;
                e.Handled = true;
            }
        }

        /// <summary>
        ///实现 textBox_RegBD 控件的 PreviewTextInput 代码
        /// </summary>
        private void textBox_RegBD_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same hex-only filter as register box BA.
            if (IsIllegalHexadecimal(e.Text) == 1)
            {
                TextBox cont = sender as TextBox;
                e.Handled = true;
            }
        }
        /* hexadecimal format check TEXTBOX reg end */

        /// <summary>
        /// Called when [click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void btn_CodeTest_Click(object sender, RoutedEventArgs e)
        {
            // Shows the current VspDivSel value of m_paramClass in a message box.
            byte value = m_paramClass.VspDivSel;
            MessageBox.Show("value:"+value.ToString());
        }

        private void radioBtn_VspDivSel0_Checked(object sender, RoutedEventArgs e)
        {

            // Checking this radio button sets VspDivSel to 0 in m_paramClass.
            m_paramClass.VspDivSel = (byte)0;
        }


    }
        #endregion //定义和实现与控件交互相关的代码
}
