/*
 * Handles the WPF events of the motor-parameter window: radio buttons, combo boxes, sliders and
 * text boxes write the chosen values into m_paramClass or into fields of m_sMotorParamCfg, and
 * several handlers then refresh derived read-outs such as the OCP voltage, lock minimum speed,
 * reverse-brake frequency and static speed. Enable and Checked helpers grey out or force dependent
 * options. Handlers also reach each other indirectly: setting IsChecked to true in code raises
 * that button's Checked event, so the order of steps inside a handler decides the final enabled
 * state. VerifyClientID runs a fixed sequence of DllDebuggerAPI calls and reports whether the
 * device answered.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using NPOI.HSSF.UserModel;

namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml controls interaction logic.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region control based event
        /// <summary>
        /// Each Checked handler in this region writes a constant into one m_paramClass property, so
        /// the value stored follows whichever button of the group was last checked, whether by the
        /// user or by code.
        /// </summary>
        private void radioBtn_VspDivSel1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.VspDivSel = 1;
        }

        private void radioBtn_UvloSel0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.UvloSel = 0;
        }

        private void radioBtn_UvloSel1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.UvloSel = 1;
        }

        private void radioBtn_LtpHysPd0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.LipHysPd = 0;
        }

        private void radioBtn_LtpHysPd1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.LipHysPd = 1;
        }

        private void radioBtn_LcpHys0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.LcpHys = 0;
        }

        private void radioBtn_LcpHys1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.LcpHys = 1;
        }

        private void radioBtn_FgMod0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.FgMod = 0;
        }

        private void radioBtn_FgMod1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.FgMod = 1;
        }

        private void radioBtn_FgPu0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.FgPu = 0;
        }

        private void radioBtn_FgPu1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.FgPu = 1;
        }

        private void radioBtn_ChargeSel0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ChargeSel = 0;
        }

        private void radioBtn_ChargeSel1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ChargeSel = 1;
        }

        private void radioBtn_ChargeSel2_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ChargeSel = 2;
        }

        private void radioBtn_ChargeSel3_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ChargeSel = 3;
        }
        private void radioBtn_ThecompMd0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ThecompMd = 0;
        }

        private void radioBtn_ThecompMd1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ThecompMd = 1;
                }

        private void radioBtn_OtpDis0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.OtpDis = 0;
        }

        private void radioBtn_OtpDis1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.OtpDis = 1;
        }
        #endregion

        private void comboBox_SlpDis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is cast straight to byte, so item order in the combo box is the
            // encoding: item 0 stores 0, item 1 stores 1. A cleared selection gives -1, which the
            // unchecked cast stores as 255.
            m_sMotorParamCfg.m_sOhterCfg.bySlpDis = (byte)comboBox_SlpDis.SelectedIndex;
        }

        private void comboBox_OtpAdj_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sProtectCfg.byOtpAdj = (byte)comboBox_OtpAdj.SelectedIndex;
        }

        private void comboBox_LtpAdj_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sProtectCfg.byLtpAdj = (byte)comboBox_LtpAdj.SelectedIndex;
        }

        private void textBox_OcpDa_LostFocus(object sender, RoutedEventArgs e)
        {
            // Input is validated both when the box loses focus and when Enter is pressed, so an
            // edit is stored whichever way the user leaves it.
            CheckOcpDaInputValid();
        }

        private void textBox_OcpDa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CheckOcpDaInputValid();
            }
        }

        /// <summary>
        /// Parses textBox_OcpDa, checks its range, stores the result in byOcpDa and refreshes the
        /// voltage read-out. On any rejection the box is reset and the value stored is the one the
        /// reset text parses to, so byOcpDa always ends up matching the text box.
        /// </summary>
        private void CheckOcpDaInputValid()
        {
            int ret = 0;
            byte param = 0;
            string value = textBox_OcpDa.Text;
            try
            {
                // Byte.Parse throws for non-numeric text and for values above 255, both of which
                // land in the catch block. Values from 64 to 255 parse successfully and are caught
                // by the range test below instead.
                param = Byte.Parse(value);
                if (param > 63)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 63.");
                    ret = 1;
                }
                // The stricter 0..29 limit applies only in sensor mode 2 with OcpMod0 checked. A
                // value such as 40 in that state fails both tests, so the user sees two messages
                // before the reset.
                if (m_i16SensorMode == 2)
                {
                    if (radioBtn_OcpMod0.IsChecked == true)
                    {
                        if (param > 29)
                        {
                            MessageBox.Show("please input decimal integer between 0 and 29,otherwise, it will trigger external LCP PI current limit.");
                            ret = 1;
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 63.");
                ret = 1;
            }
            if(ret != 0)
            {
                // When defaults have been loaded the box falls back to the stored byOcpDa;
                // otherwise it falls back to "0". Either text parses without error, so the second
                // Byte.Parse cannot throw.
                if(m_byIsLoadDefault == 1)
                    textBox_OcpDa.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa.ToString();
                else
                    textBox_OcpDa.Text = "0";
                param = Byte.Parse(textBox_OcpDa.Text);
            }
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa = param;
            ShowOcpDaVoltage();
        }
        /// <summary>
        /// Computes voltage = base + byOcpDa * step, taking base and step from the checked supply
        /// button and the checked OCP mode. For example, 45V with OcpMod0 and byOcpDa 10 gives 0.07
        /// + 10 * 0.01758 = 0.2458, shown as "0.246". If no supply button or no mode button is
        /// checked, voltage stays 0 and "0.000" is shown. If more than one branch matches, the last
        /// matching block wins.
        /// </summary>
        public void ShowOcpDaVoltage()
        {
            byte value = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa;
            double voltage = 0;
            double baseValue = 0;
            double dirMultiplier = 0;
            if (radioBtn_45V.IsChecked == true)
            {
                if (radioBtn_OcpMod0.IsChecked == true)
                {
                    baseValue = 0.07;
                    dirMultiplier = 0.01758;
                    voltage = baseValue + value * dirMultiplier;
                }
                if (radioBtn_OcpMod1.IsChecked == true)
                {
                    baseValue = 2.285;
                    dirMultiplier = 0.03516;
                    voltage = baseValue + value * dirMultiplier;
                }
            }
            if (radioBtn_50V.IsChecked == true)
            {
                if (radioBtn_OcpMod0.IsChecked == true)
                {
                    baseValue = 0.078;
                    dirMultiplier = 0.01953;
                    voltage = baseValue + value * dirMultiplier;
                }
                if (radioBtn_OcpMod1.IsChecked == true)
                {
                    baseValue = 2.539;
                    dirMultiplier = 0.03906;
                    voltage = baseValue + value * dirMultiplier;
                }
            }
            if (radioBtn_30V.IsChecked == true)
            {
                if (radioBtn_OcpMod0.IsChecked == true)
                {
                    baseValue = 0.047;
                    dirMultiplier = 0.01172;
                    voltage = baseValue + value * dirMultiplier;
                }
                if (radioBtn_OcpMod1.IsChecked == true)
                {
                    baseValue = 1.523;
                    dirMultiplier = 0.02344;
                    voltage = baseValue + value * dirMultiplier;
                }
            }
            if (radioBtn_40V.IsChecked == true)
            {
                if (radioBtn_OcpMod0.IsChecked == true)
                {
                    baseValue = 0.063;
                    dirMultiplier = 0.01563;
                    voltage = baseValue + value * dirMultiplier;
                }
                if (radioBtn_OcpMod1.IsChecked == true)
                {
                    baseValue = 2.031;
                    dirMultiplier = 0.03125;
                    voltage = baseValue + value * dirMultiplier;
                }
            }
            // The read-out is rebuilt as three runs (grey label, coloured number, grey unit)
            // inside a 10-point span.
            Span span2 = new Span();
            span2.FontSize = 10;
            span2.Inlines.Add(new Run("voltage: ") { Foreground = Brushes.Gray });
            span2.Inlines.Add(new Run(voltage.ToString("0.000")) { Foreground = Brushes.Chocolate });
            span2.Inlines.Add(new Run(" v") { Foreground= Brushes.Gray });
            // The old inlines are cleared first so repeated calls replace the read-out instead of
            // appending to it.
            textBlock_OcpDa_Voltage.Inlines.Clear();
            textBlock_OcpDa_Voltage.Inlines.Add(span2);
        }
        private void EnableLock0(bool isEnabled)
        {
            radioBtn_Lock0Dis.IsEnabled = isEnabled;
            radioBtn_Lock0En.IsEnabled = isEnabled;
        }
        private void EnableLock1(bool isEnabled)
        {
            radioBtn_Lock1Dis.IsEnabled = isEnabled;
            radioBtn_Lock1En.IsEnabled = isEnabled;
        }
        private void EnableLock2(bool isEnabled)
        {
            radioBtn_Lock2Dis.IsEnabled = isEnabled;
            radioBtn_Lock2En.IsEnabled = isEnabled;
        }
        private void EnableLockMinSpeed(bool isEnabled)
        {
            textBox_LockMinSpeed.IsEnabled = isEnabled;
        }
        private void EnableHallForMd(bool isEnabled)
        {
            radioBtn_HallForMdDis.IsEnabled = isEnabled;
            radioBtn_HallForMDEn.IsEnabled = isEnabled;
        }
        /// <summary>
        /// A value of 1 checks the enable button and any other value checks the disable button.
        /// CheckedEtcEn, CheckedDirEn0 and CheckedAbnDis follow the same rule.
        /// </summary>
        private void CheckedHallForMd(byte value)
        {
            if (value == 1)
                radioBtn_HallForMDEn.IsChecked = true;
            else
                radioBtn_HallForMdDis.IsChecked = true;
        }
        private void EnableHallStaMd(bool isEnabled)
        {
            radioBtn_HallStaMdDis.IsEnabled = isEnabled;
            radioBtn_HallStaMdEn.IsEnabled = isEnabled;
        }
        private void EnablePllSmo(bool isEnabled)
        {
            radioButton_PllSmo_Dis.IsEnabled = isEnabled;
            radioButton_PllSmo_En.IsEnabled = isEnabled;
            SetLabelForeground(label_PllSmo,isEnabled);
        }
        private void EnableAoEn(bool isEnabled)
        {
            radioBtn_MfpDis.IsEnabled = isEnabled;
            radioBtn_MfpEn.IsEnabled = isEnabled;
            SetLabelForeground(label_AOEN, isEnabled);
        }
        /// <summary>
        /// The disabled state is shown three ways: IsEnabled false, opacity 0.5 and the disabled
        /// label colour. EnableSinAtan, EnableEBW and EnableEBWMode use the same pattern.
        /// </summary>
        private void EnableAOEK3(bool isEnabled)
        {
            textBox_MfpEk3.IsEnabled = isEnabled;
            double value = isEnabled ? 1 : 0.5;
            textBox_MfpEk3.Opacity = value;
            SetLabelForeground(label_AOEK3, isEnabled);
        }
        private void EnableStaPll(bool isEnabled)
        {
            radioButton_StaPll_Dis.IsEnabled = isEnabled;
            radioButton_StaPll_En.IsEnabled = isEnabled;
        }
        private void EnableSinAtan(bool isEnabled)
        {
            radioButton_Atan_Dis.IsEnabled = isEnabled;
            radioButton_Atan_En.IsEnabled = isEnabled;
            double value = isEnabled ? 1 : 0.5;
            radioButton_Atan_Dis.Opacity = value;
            radioButton_Atan_En.Opacity = value;            
            SetLabelForeground(label_SinAtan, isEnabled);
        }
        private void EnableEBW(bool isEnabled)
        {
            textBox_EBw.IsEnabled = isEnabled;
            label_EBW.IsEnabled = isEnabled;
            double value = isEnabled ? 1 : 0.5;
            textBox_EBw.Opacity = value;
            SetLabelForeground(label_EBW, isEnabled);
        }
        private void EnableEBWMode(bool isEnabled)
        {
            slider_EBWMode.IsEnabled = isEnabled;
            double value = isEnabled ?  1 : 0.5;
            slider_EBWMode.Opacity = value;
            txtBlock_EBwMode.Opacity = value;
            SetLabelForeground(label_EBWMode, isEnabled);
        }
        private void EnableEtcEn(bool isEnabled)
        {
            radioBtn_EtcEn0.IsEnabled = isEnabled;
            radioBtn_EtcEn1.IsEnabled = isEnabled;
        }
        private void CheckedEtcEn(byte value)
        {
            if (value == 1)
                radioBtn_EtcEn1.IsChecked = true;
            else
                radioBtn_EtcEn0.IsChecked = true;
        }
        private void EnableDirInv(bool isEnabled)
        {
            radioBtn_DirInv0.IsEnabled = isEnabled;
            radioBtn_DirInv1.IsEnabled = isEnabled;
        }
        private void EnableDirEn0(bool isEnabled)
        {
            radioBtn_DirEn00.IsEnabled = isEnabled;
            radioBtn_DirEn01.IsEnabled = isEnabled;
        }
        private void CheckedDirEn0(byte value)
        {
            if (value == 1)
                radioBtn_DirEn01.IsChecked = true;
            else
                radioBtn_DirEn00.IsChecked = true;
        }
        private void EnableAbnDis(bool isEnabled)
        {
            radioBtn_HallPllDis.IsEnabled = isEnabled;
            radioBtn_HallPllEn.IsEnabled = isEnabled;
        }
        private void CheckedAbnDis(byte value)
        {
            if (value == 1)
                radioBtn_HallPllEn.IsChecked = true;
            else
                radioBtn_HallPllDis.IsChecked = true;
        }

        /// <summary>
        /// Chooses between the CTRL_EN_COLOR and CTRL_DIS_COLOR fields so a label's colour tracks
        /// whether its controls are enabled.
        /// </summary>
        private void SetLabelForeground(Label label,bool isEnabled)
        {
            label.Foreground = isEnabled ? CTRL_EN_COLOR : CTRL_DIS_COLOR;
        }
        /// <summary>
        /// Turning PllSmo off re-enables the EBW mode slider, and also the EBW box unless Mfp is
        /// enabled, because Mfp keeps EBW locked.
        /// </summary>
        private void radioButton_PllSmo_Dis_Checked(object sender, RoutedEventArgs e)
        {
            if(radioBtn_MfpEn.IsChecked == false)
                EnableEBW(true);
            EnableEBWMode(true);
        }

        /// <summary>
        /// The EBW box stays enabled while StaPll is on, since radioButton_StaPll_En_Checked relies
        /// on EBW remaining usable.
        /// </summary>
        private void radioButton_PllSmo_En_Checked(object sender, RoutedEventArgs e)
        {
            if(radioButton_StaPll_En.IsChecked != true)
                EnableEBW(false);
            EnableEBWMode(false);
        }

        /// <summary>
        /// Turning Mfp off unlocks PllSmo and SinAtan and disables AOEK3. EBW and its mode are
        /// re-enabled only when PllSmo is not on, so these steps agree with
        /// radioButton_PllSmo_En_Checked.
        /// </summary>
        private void radioBtn_MfpDis_Checked(object sender, RoutedEventArgs e)
        {
            if (radioButton_PllSmo_En.IsChecked != true)
            {
                EnableEBW(true);
                EnableEBWMode(true);
            }
            EnableAOEK3(false);
            EnablePllSmo(true);
            EnableSinAtan(true);
        }

        /// <summary>
        /// Enabling Mfp forces PllSmo and Atan on and then locks both. Setting
        /// radioButton_PllSmo_En.IsChecked raises radioButton_PllSmo_En_Checked, which keeps EBW
        /// mode disabled, so EBW stays off through the cascade.
        /// </summary>
        private void radioBtn_MfpEn_Checked(object sender, RoutedEventArgs e)
        {
            EnableEBW(false);
            EnableEBWMode(false);
            EnableAOEK3(true);
            radioButton_PllSmo_En.IsChecked = true;
            EnablePllSmo(false);
            radioButton_Atan_En.IsChecked = true;
            EnableSinAtan(false);
        }

        private void radioButton_StaPll_Dis_Checked(object sender, RoutedEventArgs e)
        {
            EnableAoEn(true);
            EnablePllSmo(true);
        }

        /// <summary>
        /// Order matters here. EBW is enabled first, and checking MfpDis may run
        /// radioBtn_MfpDis_Checked, which calls EnablePllSmo(true). Checking PllSmo_En then runs
        /// its handler; that handler leaves EBW enabled because StaPll_En is already checked. The
        /// final EnablePllSmo(false) runs last so it overrides the earlier enable.
        /// </summary>
        private void radioButton_StaPll_En_Checked(object sender, RoutedEventArgs e)
        {
            EnableEBW(true);
            radioBtn_MfpDis.IsChecked = true;
            EnableAoEn(false);
            radioButton_PllSmo_En.IsChecked = true;
            EnablePllSmo(false);
        }

        /// <summary>
        /// The slider value is truncated to UInt16 and stored as wFreqBase. Every read-out derived
        /// from wFreqBase is then refreshed: lock minimum speed, reverse-brake frequency and
        /// static-speed text.
        /// </summary>
        private void slider_BaseFreq_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            m_sMotorParamCfg.m_sFocParamCfg.wFreqBase = (UInt16)slider_BaseFreq.Value;
            // A disabled lock-speed box holds a computed value rather than user input, so it is
            // recomputed only in that case.
            if (!textBox_LockMinSpeed.IsEnabled)
                ShowLockMinSpeedValue();
            DisplayReverseBrakeSpeedText();
            byte level = GetFreqBaseLevel();
            UpdateStatisSpeedTextBlock(level, (byte)slider_StaticSpeed.Value);
        }

        /// <summary>
        /// Computes (fHallLockSel + byHallCorMd) * 0.937 * motor base speed. For example, fHall
        /// 1.0, byCorMd 1, wFreqBase 1000 and byJiDuiShu 4 give a base speed of 15000, so the
        /// result is 2 * 0.937 * 15000 = 28110, shown as "28110".
        /// </summary>
        private void ShowLockMinSpeedValue()
        {
            float fHall = m_sMotorParamCfg.m_sHallParamCfg.fHallLockSel;
            byte byCorMd = m_sMotorParamCfg.m_sHallParamCfg.byHallCorMd;
            float flMotorSpeed = GetMotorSpeedBase();
            double temp = (fHall + byCorMd) * 0.937 * flMotorSpeed;
            textBox_LockMinSpeed.Text = temp.ToString("0");
        }
        private float GetMotorSpeedBase()
        {
            UInt16 freq = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            byte JiDuiShu = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            // The division is done in integers before conversion to float, so any fraction is
            // dropped: 60 * 1000 / 7 gives 8571, not 8571.43. byJiDuiShu must be nonzero, because
            // integer division by zero throws DivideByZeroException.
            float speed = (60 * freq) / JiDuiShu;
            return speed;
        }

        private byte GetFreqBaseLevel()
        {
            // Maps wFreqBase to a band: below 640 gives 0, 640 to 1999 gives 1, and 2000 or more
            // gives 2. For example, 1500 gives level 1.
            int level = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase < 2000 ? (m_sMotorParamCfg.m_sFocParamCfg.wFreqBase < 640 ? 0 : 1) : 2;
            return (byte)level;
        }
        /// <summary>
        /// Inverse of UpdateStatisSpeedTextBlock: it looks up the slider position of a displayed
        /// value within the table chosen for the level. IndexOf needs an exact double match and
        /// returns -1 when the value is absent, and that -1 is then written to the slider.
        /// </summary>
        private void UpdateStatisSpeedSliderValue(byte level, double textBlockValue)
        {
            double index = 0;
            DoubleCollection level0Values = new DoubleCollection { 1, 2, 4, 8, 16, 20, 24, 28 };
            DoubleCollection level1Values = new DoubleCollection { 1, 2, 4, 8, 16, 32, 64, 100 };
            DoubleCollection level2Values = new DoubleCollection { 1, 2, 4, 8, 16, 0.167, 0.25, 0.5 };

            switch (level)
            {
                case 1:
                    index = level0Values.IndexOf(textBlockValue);
                    break;
                case 2:
                    index = level1Values.IndexOf(textBlockValue);
                    break;
                default:
                    index = level2Values.IndexOf(textBlockValue);
                    break;
            }
            slider_StaticSpeed.Value = index;
        }

        /// <summary>
        /// Turns a slider position into the displayed static speed. Level 1 reads level0Values,
        /// level 2 reads level1Values, and level 0 (or any other) reads level2Values. For example,
        /// level 2 with index 6 shows 64. Each table has eight entries, so index must be 0..7 or
        /// the indexer throws.
        /// </summary>
        private void UpdateStatisSpeedTextBlock(byte level, byte index)
        {
            double value = 0;
            DoubleCollection level0Values = new DoubleCollection { 1, 2, 4, 8, 16, 20, 24, 28 };
            DoubleCollection level1Values = new DoubleCollection { 1, 2, 4, 8, 16, 32, 64, 100 };
            DoubleCollection level2Values = new DoubleCollection { 1, 2, 4, 8, 16, 0.167, 0.25, 0.5 };

            switch (level)
            {
                case 1:
                    value = level0Values[index];
                    break;
                case 2:
                    value = level1Values[index];
                    break;
                default:
                    value = level2Values[index];
                    break;
            }
            textBlock_StaticSpeed.Text = value.ToString();
        }

        /// <summary>
        /// The slider value is truncated to byte, stored as byRevBrakeSpeed, and the text is
        /// recomputed from the stored field rather than from the slider.
        /// </summary>
        private void slider_ReverseBrakeSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed = (byte)slider_ReverseBrakeSpeed.Value;
            DisplayReverseBrakeSpeedText();
        }

        /// <summary>
        /// Computes frequency = ((brake + 1) / 16) * (wFreqBase / 4), rounded to two decimals. For
        /// example, brake 7 and wFreqBase 1000 give (8 / 16) * 250 = 125, shown as "125Hz". Brake
        /// step 15 shows "Brake" instead of a frequency.
        /// </summary>
        private void DisplayReverseBrakeSpeedText()
        {
            float brakeValue = m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed;
            float freqBase = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            double freqHz = ((brakeValue + 1) / 16d) * (freqBase / 4d);
            if (brakeValue == 15f)
                textBlock_ReverseBrakeSpeed.Text = "Brake";
            else
                textBlock_ReverseBrakeSpeed.Text = Math.Round(freqHz, 2) + "Hz";
        }
        /// <summary>
        /// Static speed depends on both the slider position and the wFreqBase band, so the band is
        /// recomputed on each move.
        /// </summary>
        private void slider_StaticSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            byte level = GetFreqBaseLevel();
            UpdateStatisSpeedTextBlock(level, (byte)slider_StaticSpeed.Value);
        }

        /// <summary>
        /// byHallCorMd is a term in the lock-speed formula, so the computed speed is refreshed when
        /// the box is showing a derived value.
        /// </summary>
        private void radioBtn_HallCorMdDis_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sHallParamCfg.byHallCorMd = 0;
            if (!textBox_LockMinSpeed.IsEnabled)
                ShowLockMinSpeedValue();
        }

        private void radioBtn_HallCorMdEn_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sHallParamCfg.byHallCorMd = 1;
            if (!textBox_LockMinSpeed.IsEnabled)
                ShowLockMinSpeedValue();
        }
        /// <summary>
        /// These two handlers only toggle m_bIsFaultStop. Any behaviour that depends on the flag
        /// lives in the code that reads it.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            m_bIsFaultStop = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            m_bIsFaultStop = false;
        }
        /// <summary>
        /// While any of the three Hall reverse options is enabled, HallPll is forced on and locked.
        /// When all three are disabled the buttons are unlocked, but the current HallPll choice is
        /// left as it is.
        /// </summary>
        private void HandleAbnDisDisplay()
        {
            bool flag = (radioBtn_Hall0RevEn.IsChecked == true || radioBtn_Hall1RevEn.IsChecked == true || radioBtn_Hall2RevEn.IsChecked == true);
            if (flag)
            {
                CheckedAbnDis(1);
                EnableAbnDis(false);
            }
            else
            {
                EnableAbnDis(true);
            }
        }
        private void radioBtn_Hall0RevDis_Checked(object sender, RoutedEventArgs e)
        {
            HandleAbnDisDisplay();
        }
        private void radioBtn_Hall0RevEn_Checked(object sender, RoutedEventArgs e)
        {
            HandleAbnDisDisplay();
        }
        private void radioBtn_Hall1RevDis_Checked(object sender, RoutedEventArgs e)
        {
            HandleAbnDisDisplay();
        }
        private void radioBtn_Hall1RevEn_Checked(object sender, RoutedEventArgs e)
        {
            HandleAbnDisDisplay();
        }
        private void radioBtn_Hall2RevDis_Checked(object sender, RoutedEventArgs e)
        {
            HandleAbnDisDisplay();
        }
        private void radioBtn_Hall2RevEn_Checked(object sender, RoutedEventArgs e)
        {
            HandleAbnDisDisplay();
        }
        /// <summary>
        /// Each supply button stores its own byVRefSel code: 45V is 0, 50V is 1, 30V is 2 and 40V
        /// is 3. The codes follow button order, not voltage order. The OVP and UVP threshold texts
        /// are then refreshed.
        /// </summary>
        private void radioBtn_45V_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sExtendCfg.byVRefSel = 0;
            ShowOvpThrText();
            ShowUvpThrText();
        }

        private void radioBtn_50V_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sExtendCfg.byVRefSel = 1;
            ShowOvpThrText();
            ShowUvpThrText();
        }

        private void radioBtn_30V_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sExtendCfg.byVRefSel = 2;
            ShowOvpThrText();
            ShowUvpThrText();
        }

        private void radioBtn_40V_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sExtendCfg.byVRefSel = 3;
            ShowOvpThrText();
            ShowUvpThrText();
        }
        /// <summary>
        /// This pair only records the check box state in m_isExitMsgBoxAuto.
        /// </summary>
        private void checkBox_AutoExitMsgBox_Checked(object sender, RoutedEventArgs e)
        {
            m_isExitMsgBoxAuto = true;
        }

        private void checkBox_AutoExitMsgBox_Unchecked(object sender, RoutedEventArgs e)
        {
            m_isExitMsgBoxAuto = false;
        }

        private void slider_SpdCtrl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
          
        }
        /// <summary>
        /// Disabling udc bandwidth stores byUdcBwEn 0 and greys out the slider, box and result text
        /// together. The stored byUdcBw itself is not changed.
        /// </summary>
        private void radioBtn_udcBwDis_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byUdcBwEn = 0;
            slider_udcBW.IsEnabled = false;
            textBox_udcBW.IsEnabled = false;
            textBlock_udcBW.IsEnabled = false;
        }

        private void radioBtn_udcBwEn_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byUdcBwEn = 1;
            slider_udcBW.IsEnabled = true;
            textBox_udcBW.IsEnabled = true;
            textBlock_udcBW.IsEnabled = true;
        }

        /// <summary>
        /// Stores the truncated slider value as byUdcBw, then derives fludcDianGan from it and from
        /// textBox_DianGan. float.Parse reads that text using the current culture.
        /// </summary>
        private void slider_udcBW_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byUdcBw = (byte)slider_udcBW.Value;
            byte text1 = m_sMotorParamCfg.m_sOtherParamS5Cfg.byUdcBw;
            float text2 = float.Parse(textBox_DianGan.Text);

            float ls_value = udcBWCalculateLs(text1, text2);
            // "F07" prints seven decimals, matching the rounding done in udcBWCalculateLs.
            textBlock_udcBW.Text = ls_value.ToString("F07");
            m_sMotorParamCfg.m_sOtherParamS5Cfg.fludcDianGan = ls_value;
        }

        /// <summary>
        /// Returns flvalue / (100 - byvalue), rounded to 7 decimals. For example, 0.001 and 50 give
        /// 0.00002. Because the division is in float, a byvalue of 100 yields infinity rather than
        /// an exception.
        /// </summary>
        public float udcBWCalculateLs(byte byvalue,float flvalue)
        {
            float ls_value = flvalue / (100 - byvalue);
            ls_value = (float)Math.Round(ls_value, 7);
            return ls_value;
        }

        /// <summary>
        /// The selection index is stored as byLimitEn in every mode, but the dependent controls are
        /// changed only in sensor mode 2. In both cases IripRe1 is checked and LcpDa is set to 63
        /// in both the text box and m_paramClass, so the display and the stored value agree.
        /// </summary>
        private void com_LimitEn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitEn = (byte)com_LimitEn.SelectedIndex;
            if (com_LimitEn.SelectedIndex == 0)
            {
                if (m_i16SensorMode == 2)
                {
                    radioBtn_IripRe1.IsChecked = true;
                    radioBtn_ItripSrc1.IsChecked = true;
                    // With limiting off, the trip slider is zeroed and locked.
                    slider_LimitITrip.Value = 0;
                    slider_LimitITrip.IsEnabled = false;
                    textBox_LimitITrip.IsEnabled = false;
                    textBox_LcpDa.Text = "63";
                    m_paramClass.LcpDa = 63;
                }

            }
            else
            {
                if (m_i16SensorMode == 2)
                {
                    radioBtn_IripRe1.IsChecked = true;
                    radioBtn_ItripSrc0.IsChecked = true;
                    slider_LimitITrip.IsEnabled = true;
                    textBox_LimitITrip.IsEnabled = true;
                    // When limiting is turned on, a zero trip value is raised to 1 so the enabled
                    // slider does not start at 0.
                    if (slider_LimitITrip.Value == 0)
                        slider_LimitITrip.Value = 1;
                    textBox_LcpDa.Text = "63";
                    m_paramClass.LcpDa = 63;
                }
            }
        }

        /// <summary>
        /// Runs a fixed device handshake and returns true only if every step succeeds. The steps
        /// are: set option type, pass-through command 7, scan for the device, then two register
        /// reads with option type 0x13. Only index 0 of the two 384-entry arrays is used.
        /// </summary>
        private bool VerifyClientID()
        {
            int retConn;
            DllDebuggerAPI.S_PreReg sReg;
            sReg = new DllDebuggerAPI.S_PreReg();
            sReg.adwRegAdd = new uint[384];
            sReg.adwRegVal = new uint[384];

            #region  enter solider debug mode

            byte byType = 2, byRegAdd = 0x31;
            bool retSetPara = DllDebuggerAPI.DLL_GPLB32SetOptType(byRegAdd, byType);

            sReg.byRegisterNum = 1;
            sReg.adwRegAdd[0] = 0;
            sReg.adwRegVal[0] = 0;
            retConn = DllDebuggerAPI.DLL_FT8215CmdPassThrough(7, ref sReg);
            // The status from pass-through command 7 is replaced by the scan result, so only the
            // scan and isConnented decide whether this stage passes.
            retConn = ScanI2CAddrDevID();
            if (retConn != 0 || isConnented == false)
                return false;
            #endregion
            #region version check
            sReg.byRegisterNum = 1;
            sReg.adwRegAdd[0] = 0x86;
            sReg.adwRegVal[0] = 0;
            byRegAdd = 0x13;
            byType = 0x13;
            retSetPara = DllDebuggerAPI.DLL_GPLB32SetOptType(byRegAdd, byType);
            if(retSetPara == false)
            {
                return false;
            }              
            // The status of this first read is not tested; only the read of 0x88 below decides the
            // result.
            retConn = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sReg);

            byRegAdd = 0x13;
            byType = 0x13;
            retSetPara = DllDebuggerAPI.DLL_GPLB32SetOptType(byRegAdd, byType);
            // This failure path calls RestoreReadThread before returning false, unlike the earlier
            // SetOptType failure.
            if (retSetPara == false)
            {
                RestoreReadThread();
                retConn = 2;
                return false;
            }
    
            sReg.byRegisterNum = 1;
            sReg.adwRegAdd[0] = 0x88;
            retConn = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sReg);
            if (retConn != 0)
            {
                System.Windows.MessageBox.Show("usb communication fail.");
                
                return false;
            }
            return true;
            #endregion
        }
        private void cmb_SegEn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender is cast with 'as', so this handler must only be wired to ComboBox
            // controls.
            ComboBox comboBox = sender as ComboBox;
         
            HandleGliStatus(comboBox.SelectedIndex == 0);
        }

        /// <summary>
        /// With bFlag true, GliBlkEn1 is checked and the whole group is locked. With bFlag false
        /// the group is unlocked and the current choice is kept.
        /// </summary>
        private void HandleGliStatus(bool bFlag)
        {
            if (bFlag)
            {
                radioBtn_GliBlkEn1.IsChecked = true;
                radioBtn_GliBlkEn1.IsEnabled = false;
                label_gliblk.IsEnabled = false;
                radioBtn_GliBlkEn0.IsEnabled = false;
                }
            else
            {
                radioBtn_GliBlkEn1.IsEnabled = true;
                label_gliblk.IsEnabled = true;
                radioBtn_GliBlkEn0.IsEnabled = true;
            }
        }

        private void cmb_PwrAmpSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared. Convert.ToByte(-1) throws
            // OverflowException, so that case returns without storing anything.
            if (cmb_PwrAmpSel.SelectedIndex == -1)
            {
                return;
            }
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrAmpSel = Convert.ToByte(cmb_PwrAmpSel.SelectedIndex);
        }
    }
}
