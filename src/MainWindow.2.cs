/*
 * Loads a saved motor configuration file into the window's in-memory parameter structures.
 * OpenSpecifyConfig has commonConfigSetting parse the file, refuses it when its sensor mode or
 * circuit type differ from the window's current ones, and then copies each loaded value into the
 * matching group of m_sMotorParamCfg. After that it hands the same file to m_clsDlgItemSet45 and
 * applies one rule that can turn byLimitEn on. It then calls OpenSpecifyConfigNew, which reads
 * further settings by key through GetDictionaryIntValue. The key lookups depend on
 * commonConfigSetting having already loaded the file, so OpenSpecifyConfigNew belongs after
 * LoadConfig.
 */
using System;
using System.Timers;
using System.Windows.Threading;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;


using DataStruct;
using ErrorCodeLib;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Returns the nonzero code from LoadConfig unchanged, 2 when the file's sensor mode or
        /// circuit type differ from the window's, and otherwise 0. On success nearly every group of
        /// m_sMotorParamCfg is overwritten. Two hexadecimal conversions partway through can throw.
        /// If one does, the groups assigned before it keep their new values.
        /// </summary>
        public int OpenSpecifyConfig(string filename)
        {
            string strPath = filename;
            
            int iRet = 0;

            // Parses the file into commonConfigSetting. Every later read in this method and in
            // OpenSpecifyConfigNew uses the values stored here.
            iRet = commonConfigSetting.LoadConfig(strPath);
            if (iRet != 0)
            {
                // No field of m_sMotorParamCfg has been written yet, so a failed load leaves the
                // window's parameters unchanged.
                return iRet;
            }

            // The check compares against the window's own m_i16SensorMode and m_byCircuitType
            // fields, not against m_sMotorParamCfg. A file made for another sensor mode or circuit
            // type is rejected with 2. By then commonConfigSetting already holds that file's
            // values, but m_sMotorParamCfg is still unchanged.
            if (m_i16SensorMode != commonConfigSetting.m_i16SensorMode
                || m_byCircuitType != commonConfigSetting.m_byCircuitType
                )
            {
                return 2;
            }

            // Once the check passes, these two values equal the window's current ones. Copying
            // them keeps m_sAppStartupCfg in step with the window's fields.
            m_sMotorParamCfg.m_sAppStartupCfg.i16SensorMode = commonConfigSetting.m_i16SensorMode;
            m_sMotorParamCfg.m_sAppStartupCfg.byCircuitType = commonConfigSetting.m_byCircuitType;

            // From here on each assignment pairs fields line by line, not by name. Several target
            // names differ from their sources, for example byJiDuiShu from m_byPolePairs and
            // fDianZu from m_fRS. A renamed field has to be traced through its own line.
            m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu = commonConfigSetting.m_byPolePairs;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu = commonConfigSetting.m_fRS;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan = commonConfigSetting.m_fLQ;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi = commonConfigSetting.m_fKe;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu = commonConfigSetting.m_fHwRSHunt;
            m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu = commonConfigSetting.m_byHwAmpGain;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fRV = commonConfigSetting.m_fRV;
            m_sMotorParamCfg.m_sMotorParamHwCfg.byVdcAdj= commonConfigSetting.m_byVdcAdj;

            m_sMotorParamCfg.m_sFocParamCfg.bySMPMode = commonConfigSetting.m_bySMPMode;
            m_sMotorParamCfg.m_sFocParamCfg.byStaTsam0En = commonConfigSetting.m_byStaTsam0En;
            m_sMotorParamCfg.m_sFocParamCfg.byPllSmoEn = commonConfigSetting.m_byPllSmoEn;
            m_sMotorParamCfg.m_sFocParamCfg.byStaPllEn = commonConfigSetting.m_byStaPllEn;
            m_sMotorParamCfg.m_sFocParamCfg.bySeg7En = commonConfigSetting.m_bySeg7En;
            m_sMotorParamCfg.m_sFocParamCfg.bySta7SegEn = commonConfigSetting.m_bySta7SegEn;
            m_sMotorParamCfg.m_sFocParamCfg.byAtanEn = commonConfigSetting.m_byAtanEn;
            m_sMotorParamCfg.m_sFocParamCfg.byStaSin = commonConfigSetting.m_byStaSin;
            m_sMotorParamCfg.m_sFocParamCfg.wFreqBase = commonConfigSetting.m_wFreqBase;
            m_sMotorParamCfg.m_sFocParamCfg.bySampleTime = commonConfigSetting.m_bySampleTime;
            m_sMotorParamCfg.m_sFocParamCfg.bySpdBw = commonConfigSetting.m_bySpdBw;
            m_sMotorParamCfg.m_sFocParamCfg.byEbwMode = commonConfigSetting.m_byEbwMode;
            m_sMotorParamCfg.m_sFocParamCfg.fLeadAngleSet = commonConfigSetting.m_fLeadAngleSet;
            m_sMotorParamCfg.m_sFocParamCfg.byEkNum = commonConfigSetting.m_byEkNum;
            m_sMotorParamCfg.m_sFocParamCfg.wEbw = commonConfigSetting.m_wEbw;
            m_sMotorParamCfg.m_sFocParamCfg.fAtoBw = commonConfigSetting.m_fAtoBw;
            // This FOC byTSMIN comes from m_byTSMIN. The byTSMin in m_eSpecialRegCfg further down
            // comes from a separate source, m_byTSMin, so the two can hold different values.
            m_sMotorParamCfg.m_sFocParamCfg.byTSMIN = commonConfigSetting.m_byTSMIN;
            m_sMotorParamCfg.m_sFocParamCfg.fDTSEL = commonConfigSetting.m_fDTSEL;
            m_sMotorParamCfg.m_sFocParamCfg.byKSILDE = commonConfigSetting.m_byKSILDE; 

            m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn = commonConfigSetting.m_byRpdAlignEn;
            m_sMotorParamCfg.m_sIpdAlignCfg.byAlignTime = commonConfigSetting.m_byAlignTime;
            m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty = commonConfigSetting.m_byAlignDuty;
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10 = commonConfigSetting.m_byRPD10;
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11 = commonConfigSetting.m_byRPD11;
            // The target byRPD123_2 is filled from m_byRPD12, so its name does not match its
            // source.
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD123_2 = commonConfigSetting.m_byRPD12;
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD20 = commonConfigSetting.m_byRPD20;
            // This byRvsAlignEn comes from m_byRPDRvsAlignEn. The byRvsAlignEn in m_eSpecialRegCfg
            // comes from m_byRvsAlignEn, a different source.
            m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn= commonConfigSetting.m_byRPDRvsAlignEn;
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21 = commonConfigSetting.m_byRPD21;

            m_sMotorParamCfg.m_sStartCfg.byControlMode = commonConfigSetting.m_byControlMode;
            m_sMotorParamCfg.m_sStartCfg.fStartCurrent = commonConfigSetting.m_fStartCurrent;
            m_sMotorParamCfg.m_sStartCfg.byFocEfreqAccx = commonConfigSetting.m_byFocEfreqAcc;
            m_sMotorParamCfg.m_sStartCfg.fFocEfreqMinx = commonConfigSetting.m_fFocEfreqMin;
            m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold = commonConfigSetting.m_byFocEfreqHold;
            m_sMotorParamCfg.m_sStartCfg.byCloSpeed = commonConfigSetting.m_byCloSpeed;

            m_sMotorParamCfg.m_sRunCfg.byStaIncTime = commonConfigSetting.m_byStaIncTime;
            m_sMotorParamCfg.m_sRunCfg.byStbInc = commonConfigSetting.m_byStbInc;
            m_sMotorParamCfg.m_sRunCfg.byStaInc = commonConfigSetting.m_byStaInc;
            m_sMotorParamCfg.m_sRunCfg.fDqKp = commonConfigSetting.m_fDqKp;
            m_sMotorParamCfg.m_sRunCfg.fDqKi = commonConfigSetting.m_fDqKi;
            m_sMotorParamCfg.m_sRunCfg.fWKp = commonConfigSetting.m_fWKp;
            m_sMotorParamCfg.m_sRunCfg.fWKi = commonConfigSetting.m_fWKi;
            m_sMotorParamCfg.m_sRunCfg.byTBlock = commonConfigSetting.m_byTBlock;

            m_sMotorParamCfg.m_sRunCfg.byGliBlkEn = commonConfigSetting.m_byGliBlkEn;
            m_sMotorParamCfg.m_sRunCfg.byLowSpdEn = commonConfigSetting.m_byLowSpdEn;
            m_sMotorParamCfg.m_sRunCfg.byPwmFltEn = commonConfigSetting.m_byPwmFltEn;
            // byItripSrc is read back below as one of the four conditions that can enable
            // byLimitEn. Changing this source changes that rule as well.
            m_sMotorParamCfg.m_sRunCfg.byItripSrc = commonConfigSetting.m_byItripSrc;
            m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhys = commonConfigSetting.m_byPwmOnoffhys;
            m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhysClk = commonConfigSetting.m_byPwmOnoffhysClk;

            m_sMotorParamCfg.m_sWindHandleCfg.byRsdEn = commonConfigSetting.m_byRsdEn;
            m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode = commonConfigSetting.m_byRsdMode;
            m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed = commonConfigSetting.m_dStaticSpeed;
            m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed = commonConfigSetting.m_byRevBrakeSpeed;
            m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed = commonConfigSetting.m_byForwardStaSpeed;
            m_sMotorParamCfg.m_sWindHandleCfg.byRSD230 = commonConfigSetting.m_byRSD230;
            m_sMotorParamCfg.m_sWindHandleCfg.byRSD231 = commonConfigSetting.m_byRSD231;
            m_sMotorParamCfg.m_sWindHandleCfg.byRsdHallFilter= commonConfigSetting.m_byRsdHallFilter;
            // byRsdBrakeEn is filled from m_byIsdBrakeEn, so its name does not match its source.
            m_sMotorParamCfg.m_sWindHandleCfg.byRsdBrakeEn= commonConfigSetting.m_byIsdBrakeEn;

            m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd = commonConfigSetting.m_bySpdCtrlMd;
            m_sMotorParamCfg.m_sOhterCfg.byPwmOffDis = commonConfigSetting.m_byPwmOffDis;
            m_sMotorParamCfg.m_sOhterCfg.byPwmRevEn = commonConfigSetting.m_byPwmRevEn;
            m_sMotorParamCfg.m_sOhterCfg.byQuickSta = commonConfigSetting.m_byQuickSta;
            m_sMotorParamCfg.m_sOhterCfg.byCurveEnSpd = commonConfigSetting.m_byCurveEnSpd;
            m_sMotorParamCfg.m_sOhterCfg.byFgMul = commonConfigSetting.m_byFgMul;
            m_sMotorParamCfg.m_sOhterCfg.byFgRdMd = commonConfigSetting.m_byFgRdMd;
            m_sMotorParamCfg.m_sOhterCfg.byFgDiv = commonConfigSetting.m_byFgDiv;
            m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet = commonConfigSetting.m_byFgIdleSet;
            m_sMotorParamCfg.m_sOhterCfg.byFgSet = commonConfigSetting.m_byFgSet;
            m_sMotorParamCfg.m_sOhterCfg.byFgRd = commonConfigSetting.m_byFgRd;
            m_sMotorParamCfg.m_sOhterCfg.byStartClk = commonConfigSetting.m_byStartClk;

            m_sMotorParamCfg.m_sProtectCfg.byFaultRecovTimes = commonConfigSetting.m_byFaultRecovTimes;
            m_sMotorParamCfg.m_sProtectCfg.byLock0 = commonConfigSetting.m_byLock0;
            m_sMotorParamCfg.m_sProtectCfg.byLock1 = commonConfigSetting.m_byLock1;
            m_sMotorParamCfg.m_sProtectCfg.byLock2 = commonConfigSetting.m_byLock2;
            m_sMotorParamCfg.m_sProtectCfg.byLossPhaseEn = commonConfigSetting.m_byLossPhaseEn;
            m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed = commonConfigSetting.m_wLockMinSpeed;
            m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed = commonConfigSetting.m_wLocMaxSpeed;
            m_sMotorParamCfg.m_sProtectCfg.byLockEmfThd = commonConfigSetting.m_byLockEmfThd;
            m_sMotorParamCfg.m_sProtectCfg.fLockEmf = commonConfigSetting.m_fLockEmf;
            m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent = commonConfigSetting.m_fLpNorhCurrent;

            m_sMotorParamCfg.m_sExtendCfg.bySpeedVSet = commonConfigSetting.m_bySpeedVSet;
            m_sMotorParamCfg.m_sExtendCfg.byVRefSel = commonConfigSetting.m_byVRefSel;
            m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel = commonConfigSetting.m_byFgTimeSel;
            m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed = commonConfigSetting.m_wLimitSpeed;
            // The four byAddr_ fields are filled from the m_byReg fields with the same two-letter
            // suffix: BA, BB, BC and BD.
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BA = commonConfigSetting.m_byRegBA;
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BB = commonConfigSetting.m_byRegBB;
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BC = commonConfigSetting.m_byRegBC;
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BD = commonConfigSetting.m_byRegBD;

            m_sMotorParamCfg.m_sTargetSpdCurve.byXON0 = commonConfigSetting.m_byXON0;
            m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON = commonConfigSetting.m_byX_ON;
            m_sMotorParamCfg.m_sTargetSpdCurve.byPreCtrlMode = commonConfigSetting.m_byPreCtrlMode;
            m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed = commonConfigSetting.m_wMinSpeed;
            m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed = commonConfigSetting.m_wMaxSpeed;
            m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent = commonConfigSetting.m_fMinCurrent;
            m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent = commonConfigSetting.m_fMaxCurrent;
            m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower = commonConfigSetting.m_fMinPower;
            m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower = commonConfigSetting.m_fMaxPower;
            m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol = commonConfigSetting.m_fMinSpeedVol;
            m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol = commonConfigSetting.m_fMaxSpeedVol;
            m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max = commonConfigSetting.m_byXMax;
            m_sMotorParamCfg.m_sTargetSpdCurve.byPwmX98En = commonConfigSetting.m_byPwmX98En;

            m_sMotorParamCfg.m_sTargetSpdCurve.byY_ON = commonConfigSetting.m_byY_ON;
            m_sMotorParamCfg.m_sTargetSpdCurve.byY_25 = commonConfigSetting.m_byY_25;
            m_sMotorParamCfg.m_sTargetSpdCurve.byY_50 = commonConfigSetting.m_byY_50;
            m_sMotorParamCfg.m_sTargetSpdCurve.byY_75 = commonConfigSetting.m_byY_75;

            // The slave id is stored as text and converted from base 16, so "1A" gives 26. Text
            // that is not hexadecimal throws a FormatException. A value above FF throws an
            // OverflowException. Either exception leaves this method with the earlier groups
            // already overwritten.
            string strTempBuf = commonConfigSetting.m_strSlaveId;
            //通讯从地址
            byte byTemp = Convert.ToByte(strTempBuf, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = byTemp;

            strTempBuf = commonConfigSetting.m_strUID1;
            // UID1 is converted from hexadecimal text in the same way as the slave id, with the
            // same exceptions.
            byTemp = Convert.ToByte(strTempBuf, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.UID1 = byTemp;

            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = commonConfigSetting.m_bySpdCtrl;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpiDebug = commonConfigSetting.m_bySpiDebug;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd = commonConfigSetting.m_byDbgMd;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir = commonConfigSetting.m_byMotorDir;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byPwmEn = commonConfigSetting.m_byPwmEn;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS0 = commonConfigSetting.m_byFDS0;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS1 = commonConfigSetting.m_byFDS1;

            m_sMotorParamCfg.m_eSpecialRegCfg.byOcpSel = commonConfigSetting.m_byOcpSel;
            m_sMotorParamCfg.m_eSpecialRegCfg.byIsdDirRev = commonConfigSetting.m_byIsdDirRev;
            m_sMotorParamCfg.m_eSpecialRegCfg.byOvpSel = commonConfigSetting.m_byOvpSel;
            m_sMotorParamCfg.m_eSpecialRegCfg.byTsdSel = commonConfigSetting.m_byTsdSel;
            m_sMotorParamCfg.m_eSpecialRegCfg.byDzSet = commonConfigSetting.m_byDzSet;
            m_sMotorParamCfg.m_eSpecialRegCfg.byOutMap = commonConfigSetting.m_byOutMap;  
            m_sMotorParamCfg.m_eSpecialRegCfg.byLRev = commonConfigSetting.m_byLRev;
            m_sMotorParamCfg.m_eSpecialRegCfg.byDpmDis = commonConfigSetting.m_byDpmDis;
            m_sMotorParamCfg.m_eSpecialRegCfg.byOvpDis = commonConfigSetting.m_byOvpDis;
            m_sMotorParamCfg.m_eSpecialRegCfg.byOcpDis = commonConfigSetting.m_byOcpDis;
            m_sMotorParamCfg.m_eSpecialRegCfg.byTsdDis = commonConfigSetting.m_byTsdDis;
            m_sMotorParamCfg.m_eSpecialRegCfg.bySvpwmDis = commonConfigSetting.m_bySvpwmDis;
            m_sMotorParamCfg.m_eSpecialRegCfg.byFocDis = commonConfigSetting.m_byFocDis;
            m_sMotorParamCfg.m_eSpecialRegCfg.byBootMod = commonConfigSetting.m_byBootMod;
            m_sMotorParamCfg.m_eSpecialRegCfg.byUvloDis = commonConfigSetting.m_byUvloDis;
            m_sMotorParamCfg.m_eSpecialRegCfg.byIdleBrakeEn = commonConfigSetting.m_byIdleBrakeEn;

            m_sMotorParamCfg.m_eSpecialRegCfg.byTSMin = commonConfigSetting.m_byTSMin;
            m_sMotorParamCfg.m_eSpecialRegCfg.byRvsAlignEn = commonConfigSetting.m_byRvsAlignEn;
            m_sMotorParamCfg.m_eSpecialRegCfg.byRvsCutSel = commonConfigSetting.m_byRvsCutSel;
            m_sMotorParamCfg.m_eSpecialRegCfg.byNewSingle = commonConfigSetting.m_byNewSingle;
            m_sMotorParamCfg.m_eSpecialRegCfg.byDigTst= commonConfigSetting.m_byDigTst;
            m_sMotorParamCfg.m_eSpecialRegCfg.byDigMoniCt = commonConfigSetting.m_byDigMoniCt;
            m_sMotorParamCfg.m_eSpecialRegCfg.byTestMode = commonConfigSetting.m_byTestMode;
            m_sMotorParamCfg.m_eSpecialRegCfg.byIrefDis = commonConfigSetting.m_byIrefDis;
            m_sMotorParamCfg.m_eSpecialRegCfg.byOtpMod = commonConfigSetting.m_byOtpMod;

            // Several on/off test fields are filled from sources with different names, such as
            // byStartDuty from m_byStartOnOffDuty and wTotalSetCnt from m_wTotalCnt.
            m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty = commonConfigSetting.m_byStartOnOffDuty;
            m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration = commonConfigSetting.m_byStartDurationTime;
            m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty = commonConfigSetting.m_byStopDuty;
            m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration = commonConfigSetting.m_byStopDurationTime;
            m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt = commonConfigSetting.m_wTotalCnt;

            // These two protection fields are set apart from the rest of m_sProtectCfg. Each is a
            // plain assignment from its own source, so moving them next to the others does not
            // change the result.
            m_sMotorParamCfg.m_sProtectCfg.byOtpAdj= commonConfigSetting.m_byOtpAdj;
            m_sMotorParamCfg.m_sProtectCfg.byLtpAdj= commonConfigSetting.m_byLtpAdj;

            // bySlpDis belongs to the same m_sOhterCfg group as the block above and is filled the
            // same way.
            m_sMotorParamCfg.m_sOhterCfg.bySlpDis= commonConfigSetting.m_bySlpDis;

            //读取45参数配置
            m_clsDlgItemSet45.OpenSpecifyConfig(filename);

            // Both S5 values are read after the 45 settings have been loaded. They therefore
            // reflect whatever that call left in m_sOtherParamS5Cfg, not only values set in this
            // method.
            byte limitEn = m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitEn;
            byte itripRe = m_sMotorParamCfg.m_sOtherParamS5Cfg.byITripRe;
            // This is the byItripSrc value copied from commonConfigSetting earlier in this method.
            byte itripSrc = m_sMotorParamCfg.m_sRunCfg.byItripSrc;
            // LcpDa is taken from the opened file, as OpenSpecifyConfigNew below loads it.
            byte lcpDa = (byte)GetDictionaryIntValue("LcpDa");
            // byLimitEn is forced to 1 only when all four conditions hold together: byLimitEn is
            // 0, byITripRe is 1, byItripSrc is 0 and LcpDa equals 0x3f, which is 63.
            // GetDictionaryIntValue parses only decimal text, so the file must store "63" here. A
            // value written as "3F" parses to 0, and the rule does not fire.
            if (limitEn == 0 && itripRe == 1 && itripSrc == 0 && lcpDa==0x3f)
            {
                m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitEn = 1;
            }

            // Runs last and reads its keys from the same loaded file. Its return value is ignored,
            // and it always returns 0.
            OpenSpecifyConfigNew(filename);

            // Every nonzero path has already returned, so iRet is 0 here.
            return iRet;
        }
        /// <summary>
        /// Reads the listed keys from commonConfigSetting, which must already be loaded. Most of
        /// the values go into m_paramClass, and the last two go into m_eSpecialRegCfg. A key that
        /// is absent or not decimal gives 0, so an older file without these keys clears the
        /// settings instead of keeping their previous values. Each int is cast to byte, which in
        /// the default unchecked context keeps only the low 8 bits, so 300 becomes 44.
        /// </summary>
        public int OpenSpecifyConfigNew(string filename)
        {     
            int iRet = 0;

            //----LowSpdSel---based0Addr----45 bit[0]------------

            m_paramClass.LowSpdSel =(byte)GetDictionaryIntValue("LowSpdSel");


            //----LcpDa---based0Addr----44 bit[5:0]------------

            m_paramClass.LcpDa = (byte)GetDictionaryIntValue("LcpDa");

            //----VspDivSel---based0Addr----84 bit[7:6]------------

            m_paramClass.VspDivSel = (byte)GetDictionaryIntValue("VspDivSel");

            //----UvloSel---based0Addr----84 bit[5]------------

            m_paramClass.UvloSel = (byte)GetDictionaryIntValue("UvloSel");

            //----LipHysPd---based0Addr----77 bit[7]------------

            m_paramClass.LipHysPd = (byte)GetDictionaryIntValue("LipHysPd");

            //----LcpHys---based0Addr----77 bit[6]------------

            m_paramClass.LcpHys = (byte)GetDictionaryIntValue("LcpHys");

            //----FgMod---based0Addr----76 bit[2]------------

            m_paramClass.FgMod = (byte)GetDictionaryIntValue("FgMod");

            //----FgPu---based0Addr----76 bit[1]------------

            m_paramClass.FgPu = (byte)GetDictionaryIntValue("FgPu");

            //----ChargeSel---based0Addr----76 bit[0]------------

            m_paramClass.ChargeSel = (byte)GetDictionaryIntValue("ChargeSel");

            //----LcpSel---based0Addr----45 bit[2]------------

            m_paramClass.LcpSel = (byte)GetDictionaryIntValue("LcpSel");

            //----ThecompMd---based0Addr----40 bit[0]------------

            m_paramClass.ThecompMd = (byte)GetDictionaryIntValue("ThecompMd");

            //----LtpSel---based0Addr----B9 bit[1]------------

            m_paramClass.LtpSel = (byte)GetDictionaryIntValue("LtpSel");

            //----OtpDis---based0Addr----B9 bit[0]------------

            m_paramClass.OtpDis = (byte)GetDictionaryIntValue("OtpDis");

            //----ItripTrgDlyDis---based0Addr----97 bit[6]------------

            m_sMotorParamCfg.m_eSpecialRegCfg.ItripTrgDlyDis = (byte)GetDictionaryIntValue("ItripTrgDlyDis");

            //----AnTrgDlyDis---based0Addr----97 bit[2]------------

            m_sMotorParamCfg.m_eSpecialRegCfg.AnTrgDlyDis = (byte)GetDictionaryIntValue("AnTrgDlyDis");


            // Never changed from 0, so callers get no error from this method.
            return iRet;
        }
        /// <summary>
        /// Falls back to 0 whenever the text cannot be parsed as a decimal int. That covers a null
        /// or missing value, hexadecimal such as "3F", or a number outside the int range.
        /// </summary>
        int GetDictionaryIntValue(string key)
        {
            int intValue = 0;
            // The result of TryParse is discarded. On failure it sets intValue to 0, so 0 is what
            // the caller receives, and a key stored as 0 cannot be told apart from a missing one.
            int.TryParse(GetDictionaryValue(key), out intValue);
            return intValue;
        }
        /// <summary>
        /// Returns the text stored under the key in the configuration most recently loaded by
        /// commonConfigSetting.
        /// </summary>
        string GetDictionaryValue(string key)
        {
            return commonConfigSetting.GetValue(key);
        }
}
}
