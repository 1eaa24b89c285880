using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace TelviLix
{
    /// <summary>
    /// The motor config file (.pfd). It is plain text: one "name=value" line for each public
    /// field below, then one for each named extra key of SetParamDict. Numbers are written and
    /// read in the invariant culture. Each field mirrors the m_sMotorParamCfg field named in the
    /// group comment above it.
    /// </summary>
    public class FileScriptParser
    {
        // m_sAppStartupCfg
        public short m_i16SensorMode;
        public byte m_byCircuitType;

        // m_sMotorParamHwCfg
        public byte m_byPolePairs;
        public float m_fRS;
        public float m_fLQ;
        public float m_fKe;
        public float m_fHwRSHunt;
        public byte m_byHwAmpGain;
        public float m_fRV;
        public byte m_byVdcAdj;

        // m_sFocParamCfg
        public byte m_bySMPMode;
        public byte m_byStaTsam0En;
        public byte m_byPllSmoEn;
        public byte m_byStaPllEn;
        public byte m_bySeg7En;
        public byte m_bySta7SegEn;
        public byte m_byAtanEn;
        public byte m_byStaSin;
        public ushort m_wFreqBase;
        public byte m_bySampleTime;
        public byte m_bySpdBw;
        public byte m_byEbwMode;
        public float m_fLeadAngleSet;
        public byte m_byEkNum;
        public ushort m_wEbw;
        public float m_fAtoBw;
        public byte m_byTSMIN;
        public float m_fDTSEL;
        public byte m_byKSILDE;

        // m_sIpdAlignCfg
        public byte m_byRpdAlignEn;
        public byte m_byAlignTime;
        public byte m_byAlignDuty;
        public byte m_byRPD10;
        public byte m_byRPD11;
        public byte m_byRPD12;
        public byte m_byRPD20;
        public byte m_byRPDRvsAlignEn;
        public byte m_byRPD21;

        // m_sStartCfg
        public byte m_byControlMode;
        public float m_fStartCurrent;
        public byte m_byFocEfreqAcc;
        public float m_fFocEfreqMin;
        public byte m_byFocEfreqHold;
        public byte m_byCloSpeed;

        // m_sRunCfg
        public byte m_byStaIncTime;
        public byte m_byStbInc;
        public byte m_byStaInc;
        public float m_fDqKp;
        public float m_fDqKi;
        public float m_fWKp;
        public float m_fWKi;
        public byte m_byTBlock;
        public byte m_byGliBlkEn;
        public byte m_byLowSpdEn;
        public byte m_byPwmFltEn;
        public byte m_byItripSrc;
        public byte m_byPwmOnoffhys;
        public byte m_byPwmOnoffhysClk;

        // m_sWindHandleCfg
        public byte m_byRsdEn;
        public byte m_byRsdMode;
        public double m_dStaticSpeed;
        public byte m_byRevBrakeSpeed;
        public byte m_byForwardStaSpeed;
        public byte m_byRSD230;
        public byte m_byRSD231;
        public byte m_byRsdHallFilter;
        public byte m_byIsdBrakeEn;

        // m_sOhterCfg
        public byte m_bySpdCtrlMd;
        public byte m_byPwmOffDis;
        public byte m_byPwmRevEn;
        public byte m_byQuickSta;
        public byte m_byCurveEnSpd;
        public byte m_byFgMul;
        public byte m_byFgRdMd;
        public byte m_byFgDiv;
        public byte m_byFgIdleSet;
        public byte m_byFgSet;
        public byte m_byFgRd;
        public byte m_byStartClk;

        // m_sProtectCfg
        public byte m_byFaultRecovTimes;
        public byte m_byLock0;
        public byte m_byLock1;
        public byte m_byLock2;
        public byte m_byLossPhaseEn;
        public uint m_wLockMinSpeed;
        public uint m_wLocMaxSpeed;
        public byte m_byLockEmfThd;
        public float m_fLockEmf;
        public float m_fLpNorhCurrent;

        // m_sExtendCfg
        public byte m_bySpeedVSet;
        public byte m_byVRefSel;
        public byte m_byFgTimeSel;
        public uint m_wLimitSpeed;
        public byte m_byRegBA;
        public byte m_byRegBB;
        public byte m_byRegBC;
        public byte m_byRegBD;

        // m_sTargetSpdCurve
        public byte m_byXON0;
        public byte m_byX_ON;
        public byte m_byPreCtrlMode;
        public ushort m_wMinSpeed;
        public uint m_wMaxSpeed;
        public float m_fMinCurrent;
        public float m_fMaxCurrent;
        public float m_fMinPower;
        public float m_fMaxPower;
        public float m_fMinSpeedVol;
        public float m_fMaxSpeedVol;
        public byte m_byXMax;
        public byte m_byPwmX98En;
        public byte m_byY_ON;
        public byte m_byY_25;
        public byte m_byY_50;
        public byte m_byY_75;

        // m_sUserStatusInfoCfg (slave id and UID1 as hex text)
        public string m_strSlaveId;
        public string m_strUID1;
        public byte m_bySpdCtrl;
        public byte m_bySpiDebug;
        public byte m_byDbgMd;
        public byte m_byMotorDir;
        public byte m_byPwmEn;
        public byte m_byFDS0;
        public byte m_byFDS1;

        // m_eSpecialRegCfg
        public byte m_byOcpSel;
        public byte m_byIsdDirRev;
        public byte m_byOvpSel;
        public byte m_byTsdSel;
        public byte m_byDzSet;
        public byte m_byOutMap;
        public byte m_byLRev;
        public byte m_byDpmDis;
        public byte m_byOvpDis;
        public byte m_byOcpDis;
        public byte m_byTsdDis;
        public byte m_bySvpwmDis;
        public byte m_byFocDis;
        public byte m_byBootMod;
        public byte m_byUvloDis;
        public byte m_byIdleBrakeEn;
        public byte m_byTSMin;
        public byte m_byRvsAlignEn;
        public byte m_byRvsCutSel;
        public byte m_byNewSingle;
        public byte m_byDigTst;
        public byte m_byDigMoniCt;
        public byte m_byTestMode;
        public byte m_byIrefDis;
        public byte m_byOtpMod;

        // m_sOnOffTestCfg
        public byte m_byStartOnOffDuty;
        public byte m_byStartDurationTime;
        public byte m_byStopDuty;
        public byte m_byStopDurationTime;
        public ushort m_wTotalCnt;

        // m_sProtectCfg
        public byte m_byOtpAdj;
        public byte m_byLtpAdj;

        // m_sOhterCfg
        public byte m_bySlpDis;

        // Log flag, set from checkBox_SimulateComm
        public byte m_byLogEn;

        private Dictionary<string, string> m_dicParam = new Dictionary<string, string>();

        /// <summary>
        /// Reads a saved file into the fields and the named keys. A line whose name is a field
        /// sets that field; any other "name=value" line is a named key. The named keys of the
        /// previous file are dropped, while a field missing from the file keeps its value.
        /// Returns 0, or 1 when the file can't be read or a value doesn't fit its field.
        /// </summary>
        public int LoadConfig(string strPath)
        {
            try
            {
                string[] astrLines = File.ReadAllLines(strPath);
                m_dicParam.Clear();
                foreach (string strLine in astrLines)
                {
                    int iPos = strLine.IndexOf('=');
                    if (iPos < 0)
                    {
                        continue;
                    }
                    string strName = strLine.Substring(0, iPos);
                    string strValue = strLine.Substring(iPos + 1);
                    FieldInfo field = GetType().GetField(strName);
                    if (field != null)
                    {
                        field.SetValue(this, Convert.ChangeType(strValue, field.FieldType, CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        m_dicParam[strName] = strValue;
                    }
                }
            }
            catch (Exception)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Writes every field, then the named keys. Returns 0, or 1 when the file can't be
        /// written.
        /// </summary>
        public int SaveConfig(string strPath)
        {
            List<string> lstLines = new List<string>();
            foreach (FieldInfo field in GetType().GetFields())
            {
                object value = field.GetValue(this);
                // "R": on .NET Framework the default format keeps only 7 digits of a float.
                string strValue = (value is float || value is double)
                    ? ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(value, CultureInfo.InvariantCulture);
                lstLines.Add(field.Name + "=" + strValue);
            }
            foreach (KeyValuePair<string, string> item in m_dicParam)
            {
                lstLines.Add(item.Key + "=" + item.Value);
            }
            try
            {
                File.WriteAllLines(strPath, lstLines);
            }
            catch (Exception)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the text stored under a named key, or null when there is none.
        /// </summary>
        public string GetValue(string key)
        {
            string strValue;
            m_dicParam.TryGetValue(key, out strValue);
            return strValue;
        }

        /// <summary>
        /// Adds or replaces the named keys saved with the file; other keys stay.
        /// </summary>
        public void SetParamDict(Dictionary<string, string> dicParam)
        {
            foreach (KeyValuePair<string, string> item in dicParam)
            {
                m_dicParam[item.Key] = item.Value;
            }
        }
    }
}
