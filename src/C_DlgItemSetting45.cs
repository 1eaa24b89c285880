using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace TelviLix
{
    /// <summary>
    /// The parameter groups that FileScriptParser has no fields for: m_sHallParamCfg,
    /// m_sHallLAMfpCfg and m_sOtherParamS5Cfg. They are shown on the window's controls and saved
    /// with the config as named keys, one per field, under the field's own name.
    /// </summary>
    public class C_DlgItemSetting45
    {
        private MainWindow m_mainWindow;

        /// <summary>
        /// byCmp0ModSel as loaded or defaulted. The window's SMP mode combo, which its display sets
        /// before these controls, resets byCmp0ModSel through the comparator combo's handler, so the
        /// comparator combo is shown from here.
        /// </summary>
        public byte m_byCmp0ModSel;

        public C_DlgItemSetting45()
        {
            m_mainWindow = (MainWindow)Application.Current.MainWindow;
        }

        public void ClearUIContent()
        {
            // The combo boxes of these groups hold their items in the XAML, so no list is emptied.
        }

        /// <summary>
        /// Fills the controls from m_sMotorParamCfg. The groups are copied first, because the
        /// handlers of the controls set here write back into m_sMotorParamCfg.
        /// </summary>
        public void HandleParamDisplay()
        {
            ParamStructureDef.S_HallParamCfg sHall = m_mainWindow.m_sMotorParamCfg.m_sHallParamCfg;
            ParamStructureDef.S_HallLeadAngelMfpCfg sHallLAMfp = m_mainWindow.m_sMotorParamCfg.m_sHallLAMfpCfg;
            ParamStructureDef.S_OhterParamS5Cfg sS5 = m_mainWindow.m_sMotorParamCfg.m_sOtherParamS5Cfg;

            // Hall mode codes 0, 1, 3, 5 and 7 are list positions 0 to 4.
            m_mainWindow.comboBox_HallMode.SelectedIndex = sHall.byHallMd <= 1 ? sHall.byHallMd : (sHall.byHallMd + 1) / 2;
            CheckRadioByValue(sHall.byHall0RevEn, m_mainWindow.radioBtn_Hall0RevDis, m_mainWindow.radioBtn_Hall0RevEn);
            CheckRadioByValue(sHall.byHall1RevEn, m_mainWindow.radioBtn_Hall1RevDis, m_mainWindow.radioBtn_Hall1RevEn);
            CheckRadioByValue(sHall.byHall2RevEn, m_mainWindow.radioBtn_Hall2RevDis, m_mainWindow.radioBtn_Hall2RevEn);
            m_mainWindow.comboBox_HallFgMd.SelectedIndex = sHall.byHallFgMd;
            CheckRadioByValue(sHall.byHallForMd, m_mainWindow.radioBtn_HallForMdDis, m_mainWindow.radioBtn_HallForMDEn);
            CheckRadioByValue(sHall.byHallStaMd, m_mainWindow.radioBtn_HallStaMdDis, m_mainWindow.radioBtn_HallStaMdEn);
            CheckRadioByValue(sHall.byHallCorMd, m_mainWindow.radioBtn_HallCorMdDis, m_mainWindow.radioBtn_HallCorMdEn);
            CheckRadioByValue(sHall.byHallPllEn, m_mainWindow.radioBtn_HallPllDis, m_mainWindow.radioBtn_HallPllEn);
            CheckRadioByValue(sHall.byHallSvMd, m_mainWindow.radioBtn_HallSvMdDis, m_mainWindow.radioBtn_HallSvMdEn);
            m_mainWindow.InitSliderTicks(m_mainWindow.slider_HallLockSel, "Cfg_HallLockSel");
            m_mainWindow.slider_HallLockSel.Value = sHall.fHallLockSel;
            m_mainWindow.slider_HallSwiMd.Value = sHall.byHallSwiMd;
            m_mainWindow.textBlock_HallSwiMd.Text = GetHallSwiStrByIdx(sHall.byHallSwiMd);

            m_mainWindow.slider_HallLa0.Value = sHallLAMfp.byHallLA0;
            m_mainWindow.slider_HallLa125.Value = sHallLAMfp.byHallLA125;
            m_mainWindow.slider_HallLa250.Value = sHallLAMfp.byHallLA250;
            m_mainWindow.slider_HallLa375.Value = sHallLAMfp.byHallLA375;
            m_mainWindow.slider_HallLa500.Value = sHallLAMfp.byHallLA500;
            m_mainWindow.slider_HallLa625.Value = sHallLAMfp.byHallLA625;
            m_mainWindow.slider_HallLa750.Value = sHallLAMfp.byHallLA750;
            m_mainWindow.slider_HallLa875.Value = sHallLAMfp.byHallLA875;
            m_mainWindow.slider_HallLa999.Value = sHallLAMfp.byHallLA999;
            CheckRadioByValue(sHallLAMfp.byMfpEn, m_mainWindow.radioBtn_MfpDis, m_mainWindow.radioBtn_MfpEn);
            m_mainWindow.textBox_MfpEk3.Text = sHallLAMfp.fMfpEk3.ToString();
            CheckRadioByValue(sHallLAMfp.byRdsPu, m_mainWindow.radioBtn_RdsPu0, m_mainWindow.radioBtn_RdsPu1);
            CheckRadioByValue(sHallLAMfp.byOuvpThr, m_mainWindow.radioBtn_OuvpThr0, m_mainWindow.radioBtn_OuvpThr1);

            m_mainWindow.slider_OvpThr.Value = sS5.byOvpThr;
            m_mainWindow.slider_UvpThr.Value = sS5.byUvpThr;
            m_mainWindow.slider_TheCompSel.Value = sS5.byTheCompSel;
            m_mainWindow.slider_LimitSel.Value = sS5.byLimitSel;
            CheckRadioByValue(sS5.byEtcEn, m_mainWindow.radioBtn_EtcEn0, m_mainWindow.radioBtn_EtcEn1);
            CheckRadioByValue(sS5.byPwrFltSel, m_mainWindow.radioBtn_PwrFltSel0, m_mainWindow.radioBtn_PwrFltSel1, m_mainWindow.radioBtn_PwrFltSel2, m_mainWindow.radioBtn_PwrFltSel3);
            CheckRadioByValue(sS5.byITripRe, m_mainWindow.radioBtn_IripRe0, m_mainWindow.radioBtn_IripRe1);
            CheckRadioByValue(sS5.byOcpSel, m_mainWindow.radioBtn_OcpSel0, m_mainWindow.radioBtn_OcpSel1, m_mainWindow.radioBtn_OcpSel2, m_mainWindow.radioBtn_OcpSel3);
            CheckRadioByValue(sS5.byOcpMod, m_mainWindow.radioBtn_OcpMod0, m_mainWindow.radioBtn_OcpMod1);
            m_mainWindow.textBox_OcpDa.Text = sS5.byOcpDa.ToString();
            m_mainWindow.ShowOcpDaVoltage();
            m_mainWindow.comboBox_CmpModeSel.SelectedIndex = m_byCmp0ModSel;
            CheckRadioByValue(sS5.byDirInv, m_mainWindow.radioBtn_DirInv0, m_mainWindow.radioBtn_DirInv1);
            CheckRadioByValue(sS5.byDirEn0, m_mainWindow.radioBtn_DirEn00, m_mainWindow.radioBtn_DirEn01);
            CheckRadioByValue(sS5.byUdcBwEn, m_mainWindow.radioBtn_udcBwDis, m_mainWindow.radioBtn_udcBwEn);
            m_mainWindow.slider_udcBW.Value = sS5.byUdcBw;
            // The limit switch goes first: its handler may pin or lift the trip level.
            m_mainWindow.com_LimitEn.SelectedIndex = sS5.byLimitEn;
            m_mainWindow.slider_LimitITrip.Value = sS5.byLimitITrip;
        }

        /// <summary>
        /// Checks the button at the value's position; a value past the last button checks the last.
        /// </summary>
        private static void CheckRadioByValue(byte byValue, params RadioButton[] aRadioBtn)
        {
            aRadioBtn[Math.Min(byValue, aRadioBtn.Length - 1)].IsChecked = true;
        }

        /// <summary>
        /// Hands every field of the three groups to the window's config as named keys.
        /// </summary>
        public void UpdateUIDataToUserCfg()
        {
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            AddGroupToDict(dicParam, m_mainWindow.m_sMotorParamCfg.m_sHallParamCfg);
            AddGroupToDict(dicParam, m_mainWindow.m_sMotorParamCfg.m_sHallLAMfpCfg);
            AddGroupToDict(dicParam, m_mainWindow.m_sMotorParamCfg.m_sOtherParamS5Cfg);
            m_mainWindow.commonConfigSetting.SetParamDict(dicParam);
        }

        private static void AddGroupToDict<T>(Dictionary<string, string> dicParam, T sGroup)
        {
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                dicParam[field.Name] = Convert.ToString(field.GetValue(sGroup), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Reads the three groups back from the config file that the window has just loaded. A key
        /// the file lacks leaves its field as it was.
        /// </summary>
        public void OpenSpecifyConfig(string filename)
        {
            ParamStructureDef sMotorParamCfg = m_mainWindow.m_sMotorParamCfg;
            sMotorParamCfg.m_sHallParamCfg = GetGroupFromCfg(sMotorParamCfg.m_sHallParamCfg);
            sMotorParamCfg.m_sHallLAMfpCfg = GetGroupFromCfg(sMotorParamCfg.m_sHallLAMfpCfg);
            sMotorParamCfg.m_sOtherParamS5Cfg = GetGroupFromCfg(sMotorParamCfg.m_sOtherParamS5Cfg);
            m_byCmp0ModSel = sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel;
        }

        private T GetGroupFromCfg<T>(T sGroup)
        {
            // The group is a struct, so its fields are set on a boxed copy that is returned.
            object objGroup = sGroup;
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                string strValue = m_mainWindow.commonConfigSetting.GetValue(field.Name);
                if (strValue != null)
                {
                    field.SetValue(objGroup, Convert.ChangeType(strValue, field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            return (T)objGroup;
        }

        /// <summary>
        /// Register code of a hall lock selection value: its position in the Cfg_HallLockSel tick
        /// list; a value not in the list gives 0.
        /// </summary>
        public byte GetHallLockSelByIdx(float fHallLockSel)
        {
            return m_mainWindow.GetTickIdxByValue("Cfg_HallLockSel", fHallLockSel);
        }

        /// <summary>
        /// Text shown beside the hall switch mode slider. The code has no names for the eight
        /// modes, so the mode number is shown, as the other code sliders show theirs.
        /// </summary>
        public string GetHallSwiStrByIdx(byte byHallSwiMd)
        {
            return byHallSwiMd.ToString();
        }
    }
}
