/*
 * Copies the motor configuration held in m_sMotorParamCfg onto the window's controls, and reads
 * the editable part of it back. HandleParamDisplay walks the configuration group by group. List
 * boxes get their entries from resource strings before their selected index is set from a stored
 * byte. Radio groups are checked from stored codes. Sliders get their range and ticks through
 * InitSliderTicks before any value is put on them. ConverUIToParam runs the other way: it parses
 * the text shown and turns checked radio buttons back into codes through GetCheckedIdx, whose
 * button order matches the order in which the display tests each code. The two methods share
 * m_sMotorParamCfg and m_byPreCtrlMode, and the read-back parses text that the display has already
 * filled in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using TelviLix.Config;
using TelviLix.Protocol;
using TelviLix.Common;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;

namespace TelviLix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fills the controls from m_sMotorParamCfg and returns 0 on its only path. Each list box
        /// has its entries appended with Items.Add before its SelectedIndex is set, because the
        /// stored byte is a zero-based position in that list. The entries are appended, not
        /// replaced, each time this runs. Two-button radio groups treat 0 as the first button and
        /// any other value as the second.
        /// </summary>
        private int HandleParamDisplay()//1、配置参数显示
        {
            //电机参数设置
            textBox_JiDuiShu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu.ToString();

            //电阻
            textBox_DianZu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu.ToString();

            //电感
            textBox_DianGan.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan.ToString("F07");

            //反电动势
            textBox_FanDianDongShi.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi.ToString("F07");

            //采样电阻
            textBox_CaiYandDianZu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu.ToString();

            //放大倍数
            comboBox_FanDaBeiShu.Items.Add((string)FindResource("FanDaBeiShu1"));
            comboBox_FanDaBeiShu.Items.Add((string)FindResource("FanDaBeiShu2"));
            comboBox_FanDaBeiShu.Items.Add((string)FindResource("FanDaBeiShu3"));
            comboBox_FanDaBeiShu.Items.Add((string)FindResource("FanDaBeiShu4"));
            // byFanDaBeiShu is a zero-based position in the four entries just added: 0 selects the
            // FanDaBeiShu1 text and 3 the FanDaBeiShu4 text.
            comboBox_FanDaBeiShu.SelectedIndex = m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu;

            //RV
            textBox_RV.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV.ToString();

            HandleOuvpThrDisplay();

            //VDC_ADJ_65
            if (m_sMotorParamCfg.m_sMotorParamHwCfg.byVdcAdj == 0)
                radioButton_VdcAdj12.IsChecked = true;
            else
                radioButton_VdcAdj65.IsChecked = true;

            //采样方式
            comboBox_SMPMode.Items.Add((string)FindResource("Cfg_FocSmpMode0"));
            comboBox_SMPMode.Items.Add((string)FindResource("Cfg_FocSmpMode1"));
            comboBox_SMPMode.Items.Add((string)FindResource("Cfg_FocSmpMode2"));
            // bySMPMode indexes the three Cfg_FocSmpMode entries, so its meaningful codes are 0 to
            // 2.
            comboBox_SMPMode.SelectedIndex = m_sMotorParamCfg.m_sFocParamCfg.bySMPMode;

            //DQ轴SMO
            if (m_sMotorParamCfg.m_sFocParamCfg.byPllSmoEn == 0)
                radioButton_PllSmo_Dis.IsChecked = true;
            else
                radioButton_PllSmo_En.IsChecked = true;

            //DQ轴PLL
            if (m_sMotorParamCfg.m_sFocParamCfg.byStaPllEn == 0)
                radioButton_StaPll_Dis.IsChecked = true;
            else
                radioButton_StaPll_En.IsChecked = true;

            //DQ轴添加低通
            cmb_SegEn.SelectedIndex = m_sMotorParamCfg.m_sFocParamCfg.bySeg7En;

            //高速ATAN2
            if (m_sMotorParamCfg.m_sFocParamCfg.byAtanEn == 0)
                radioButton_Atan_Dis.IsChecked = true;
            else
                radioButton_Atan_En.IsChecked = true;

            //基准频率
            string strName = "Cfg_FocFreqBase";
            // wFreqBase is kept in a local so that the slider's range can be set from the
            // Cfg_FocFreqBase ticks before the value is applied.
            ushort wValue = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            InitSliderTicks(slider_BaseFreq, strName);
            // This is assigned after InitSliderTicks because a Slider coerces Value into
            // Minimum..Maximum. Setting it before the range is in place could clamp it to the
            // slider's earlier limits.
            slider_BaseFreq.Value = wValue;

            //SAMPLE TIME
            strName = "Cfg_FocSampleTime";
            InitSliderTicks(slider_SampleTime, strName);
            // Only the range is set on this slider. The stored value goes to the text block beside
            // it, and ConverUIToParam parses that text block, not the slider. The same split holds
            // for the spd bandwidth, EBW mode, lead angle, EK number and DTSEL sliders below.
            txtBlock_SampleTime.Text = m_sMotorParamCfg.m_sFocParamCfg.bySampleTime.ToString();

            //转速闭环输出滤波
            strName = "Cfg_FocSPDBw";
            InitSliderTicks(slider_SPDBw, strName);
            txtBlock_SpdBw.Text = m_sMotorParamCfg.m_sFocParamCfg.bySpdBw.ToString();

            //EBWMODE
            strName = "Cfg_FocEBwMode";
            InitSliderTicks(slider_EBWMode, strName);
            txtBlock_EBwMode.Text = m_sMotorParamCfg.m_sFocParamCfg.byEbwMode.ToString();

            //LEADANGLESET
            strName = "Cfg_FocLeadAngleSet";
            InitSliderTicks(slider_LeadAngle, strName);
            // The float is written with ToString() and read back with float.Parse. Both use the
            // current culture, so the decimal separator matches on the way out and on the way back
            // in.
            txtBlock_LeadAngle.Text = m_sMotorParamCfg.m_sFocParamCfg.fLeadAngleSet.ToString();

            //EKNUM
            strName = "Cfg_FocEknum";
            InitSliderTicks(slider_EKNum, strName);
            txtBlock_EKNum.Text = m_sMotorParamCfg.m_sFocParamCfg.byEkNum.ToString();

            //TSMIN
            txtBlock_TSMIN.Text = m_sMotorParamCfg.m_sFocParamCfg.byTSMIN.ToString();

            //DTSEL
            strName = "Cfg_FocDTSEL";
            InitSliderTicks(slider_DTSEL, strName);
            txtBlock_DTSEL.Text = m_sMotorParamCfg.m_sFocParamCfg.fDTSEL.ToString();

            //KSILD
            txtBlock_KSILDE.Text = m_sMotorParamCfg.m_sFocParamCfg.byKSILDE.ToString();

            //EBW
            textBox_EBw.Text = m_sMotorParamCfg.m_sFocParamCfg.wEbw.ToString();

            //AtBW
            textBox_AtoBw.Text = m_sMotorParamCfg.m_sFocParamCfg.fAtoBw.ToString();
            comboBox_RPDAlign.Items.Add((string)FindResource("Cfg_AlignIPDEn0"));
            comboBox_RPDAlign.Items.Add((string)FindResource("Cfg_AlignIPDEn1"));
            comboBox_RPDAlign.Items.Add((string)FindResource("Cfg_AlignIPDEn2"));
            comboBox_RPDAlign.Items.Add((string)FindResource("Cfg_AlignIPDEn3"));
            comboBox_RPDAlign.Items.Add((string)FindResource("Cfg_AlignIPDEn4"));
            // byRpdAlignEn is a position among the five Cfg_AlignIPDEn entries, 0 to 4. The same
            // code is handed to HandleAlignDisplay after the other alignment controls have their
            // values.
            comboBox_RPDAlign.SelectedIndex = m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn; //RPD Align Config
            byte byValue;
            byValue = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty;
            // This slider's range is not set in this method, so the byte lands within whatever
            // Minimum and Maximum the slider already has. The raw byte, not the coerced slider
            // value, is what HandleAlignDutyDisplay receives.
            slider_AlignDuty.Value = byValue;
            HandleAlignDutyDisplay(byValue);

            // byValue is reused for the alignment time, in the same slider-then-helper order as
            // the duty.
            byValue = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignTime;
            slider_AlignTime.Value = byValue;
            HandleAlignTimeDisplay(byValue);

            // The RPD radio pairs follow the two-button rule: 0 checks the first button and any
            // nonzero code checks the second. GetCheckedIdx turns them back into 0 or 1, so a
            // stored 5 comes back as 1.
            if (m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10==0)
                radioBtn_RPD10_6us.IsChecked = true;
            else
                radioBtn_RPD10_4us.IsChecked = true;

            if (m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11 == 0)
                radioBtn_RPD11_2us.IsChecked = true;
            else
                radioBtn_RPD11_4us.IsChecked = true;

            // byRPD123_2 is shown as decimal text, and ConverUIToParam reads it back from this
            // same text block with byte.Parse.
            textBlock_RPD12.Text = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD123_2.ToString();

            if (m_sMotorParamCfg.m_sIpdAlignCfg.byRPD20 == 0)
                radioBtn_RPD20_6us.IsChecked = true;
            else
                radioBtn_RPD20_4us.IsChecked = true;

            if(m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn==0)
                radioBtn_RvsAlignEn0.IsChecked = true;
            else
                radioBtn_RvsAlignEn1.IsChecked = true;

            textBlock_RPD21.Text = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21.ToString();

            // This is called last in the alignment group, with the same byRpdAlignEn code that
            // selected comboBox_RPDAlign, once every alignment control has been set.
            HandleAlignDisplay(m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn);

            //控制模式
            comboBox_ContrlMode.Items.Add((string)FindResource("Cfg_RunControlMode0"));
            comboBox_ContrlMode.Items.Add((string)FindResource("Cfg_RunControlMode1"));
            comboBox_ContrlMode.Items.Add((string)FindResource("Cfg_RunControlMode2"));
            comboBox_ContrlMode.Items.Add((string)FindResource("Cfg_RunControlMode3"));
            // byControlMode selects among four Cfg_RunControlMode entries. The same byte is used
            // again later as byCurveCtrlMode for the curve speed display.
            comboBox_ContrlMode.SelectedIndex = m_sMotorParamCfg.m_sStartCfg.byControlMode;

            //启动电流
            textBox_StartCurrent.Text = m_sMotorParamCfg.m_sStartCfg.fStartCurrent.ToString();

             //Pwm Amplitude
            InitPwrAmpSel(); 


            //开环启动电频加速率EFREQ_ACCx
            strName = "Cfg_StartEfreqAcc";
            InitSliderTicks(slider_EFreQAcc, strName);
            // The acceleration code is shown as text. ConverUIToParam parses this text block with
            // byte.Parse, so the slider position is not what gets stored.
            textBlock_EFreQAcc.Text = m_sMotorParamCfg.m_sStartCfg.byFocEfreqAccx.ToString();

            //开环启动最小频率EFREQ_MIN
            strName = "Cfg_StartEfreqMin";
            InitSliderTicks(slider_EFreQMin, strName);
            textBlock_EFreQMin.Text = m_sMotorParamCfg.m_sStartCfg.fFocEfreqMinx.ToString();

            //开环加速倍率
            if (m_sMotorParamCfg.m_sStartCfg.byCloSpeed == 0)
                radioButton_CloSpeed_1x.IsChecked = true;
            else if (m_sMotorParamCfg.m_sStartCfg.byCloSpeed == 1)
                radioButton_CloSpeed_2x.IsChecked = true;
            else if (m_sMotorParamCfg.m_sStartCfg.byCloSpeed == 2)
                radioButton_CloSpeed_4x.IsChecked = true;
            else
                radioButton_CloSpeed_0x.IsChecked = true;

            //开环倍率退出hold
            if (m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold == 0)
                radioButton_EFreQHold_1x.IsChecked = true;
            else if (m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold == 1)
                radioButton_EFreQHold_2x.IsChecked = true;
            else if (m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold == 2)
                radioButton_EFreQHold_4x.IsChecked = true;
            else
                radioButton_EFreQHold_8x.IsChecked = true;

            //****强制过渡时间****
            if (m_sMotorParamCfg.m_sRunCfg.byStaIncTime == 0)
                radioButton_StaIncTime_1s.IsChecked = true;
            else if (m_sMotorParamCfg.m_sRunCfg.byStaIncTime == 1)
                radioButton_StaIncTime_2s.IsChecked = true;
            else if (m_sMotorParamCfg.m_sRunCfg.byStaIncTime == 2)
                radioButton_StaIncTime_4s.IsChecked = true;
            else
                radioButton_StaIncTime_6s.IsChecked = true;

            //DQ轴积分步进增量
            strName = "Cfg_RunStbInc";
            // The four-button radio groups above compare the code with 0, 1 and 2, and check the
            // last button for anything else. For byCloSpeed the last button is the 0x one, so a
            // stored 7 shows as 0x. ConverUIToParam lists the buttons in that same order, so it
            // writes this back as 3. Likewise byStaIncTime = 2 checks the 4s button and returns as
            // 2.
            InitSliderTicks(slider_StbInc, strName);
            textBlock_StbInc.Text = m_sMotorParamCfg.m_sRunCfg.byStbInc.ToString();

            //强制过渡阶段的步进幅度
            strName = "Cfg_RunStaInc";
            InitSliderTicks(slider_StaInc, strName);
            textBlock_StaInc.Text = m_sMotorParamCfg.m_sRunCfg.byStaInc.ToString();

            //D轴无电流
            textBox_DQKp.Text = m_sMotorParamCfg.m_sRunCfg.fDqKp.ToString();
            textBox_DQKi.Text = m_sMotorParamCfg.m_sRunCfg.fDqKi.ToString();

            //轴无电流
            textBox_WKp.Text = m_sMotorParamCfg.m_sRunCfg.fWKp.ToString();
            // Both gain pairs are plain float text, shown with ToString() and parsed back with
            // float.Parse.
            textBox_WKi.Text = m_sMotorParamCfg.m_sRunCfg.fWKi.ToString();

            //SPDCTRLMD ==3
            if (m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd == 3)
            {
                //基于clock的PWMOFFHYS
                if (m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhysClk == 0)
                    radioButton_PwmOnOffhys0.IsChecked = true;
                else
                    radioButton_PwmOnOffhys1.IsChecked = true;
            }
            else
            {
                //基于计数器的PWMOFFHYS
                if (m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhys == 0)
                    radioButton_PwmOnOffhys0.IsChecked = true;
                else
                    radioButton_PwmOnOffhys1.IsChecked = true;
            }
            //基于SVPWM电流采样死区滞回长度及模式切换长度
            strName = "Cfg_RunTblock";
            // The two PwmOnOffhys buttons above show byPwmOnoffhysClk when the stored bySpdCtrlMd
            // is 3, and byPwmOnoffhys otherwise. ConverUIToParam tests the stored bySpdCtrlMd
            // again, not the list box, when choosing which field receives the buttons.
            InitSliderTicks(slider_tblock, strName);
            // Unlike the text-block sliders, this slider's own Value holds the setting.
            // ConverUIToParam casts it back to byte.
            slider_tblock.Value = m_sMotorParamCfg.m_sRunCfg.byTBlock;

            //CHIP毛刺方式选择
            if (m_sMotorParamCfg.m_sRunCfg.byGliBlkEn == 0)
                radioBtn_GliBlkEn0.IsChecked = true;
            else
                radioBtn_GliBlkEn1.IsChecked = true;

            //低速处理使能
            if (m_sMotorParamCfg.m_sRunCfg.byLowSpdEn == 0)
                radioBtn_LowSpdEn0.IsChecked = true;
            else
                radioBtn_LowSpdEn1.IsChecked = true;

            //PWM滤波使能
            if (m_sMotorParamCfg.m_sRunCfg.byPwmFltEn == 0)
                radioBtn_PwmFltEn0.IsChecked = true;
            else
                radioBtn_PwmFltEn1.IsChecked = true;

            //电流采样方式
            if (m_sMotorParamCfg.m_sRunCfg.byItripSrc == 0)
                radioBtn_ItripSrc0.IsChecked = true;
            else
                radioBtn_ItripSrc1.IsChecked = true;

            //************风机处理Start************
            //负反馈功能模式
            comboBox_RSDMode.Items.Add((string)FindResource("Cfg_WindRSDMode0"));
            comboBox_RSDMode.Items.Add((string)FindResource("Cfg_WindRSDMode1"));
            // byRsdMode indexes two entries, 0 or 1. ConverUIToParam reads it back through
            // SelectedIndex.
            comboBox_RSDMode.SelectedIndex = m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode; 

            //静止转速判断
            DoubleCollection fStaSpdSiderTicks = new DoubleCollection();
            // The ticks 0 through 7 are built in code rather than taken from a resource, which
            // gives slider_StaticSpeed eight stops from 0 to 7.
            for (uint i = 0; i < 8; i++)
            {
                fStaSpdSiderTicks.Add(i);
            }
            InitSliderTicks(slider_StaticSpeed, fStaSpdSiderTicks);
            textBlock_StaticSpeed.Text = m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed.ToString();
            // GetFreqBaseLevel's int result is narrowed to byte for UpdateStatisSpeedSliderValue,
            // which also receives dStaticSpeed. The text block keeps the double as text, and
            // ConverUIToParam parses it back with double.Parse.
            int iFreqbaseOld = GetFreqBaseLevel();
            UpdateStatisSpeedSliderValue((byte)iFreqbaseOld, m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed);

            //反风停刹使能
            comboBox_RsdBrakeEn.Items.Add((string)FindResource("Cfg_UserEnable0"));
            comboBox_RsdBrakeEn.Items.Add((string)FindResource("Cfg_UserEnable1"));
            // byRsdBrakeEn picks one of the two Cfg_UserEnable entries. This selection is not read
            // back in ConverUIToParam.
            comboBox_RsdBrakeEn.SelectedIndex = m_sMotorParamCfg.m_sWindHandleCfg.byRsdBrakeEn;

            //用于自然风转正判断静止转速值=0.5+0.5*(FORWARD_STASPEED+1)
            if (m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed == 0)
                radioBtn_ForwardStaSpeed_1x.IsChecked = true;
            else if (m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed == 1)
                radioBtn_ForwardStaSpeed_2x.IsChecked = true;
            else if (m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed == 2)
                radioBtn_ForwardStaSpeed_4x.IsChecked = true;
            else
                radioBtn_ForwardStaSpeed_8x.IsChecked = true;
                                
            //反转刹车速度对应转速值=3+0.5*SLOWSPEED
            strName = "Cfg_WindRevBrakeSpeed";
            InitSliderTicks(slider_ReverseBrakeSpeed, strName);
            // The slider and the text block both receive byRevBrakeSpeed. The slider's range comes
            // from Cfg_WindRevBrakeSpeed, so a code outside it is clamped on the slider but
            // appears unchanged in the text.
            slider_ReverseBrakeSpeed.Value = m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed;
            textBlock_ReverseBrakeSpeed.Text = m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed.ToString();

            // This runs after both controls hold the code.
            DisplayReverseBrakeSpeedText();
            //************风机处理End************

            //************保护设置Start************
            //故障自恢复次数
            comboBox_FaultRestoreTimes.Items.Add((string)FindResource("Cfg_PtFaultRestoreTimes0"));
            comboBox_FaultRestoreTimes.Items.Add((string)FindResource("Cfg_PtFaultRestoreTimes1"));
            comboBox_FaultRestoreTimes.Items.Add((string)FindResource("Cfg_PtFaultRestoreTimes2"));
            comboBox_FaultRestoreTimes.Items.Add((string)FindResource("Cfg_PtFaultRestoreTimes3"));
            // byFaultRecovTimes indexes four entries, 0 to 3. Like most list selections in this
            // method, it is not read back in ConverUIToParam.
            comboBox_FaultRestoreTimes.SelectedIndex = m_sMotorParamCfg.m_sProtectCfg.byFaultRecovTimes; 

            //节能RPD检测使能
            if (m_sMotorParamCfg.m_sProtectCfg.byLock0 == 0)
                radioBtn_Lock0Dis.IsChecked = true;
            else
                radioBtn_Lock0En.IsChecked = true;

            //强拉错相处理使能
            if (m_sMotorParamCfg.m_sProtectCfg.byLock1 == 0)
                radioBtn_Lock1Dis.IsChecked = true;
            else
                radioBtn_Lock1En.IsChecked = true;

            //转速异常处理使能
            if (m_sMotorParamCfg.m_sProtectCfg.byLock2 == 0)
                radioBtn_Lock2Dis.IsChecked = true;
            else
                radioBtn_Lock2En.IsChecked = true;

            //失相使能
            if (m_sMotorParamCfg.m_sProtectCfg.byLossPhaseEn == 0)
                radioBtn_LossPhaseDis.IsChecked = true;
            else
                radioBtn_LossPhaseEn.IsChecked = true;

            //堵转频率的最小转速
            textBox_LockMinSpeed.Text = m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed.ToString();

            //堵转的频率最大转速
            textBox_LockMaxSpeed.Text = m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed.ToString();

            //LP的正常电流
            textBox_LPNorhCur.Text = m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent.ToString();

            //堵转EMF采样阈值
            strName = "Cfg_PtLockEmfThd";
            InitSliderTicks(slider_LockEmfThd, strName);
            // byLockEmfThd is shown as decimal text and returned by byte.Parse of this text block.
            textBlock_LockEmfThd.Text = m_sMotorParamCfg.m_sProtectCfg.byLockEmfThd.ToString();

            //扫频堵转电动势检测阈值
            strName = "Cfg_PtLockEmf";
            InitSliderTicks(slider_LockEmf, strName);
            // fLockEmf is written to the text box here. ConverUIToParam takes it from
            // slider_LockEmf's Value, whose range is set from Cfg_PtLockEmf just above.
            TextBox_LockEmf.Text= m_sMotorParamCfg.m_sProtectCfg.fLockEmf.ToString();
            //************保护设置End************

            //************其他Start************
            //转速控制方式
            comboBox_SpdCtrlMD.Items.Add((string)FindResource("Cfg_OtherSpdCtrlMD0"));
            comboBox_SpdCtrlMD.Items.Add((string)FindResource("Cfg_OtherSpdCtrlMD1"));
            comboBox_SpdCtrlMD.Items.Add((string)FindResource("Cfg_OtherSpdCtrlMD2"));
            comboBox_SpdCtrlMD.Items.Add((string)FindResource("Cfg_OtherSpdCtrlMD3"));
            // bySpdCtrlMd also decides which hysteresis field the PwmOnOffhys buttons showed
            // earlier in this method.
            comboBox_SpdCtrlMD.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd; 

            //快速停止
            if (m_sMotorParamCfg.m_sOhterCfg.byQuickSta == 0)
                radioBtn_QuickStaDis.IsChecked = true;
            else
                radioBtn_QuickStaEn.IsChecked = true;

            //PWM启动时钟选择
            comboBox_StartClk.Items.Add((string)FindResource("Cfg_OtherStartClk0"));
            comboBox_StartClk.Items.Add((string)FindResource("Cfg_OtherStartClk1"));
            comboBox_StartClk.Items.Add((string)FindResource("Cfg_OtherStartClk2"));
            comboBox_StartClk.Items.Add((string)FindResource("Cfg_OtherStartClk3"));
            comboBox_StartClk.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.byStartClk;

            //凤压分频系数
            comboBox_FgDiv.Items.Add((string)FindResource("Cfg_OtherFGDiv0"));
            // The PWM start clock, FG divider, FG multiplier and FG read-mode lists each have four
            // entries, so their stored codes range from 0 to 3. None of these selections is read
            // back in ConverUIToParam.
            comboBox_FgDiv.Items.Add((string)FindResource("Cfg_OtherFGDiv1"));
            comboBox_FgDiv.Items.Add((string)FindResource("Cfg_OtherFGDiv2"));
            comboBox_FgDiv.Items.Add((string)FindResource("Cfg_OtherFGDiv3"));
            comboBox_FgDiv.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.byFgDiv;

            //凤压倍频系数
            comboBox_FgMul.Items.Add((string)FindResource("Cfg_OtherFGMul0"));
            comboBox_FgMul.Items.Add((string)FindResource("Cfg_OtherFGMul1"));
            comboBox_FgMul.Items.Add((string)FindResource("Cfg_OtherFGMul2"));
            comboBox_FgMul.Items.Add((string)FindResource("Cfg_OtherFGMul3"));
            comboBox_FgMul.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.byFgMul;

            //凤压采样方式
            comboBox_FgRdMd.Items.Add((string)FindResource("Cfg_OtherFgRdMd0"));
            comboBox_FgRdMd.Items.Add((string)FindResource("Cfg_OtherFgRdMd1"));
            comboBox_FgRdMd.Items.Add((string)FindResource("Cfg_OtherFgRdMd2"));
            comboBox_FgRdMd.Items.Add((string)FindResource("Cfg_OtherFgRdMd3"));
            comboBox_FgRdMd.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.byFgRdMd;

            //凤压Idle
            if (m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet == 0)
                radioBtn_FgIdleSetDis.IsChecked = true;
            else
                radioBtn_FgIdleSetEn.IsChecked = true;
            //************其他End************

            //************拓展功能Start************
            //拓展配置phy寄存器方式
            comboBox_SpeedVSet.Items.Add((string)FindResource("Cfg_ExtendCfgSpeedVSet0"));
            comboBox_SpeedVSet.Items.Add((string)FindResource("Cfg_ExtendCfgSpeedVSet1"));
            comboBox_SpeedVSet.Items.Add((string)FindResource("Cfg_ExtendCfgSpeedVSet2"));
            comboBox_SpeedVSet.Items.Add((string)FindResource("Cfg_ExtendCfgSpeedVSet3"));
            // bySpeedVSet is one of the three list selections that ConverUIToParam does read back,
            // through SelectedIndex cast to byte.
            comboBox_SpeedVSet.SelectedIndex = m_sMotorParamCfg.m_sExtendCfg.bySpeedVSet;

            //VREFSEL
            if (m_sMotorParamCfg.m_sExtendCfg.byVRefSel == 0)
                radioBtn_45V.IsChecked = true;
            else if (m_sMotorParamCfg.m_sExtendCfg.byVRefSel == 1)
                radioBtn_50V.IsChecked = true;
            else if (m_sMotorParamCfg.m_sExtendCfg.byVRefSel == 2)
                radioBtn_30V.IsChecked = true;
            else
                radioBtn_40V.IsChecked = true;

            //限制转速
            textBox_LimitSpeed.Text = m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed.ToString();

            // Register bytes are shown as two uppercase hex digits, so 10 becomes "0A".
            // ConverUIToParam reads them with Convert.ToByte(text, 16): "0A" returns 10, and text
            // above "FF" throws OverflowException.
            textBox_RegBC.Text = m_sMotorParamCfg.m_sExtendCfg.byAddr_BC.ToString("X02");
            textBox_RegBD.Text = m_sMotorParamCfg.m_sExtendCfg.byAddr_BD.ToString("X02");

            //停机风压检测时间
            if (m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel == 0)
                radioBtn_04s.IsChecked = true;
            else if (m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel == 1)
                radioBtn_08s.IsChecked = true;
            else if (m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel == 2)
                radioBtn_12s.IsChecked = true;
            else
                radioBtn_16s.IsChecked = true;
            //************拓展功能End************

            //曲线两段 控制方式 速度设置
            byte byCurveCtrlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            // m_byPreCtrlMode holds byPreCtrlMode while the window shows this configuration.
            // ConverUIToParam copies the field back into m_sTargetSpdCurve, so whatever the field
            // holds at that moment is what gets stored.
            m_byPreCtrlMode = m_sMotorParamCfg.m_sTargetSpdCurve.byPreCtrlMode;

            // The curve speed display is driven by byControlMode from the start settings, the same
            // byte that selected comboBox_ContrlMode.
            HandleCurveCfgSpeedDisplay(byCurveCtrlMode);

            //600KHz 防抖滤波动态配置
            InitSliderTicks (slider_XMax, 0, 127, 1);
            // slider_XMax gets a fixed range of 0 to 127 with a step of 1, set twice with the same
            // arguments. A byX_Max above 127 is clamped to 127 on the slider.
            InitSliderTicks(slider_XMax, 0,127,1);
            slider_XMax.Value = m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max;

            //XON0
            strName = "Cfg_CurveCfgXON0"; 
            InitSliderTicks(slider_XON0, strName);
            // XON0 and XON appear in text boxes whose sliders take their ranges from resources.
            // Neither value is read back in ConverUIToParam.
            textBox_XON0.Text = m_sMotorParamCfg.m_sTargetSpdCurve.byXON0.ToString();
            
            //XON
            strName = "Cfg_CurveCfgXON";
            InitSliderTicks(slider_XON, strName);
            textBox_XON.Text = m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON.ToString();

            // This is called after the curve controls and m_byPreCtrlMode have been set.
            HandleCtrlModeCurveShow();

            // Four temperature labels are built for each list. With iChoseTemp running from 0 to
            // 3, the LTP list gets 90, 95, 100 and 105 ℃, and the OTP list gets 115, 120, 125 and
            // 130 ℃.
            uint iOtpAdj = 0, iLtpAdj=0, iChoseTemp = 0;
            for (iChoseTemp = 0; iChoseTemp < 4; iChoseTemp++)
            {
                iLtpAdj = 90 + 5 * iChoseTemp;
                iOtpAdj = 115 + 5 * iChoseTemp;
                comboBox_OtpAdj.Items.Add(iOtpAdj.ToString() + "℃");
                comboBox_LtpAdj.Items.Add(iLtpAdj.ToString() + "℃");
            }
            // byOtpAdj and byLtpAdj are positions in those lists, so byOtpAdj = 2 selects "125℃"
            // and byLtpAdj = 2 selects "100℃".
            comboBox_OtpAdj.SelectedIndex = (int)m_sMotorParamCfg.m_sProtectCfg.byOtpAdj;
            comboBox_LtpAdj.SelectedIndex = (int)m_sMotorParamCfg.m_sProtectCfg.byLtpAdj;

            //保力转速闭环回退使能
            comboBox_SlpDis.Items.Add((string)FindResource("Cfg_UserEnable0"));
            comboBox_SlpDis.Items.Add((string)FindResource("Cfg_UserEnable1"));
            // bySlpDis picks one of the two Cfg_UserEnable entries, 0 or 1.
            comboBox_SlpDis.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.bySlpDis;

            // The helper object's own HandleParamDisplay runs at this point, after the temperature
            // lists and before the user configuration group is filled.
            m_clsDlgItemSet45.HandleParamDisplay();

            //************用户配置Start************
            //转速控制
            strName = "Cfg_UserCfgSpdCtrl";
            InitSliderTicks(slider_SpdCtrl, strName);
            // The speed control value goes to the text box, and ConverUIToParam reads it from
            // there with byte.Parse. The slider only receives its Cfg_UserCfgSpdCtrl range.
            textBox_SpdCtrl.Text = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl.ToString();

            //调试模式
            if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd == 0)
                radioBtn_dbgmd0.IsChecked = true;
            else if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd == 1)
                radioBtn_dbgmd1.IsChecked = true;
            else if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd == 2)
                radioBtn_dbgmd2.IsChecked = true;
            else
                radioBtn_dbgmd3.IsChecked = true;

            //电机方向
            if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir == 0)
                radioBtn_MotorDirDis.IsChecked = true;
            else
                radioBtn_MotorDirEn.IsChecked = true;

            //PWM使能
            if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byPwmEn == 0)
                radioBtn_PwmDis.IsChecked = true;
            else
                radioBtn_PwmEn.IsChecked = true;

            //FOC调试输出
            comboBox_FocDebug12.Items.Add((string)FindResource("Cfg_UserCfgFDS000"));
            comboBox_FocDebug12.Items.Add((string)FindResource("Cfg_UserCfgFDS001"));
            comboBox_FocDebug12.Items.Add((string)FindResource("Cfg_UserCfgFDS010"));
            comboBox_FocDebug12.Items.Add((string)FindResource("Cfg_UserCfgFDS011"));
            comboBox_FocDebug12.Items.Add((string)FindResource("Cfg_UserCfgFDS0100"));
            comboBox_FocDebug12.Items.Add((string)FindResource("Cfg_UserCfgFDS0101"));
            // byFDS0 indexes six entries, 0 to 5, and byFDS1 indexes five, 0 to 4. Neither debug
            // selection is read back in ConverUIToParam.
            comboBox_FocDebug12.SelectedIndex = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS0;

            comboBox_FocDebug34.Items.Add((string)FindResource("Cfg_UserCfgFDS100"));
            comboBox_FocDebug34.Items.Add((string)FindResource("Cfg_UserCfgFDS101"));
            comboBox_FocDebug34.Items.Add((string)FindResource("Cfg_UserCfgFDS110"));
            comboBox_FocDebug34.Items.Add((string)FindResource("Cfg_UserCfgFDS111"));
            comboBox_FocDebug34.Items.Add((string)FindResource("Cfg_UserCfgFDS1100"));
            comboBox_FocDebug34.SelectedIndex = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS1;

            //从机ID
            byValue = 0;
            // The slave ID box always shows "0x00", because byValue is set to 0 here rather than
            // taken from the configuration.
            string strText = string.Format("0x{0:X2}", byValue);
            textBox_SlvID.Text = strText;

            //UID1
            byValue = m_sMotorParamCfg.m_sUserStatusInfoCfg.UID1;
            // UID1 is formatted as "0x" followed by two hex digits, so 60 shows as "0x3C".
            // Convert.ToByte with base 16 accepts that prefix, which lets ConverUIToParam parse
            // textBox_UID1 back to 60.
            strText = string.Format("0x{0:X2}", byValue);
            textBox_UID1.Text = strText;
            // The same text also goes to textBox_SetChipID, which ConverUIToParam does not read.
            textBox_SetChipID.Text = strText;
            //************用户配置End************

            //************开关机测试Start************
            textBox_StartDuty.Text = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty.ToString();
            textBox_StartDurationTime.Text = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration.ToString();
            textBox_StopDuty.Text = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty.ToString();
            textBox_StopDurationTime.Text = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration.ToString();
            textBox_TotalOnOffCnt.Text = m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt.ToString();
            // The done and fail counters start at "0" instead of a stored value. Only the total
            // comes from wTotalSetCnt.
            textBox_DoneCnt.Text = "0";
            textBox_FailCnt.Text = "0";
            //************开关机测试End************

            HandleSet6ParamDisplay();

            return 0;
        }

        /// <summary>
        /// Reads the screen back into m_sMotorParamCfg, the inverse of HandleParamDisplay, for the
        /// settings whose controls have no handler that stores them on change. Each edit box holds
        /// checked text, because its LostFocus handler restores an invalid entry.
        /// </summary>
        private void ConverUIToParam()
        {
            // The toolbar and the menu are focus scopes of their own: clicking them leaves the focus
            // in the edit box being typed in, so its LostFocus check and store run here.
            TextBox textBoxFocused = System.Windows.Input.FocusManager.GetFocusedElement(this) as TextBox;
            // RaiseEvent calls the box's LostFocus handlers synchronously while the box keeps
            // focus. The parses below therefore see the text as it stands after that handler has
            // run.
            if (textBoxFocused != null)
                textBoxFocused.RaiseEvent(new RoutedEventArgs(LostFocusEvent));

            // Each Parse below throws on text that does not fit its type, for example byte.Parse
            // on "300" or float.Parse on an empty string. The method then stops with the
            // configuration only partly updated. Fields that appear on screen but are not assigned
            // here keep the values m_sMotorParamCfg already holds.
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu = float.Parse(textBox_DianZu.Text);
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan = float.Parse(textBox_DianGan.Text);
            m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi = float.Parse(textBox_FanDianDongShi.Text);
            m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu = float.Parse(textBox_CaiYandDianZu.Text);

            // Buttons are listed in the order HandleParamDisplay tests them, so the first button
            // maps back to 0 and the second to 1.
            m_sMotorParamCfg.m_sFocParamCfg.byPllSmoEn = GetCheckedIdx(radioButton_PllSmo_Dis, radioButton_PllSmo_En);
            m_sMotorParamCfg.m_sFocParamCfg.byStaPllEn = GetCheckedIdx(radioButton_StaPll_Dis, radioButton_StaPll_En);
            // SelectedIndex is -1 when nothing is selected, and the unchecked byte cast turns that
            // into 255.
            m_sMotorParamCfg.m_sFocParamCfg.bySeg7En = (byte)cmb_SegEn.SelectedIndex;
            m_sMotorParamCfg.m_sFocParamCfg.byAtanEn = GetCheckedIdx(radioButton_Atan_Dis, radioButton_Atan_En);
            // These come from the text blocks beside the sliders. The sliders' own Value is not
            // read for these fields.
            m_sMotorParamCfg.m_sFocParamCfg.bySampleTime = byte.Parse(txtBlock_SampleTime.Text);
            m_sMotorParamCfg.m_sFocParamCfg.bySpdBw = byte.Parse(txtBlock_SpdBw.Text);
            m_sMotorParamCfg.m_sFocParamCfg.byEbwMode = byte.Parse(txtBlock_EBwMode.Text);
            m_sMotorParamCfg.m_sFocParamCfg.fLeadAngleSet = float.Parse(txtBlock_LeadAngle.Text);
            m_sMotorParamCfg.m_sFocParamCfg.byEkNum = byte.Parse(txtBlock_EKNum.Text);
            m_sMotorParamCfg.m_sFocParamCfg.byTSMIN = byte.Parse(txtBlock_TSMIN.Text);
            m_sMotorParamCfg.m_sFocParamCfg.fDTSEL = float.Parse(txtBlock_DTSEL.Text);
            m_sMotorParamCfg.m_sFocParamCfg.byKSILDE = byte.Parse(txtBlock_KSILDE.Text);
            // ushort.Parse accepts 0 to 65535 and throws above that.
            m_sMotorParamCfg.m_sFocParamCfg.wEbw = ushort.Parse(textBox_EBw.Text);
            m_sMotorParamCfg.m_sFocParamCfg.fAtoBw = float.Parse(textBox_AtoBw.Text);

            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10 = GetCheckedIdx(radioBtn_RPD10_6us, radioBtn_RPD10_4us);
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11 = GetCheckedIdx(radioBtn_RPD11_2us, radioBtn_RPD11_4us);
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD123_2 = byte.Parse(textBlock_RPD12.Text);
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD20 = GetCheckedIdx(radioBtn_RPD20_6us, radioBtn_RPD20_4us);
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21 = byte.Parse(textBlock_RPD21.Text);

            m_sMotorParamCfg.m_sStartCfg.fStartCurrent = float.Parse(textBox_StartCurrent.Text);
            m_sMotorParamCfg.m_sStartCfg.byFocEfreqAccx = byte.Parse(textBlock_EFreQAcc.Text);
            m_sMotorParamCfg.m_sStartCfg.fFocEfreqMinx = float.Parse(textBlock_EFreQMin.Text);
            // The button order 1x, 2x, 4x, 0x maps back to 0, 1, 2, 3. Any code above 3 that was
            // shown as 0x is stored as 3.
            m_sMotorParamCfg.m_sStartCfg.byCloSpeed = GetCheckedIdx(radioButton_CloSpeed_1x, radioButton_CloSpeed_2x, radioButton_CloSpeed_4x, radioButton_CloSpeed_0x);
            m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold = GetCheckedIdx(radioButton_EFreQHold_1x, radioButton_EFreQHold_2x, radioButton_EFreQHold_4x, radioButton_EFreQHold_8x);

            m_sMotorParamCfg.m_sRunCfg.byStaIncTime = GetCheckedIdx(radioButton_StaIncTime_1s, radioButton_StaIncTime_2s, radioButton_StaIncTime_4s, radioButton_StaIncTime_6s);
            m_sMotorParamCfg.m_sRunCfg.byStbInc = byte.Parse(textBlock_StbInc.Text);
            m_sMotorParamCfg.m_sRunCfg.byStaInc = byte.Parse(textBlock_StaInc.Text);
            m_sMotorParamCfg.m_sRunCfg.fDqKp = float.Parse(textBox_DQKp.Text);
            m_sMotorParamCfg.m_sRunCfg.fDqKi = float.Parse(textBox_DQKi.Text);
            m_sMotorParamCfg.m_sRunCfg.fWKp = float.Parse(textBox_WKp.Text);
            m_sMotorParamCfg.m_sRunCfg.fWKi = float.Parse(textBox_WKi.Text);
            // The same two buttons show the clock-based or the counter-based hysteresis.
            if (m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd == 3)
                m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhysClk = GetCheckedIdx(radioButton_PwmOnOffhys0, radioButton_PwmOnOffhys1);
            else
                m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhys = GetCheckedIdx(radioButton_PwmOnOffhys0, radioButton_PwmOnOffhys1);
            // The cast drops any fraction of the slider's double Value, so 2.0 stores 2.
            m_sMotorParamCfg.m_sRunCfg.byTBlock = (byte)slider_tblock.Value;
            m_sMotorParamCfg.m_sRunCfg.byGliBlkEn = GetCheckedIdx(radioBtn_GliBlkEn0, radioBtn_GliBlkEn1);
            m_sMotorParamCfg.m_sRunCfg.byLowSpdEn = GetCheckedIdx(radioBtn_LowSpdEn0, radioBtn_LowSpdEn1);
            m_sMotorParamCfg.m_sRunCfg.byPwmFltEn = GetCheckedIdx(radioBtn_PwmFltEn0, radioBtn_PwmFltEn1);
            m_sMotorParamCfg.m_sRunCfg.byItripSrc = GetCheckedIdx(radioBtn_ItripSrc0, radioBtn_ItripSrc1);

            m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode = (byte)comboBox_RSDMode.SelectedIndex;
            // double.Parse of the text block, which holds dStaticSpeed as HandleParamDisplay wrote
            // it.
            m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed = double.Parse(textBlock_StaticSpeed.Text);
            m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed = GetCheckedIdx(radioBtn_ForwardStaSpeed_1x, radioBtn_ForwardStaSpeed_2x, radioBtn_ForwardStaSpeed_4x, radioBtn_ForwardStaSpeed_8x);

            m_sMotorParamCfg.m_sProtectCfg.byLock0 = GetCheckedIdx(radioBtn_Lock0Dis, radioBtn_Lock0En);
            m_sMotorParamCfg.m_sProtectCfg.byLock1 = GetCheckedIdx(radioBtn_Lock1Dis, radioBtn_Lock1En);
            m_sMotorParamCfg.m_sProtectCfg.byLock2 = GetCheckedIdx(radioBtn_Lock2Dis, radioBtn_Lock2En);
            m_sMotorParamCfg.m_sProtectCfg.byLossPhaseEn = GetCheckedIdx(radioBtn_LossPhaseDis, radioBtn_LossPhaseEn);
            // Both lock speeds are parsed as uint, so a minus sign or a value above 4294967295
            // throws.
            m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed = uint.Parse(textBox_LockMinSpeed.Text);
            m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed = uint.Parse(textBox_LockMaxSpeed.Text);
            m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent = float.Parse(textBox_LPNorhCur.Text);
            m_sMotorParamCfg.m_sProtectCfg.byLockEmfThd = byte.Parse(textBlock_LockEmfThd.Text);
            // The slider's double Value is narrowed to float. TextBox_LockEmf is not read.
            m_sMotorParamCfg.m_sProtectCfg.fLockEmf = (float)slider_LockEmf.Value;

            m_sMotorParamCfg.m_sOhterCfg.byQuickSta = GetCheckedIdx(radioBtn_QuickStaDis, radioBtn_QuickStaEn);
            m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet = GetCheckedIdx(radioBtn_FgIdleSetDis, radioBtn_FgIdleSetEn);

            m_sMotorParamCfg.m_sExtendCfg.bySpeedVSet = (byte)comboBox_SpeedVSet.SelectedIndex;
            m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed = uint.Parse(textBox_LimitSpeed.Text);
            // Base-16 parse, the inverse of the "X02" formatting in HandleParamDisplay.
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BC = Convert.ToByte(textBox_RegBC.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BD = Convert.ToByte(textBox_RegBD.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel = GetCheckedIdx(radioBtn_04s, radioBtn_08s, radioBtn_12s, radioBtn_16s);

            // m_byPreCtrlMode goes back into the curve settings it was loaded from.
            m_sMotorParamCfg.m_sTargetSpdCurve.byPreCtrlMode = m_byPreCtrlMode;

            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = byte.Parse(textBox_SpdCtrl.Text);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd = GetCheckedIdx(radioBtn_dbgmd0, radioBtn_dbgmd1, radioBtn_dbgmd2, radioBtn_dbgmd3);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir = GetCheckedIdx(radioBtn_MotorDirDis, radioBtn_MotorDirEn);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byPwmEn = GetCheckedIdx(radioBtn_PwmDis, radioBtn_PwmEn);
            // The "0x"-prefixed text is parsed as base 16. textBox_SlvID is not read, so the
            // "0x00" shown there never reaches the configuration.
            m_sMotorParamCfg.m_sUserStatusInfoCfg.UID1 = Convert.ToByte(textBox_UID1.Text, 16);

            m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty = byte.Parse(textBox_StartDuty.Text);
            m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration = byte.Parse(textBox_StartDurationTime.Text);
            m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty = byte.Parse(textBox_StopDuty.Text);
            m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration = byte.Parse(textBox_StopDurationTime.Text);
            // wTotalSetCnt must fit in a ushort. The done and fail counter boxes are not read.
            m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt = ushort.Parse(textBox_TotalOnOffCnt.Text);

            // The groups that m_clsDlgItemSet45 shows.
            m_sMotorParamCfg.m_sHallParamCfg.byHall0RevEn = GetCheckedIdx(radioBtn_Hall0RevDis, radioBtn_Hall0RevEn);
            m_sMotorParamCfg.m_sHallParamCfg.byHall1RevEn = GetCheckedIdx(radioBtn_Hall1RevDis, radioBtn_Hall1RevEn);
            m_sMotorParamCfg.m_sHallParamCfg.byHall2RevEn = GetCheckedIdx(radioBtn_Hall2RevDis, radioBtn_Hall2RevEn);
            m_sMotorParamCfg.m_sHallParamCfg.byHallForMd = GetCheckedIdx(radioBtn_HallForMdDis, radioBtn_HallForMDEn);
            m_sMotorParamCfg.m_sHallParamCfg.byHallStaMd = GetCheckedIdx(radioBtn_HallStaMdDis, radioBtn_HallStaMdEn);
            m_sMotorParamCfg.m_sHallParamCfg.byHallPllEn = GetCheckedIdx(radioBtn_HallPllDis, radioBtn_HallPllEn);
            m_sMotorParamCfg.m_sHallParamCfg.byHallSvMd = GetCheckedIdx(radioBtn_HallSvMdDis, radioBtn_HallSvMdEn);
            m_sMotorParamCfg.m_sHallLAMfpCfg.byMfpEn = GetCheckedIdx(radioBtn_MfpDis, radioBtn_MfpEn);
            m_sMotorParamCfg.m_sHallLAMfpCfg.fMfpEk3 = float.Parse(textBox_MfpEk3.Text);
            m_sMotorParamCfg.m_sHallLAMfpCfg.byRdsPu = GetCheckedIdx(radioBtn_RdsPu0, radioBtn_RdsPu1);
            m_sMotorParamCfg.m_sHallLAMfpCfg.byOuvpThr = GetCheckedIdx(radioBtn_OuvpThr0, radioBtn_OuvpThr1);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byEtcEn = GetCheckedIdx(radioBtn_EtcEn0, radioBtn_EtcEn1);
            // The four-button groups map back to 0 to 3 in the order listed. The two-button groups
            // map back to 0 or 1.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrFltSel = GetCheckedIdx(radioBtn_PwrFltSel0, radioBtn_PwrFltSel1, radioBtn_PwrFltSel2, radioBtn_PwrFltSel3);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byITripRe = GetCheckedIdx(radioBtn_IripRe0, radioBtn_IripRe1);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpSel = GetCheckedIdx(radioBtn_OcpSel0, radioBtn_OcpSel1, radioBtn_OcpSel2, radioBtn_OcpSel3);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpMod = GetCheckedIdx(radioBtn_OcpMod0, radioBtn_OcpMod1);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byDirInv = GetCheckedIdx(radioBtn_DirInv0, radioBtn_DirInv1);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byDirEn0 = GetCheckedIdx(radioBtn_DirEn00, radioBtn_DirEn01);
        }

        /// <summary>
        /// Position of the checked button of a group, as the display numbers them; 0 when none is
        /// checked.
        /// </summary>
        private byte GetCheckedIdx(params RadioButton[] aRadioBtn)
        {
            // Array.FindIndex gives the zero-based position of the first button whose nullable
            // IsChecked is true, or -1 when none is. Math.Max turns -1 into 0, so a group with
            // nothing checked reads the same as one with its first button checked. With three
            // buttons and the last one checked, the result is 2.
            return (byte)Math.Max(Array.FindIndex(aRadioBtn, radioBtn => radioBtn.IsChecked == true), 0);
        }

        /// <summary>
        /// Ticks from the DoubleCollection resource of that name (App.xaml).
        /// </summary>
        internal void InitSliderTicks(Slider slider, string strName)
        {
            // FindResource throws when no resource has this key, and the cast throws when the
            // resource found is not a DoubleCollection.
            InitSliderTicks(slider, (DoubleCollection)FindResource(strName));
        }

        /// <summary>
        /// The slider runs from the first tick to the last and stops only on ticks.
        /// </summary>
        private void InitSliderTicks(Slider slider, DoubleCollection ticks)
        {
            // The first and last ticks become the range, so the collection must be in ascending
            // order and hold at least one value; an empty one throws at ticks[0]. For the ticks 0
            // to 7 built in HandleParamDisplay, the slider runs from 0 to 7.
            slider.Ticks = ticks;
            slider.Minimum = ticks[0];
            slider.Maximum = ticks[ticks.Count - 1];
            // With snapping on, the user can drag the thumb only to tick positions.
            slider.IsSnapToTickEnabled = true;
        }

        /// <summary>
        /// Range and step are set directly for sliders with no tick resource. Ticks is not touched
        /// here. The values 0, 127 and 1 give 128 positions.
        /// </summary>
        private void InitSliderTicks(Slider slider, int iMin, int iMax, int iTickFrequency)
        {
            slider.Minimum = iMin;
            slider.Maximum = iMax;
            slider.TickFrequency = iTickFrequency;
            slider.IsSnapToTickEnabled = true;
        }
    }
}
