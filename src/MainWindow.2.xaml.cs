/*
 * Copies the window's motor parameter model into commonConfigSetting, the settings object that
 * holds one member per parameter. UpdateUIDataToUserCfg first checks that both objects exist, then
 * copies field by field, group by group, from the sub-structures of m_sMotorParamCfg. It then
 * calls UpdateUIDataToUserCfg on m_clsDlgItemSet45, and finally UpdateUIDataToUserCfgNew. That
 * last method packs a further set of values into a string dictionary through AddDictionaryItem and
 * passes it to commonConfigSetting.SetParamDict. Data flows only from the model to the settings
 * object, so whatever m_sMotorParamCfg holds at call time is what gets stored.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace TelviLix
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns false without writing anything when either object is missing; otherwise it
        /// writes every listed member and returns true. Values are copied exactly as they are, with
        /// no range or consistency checks, so anything invalid in m_sMotorParamCfg reaches
        /// commonConfigSetting unchanged.
        /// </summary>
        private bool UpdateUIDataToUserCfg()
        {
            // Both references are dereferenced on nearly every line below, so this guard is what
            // stops a NullReferenceException on the first assignment. It does not cover
            // m_clsDlgItemSet45 or m_paramClass, which are used later.
            if (commonConfigSetting == null || m_sMotorParamCfg == null)
                return false;

            // Umbrella 0：位置校正；
            commonConfigSetting.m_i16SensorMode = m_i16SensorMode;
            // This line and the sensor-mode line above it read plain window fields rather than
            // m_sMotorParamCfg, so they carry the window's current values, not the model's.
            commonConfigSetting.m_byCircuitType = m_byCircuitType;
            // Source and destination members are named differently throughout, so each pair is
            // matched only by its line here; adding or renaming a parameter means editing both
            // sides of the matching line by hand.
            commonConfigSetting.m_byPolePairs = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            commonConfigSetting.m_fRS = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu;
            commonConfigSetting.m_fLQ = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan;
            commonConfigSetting.m_fKe = m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi;
            commonConfigSetting.m_fHwRSHunt = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu;
            commonConfigSetting.m_byHwAmpGain = m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu;
            commonConfigSetting.m_fRV = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV;
            commonConfigSetting.m_byVdcAdj = m_sMotorParamCfg.m_sMotorParamHwCfg.byVdcAdj;

            // Umbrella 1：FOC 参数
            commonConfigSetting.m_bySMPMode = m_sMotorParamCfg.m_sFocParamCfg.bySMPMode;
            commonConfigSetting.m_byStaTsam0En = m_sMotorParamCfg.m_sFocParamCfg.byStaTsam0En;
            commonConfigSetting.m_byPllSmoEn = m_sMotorParamCfg.m_sFocParamCfg.byPllSmoEn;
            commonConfigSetting.m_byStaPllEn = m_sMotorParamCfg.m_sFocParamCfg.byStaPllEn;
            commonConfigSetting.m_bySeg7En = m_sMotorParamCfg.m_sFocParamCfg.bySeg7En;
            commonConfigSetting.m_bySta7SegEn = m_sMotorParamCfg.m_sFocParamCfg.bySta7SegEn;
            commonConfigSetting.m_byAtanEn = m_sMotorParamCfg.m_sFocParamCfg.byAtanEn;
            commonConfigSetting.m_byStaSin = m_sMotorParamCfg.m_sFocParamCfg.byStaSin;
            commonConfigSetting.m_wFreqBase = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            commonConfigSetting.m_bySampleTime = m_sMotorParamCfg.m_sFocParamCfg.bySampleTime;
            commonConfigSetting.m_bySpdBw = m_sMotorParamCfg.m_sFocParamCfg.bySpdBw;
            commonConfigSetting.m_byEbwMode = m_sMotorParamCfg.m_sFocParamCfg.byEbwMode;
            commonConfigSetting.m_fLeadAngleSet = m_sMotorParamCfg.m_sFocParamCfg.fLeadAngleSet;
            commonConfigSetting.m_byEkNum = m_sMotorParamCfg.m_sFocParamCfg.byEkNum;
            commonConfigSetting.m_wEbw = m_sMotorParamCfg.m_sFocParamCfg.wEbw;
            commonConfigSetting.m_fAtoBw = m_sMotorParamCfg.m_sFocParamCfg.fAtoBw;
            // m_byTSMIN comes from the FOC group; the similarly named m_byTSMin further down comes
            // from m_eSpecialRegCfg, and the two are separate destinations.
            commonConfigSetting.m_byTSMIN = m_sMotorParamCfg.m_sFocParamCfg.byTSMIN;
            commonConfigSetting.m_fDTSEL = m_sMotorParamCfg.m_sFocParamCfg.fDTSEL;
            commonConfigSetting.m_byKSILDE = m_sMotorParamCfg.m_sFocParamCfg.byKSILDE;

            // Umbrella 2：IPD 参数
            commonConfigSetting.m_byRpdAlignEn = m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn;
            commonConfigSetting.m_byAlignTime = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignTime;
            commonConfigSetting.m_byAlignDuty = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty;
            commonConfigSetting.m_byRPD10 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10;
            commonConfigSetting.m_byRPD11 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11;
            // m_byRPD12 is fed from byRPD123_2, not from a field named like it; keep this pairing
            // if either side is renamed.
            commonConfigSetting.m_byRPD12 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD123_2;
            commonConfigSetting.m_byRPD20 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD20;
            // This m_byRPDRvsAlignEn reads the IPD group's byRvsAlignEn, while m_byRvsAlignEn
            // below reads the special-register group's byRvsAlignEn; the two sources are
            // independent.
            commonConfigSetting.m_byRPDRvsAlignEn = m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn;
            commonConfigSetting.m_byRPD21 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21;

            // Umbrella 3：开环启动参数
            commonConfigSetting.m_byControlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            commonConfigSetting.m_fStartCurrent = m_sMotorParamCfg.m_sStartCfg.fStartCurrent;
            // The source names here end in an extra x (byFocEfreqAccx, fFocEfreqMinx) that the
            // destinations drop.
            commonConfigSetting.m_byFocEfreqAcc = m_sMotorParamCfg.m_sStartCfg.byFocEfreqAccx;
            commonConfigSetting.m_fFocEfreqMin = m_sMotorParamCfg.m_sStartCfg.fFocEfreqMinx;
            commonConfigSetting.m_byFocEfreqHold = m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold;
            commonConfigSetting.m_byCloSpeed = m_sMotorParamCfg.m_sStartCfg.byCloSpeed;

            // Umbrella 4：闭环加减速参数
            commonConfigSetting.m_byStaIncTime = m_sMotorParamCfg.m_sRunCfg.byStaIncTime;
            commonConfigSetting.m_byStbInc = m_sMotorParamCfg.m_sRunCfg.byStbInc;
            commonConfigSetting.m_byStaInc = m_sMotorParamCfg.m_sRunCfg.byStaInc;

            // The four float gains pass through unchanged; nothing in this method limits their
            // range or sign.
            commonConfigSetting.m_fDqKp = m_sMotorParamCfg.m_sRunCfg.fDqKp;
            commonConfigSetting.m_fDqKi = m_sMotorParamCfg.m_sRunCfg.fDqKi;
            commonConfigSetting.m_fWKp = m_sMotorParamCfg.m_sRunCfg.fWKp;
            commonConfigSetting.m_fWKi = m_sMotorParamCfg.m_sRunCfg.fWKi;

            commonConfigSetting.m_byTBlock = m_sMotorParamCfg.m_sRunCfg.byTBlock;
            commonConfigSetting.m_byGliBlkEn = m_sMotorParamCfg.m_sRunCfg.byGliBlkEn;
            commonConfigSetting.m_byLowSpdEn = m_sMotorParamCfg.m_sRunCfg.byLowSpdEn;
            commonConfigSetting.m_byPwmFltEn = m_sMotorParamCfg.m_sRunCfg.byPwmFltEn;
            commonConfigSetting.m_byItripSrc = m_sMotorParamCfg.m_sRunCfg.byItripSrc;

            // The two on/off hysteresis values are copied as a pair and both come from the run
            // group.
            commonConfigSetting.m_byPwmOnoffhys = m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhys;
            commonConfigSetting.m_byPwmOnoffhysClk = m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhysClk;

            // Umedlla 5：风机参数
            commonConfigSetting.m_byRsdEn = m_sMotorParamCfg.m_sWindHandleCfg.byRsdEn;
            commonConfigSetting.m_byRsdMode = m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode;
            // dStaticSpeed is the only member in this group whose prefix is d rather than by.
            commonConfigSetting.m_dStaticSpeed = m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed;
            commonConfigSetting.m_byRevBrakeSpeed = m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed;
            commonConfigSetting.m_byForwardStaSpeed = m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed;
            commonConfigSetting.m_byRSD230 = m_sMotorParamCfg.m_sWindHandleCfg.byRSD230;
            commonConfigSetting.m_byRSD231 = m_sMotorParamCfg.m_sWindHandleCfg.byRSD231;
            commonConfigSetting.m_byRsdHallFilter = m_sMotorParamCfg.m_sWindHandleCfg.byRsdHallFilter;
            // m_byIsdBrakeEn is filled from byRsdBrakeEn, whose prefix is Rsd, not Isd.
            commonConfigSetting.m_byIsdBrakeEn = m_sMotorParamCfg.m_sWindHandleCfg.byRsdBrakeEn;

            // Umbrella 6：其他参数
            commonConfigSetting.m_bySpdCtrlMd = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
            commonConfigSetting.m_byPwmOffDis = m_sMotorParamCfg.m_sOhterCfg.byPwmOffDis;
            commonConfigSetting.m_byPwmRevEn = m_sMotorParamCfg.m_sOhterCfg.byPwmRevEn;
            commonConfigSetting.m_byQuickSta = m_sMotorParamCfg.m_sOhterCfg.byQuickSta;
            commonConfigSetting.m_byCurveEnSpd = m_sMotorParamCfg.m_sOhterCfg.byCurveEnSpd;
            commonConfigSetting.m_byFgMul = m_sMotorParamCfg.m_sOhterCfg.byFgMul;
            commonConfigSetting.m_byFgRdMd = m_sMotorParamCfg.m_sOhterCfg.byFgRdMd;
            commonConfigSetting.m_byFgDiv = m_sMotorParamCfg.m_sOhterCfg.byFgDiv;
            commonConfigSetting.m_byFgIdleSet = m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet;
            commonConfigSetting.m_byFgSet = m_sMotorParamCfg.m_sOhterCfg.byFgSet;
            commonConfigSetting.m_byFgRd = m_sMotorParamCfg.m_sOhterCfg.byFgRd;

            // byStartClk also comes from m_sOhterCfg, the same sub-structure as the FG settings
            // above.
            commonConfigSetting.m_byStartClk = m_sMotorParamCfg.m_sOhterCfg.byStartClk;

            // Umbrella 7：保护电机参数
            commonConfigSetting.m_byFaultRecovTimes = m_sMotorParamCfg.m_sProtectCfg.byFaultRecovTimes;
            commonConfigSetting.m_byLock0 = m_sMotorParamCfg.m_sProtectCfg.byLock0;
            commonConfigSetting.m_byLock1 = m_sMotorParamCfg.m_sProtectCfg.byLock1;
            commonConfigSetting.m_byLock2 = m_sMotorParamCfg.m_sProtectCfg.byLock2;
            commonConfigSetting.m_byLossPhaseEn = m_sMotorParamCfg.m_sProtectCfg.byLossPhaseEn;
            commonConfigSetting.m_wLockMinSpeed = m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed;
            // The destination is spelled m_wLocMaxSpeed, without the k found in m_wLockMinSpeed;
            // use that exact name when referring to it.
            commonConfigSetting.m_wLocMaxSpeed = m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed;
            commonConfigSetting.m_byLockEmfThd = m_sMotorParamCfg.m_sProtectCfg.byLockEmfThd;
            commonConfigSetting.m_fLockEmf = m_sMotorParamCfg.m_sProtectCfg.fLockEmf;
            commonConfigSetting.m_fLpNorhCurrent = m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent;

            // Umbrella 0x08：扩展电机参数
            commonConfigSetting.m_bySpeedVSet = m_sMotorParamCfg.m_sExtendCfg.bySpeedVSet;
            commonConfigSetting.m_byVRefSel = m_sMotorParamCfg.m_sExtendCfg.byVRefSel;
            commonConfigSetting.m_byFgTimeSel = m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel;
            commonConfigSetting.m_wLimitSpeed = m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed;
            // The four byAddr_ source fields map in order onto m_byRegBA through m_byRegBD.
            commonConfigSetting.m_byRegBA = m_sMotorParamCfg.m_sExtendCfg.byAddr_BA;
            commonConfigSetting.m_byRegBB = m_sMotorParamCfg.m_sExtendCfg.byAddr_BB;
            commonConfigSetting.m_byRegBC = m_sMotorParamCfg.m_sExtendCfg.byAddr_BC;
            commonConfigSetting.m_byRegBD = m_sMotorParamCfg.m_sExtendCfg.byAddr_BD;

            // Umbrella 0x09：目标转速曲线
            commonConfigSetting.m_byXON0 = m_sMotorParamCfg.m_sTargetSpdCurve.byXON0;
            commonConfigSetting.m_byX_ON = m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON;
            commonConfigSetting.m_byPreCtrlMode = m_sMotorParamCfg.m_sTargetSpdCurve.byPreCtrlMode;
            // The min/max speed, current, power and speed-voltage pairs are copied independently;
            // no check here ensures that each minimum stays below its maximum.
            commonConfigSetting.m_wMinSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed;
            commonConfigSetting.m_wMaxSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed;
            commonConfigSetting.m_fMinCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent;
            commonConfigSetting.m_fMaxCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent;
            commonConfigSetting.m_fMinPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower;
            commonConfigSetting.m_fMaxPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower;
            commonConfigSetting.m_fMinSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol;
            commonConfigSetting.m_fMaxSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol;
            // byX_Max loses its underscore in the destination m_byXMax, while byX_ON keeps it as
            // m_byX_ON.
            commonConfigSetting.m_byXMax = m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max;
            commonConfigSetting.m_byPwmX98En = m_sMotorParamCfg.m_sTargetSpdCurve.byPwmX98En;
            commonConfigSetting.m_byY_ON = m_sMotorParamCfg.m_sTargetSpdCurve.byY_ON;
            commonConfigSetting.m_byY_25 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_25;
            commonConfigSetting.m_byY_50 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_50;
            commonConfigSetting.m_byY_75 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_75;

            // 自定义->从机地址（BC）
            string strChar;
            // Unlike the numeric copies around it, the slave ID is stored as text: the byte is
            // formatted as two uppercase hex digits with a 0x prefix. For example, 5 becomes
            // "0x05" and 58 becomes "0x3A".
            byte temp = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;
            strChar = String.Format("0x{0:X2}", temp);
            commonConfigSetting.m_strSlaveId = strChar;

            // UART 1wire 地址（BD）
            temp = m_sMotorParamCfg.m_sUserStatusInfoCfg.UID1;
            // The temp and strChar variables are reused for UID1 with the same format, so 255
            // becomes "0xFF"; any reader of m_strUID1 must parse this prefixed form.
            strChar = String.Format("0x{0:X2}", temp);
            commonConfigSetting.m_strUID1 = strChar;

            // The remaining user-status fields are copied as plain values, not formatted as
            // strings like the two addresses above.
            commonConfigSetting.m_bySpdCtrl = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl;
            commonConfigSetting.m_bySpiDebug = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpiDebug;
            commonConfigSetting.m_byDbgMd = m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd;

            commonConfigSetting.m_byMotorDir = m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir;
            commonConfigSetting.m_byPwmEn = m_sMotorParamCfg.m_sUserStatusInfoCfg.byPwmEn;
            commonConfigSetting.m_byFDS0 = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS0;
            commonConfigSetting.m_byFDS1 = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS1;

            // Umbrella 0x0A：工程配置寄存器
            commonConfigSetting.m_byOcpSel = m_sMotorParamCfg.m_eSpecialRegCfg.byOcpSel;
            commonConfigSetting.m_byIsdDirRev = m_sMotorParamCfg.m_eSpecialRegCfg.byIsdDirRev;
            commonConfigSetting.m_byOvpSel = m_sMotorParamCfg.m_eSpecialRegCfg.byOvpSel;
            commonConfigSetting.m_byTsdSel = m_sMotorParamCfg.m_eSpecialRegCfg.byTsdSel;
            commonConfigSetting.m_byDzSet = m_sMotorParamCfg.m_eSpecialRegCfg.byDzSet;
            commonConfigSetting.m_byOutMap = m_sMotorParamCfg.m_eSpecialRegCfg.byOutMap;
            commonConfigSetting.m_byLRev = m_sMotorParamCfg.m_eSpecialRegCfg.byLRev;
            commonConfigSetting.m_byDpmDis = m_sMotorParamCfg.m_eSpecialRegCfg.byDpmDis;
            commonConfigSetting.m_byOvpDis = m_sMotorParamCfg.m_eSpecialRegCfg.byOvpDis;
            commonConfigSetting.m_byOcpDis = m_sMotorParamCfg.m_eSpecialRegCfg.byOcpDis;
            commonConfigSetting.m_byTsdDis = m_sMotorParamCfg.m_eSpecialRegCfg.byTsdDis;
            commonConfigSetting.m_bySvpwmDis = m_sMotorParamCfg.m_eSpecialRegCfg.bySvpwmDis;
            commonConfigSetting.m_byFocDis = m_sMotorParamCfg.m_eSpecialRegCfg.byFocDis;
            commonConfigSetting.m_byBootMod = m_sMotorParamCfg.m_eSpecialRegCfg.byBootMod;
            commonConfigSetting.m_byUvloDis = m_sMotorParamCfg.m_eSpecialRegCfg.byUvloDis;
            commonConfigSetting.m_byIdleBrakeEn = m_sMotorParamCfg.m_eSpecialRegCfg.byIdleBrakeEn;
            // m_byTSMin comes from m_eSpecialRegCfg, not from the FOC group's byTSMIN used for
            // m_byTSMIN.
            commonConfigSetting.m_byTSMin = m_sMotorParamCfg.m_eSpecialRegCfg.byTSMin;
            // This is the special-register copy of RvsAlignEn; the IPD group's value goes to
            // m_byRPDRvsAlignEn instead.
            commonConfigSetting.m_byRvsAlignEn = m_sMotorParamCfg.m_eSpecialRegCfg.byRvsAlignEn;
            commonConfigSetting.m_byRvsCutSel = m_sMotorParamCfg.m_eSpecialRegCfg.byRvsCutSel;
            commonConfigSetting.m_byNewSingle = m_sMotorParamCfg.m_eSpecialRegCfg.byNewSingle;
            commonConfigSetting.m_byDigTst = m_sMotorParamCfg.m_eSpecialRegCfg.byDigTst;
            commonConfigSetting.m_byDigMoniCt = m_sMotorParamCfg.m_eSpecialRegCfg.byDigMoniCt;
            commonConfigSetting.m_byTestMode = m_sMotorParamCfg.m_eSpecialRegCfg.byTestMode;
            commonConfigSetting.m_byIrefDis = m_sMotorParamCfg.m_eSpecialRegCfg.byIrefDis;
            commonConfigSetting.m_byOtpMod = m_sMotorParamCfg.m_eSpecialRegCfg.byOtpMod;

            // Umbrella 0x17：开关机参数
            commonConfigSetting.m_byStartOnOffDuty = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty;
            // The source duration and count names (byStartDuration, byStopDuration, wTotalSetCnt)
            // differ from the destinations, which add Time or drop Set.
            commonConfigSetting.m_byStartDurationTime = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration;
            commonConfigSetting.m_byStopDuty = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty;
            commonConfigSetting.m_byStopDurationTime = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration;
            commonConfigSetting.m_wTotalCnt = m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt;

            // These three lines read m_sProtectCfg and m_sOhterCfg, not the on/off group that sits
            // directly above them.
            commonConfigSetting.m_byOtpAdj = m_sMotorParamCfg.m_sProtectCfg.byOtpAdj;
            commonConfigSetting.m_byLtpAdj = m_sMotorParamCfg.m_sProtectCfg.byLtpAdj;
            // After this copy, control goes to m_clsDlgItemSet45.UpdateUIDataToUserCfg and then to
            // UpdateUIDataToUserCfgNew. The method discards the latter's result and returns true
            // once both calls have returned.
            commonConfigSetting.m_bySlpDis = m_sMotorParamCfg.m_sOhterCfg.bySlpDis;
            // ----- BedisplayClass begin --------
            m_clsDlgItemSet45.UpdateUIDataToUserCfg();
            // ------- BedisplayClass end --------

            // --------- NEW begin ----------
            UpdateUIDataToUserCfgNew();

            // --------- NEW end ----------

            return true;
        }

        /// <summary>
        /// Builds a fresh dictionary of 15 named entries, each holding the ToString() text of one
        /// parameter, and passes it to commonConfigSetting.SetParamDict. It returns true on every
        /// path that does not throw.
        /// </summary>
        private bool UpdateUIDataToUserCfgNew()
        {
            // A new dictionary is created on each call, so no keys or values carry over from an
            // earlier call.
            Dictionary<string, string> dicParam = new Dictionary<string, string>();

            // m_paramClass is dereferenced here with no null check of its own. The exact text of
            // each value depends on its member's type; for example, an integer 3 becomes "3".
            AddDictionaryItem(dicParam,"LowSpdSel", m_paramClass.LowSpdSel.ToString());
            AddDictionaryItem(dicParam, "LcpDa", m_paramClass.LcpDa.ToString());
            AddDictionaryItem(dicParam, "VspDivSel", m_paramClass.VspDivSel.ToString());
            AddDictionaryItem(dicParam, "UvloSel", m_paramClass.UvloSel.ToString());
            AddDictionaryItem(dicParam, "LipHysPd", m_paramClass.LipHysPd.ToString());
            AddDictionaryItem(dicParam, "LcpHys", m_paramClass.LcpHys.ToString());
            AddDictionaryItem(dicParam, "FgMod", m_paramClass.FgMod.ToString());
            AddDictionaryItem(dicParam, "FgPu", m_paramClass.FgPu.ToString());

            // The key strings are literals and must match exactly, including case, whatever reads
            // the dictionary passed to SetParamDict.
            AddDictionaryItem(dicParam, "ChargeSel", m_paramClass.ChargeSel.ToString());
            AddDictionaryItem(dicParam, "LcpSel", m_paramClass.LcpSel.ToString());
            AddDictionaryItem(dicParam, "ThecompMd", m_paramClass.ThecompMd.ToString());
            AddDictionaryItem(dicParam, "LtpSel", m_paramClass.LtpSel.ToString());
            AddDictionaryItem(dicParam, "OtpDis", m_paramClass.OtpDis.ToString());
            // The last two entries read m_sMotorParamCfg.m_eSpecialRegCfg rather than
            // m_paramClass.
            AddDictionaryItem(dicParam, "ItripTrgDlyDis", m_sMotorParamCfg.m_eSpecialRegCfg.ItripTrgDlyDis.ToString());
            AddDictionaryItem(dicParam, "AnTrgDlyDis", m_sMotorParamCfg.m_eSpecialRegCfg.AnTrgDlyDis.ToString());

            // The dictionary is handed over only after all 15 keys have been added.
            commonConfigSetting.SetParamDict(dicParam);

            // No step in this method reports failure, so the result is always true.
            return true;
        }

        /// <summary>
        /// Inserts the key or, if it is already present, overwrites its value, so a repeated key
        /// does not throw the ArgumentException that Dictionary.Add would. For example, adding
        /// "FgMod" with "1" and then with "2" leaves a single entry "2".
        /// </summary>
        private void AddDictionaryItem(Dictionary<string, string> dict, string key,string value)
        {
            // A null key makes ContainsKey throw ArgumentNullException; the keys passed in this
            // file are all non-null literals.
            if (dict.ContainsKey(key))
                dict[key] = value;
            else
                dict.Add(key, value);
        }

    }
}
