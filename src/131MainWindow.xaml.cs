/*
 * Converts the motor settings held in m_sMotorParamCfg and m_paramClass, plus the slave ID text
 * box and the udcBwDis radio button, into a packed register image in m_byEfuseArr, filling indices
 * 0 through 61. CalculateParam first reads the raw fields. It then turns physical values such as
 * currents, speeds, gains and bandwidths into integers through helper conversions, squeezes wide
 * results into short range-coded fields, and shifts everything into place byte by byte. Fields too
 * wide for the free bits of one byte are split across neighbouring bytes, so the slices of one
 * value must be changed together. The method also stores the shunt, gain, reference voltage and
 * motor speed base in fields, and writes the parsed slave ID back into the configuration. Because
 * it reads WPF controls, it has to run on the window's UI thread.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;




namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns true on every path that reaches the end; the only way it fails is by throwing,
        /// for example from the slave ID parse. m_byEfuseArr must already hold at least 62 bytes.
        /// Each byte is built with + rather than |, so fields added without a mask must stay within
        /// their width, or they carry into the bit above.
        /// </summary>
        private bool CalculateParam()
        {
            // bySeg7En holds a two-bit mode code here. The branch chain below splits it into two
            // single flags before it is packed into byte 6.
            byte bySeg7En = m_sMotorParamCfg.m_sFocParamCfg.bySeg7En;            //FOC 7段式SVPWM
            byte bySta7SegEn = m_sMotorParamCfg.m_sFocParamCfg.bySta7SegEn; //前3个周期，用7段式SVPWM水电回路
            byte bySta2Svpwm = m_sMotorParamCfg.m_sFocParamCfg.byStaPllEn;  //前3个周期，用2段式pwmPLL模式
            byte byStaSpdEn = m_sMotorParamCfg.m_sFocParamCfg.byStaTsam0En;
            byte byFocSpd = m_sMotorParamCfg.m_sFocParamCfg.byPllSmoEn; //FOC2位smo开关
            byte bySmpMode = m_sMotorParamCfg.m_sFocParamCfg.bySMPMode;     //FOC采样
            byte byRpdAlignEn = m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn;
            byte byControlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            byte bySpdCtrlMd = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
            byte byFaultRecovTimes = m_sMotorParamCfg.m_sProtectCfg.byFaultRecovTimes;
            byte byLossPhaseEn = m_sMotorParamCfg.m_sProtectCfg.byLossPhaseEn;
            byte byLock0 = m_sMotorParamCfg.m_sProtectCfg.byLock0;
            byte byLock1 = m_sMotorParamCfg.m_sProtectCfg.byLock1;
            byte byLock2 = m_sMotorParamCfg.m_sProtectCfg.byLock2;
            byte byRsdEn = m_sMotorParamCfg.m_sWindHandleCfg.byRsdEn;
            byte byOcpSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpSel;
            byte bySlpDis = m_sMotorParamCfg.m_sOhterCfg.bySlpDis;
            byte byOvpSel = m_sMotorParamCfg.m_eSpecialRegCfg.byOvpSel;
            byte byDpmDis = m_sMotorParamCfg.m_eSpecialRegCfg.byDpmDis;
            byte byOvpDis = m_sMotorParamCfg.m_eSpecialRegCfg.byOvpDis;
            byte byOcpDis = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDis;
            byte byTsdDis = m_sMotorParamCfg.m_eSpecialRegCfg.byTsdDis;
            byte byFocDis = m_sMotorParamCfg.m_eSpecialRegCfg.byFocDis;
            byte byBootMod = m_sMotorParamCfg.m_eSpecialRegCfg.byBootMod;
            byte byUvloDis = m_sMotorParamCfg.m_eSpecialRegCfg.byUvloDis;
            byte byIdleBrakeEn = m_sMotorParamCfg.m_eSpecialRegCfg.byIdleBrakeEn;
            byte byRsdBrakeEn = m_sMotorParamCfg.m_sWindHandleCfg.byRsdBrakeEn;

            byte byTSMIN = m_sMotorParamCfg.m_sFocParamCfg.byTSMIN;
            // The carrier selector becomes a frequency in hertz: 0 gives 25000, 1 gives 16600, 2
            // gives 40000, and any other value gives 20000. The frequency is used only as the
            // divisor of fTimeBase. Byte 5 still stores the raw selector, read again from the same
            // field.
            ushort wDefaultCarrier = m_sMotorParamCfg.m_sHallLAMfpCfg.byCarrierSel;
            if (wDefaultCarrier == 0)
                wDefaultCarrier = 25000;
            else if (wDefaultCarrier == 1)
                wDefaultCarrier = 16600;
            else if (wDefaultCarrier == 2)
                wDefaultCarrier = 40000;
            else
                wDefaultCarrier = 20000;

            byte byRvsAlignEn = m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn;
            byte byRvsCutSel = m_sMotorParamCfg.m_eSpecialRegCfg.byRvsCutSel;
            byte byNewSingle = m_sMotorParamCfg.m_eSpecialRegCfg.byNewSingle;
            byte byDigTst = m_sMotorParamCfg.m_eSpecialRegCfg.byDigTst;
            float fHW_RV = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV;
            byte byCurveEnSpd = m_sMotorParamCfg.m_sOhterCfg.byCurveEnSpd;
            byte byFgMul = m_sMotorParamCfg.m_sOhterCfg.byFgMul;
            byte byFgDiv = m_sMotorParamCfg.m_sOhterCfg.byFgDiv;
            byte byFgIdleSet = m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet;
            byte byFgSet = m_sMotorParamCfg.m_sOhterCfg.byFgSet;
            byte byFgRd = m_sMotorParamCfg.m_sOhterCfg.byFgRd;

            byte byVRefSel = m_sMotorParamCfg.m_sExtendCfg.byVRefSel;
            // byVRefSel both chooses the ADC reference voltage used in every scaling below and is
            // stored in bits 1:0 of byte 53, so the image and the computed scales stay tied to one
            // selector.
            float fAdcRefVoltage = GetAdcRefVoltage(byVRefSel);




            // fHW_Ibase is the current scale divided out of the MFP, EMF-bandwidth and
            // voltage-gain terms. For example, a reference of 5 and fRV of 100 give 500 / 1.732,
            // about 288.7.
            float fHW_Ibase = (float)(fAdcRefVoltage * fHW_RV / 1.732);

            byte byFanDaBeiShu = m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu;
            float fAmpGain = GetAmpGain(byFanDaBeiShu);
            float fCaiYangDianZu = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu;
            // fHW_RS is the reference divided by the gain and then by the shunt. With a reference
            // of 5, a gain of 8 and a shunt of 0.1, this gives 6.25. A zero gain or zero shunt
            // does not throw in float arithmetic; it gives infinity, which then spreads into every
            // later term that uses fHW_RS.
            float fHW_RS = (float)(fAdcRefVoltage / fAmpGain / fCaiYangDianZu);
            // These three hardware values are kept in fields so that other members can reuse the
            // same scaling after this method runs.
            m_fHW_RSHUNT = fCaiYangDianZu;
            m_fHW_AMPGAIN = fAmpGain;
            m_fHW_ADC_REF = fAdcRefVoltage;
            byte byItripTrgDlyDis = m_sMotorParamCfg.m_eSpecialRegCfg.ItripTrgDlyDis;
            byte byAnTrgDlyDis = m_sMotorParamCfg.m_eSpecialRegCfg.AnTrgDlyDis;
            // Byte 0 holds the two trigger-delay flags in bits 7 and 6. Its low six bits are
            // always 0.
            m_byEfuseArr[0] = (byte)((byItripTrgDlyDis << 7) + (byAnTrgDlyDis << 6));

            byte byOutMap = m_sMotorParamCfg.m_eSpecialRegCfg.byOutMap;
            byte byLRev = m_sMotorParamCfg.m_eSpecialRegCfg.byLRev;
            byte byOtpMod = m_sMotorParamCfg.m_eSpecialRegCfg.byOtpMod;
            // Byte 1 packs five single-bit flags into bits 7 to 3, with bits 2:0 left at 0. The
            // flags are added without masks, so each must be 0 or 1.
            m_byEfuseArr[1] = (byte)( (byOtpMod<<7)
								+ (byOvpSel << 6)
                                + (byOutMap << 5)
                                + (byLRev << 4)
                                + (byDpmDis << 3)
                                ); // DTEST = 0;


            // The byItripTrgDlyDis local is reused to hold bySvpwmDis. Byte 0 was already written,
            // so the earlier value is no longer needed.
            byItripTrgDlyDis = m_sMotorParamCfg.m_eSpecialRegCfg.bySvpwmDis;
            m_byEfuseArr[2] = (byte)((byItripTrgDlyDis << 7) + (byFocDis << 6) + (byBootMod << 5)); // DTEST = 0;

            // byItem is the base for the rest of the image, so byItem + k is array index 3 + k.
            // For example, byItem + 58 is index 61, the last byte written.
            byte byItem = 3;
            string strWord;
            byte byValue;

            strWord = textBox_SlvID.Text;
            // The text is parsed as hexadecimal, so "1A" gives 0x1A. Text that is not hex, or a
            // value above FF, makes Convert.ToByte throw. Bytes 0 to 2 have already been written
            // by then, and the method does not return.
            byValue = Convert.ToByte(strWord, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = byValue;

            byValue = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;
            // The slave ID is shifted into bits 7:1 and the undervoltage-disable bit goes into bit
            // 0, so 0x1A becomes 0x34 plus that bit. An ID above 0x7F loses its top bit in the
            // byte cast: 0x81 gives 0x02.
            m_byEfuseArr[byItem] = (byte)((byValue << 1) + (byUvloDis & 0x01));

            byte byStaSin = m_sMotorParamCfg.m_sFocParamCfg.byStaSin;
            byte byAtanEn = m_sMotorParamCfg.m_sFocParamCfg.byAtanEn;
            byte bySpeedVSet = m_sMotorParamCfg.m_sExtendCfg.bySpeedVSet;
            byte byIrefDis = m_sMotorParamCfg.m_eSpecialRegCfg.byIrefDis;
            // Byte 4 reuses byFanDaBeiShu, the same selector that chose fAmpGain, keeping its low
            // two bits in bits 3:2. byStaSin, byAtanEn, bySlpDis and byIrefDis go in unmasked and
            // must be 0 or 1.
            m_byEfuseArr[byItem + 1] = (byte)((byStaSin << 7) + (byAtanEn << 6) + ((bySpeedVSet & 0x03) << 4) + ((byFanDaBeiShu & 0x03) << 2) + (bySlpDis << 1) + (byIrefDis));

            byte byDefaultCarrier = m_sMotorParamCfg.m_sHallLAMfpCfg.byCarrierSel;
            byte byRsdMode = m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode;
            // Byte 5 carries four two-bit selectors: the carrier code in bits 7:6, then byRsdMode,
            // byControlMode and bySpdCtrlMd. The carrier code is not masked, so only its low two
            // bits survive the byte cast.
            m_byEfuseArr[byItem + 2] = (byte)((byDefaultCarrier << 6) + ((byRsdMode & 0x03) << 4) + ((byControlMode & 0x03) << 2) + ((bySpdCtrlMd & 0x03) << 0));

            // When byNewSingle is 1, the sampling mode is forced to 2 whatever bySMPMode holds.
            // The override is applied before byte 6 is packed.
            if (byNewSingle == 1)
                bySmpMode = 2;

            // Codes 0 to 3 split as bit 1 into bySta7SegEn and bit 0 into bySeg7En; code 2, for
            // example, sets only bySta7SegEn. Any other code skips every branch, so both keep the
            // values they were read with.
            if (bySeg7En == 0)
            {
                bySta7SegEn = 0;
                bySeg7En = 0;
            }
            else if (bySeg7En == 1)
            {
                bySta7SegEn = 0;
                bySeg7En = 1;
            }
            else if (bySeg7En == 2)
            {
                bySta7SegEn = 1;
                bySeg7En = 0;
            }
            else if (bySeg7En == 3)
            {
                bySta7SegEn = 1;
                bySeg7En = 1;
            }

            // Byte 6 is made of single-bit flags plus the two-bit sampling mode in bits 1:0. Every
            // flag except bySmpMode is added unmasked.
            m_byEfuseArr[byItem + 3] = (byte)((bySta7SegEn << 7)
                                                    + (bySta2Svpwm << 6)
                                                    + (byRsdBrakeEn << 5)

                                                    + (byIdleBrakeEn << 4)
                                                    + (bySeg7En << 3)
                                                    + (byFocSpd << 2)
                                                    + ((bySmpMode & 0x03) << 0)
                                                    );        // DTEST = 0;

            float fLeadAngleSet = m_sMotorParamCfg.m_sFocParamCfg.fLeadAngleSet;
            // The lead angle code is three bits wide. Bits 1:0 go into byte 7, bits 7:6, and bit 2
            // goes into byte 8, bit 0. A code of 5 (binary 101) puts 01 in byte 7 and 1 in byte 8.
            byte byLeadAngle = GetLeadAnglebyValue(fLeadAngleSet);
            m_byEfuseArr[byItem + 4] = (byte)((((byLeadAngle & 0x03) << 6)
                                                    + ((byFaultRecovTimes & 0x03) << 4)
                                                    + ((byLossPhaseEn) << 3)
                                                    + (byLock2 << 2)
                                                    + (byLock1 << 1)
                                                    + (byLock0 << 0))
                                                    );        // DTEST = 0;

            byte byFgRdMd = m_sMotorParamCfg.m_sOhterCfg.byFgRdMd;
            byFgIdleSet = m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet;
            // Byte 8 holds the FG divide and multiply codes, the idle flag in bit 3, byFgRdMd from
            // bit 1 up, and the third lead-angle bit in bit 0. The (x & 0x07) >> 2 term takes just
            // bit 2 of the lead angle.
            m_byEfuseArr[byItem + 5] = (byte)((((byFgDiv & 0x03) << 6)
                                                   + ((byFgMul & 0x03) << 4)
                                                   + ((byFgIdleSet) << 3)
                                                   + ((byFgRdMd) << 1)
                                                   + ((byLeadAngle & 0x07) >> 2)));        // DTEST = 0;

            byte byPwmRevEn = m_sMotorParamCfg.m_sOhterCfg.byPwmRevEn;
            byte byPwmOffDis = m_sMotorParamCfg.m_sOhterCfg.byPwmOffDis;
            byte byQuickSta = m_sMotorParamCfg.m_sOhterCfg.byQuickSta;
            byte byStaIncTime = m_sMotorParamCfg.m_sRunCfg.byStaIncTime;
            byte byFgTimeSel = m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel;
            // Byte 9 puts byStaIncTime at bit 2, so it must fit in two bits to stay clear of bit 4
            // (byQuickSta). byFgTimeSel takes bits 1:0.
            m_byEfuseArr[byItem + 6] = (byte)((byCurveEnSpd << 7)
                                                  + (byPwmRevEn << 6)
                                                  + (byPwmOffDis << 5)
                                                  + (byQuickSta << 4)
                                                  + (byStaIncTime << 2)
                                                  + ((byFgTimeSel & 0x03) << 0)
                                                   );        // DTEST = 0;


            byte byForwardStaSpeed = m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed;
            byte byRevBrakeSpeed = m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed;
            // The reverse-brake speed is converted through GetRevBrakeSpeed before packing. Its
            // low nibble ends up in byte 11.
            byRevBrakeSpeed = GetRevBrakeSpeed(byRevBrakeSpeed);
            byte byStaticSpeed = GetStaticSpeed(m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed);
            byte byIsdMd2Time = m_sMotorParamCfg.m_sOtherParamS5Cfg.byIsdMd2Time;
            // Byte 10 takes the forward start speed in bits 7:6, byIsdMd2Time in bits 5:3, and the
            // code returned for dStaticSpeed in bits 2:0.
            m_byEfuseArr[byItem + 7] = (byte)((((byForwardStaSpeed & 0x03) << 6)
                                                   + ((byIsdMd2Time & 0x07) << 3)
                                                   + ((byStaticSpeed & 0x07) << 0))
                                                   );        // DTEST = 0;


            float fStartCurrent = m_sMotorParamCfg.m_sStartCfg.fStartCurrent;
            // fStartQ is the start current expressed against half the ADC reference. For example,
            // 1 A through a 0.1 shunt with a gain of 8 and a reference of 5 gives 0.8 / 2.5 =
            // 0.32.
            float fStartQ = fStartCurrent * fCaiYangDianZu * fAmpGain / (fAdcRefVoltage / 2);
            uint dwStartQ = GetQFamatVal(fStartQ, 15);
            uint dwPreNew_I = GetIValue(fStartCurrent);
            // byPREQILIM takes bits 9 to 13 of the GetIValue result. A result of 0x1600 gives 11.
            // The 0x1f mask already keeps the value at 31 or below.
            byte byPREQILIM = ((byte)((dwPreNew_I >> 9) & 0x1f));
            if (byPREQILIM > 31)
            {
                byPREQILIM = 31;
            }
            byte byAlignDuty = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty;
            byte byAlignTime = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignTime;
            byte byRPD10 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10;
            byte byRPD11 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11;
            byte byRPD12 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD12;
            byte byRPD20 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD20;
            byte byRPD21 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21;
            byte tmp_RPD = 0;
            if (m_byPreRpdAlignSel == 0 && byRpdAlignEn == 0)
                tmp_RPD = 0;
            else if (m_byPreRpdAlignSel != 0 && byRpdAlignEn == 0)
                tmp_RPD = m_byPreRpdAlignSel;
            else
                tmp_RPD = byRpdAlignEn;

            // Byte 11 holds the low four bits of byPREQILIM in its high nibble and the converted
            // reverse-brake code in its low nibble. The fifth bit of byPREQILIM is carried into
            // byte 12.
            m_byEfuseArr[byItem + 8] = (byte)(((byPREQILIM & 0x0f) << 4)
                                                + ((byRevBrakeSpeed & 0x0f) << 0)
                                                   );		// DTEST = 0;

            byte byFocEfreqAccx = m_sMotorParamCfg.m_sStartCfg.byFocEfreqAccx;
            byte byStbInc = m_sMotorParamCfg.m_sRunCfg.byStbInc;
            byte byStaInc = m_sMotorParamCfg.m_sRunCfg.byStaInc;
            // Byte 12 mixes bit 0 of byFocEfreqAccx in bit 7, the two three-bit increment fields,
            // and bit 4 of byPREQILIM in bit 0.
            m_byEfuseArr[byItem + 9] = (byte)(((byFocEfreqAccx & 0x01) << 7)
                                                    + ((byStbInc & 0x07) << 4)
                                                    + ((byStaInc & 0x07) << 1)
                                                    + ((byPREQILIM & 0x10) >> 4)
                                                   );		// DTEST = 0;

            float fFocEfreqMinx = m_sMotorParamCfg.m_sStartCfg.fFocEfreqMinx;
            byte byFocEfreqMin = GetFocEFreqMinVal(fFocEfreqMinx);
            // Byte 13 takes the minimum-frequency code in its high nibble and bits 4:1 of
            // byFocEfreqAccx in its low nibble. Together with byte 12, this stores five bits of
            // that field.
            m_byEfuseArr[byItem + 10] = (byte)((((byFocEfreqMin & 0x0f) << 4)
                                                + ((byFocEfreqAccx & 0x001e) >> 1)
                                                   ));		// DTEST = 0;

            ushort wFreqBase = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            byte byFreqBaseIdx = (byte)GetFreqBaseIdx(wFreqBase);
            byte byCloSpeed = m_sMotorParamCfg.m_sStartCfg.byCloSpeed;
            byte byFocEfreqHold = m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold;
            // Byte 14 stores the index that GetFreqBaseIdx returns for wFreqBase, plus two-bit
            // fields for byCloSpeed and byFocEfreqHold.
            m_byEfuseArr[byItem + 11] = (byte)((((byFreqBaseIdx & 0x0f) << 4) + ((byCloSpeed & 0x03) << 2) + ((byFocEfreqHold & 0x03) << 0)));		// DTEST = 0;

            byte byJiDuiShu = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            // The right side is integer arithmetic, so the remainder is dropped before the float
            // conversion. A wFreqBase of 500 with 4 gives 7500, but with 7 it gives 4285. A
            // byJiDuiShu of 0 throws DivideByZeroException here.
            float fMotorSpeedBast = 60 * wFreqBase / byJiDuiShu;
            m_fMotorSpeedBase = fMotorSpeedBast;
            // This reads m_fMotorSpeedBase, which was assigned on the line just above, so the two
            // assignments have to stay in this order.
            float fMotorPreSpeed = (float)(m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed / m_fMotorSpeedBase);
            uint dwMaxSpeed = GetQFamatVal(fMotorPreSpeed, 15);
            // The lock minimum speed keeps bits 9 to 14 of the converted ratio, capped at 15. Only
            // the low four bits reach byte 15, and only in the byHallMd 0 layout.
            byte byMaxSpee = (byte)((dwMaxSpeed >> 9) & 0x3f);
            if (byMaxSpee >= 15)
            {
                byMaxSpee = 15;
            }
            float fMotorLockMaxSpeed = (float)(m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed / m_fMotorSpeedBase);
            uint dwLockMaxSpeed = GetQFamatVal(fMotorLockMaxSpeed, 15);
            // The lock maximum speed keeps bits 8 to 14, capped at 127. Its seven bits are
            // scattered: bits 5:2 go to byte 15, bit 6 to byte 16 bit 3, and bits 1:0 to byte 16
            // bits 2:1. For example, 0x5A gives 6, 1 and 10 in those places.
            byte byLocMaxSpeed = (byte)((dwLockMaxSpeed >> 8) & 0x7f);
            if (byLocMaxSpeed >= 127)
            {
                byLocMaxSpeed = 127;
            }

            byte byHallMd = m_sMotorParamCfg.m_sHallParamCfg.byHallMd;
            // Only the low three bits of byHallMd are kept. A result of 0 chooses the lock-speed
            // and EMF layouts for bytes 15 to 17 and 40 to 41; any other value chooses the Hall
            // layouts.
            byHallMd &= 0x07;
            byte byHallFgMd = m_sMotorParamCfg.m_sExtendCfg.byAddr_94;
            byte bAddr_95 = m_sMotorParamCfg.m_sHallParamCfg.byHallFgMd;
            byte byHallForMd = m_sMotorParamCfg.m_sHallParamCfg.byHallForMd;
            byte byHallStaMd = m_sMotorParamCfg.m_sHallParamCfg.byHallStaMd;
            byte byHallCorMd = m_sMotorParamCfg.m_sHallParamCfg.byHallCorMd;
            byte byHallLockSellIdx = m_clsDlgItemSet45.GetHallLockSelByIdx(m_sMotorParamCfg.m_sHallParamCfg.fHallLockSel);

            // Byte 15 holds either the lock speed fields or the Hall mode fields, depending on
            // byHallMd. Note that bAddr_95 holds m_sHallParamCfg.byHallFgMd.
            if (byHallMd == 0)
                m_byEfuseArr[byItem + 12] = (byte)( (((byLocMaxSpeed >> 2) & 0x0f) << 4)
                                                  + ((byMaxSpee & 0x0f) << 0));		// DTEST = 0;
            else
                m_byEfuseArr[byItem + 12] = (byte)((  ((bAddr_95 & 0x03) << 6)
                                                    + ((byHallForMd & 0x01) << 5)
                                                    + ((byHallStaMd & 0x001) << 4)
                                                    + ((byHallCorMd & 0x01) << 3)
                                                    + ((byHallLockSellIdx & 0x07) << 0)));        // DTEST = 0;

            float fLockCurrent = (float)(m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent);
            uint dwNew_I = GetIValue(fLockCurrent);
            byte byNew_I = 0;
            // The lock current becomes a four-bit code. Values of 0x2000 and above give 15. From
            // 0x400 up, the code is 8 plus bits 12:10, so 0x0C00 gives 11. Below 0x400, the code
            // is bits 9:7, so 0x0300 gives 6.
            if (dwNew_I >= 0x2000)
            {
                byNew_I = 15;
            }
            else if (dwNew_I >= 0x400)
            {
                byNew_I = (byte)(8 + ((dwNew_I >> 10) & 0x07));
            }
            else
            {
                byNew_I = (byte)((dwNew_I >> 7) & 0x07);
            }
            uint dwLockEmfThd = dwNew_I;
            byte byLockEmfThd = m_sMotorParamCfg.m_sProtectCfg.byLockEmfThd;
            float fLockEmf = m_sMotorParamCfg.m_sProtectCfg.fLockEmf;
            // byLockEmf is treated as a three-bit code. Bit 2 lands in byte 16 bit 0 through an
            // unmasked >> 2, and bits 1:0 land in byte 17, so only codes up to 7 stay within those
            // places.
            byte byLockEmf = GetLockEmfVal(fLockEmf);

            byte byHallOvMd = m_sMotorParamCfg.m_eSpecialRegCfg.byHallOvMd;
            byte byHallPu = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallPu;
            byte byHallPllEn = m_sMotorParamCfg.m_sHallParamCfg.byHallPllEn;
            byte byHallLockSwi = m_sMotorParamCfg.m_sHallParamCfg.byHallLockSwi;

            // Byte 16 always carries the lock current code in its high nibble. Its low nibble
            // holds either the lock speed and EMF bits, or four Hall flags.
            if (byHallMd == 0)
                m_byEfuseArr[byItem + 13] = (byte)(((byNew_I & 0x0f) << 4)
                                                    + (((byLocMaxSpeed >> 6) & 0x01) << 3)
                                                    + ((byLocMaxSpeed & 0x03) << 1)
                                                    + (byLockEmf >> 2)
                                                    );		// DTEST = 0;
            else
                m_byEfuseArr[byItem + 13] = (byte)(((byNew_I & 0x0f) << 4)
                                                    + ((byHallOvMd & 0x01) << 3)
                                                    + ((byHallPu & 0x01) << 2)
                                                    + ((byHallPllEn & 0x01) << 1)
                                                    + ((byHallLockSwi & 0x01) << 0)
                                                   );		// DTEST = 0;

            byte bySpdBw = m_sMotorParamCfg.m_sFocParamCfg.bySpdBw;
            byte byEbwMode = m_sMotorParamCfg.m_sFocParamCfg.byEbwMode;
            byte byEkNum = m_sMotorParamCfg.m_sFocParamCfg.byEkNum;
            byte byHallLockExt = m_sMotorParamCfg.m_sHallParamCfg.byHallLockExt;
            byte byHallLttEn = m_sMotorParamCfg.m_eSpecialRegCfg.byHallLttEn;
            // Byte 17 packs three two-bit FOC fields at bits 7:2, all added without masks. The low
            // two bits are either EMF bits 1:0 or two Hall flags.
            if (byHallMd == 0)
                m_byEfuseArr[byItem + 14] = (byte)((bySpdBw << 6)
                                                   + (byEbwMode << 4)
                                                   + (byEkNum << 2)
                                                   + ((byLockEmf & 0x03) << 0)
                                                   );		// DTEST = 0;
            else
                m_byEfuseArr[byItem + 14] = (byte)((bySpdBw << 6)
                                                   + (byEbwMode << 4)
                                                   + (byEkNum << 2)
                                                   + ((byHallLockExt & 0x01) << 1)
                                                   + ((byHallLttEn & 0x01) << 0));        // DTEST = 0;

            byte byMfpEn = m_sMotorParamCfg.m_sHallLAMfpCfg.byMfpEn;
            byte byHallSvMd = m_sMotorParamCfg.m_sHallParamCfg.byHallSvMd;
            uint dwMinimumOnTime = 0;
            float dMfp_K1 = 0;
            // The inductance term comes from fDianGan only when the radio button is definitely
            // checked. Both false and the null (indeterminate) state of IsChecked select
            // fludcDianGan instead.
            if (radioBtn_udcBwDis.IsChecked == true)
                dMfp_K1 = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan;
            else
                dMfp_K1 = m_sMotorParamCfg.m_sOtherParamS5Cfg.fludcDianGan;

            float fMfp_R = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu;
            // fTimeBase is one carrier period in seconds. For example, 25000 gives 0.00004. It
            // feeds the MFP terms and the filter bandwidth.
            float fTimeBase = (float)(1.0 / wDefaultCarrier);
            // byMfpEn picks both the formula and the fixed-point precision passed to GetQFamatVal:
            // 15 when it is 0, and 13 otherwise. With 0, an inductance of 0.001, R of 1 and a
            // 0.00004 period give 0.001 / 0.00104, about 0.96.
            if (byMfpEn == 0)
            {
                float dMfp_K2 = (float)(dMfp_K1 / (dMfp_K1 + fMfp_R * fTimeBase));
                dwMinimumOnTime = GetQFamatVal(dMfp_K2, 15);
            }
            else
            {
                float dMfp_K2 = (float)(0.024 * (dMfp_K1 / fTimeBase) * (fHW_RS / fHW_Ibase));
                dwMinimumOnTime = GetQFamatVal(dMfp_K2, 13);
            }
            // The result is clamped to the range 0x0010 to 0x7FFF. This keeps it inside the 15
            // bits (0 to 14) that the slices below read from it.
            if (dwMinimumOnTime < 0x0010)
            {
                dwMinimumOnTime = 0x0010;
            }
            else if (dwMinimumOnTime > 0x7fff)
            {
                dwMinimumOnTime = 0x7fff;
            }

            float dMfp_K2_slp;
            float dMfp_K3;
            uint dwMinimumOnTime_slp = 0;
            if (byMfpEn == 0)
            {
                // With MFP off, this term scales the period over (L + R*T) by fHW_Ibase / fHW_RS
                // and is converted with precision 13. With MFP on, it is R times fHW_RS /
                // fHW_Ibase at precision 11. The same clamp as above follows.
                dMfp_K2_slp = (float)((fTimeBase / (dMfp_K1 + fMfp_R * fTimeBase)) * (fHW_Ibase / fHW_RS));
                dwMinimumOnTime_slp = GetQFamatVal(dMfp_K2_slp, 13);
            }
            else
            {
                dMfp_K2_slp = (float)(fMfp_R * fHW_RS / fHW_Ibase);
                dwMinimumOnTime_slp = GetQFamatVal(dMfp_K2_slp, 11);
            }
            if (dwMinimumOnTime_slp < 0x0010)
            {
                dwMinimumOnTime_slp = 0x0010;
            }
            else if (dwMinimumOnTime_slp > 0x7fff)
            {
                dwMinimumOnTime_slp = 0x7fff;
            }

            float dMfp_K2_fan = m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi;
            // The fFanDianDongShi value is multiplied by the speed base and divided by 1000. This
            // is then used in the MFP-off branch below.
            float dMfp_K2_fanspd = (float)(fMotorSpeedBast * dMfp_K2_fan / 1000.0);
            uint dwMinimumOnTime_fanspd = 0;

            if (byMfpEn == 0)
            {
                dMfp_K3 = (float)(fTimeBase / (dMfp_K1 + fMfp_R * fTimeBase) * (dMfp_K2_fanspd / fHW_RS));
                dwMinimumOnTime_fanspd = GetQFamatVal(dMfp_K3, 15);
            }
            else
            {
                // With MFP on, the EMF term comes straight from fMfpEk3 at precision 8, and the
                // computed fanspd value is replaced by it.
                dMfp_K3 = m_sMotorParamCfg.m_sHallLAMfpCfg.fMfpEk3;////////增加反电动势系数
                dMfp_K2_fanspd = dMfp_K3;
                dwMinimumOnTime_fanspd = GetQFamatVal(dMfp_K2_fanspd, 8);
            }

            // The same 0x0010 to 0x7FFF clamp is applied, since slices of this value reach bytes
            // 20, 21, 29 and 39.
            if (dwMinimumOnTime_fanspd < 0x0010)
            {
                dwMinimumOnTime_fanspd = 0x0010;
            }
            else if (dwMinimumOnTime_fanspd > 0x7fff)
            {
                dwMinimumOnTime_fanspd = 0x7fff;
            }

            byte bySampleTime = m_sMotorParamCfg.m_sFocParamCfg.bySampleTime;     //FOC采样延迟		 
            byte byPwmOnoffHys = 0;
            // Speed-control mode 3 takes the hysteresis from the Clk variant of the field. It
            // lands in bit 4 of byte 18 without a mask, so it must be 0 or 1.
            if (bySpdCtrlMd == 3)
                byPwmOnoffHys = m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhysClk;
            else
                byPwmOnoffHys = m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhys;

            byte byRdsPu = m_sMotorParamCfg.m_sHallLAMfpCfg.byRdsPu;

            byte byHallLA0 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA0;
            byte byHallLA125 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA125;
            byte byHallLA250 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA250;
            byte byHallLA375 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA375;
            // When byHallSvMd is 1, bytes 18 to 20 carry four of the Hall lead-angle nibbles
            // instead of the on-time slices. Byte 18 keeps the hysteresis, sample-time and pull-up
            // bits in both layouts.
            if (byHallSvMd == 1)
            {
                m_byEfuseArr[byItem + 15] = (byte)((byPwmOnoffHys << 4)
                                                 + ((bySampleTime & 0x07) << 1)
                                                 + (byRdsPu << 0)
                                                   );		// DTEST = 0;

                m_byEfuseArr[byItem + 16] = (byte)(((byHallLA125 & 0x0f) << 4)
                                               + ((byHallLA0 & 0x0f)));		// DTEST = 0;

                m_byEfuseArr[byItem + 17] = (byte)(((byHallLA375 & 0x0f) << 4)
                                                + ((byHallLA250 & 0x0f)));		// DTEST = 0;
            }
            else
            {
                if (byMfpEn == 0)
                {
                    // The on-time slices are split as follows. Bits 10:8 of dwMinimumOnTime go to
                    // byte 18, and bits 14:11 to byte 19. Bits 9:6 and 14:10 of the slp value go
                    // to bytes 19 and 20. Bits 8:6 of fanspd go to byte 20. The MFP-on branch
                    // packs the same slices.
                    m_byEfuseArr[byItem + 15] = (byte)(((((dwMinimumOnTime >> 8) & 0x07) << 5))
                                                   + (byPwmOnoffHys << 4)
                                                   + ((bySampleTime & 0x07) << 1)
                                                   + (byRdsPu << 0)
                                                     );		// DTEST = 0;

                    m_byEfuseArr[byItem + 16] = (byte)(((((dwMinimumOnTime_slp >> 6) & 0x0f) << 4))
                                               + ((((dwMinimumOnTime >> 11) & 0x0f)) << 0));		// DTEST = 0;

                    m_byEfuseArr[byItem + 17] = (byte)(((((dwMinimumOnTime_fanspd >> 6) & 0x07) << 5))
                                                    + ((((dwMinimumOnTime_slp >> 10) & 0x1f)) << 0));		// DTEST = 0;
                }
                else
                {
                    m_byEfuseArr[byItem + 15] = (byte)(((((dwMinimumOnTime >> 8) & 0x07) << 5))
                                                  + (byPwmOnoffHys << 4)
                                                  + ((bySampleTime & 0x07) << 1)
                                                  + (byRdsPu << 0));		// DTEST = 0;

                    m_byEfuseArr[byItem + 16] = (byte)(((((dwMinimumOnTime_slp >> 6) & 0x0f) << 4))
                                               + ((((dwMinimumOnTime >> 11) & 0x0f)) << 0));		// DTEST = 0;

                    m_byEfuseArr[byItem + 17] = (byte)(((((dwMinimumOnTime_fanspd >> 6) & 0x07) << 5))
                                                    + ((((dwMinimumOnTime_slp >> 10) & 0x1f)) << 0));		// DTEST = 0;
                }
            }

            float fDqKp = m_sMotorParamCfg.m_sRunCfg.fDqKp;                       //FOC的PI参数kp 
            // fDqKp is converted with precision 12, then squeezed into the five-bit byKpD code
            // below.
            uint dwKpValue = GetQFamatVal(fDqKp, 12);

            byte byKpD = 0;
            // byKpD uses two ranges. Values from 0x41 to 0x3FF give bits 9:6 (so 0x0180 gives 6).
            // Exactly 0x400 gives 16. Values up to 0x3FFF give 16 plus bits 13:10 (so 0x1800 gives
            // 22). Anything larger gives 31, and 0x40 or less gives 0.
            if (dwKpValue <= 0x0040)
            {
                byKpD = 0;
            }
            else if (dwKpValue < 0x0400)
            {
                byKpD = (byte)((dwKpValue >> 6) & 0x0f);
            }
            else if (dwKpValue == 0x0400)
            {
                byKpD = 16;
            }
            else if (dwKpValue < 0x4000)
            {
                byKpD = (byte)(16 + ((dwKpValue >> 10) & 0x0f));
            }
            else
            {
                byKpD = 31;
            }

            //FOC的PI参数KI
            float fDqKi = m_sMotorParamCfg.m_sRunCfg.fDqKi;
            // byKiD splits into four ranges of eight codes each, each range using three bits at a
            // higher shift. For example, 0x0008 gives 4, and 0x0150 falls in the 0x80 to 0x3FF
            // range and gives 16 + 2 = 18. Values from 0x2000 up give 31, and values of 1 or less
            // give 0.
            uint dwKiValue = GetQFamatVal(fDqKi, 15);
            byte byKiD = 0;
            if (dwKiValue <= 0x0001)
            {
                byKiD = 0;
            }
            else if (dwKiValue < 0x0010)
            {
                byKiD = (byte)((dwKiValue >> 1) & 0x07);
            }
            else if (dwKiValue < 0x0080)
            {
                byKiD = (byte)(8 + ((dwKiValue >> 4) & 0x07));
            }
            else if (dwKiValue < 0x0400)
            {
                byKiD = (byte)(16 + ((dwKiValue >> 7) & 0x07));
            }
            else if (dwKiValue < 0x2000)
            {
                byKiD = (byte)(24 + ((dwKiValue >> 10) & 0x07));
            }
            else
            {
                byKiD = 31;
            }
            byte byHallLimSel = m_sMotorParamCfg.m_sHallParamCfg.byHallLimSel;
            byte byHallRsv1 = m_sMotorParamCfg.m_sHallParamCfg.byHallRsv1;
            byte byHallLA500 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA500;
            // Byte 21 keeps bits 1:0 of byKpD in bits 7:6. Its low six bits are either the Hall
            // lead-angle nibble, or bits 14:9 of the fanspd on-time.
            if (byHallSvMd == 1)
            {
                m_byEfuseArr[byItem + 18] = (byte)(((byKpD & 0x03) << 6)
                                                + ((byHallLA500 & 0x0F))
                                                  );		// DTEST = 0;
            }
            else
            {
                m_byEfuseArr[byItem + 18] = (byte)(((byKpD & 0x03) << 6)
                                            + (((dwMinimumOnTime_fanspd >> 9) & 0x3f))
                                              );		// DTEST = 0;
            }

            // Byte 22 puts all five bits of byKiD in bits 7:3 and bits 4:2 of byKpD in bits 2:0.
            // Together with byte 21, this completes byKpD.
            m_byEfuseArr[byItem + 19] = (byte)((((byKiD & 0x1f) << 3)
                                                + ((byKpD & 0x1c) >> 2))
                                                  );		// DTEST = 0;

            float fWKp = m_sMotorParamCfg.m_sRunCfg.fWKp;                       //FOC的PI参数kp 
            // The speed-loop gains use exactly the same conversions and range codes as fDqKp and
            // fDqKi above. A change to one encoding has to be mirrored in the other.
            uint dwWKpValue = GetQFamatVal(fWKp, 12);
            byte byWKpD = 0;
            if (dwWKpValue <= 0x0040)
            {
                byWKpD = 0;
            }
            else if (dwWKpValue < 0x0400)
            {
                byWKpD = (byte)((dwWKpValue >> 6) & 0x0f);
            }
            else if (dwWKpValue == 0x0400)
            {
                byWKpD = 16;
            }
            else if (dwWKpValue < 0x4000)
            {
                byWKpD = (byte)(16 + ((dwWKpValue >> 10) & 0x0f));
            }
            else
            {
                byWKpD = 31;
            }

            //FOC的PI参数KI
            float fWKi = m_sMotorParamCfg.m_sRunCfg.fWKi;
            uint dwWKiValue = GetQFamatVal(fWKi, 15);
            byte byWKiD = 0;
            if (dwWKiValue <= 0x0001)
            {
                byWKiD = 0;
            }
            else if (dwWKiValue < 0x0010)
            {
                byWKiD = (byte)((dwWKiValue >> 1) & 0x07);
            }
            else if (dwWKiValue < 0x0080)
            {
                byWKiD = (byte)(8 + ((dwWKiValue >> 4) & 0x07));
            }
            else if (dwWKiValue < 0x0400)
            {
                byWKiD = (byte)(16 + ((dwWKiValue >> 7) & 0x07));
            }
            else if (dwWKiValue < 0x2000)
            {
                byWKiD = (byte)(24 + ((dwWKiValue >> 10) & 0x07));
            }
            else
            {
                byWKiD = 31;
            }
            // Byte 23 keeps bits 2:0 of byWKiD at the top and all five bits of byWKpD at the
            // bottom. Bits 4:3 of byWKiD go to byte 24.
            m_byEfuseArr[byItem + 20] = (byte)(((byWKiD & 0x07) << 5) + ((byWKpD & 0x1f) << 0));		// DTEST = 0;

            byte byTBlock = m_sMotorParamCfg.m_sRunCfg.byTBlock;
            byte byGliBlkEn = m_sMotorParamCfg.m_sRunCfg.byGliBlkEn;
            byte byLowSpdEn = m_sMotorParamCfg.m_sRunCfg.byLowSpdEn;
            byte byPwmFltEn = m_sMotorParamCfg.m_sRunCfg.byPwmFltEn;
            byte byItripSrc = m_sMotorParamCfg.m_sRunCfg.byItripSrc;
            // Byte 24 holds five single-bit run flags, byTBlock in bits 3:2, and the top two bits
            // of byWKiD in bits 1:0.
            m_byEfuseArr[byItem + 21] = (byte)((byItripSrc << 7) + (byPwmFltEn << 6) + (byLowSpdEn << 5) + (byGliBlkEn << 4) + ((byTBlock & 0x03) << 2) + ((byWKiD & 0x18) >> 3)		// DTEST = 0;        
                                                   );

            uint wMotorLimitSpeed = m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed;
            // The limit speed is capped at one less than the truncated speed base. This keeps the
            // ratio below 1, so the scaled value on the next line stays under 256.
            if (wMotorLimitSpeed >= (uint)fMotorSpeedBast)
                wMotorLimitSpeed = (uint)(fMotorSpeedBast - 1);
            // The limit becomes a fraction of 256. With a base of 7500, a limit of 3750 gives 128,
            // and any limit at or above the base becomes 7499, which gives 255.
            byte LIimitSpd = (byte)(256 * ((float)wMotorLimitSpeed / fMotorSpeedBast));
            m_byEfuseArr[byItem + 22] = (byte)(LIimitSpd);
				 
            float fAtoBw = m_sMotorParamCfg.m_sFocParamCfg.fAtoBw;
            // The bandwidth is scaled by a fixed factor and divided by wFreqBase. The uint cast
            // drops the fraction, and a value below 1 ends up coded as 1 below.
            uint AtoBw = (uint)(43751.073828125 * fAtoBw / wFreqBase);
            byte AtoBw_h = 0;
            // The code is a two-bit range in bits 7:6 and a six-bit value in bits 5:0. Values
            // under 0x40 are stored as they are, and higher ranges shift right by 3, 6 or 9. For
            // example, 768 gives 128 + 12 = 140; values of 0x8000 and up give 255.
            if (AtoBw < 1)
            {
                AtoBw_h = 1;
            }
            else if (AtoBw < 0x0040)
            {
                AtoBw_h = (byte)(AtoBw & 0x3f);
            }
            else if (AtoBw < 0x0200)
            {
                AtoBw_h = (byte)(64 + ((AtoBw >> 3) & 0x3f));
            }
            else if (AtoBw < 0x1000)
            {
                AtoBw_h = (byte)(128 + ((AtoBw >> 6) & 0x3f));
            }
            else if (AtoBw < 0x8000)
            {
                AtoBw_h = (byte)(192 + ((AtoBw >> 9) & 0x3f));
            }
            else
            {
                AtoBw_h = (byte)(255);
            }

            // The low-pass term grows with the square of fAtoBw and with the carrier period. It is
            // converted with precision 15 and coded with the same range scheme as AtoBw.
            float fLFilterBw = (float)(cst_2PI * fAtoBw * fAtoBw * fTimeBase / wFreqBase);
            uint dwLFilterBw = GetQFamatVal(fLFilterBw, 15);
            byte LFilterBw_h = 0;
            if (dwLFilterBw < 0x0001)
            {
                LFilterBw_h = (byte)(1);
            }
            else if (dwLFilterBw < 0x0040)
            {
                LFilterBw_h = (byte)(dwLFilterBw & 0x3f);
            }
            else if (dwLFilterBw < 0x0200)
            {
                LFilterBw_h = (byte)(64 + ((dwLFilterBw >> 3) & 0x3f));
            }
            else if (dwLFilterBw < 0x1000)
            {
                LFilterBw_h = (byte)(128 + ((dwLFilterBw >> 6) & 0x3f));
            }
            else if (dwLFilterBw < 0x8000)
            {
                LFilterBw_h = (byte)(192 + ((dwLFilterBw >> 9) & 0x3f));
            }
            else
            {
                LFilterBw_h = (byte)(255);
            }
            // Bytes 26 and 27 take these two codes in every mode, unlike bytes 28 and 29, which
            // depend on the Hall and MFP settings.
            m_byEfuseArr[byItem + 23] = (byte)AtoBw_h;
            m_byEfuseArr[byItem + 24] = (byte)LFilterBw_h;

            ushort wEbw = m_sMotorParamCfg.m_sFocParamCfg.wEbw;
            // WDevRad_q and FemfBwQ18_d both use wEbw, the chosen inductance, and the fHW_RS /
            // fHW_Ibase scale, and both are converted with precision 11.
            float WDevRad_q = (float)((10.68141450881958 * wEbw * dMfp_K1 - fMfp_R) * fHW_RS / fHW_Ibase);
            uint tmp = GetQFamatVal(WDevRad_q, 11);

            float FemfBwQ18_d = (float)(cst_2PI * wEbw * cst_2PI * wEbw * dMfp_K1 * fTimeBase * fHW_RS / fHW_Ibase);
            uint tmp_FEMFBw_d = GetQFamatVal(FemfBwQ18_d, 11);


            // tmp2 and tmp3 use the same range code as AtoBw. Each is at least 1, and a converted
            // value of 0x8000 or more gives 255.
            byte tmp2;
            if (tmp < 0x0001)
            {
                tmp2 = (byte)(1);
            }
            else if (tmp < 0x0040)
            {
                tmp2 = (byte)(tmp & 0x3f);
            }
            else if (tmp < 0x0200)
            {
                tmp2 = (byte)(64 + ((tmp >> 3) & 0x3f));
            }
            else if (tmp < 0x1000)
            {
                tmp2 = (byte)(128 + ((tmp >> 6) & 0x3f));
            }
            else if (tmp < 0x8000)
            {
                tmp2 = (byte)(192 + ((tmp >> 9) & 0x3f));
            }
            else
            {
                tmp2 = (byte)(255);
            }
            byte tmp3;
            if (tmp_FEMFBw_d < 0x0001)
            {
                tmp3 = (byte)(1);
            }
            else if (tmp_FEMFBw_d < 0x0040)
            {
                tmp3 = (byte)(tmp_FEMFBw_d & 0x3f);
            }
            else if (tmp_FEMFBw_d < 0x0200)
            {
                tmp3 = (byte)(64 + ((tmp_FEMFBw_d >> 3) & 0x3f));
            }
            else if (tmp_FEMFBw_d < 0x1000)
            {
                tmp3 = (byte)(128 + ((tmp_FEMFBw_d >> 6) & 0x3f));
            }
            else if (tmp_FEMFBw_d < 0x8000)
            {
                tmp3 = (byte)(192 + ((tmp_FEMFBw_d >> 9) & 0x3f));
            }
            else
            {
                tmp3 = (byte)(255);
            }

            byte byHallLA625 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA625;
            byte byHallLA750 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA750;
            byte byHallLA875 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA875;
            byte byHallLA999 = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA999;
            // Bytes 28 and 29 depend on two settings. When byHallSvMd is 1, they hold the last
            // four Hall lead-angle nibbles. Otherwise, with MFP off they hold the two range codes,
            // and with MFP on they hold on-time slices.
            if (byHallSvMd == 1)
            {
                m_byEfuseArr[byItem + 25] = (byte)(((byHallLA750 & 0x0f) << 4)
                                                 + ((byHallLA625 & 0x0f)));		// DTEST = 0;

                m_byEfuseArr[byItem + 26] = (byte)(((byHallLA999 & 0x0f) << 4)
                                               + ((byHallLA875 & 0x0f)));		// DTEST = 0;
            }
            else
            {
                if (byMfpEn == 0)
                {
                    m_byEfuseArr[byItem + 25] = tmp2;      //FATO
                    m_byEfuseArr[byItem + 26] = tmp3;      //FLPF
                }
                else
                {
                    // With MFP on, byte 28 holds bits 7:0 of dwMinimumOnTime. Byte 29 puts bits
                    // 2:1 of the fanspd value in bits 7:6 and bits 5:0 of the slp value below
                    // them.
                    m_byEfuseArr[byItem + 25] = (byte)(dwMinimumOnTime & 0x00ff);
                    m_byEfuseArr[byItem + 26] = (byte)((((dwMinimumOnTime_fanspd >> 1) & 3) << 6) + (dwMinimumOnTime_slp & 0x003f));
                }
            }
            //初始化对象：初始目标速度表
            byte byX_ON = m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON;
            byte byX_Max = m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max;
            byte byXON0 = m_sMotorParamCfg.m_sTargetSpdCurve.byXON0;
            ushort wMinSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed;
            uint wMaxSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed;


            float fMinCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent;
            uint madCurVal = GetIValue(fMinCurrent);

            float fMaxCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent;
            uint mxdCurVal = GetIValue(fMaxCurrent);

            float funCorConstCValue = 0;
            float dResPower = 0;
            float dFixDValue = 0;
            float dMotorVol = 0;
            ushort wRatedPower = 0;
            ushort wPowerExponent = 0;
            float dDReceValue = 0;
            // Only control mode 3 derives the power divisor dDReceValue. In every other mode,
            // dResPower and dDReceValue stay 0, and the duty branch that uses them is not reached.
            if (byControlMode == 3)
            {
                funCorConstCValue = m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower;

                dResPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower;

                // For example, a reference of 5 with an RV of 100 gives 500. With fHW_RS at 6.25,
                // dFixDValue is 6250, and a maximum power of 100 gives a wRatedPower of 62. This
                // is passed to GetPowerExponent, and dDReceValue is 6250 divided by the result.
                dMotorVol = (float)(fAdcRefVoltage * fHW_RV);           // Vref * Vrv;
                dFixDValue = fHW_RS * 2 * dMotorVol;
                wRatedPower = (ushort)(dFixDValue / dResPower);        //D = Vmax*Vref*R*/(P）
                wPowerExponent = GetPowerExponent(wRatedPower);            //获取当前D对应的指数

                dDReceValue = dFixDValue / wPowerExponent;

            }

            byte byPwmX98En = m_sMotorParamCfg.m_sTargetSpdCurve.byPwmX98En;
            byte byY_ON = m_sMotorParamCfg.m_sTargetSpdCurve.byY_ON;
            byte byY_25 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_25;
            byte byY_50 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_50;
            byte byY_75 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_75;
            // Byte 30 takes bits 4:0 of byX_ON in bits 7:3, then byPwmX98En, byRvsAlignEn and
            // byRvsCutSel, all three unmasked.
            m_byEfuseArr[byItem + 27] = (byte)(((byX_ON & 0x1f) << 3) + (byPwmX98En << 2) + (byRvsAlignEn << 1) + (byRvsCutSel));		// DTEST = 0;
            ushort wMaxSpedDuty = 0;
            ushort wMinSpedDuty = 0;
            float fMaxSpeedVol = 0;
            float fMinSpeedVol = 0;
            // The control mode decides what the two duty words mean. Mode 0 uses percentages, mode
            // 2 uses speeds, mode 3 uses power, and mode 1 uses currents. Any other mode leaves
            // both words at 0. The maximum is capped at 4095 and the minimum at 2047.
            if (byControlMode == 0)
            {
                fMaxSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol;
                fMinSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol;

                if (fMaxSpeedVol > 0)
                {
                    // A percentage becomes a 12-bit duty minus one. For example, 50 % gives 2047
                    // and 100 % gives 4095. Zero or a negative value is set to 0 directly, without
                    // the formula.
                    wMaxSpedDuty = (ushort)((fMaxSpeedVol / 100.0 * 4096.0) - 1);
                    if (wMaxSpedDuty > 4095)
                        wMaxSpedDuty = 4095;
                }
                else
                    wMaxSpedDuty = 0;

                if (fMinSpeedVol > 0)
                {
                    // The minimum uses the same 4096 scale, so 25 % gives 1023. It is then capped
                    // at 2047 to fit its 11-bit field.
                    wMinSpedDuty = (ushort)((fMinSpeedVol / 100.0 * 2048.0 * 2) - 1);
                    if (wMinSpedDuty > 2047)
                        wMinSpedDuty = 2047;
                }
                else
                    wMinSpedDuty = 0;
            }
            else if ((byControlMode == 2) || (byControlMode == 3))
            {
                if (byControlMode == 2)
                {
                    // In mode 2, speeds are taken as a fraction of the speed base. A maximum of
                    // 3750 against a base of 7500 gives 4095 × 0.5, which truncates to 2047.
                    wMaxSpedDuty = (ushort)(4095 * (wMaxSpeed / fMotorSpeedBast));
                    if (wMaxSpedDuty > 4095)
                    {
                        wMaxSpedDuty = 4095;
                    }
                    wMinSpedDuty = (ushort)(4095 * (wMinSpeed / fMotorSpeedBast));
                    if (wMinSpedDuty > 2047)
                    {
                        wMinSpedDuty = 2047;
                    }
                }
                else
                {
                    wMaxSpedDuty = (ushort)(4095 * (dResPower / dDReceValue));
                    if (wMaxSpedDuty > 4095)
                    {
                        wMaxSpedDuty = 4095;
                    }
                    wMinSpedDuty = (ushort)(4095 * (funCorConstCValue / dDReceValue));
                    if (wMinSpedDuty > 2047)
                    {
                        wMinSpedDuty = 2047;
                    }
                }

                byte byStartClk = m_sMotorParamCfg.m_sOhterCfg.byStartClk;
                byte byCurveVel = 10;
            }
            else if (byControlMode == 1)
            {
                // In mode 1, currents are converted with GetIValue and taken as a fraction of
                // 16384. A converted maximum of 8192, for example, gives 2047.
                wMaxSpedDuty = (ushort)(4095 * (mxdCurVal / 16384.0));
                if (wMaxSpedDuty > 4095)
                {
                    wMaxSpedDuty = 4095;
                }
                wMinSpedDuty = (ushort)(4094 * (madCurVal / 16384.0));
                if (wMinSpedDuty > 2047)
                {
                    wMinSpedDuty = 2047;
                }
            }

            // In speed-control mode 3, byte 31 holds only byStartClk in bits 7:6. Otherwise, it
            // holds bits 5:0 of byX_Max and bits 6:5 of byX_ON.
            if (bySpdCtrlMd == 3)
            {
                byte byStartClk = m_sMotorParamCfg.m_sOhterCfg.byStartClk;
                m_byEfuseArr[byItem + 28] = (byte)((byStartClk & 0x3) << 6);
            }
            else
            {
                m_byEfuseArr[byItem + 28] = (byte)(((byX_Max & 0x3f) << 2) + ((byX_ON >> 5) & 0x03));		// DTEST = 0;
            }
            // The duty words are split as follows. The minimum's bits 6:0 go to byte 32 and its
            // bits 10:7 to byte 33. The maximum's bits 3:0 go to byte 33 and its bits 11:4 to byte
            // 34. For example, a minimum of 1023 and a maximum of 2047 give byte 33 = 0xF7 and
            // byte 34 = 0x7F.
            m_byEfuseArr[byItem + 29] = (byte)(((wMinSpedDuty & 0x07F) << 1) + (byte)((byX_Max >> 6) & 0x01));		// DTEST = 0;
            m_byEfuseArr[byItem + 30] = (byte)(((wMaxSpedDuty & 0x00F) << 4) + (byte)((wMinSpedDuty >> 7) & 0x0f));
            m_byEfuseArr[byItem + 31] = (byte)((wMaxSpedDuty >> 4) & 0x0ff);


            //初始化对象：保护配置
            byte byMcOffSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byMcOffSel;
            // byIsdMode is read from LcpDa, and its bits are spread across the image. Bit 0 goes
            // to byte 35, bit 1 to byte 43, bits 4, 3 and 2 to byte 51, and bit 5 to byte 52.
            byte byIsdMode = m_paramClass.LcpDa;
            byte byOvpThr = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOvpThr;
            // Byte 35 holds byMcOffSel in bits 7:6, bit 0 of byIsdMode in bit 5, and the five-bit
            // overvoltage threshold.
            m_byEfuseArr[byItem + 32] = (byte)(((byMcOffSel & 0x03) << 6) + ((byIsdMode & 0x01) << 5) + ((byOvpThr & 0x1F) << 0));		// DTEST = 0;

            byte byIdleTime = m_sMotorParamCfg.m_sOtherParamS5Cfg.byIdleTime;
            byte byDtSel = GetDtSelByValue(m_sMotorParamCfg.m_sFocParamCfg.fDTSEL);
            byte byPwrAmpSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrAmpSel;
            // Byte 36 takes the idle time in bits 7:6, the dead-time code from GetDtSelByValue in
            // bits 5:3, and byPwrAmpSel in bits 2:0.
            m_byEfuseArr[byItem + 33] = (byte)(((byIdleTime & 0x03) << 6) + ((byDtSel & 0x07) << 3) + ((byPwrAmpSel & 0x07) << 0));		// DTEST = 0;

            byte byITripEn = m_sMotorParamCfg.m_sOtherParamS5Cfg.byITripEn;
            byte byLimitITrip = m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitITrip;
            // Byte 37 stores the MFP enable in bit 6, the same flag that picked the MFP formulas
            // and byte layouts above.
            m_byEfuseArr[byItem + 34] = (byte)((byITripEn << 7)
                                                + ((byMfpEn & 0x01) << 6)
                                                + ((byLimitITrip >> 0) & 0x3f));		// DTEST = 0;

            byte byIsdFltSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byIsdFltSel;
            byte byItripRe = m_sMotorParamCfg.m_sOtherParamS5Cfg.byITripRe;
            byte byRSD230 = m_sMotorParamCfg.m_sWindHandleCfg.byRSD230;
            // byTSMIN is shifted into bits 7:4 of byte 38 without a mask, so it must stay within
            // four bits.
            m_byEfuseArr[byItem + 35] = (byte)((byTSMIN << 4) + ((byIsdFltSel & 0x03) << 2) + ((byItripRe & 0x01) << 1) + ((byRSD230 & 0x01) << 0));

            byte byKSILDE = m_sMotorParamCfg.m_sFocParamCfg.byKSILDE;
            byte byUvpThr = m_sMotorParamCfg.m_sOtherParamS5Cfg.byUvpThr;

            // Byte 39 keeps the five-bit undervoltage threshold in both cases. Its top three bits
            // are byKSILDE when MFP is off, and bits 5:3 of the fanspd on-time when MFP is on.
            if (byMfpEn == 0)
                m_byEfuseArr[byItem + 36] = (byte)((byKSILDE << 5) + ((byUvpThr & 0x1F) << 0));       //DTEST = 0
            else
                m_byEfuseArr[byItem + 36] = (byte)((((dwMinimumOnTime_fanspd >> 3) & 0x07) << 5) + ((byUvpThr & 0x1F) << 0));       //DTEST = 0

            byte byPwrFltSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrFltSel;

            // In the byHallMd 0 layout, the alignment mode decides the top bits of byte 40. Modes
            // 2 and 3 use the RPD10 and RPD11 flags, mode 4 uses byRPD21, and other modes use bits
            // 1:0 of byAlignTime. Bits 3:2 of byAlignTime then go to byte 41.
            if ((byHallMd & 0x7) == 0)
            {
                if (byRpdAlignEn == 2 || byRpdAlignEn == 3)
                {
                    byRPD10 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10;
                    byRPD11 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11;
                    m_byEfuseArr[byItem + 37] = (byte)(((byRPD10 & 0x01) << 7) + ((byRPD11 & 0x01) << 6) + ((byRpdAlignEn & 7) << 3) + ((byHallMd & 7) << 0));		// DTEST = 0;
                }
                else if (byRpdAlignEn == 4)
                {
                    byRPD21 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21;
                    m_byEfuseArr[byItem + 37] = (byte)(((byRPD21 & 0x03) << 6) + ((byRpdAlignEn & 7) << 3) + ((byHallMd & 7) << 0));		// DTEST = 0;
                }
                else
                {
                    m_byEfuseArr[byItem + 37] = (byte)(((byAlignTime & 0x03) << 6) + ((byRpdAlignEn & 7) << 3) + ((byHallMd & 7) << 0));		// DTEST = 0;
                }

                if ((byRpdAlignEn == 2) || (byRpdAlignEn == 3) || (byRpdAlignEn == 4))
                {
                    byte byRPD123_2 = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD123_2;
                    m_byEfuseArr[byItem + 38] = (byte)((byPwrFltSel << 6) + ((byRPD123_2 & 0x3f) << 0));
                }
                else
                {
                    m_byEfuseArr[byItem + 38] = (byte)((byPwrFltSel << 6) + ((byAlignDuty & 0x0F) << 2) + ((byAlignTime >> 2) & 0x03));
                }
            }
            else
            {
                byte byHallComMd = m_sMotorParamCfg.m_sHallParamCfg.byHallComMd;
                byte byHall2RevEn = m_sMotorParamCfg.m_sHallParamCfg.byHall2RevEn;
                byte byHall1RevEn = m_sMotorParamCfg.m_sHallParamCfg.byHall1RevEn;
                byte byHall0RevEn = m_sMotorParamCfg.m_sHallParamCfg.byHall0RevEn;
                m_byEfuseArr[byItem + 37] = (byte)(((byHallComMd & 0x03) << 6) + ((byHall2RevEn & 1) << 5) + ((byHall1RevEn & 1) << 4) + ((byHall0RevEn & 1) << 3) + ((byHallMd & 7) << 0));		// DTEST = 0;

                byte byHallStaOp = m_sMotorParamCfg.m_sHallParamCfg.byHallStaOp;
                byte byHallSwiMd = m_sMotorParamCfg.m_sHallParamCfg.byHallSwiMd;
                byte byHallCalMd = m_sMotorParamCfg.m_sHallParamCfg.byHallCalMd;
                byHallSvMd = m_sMotorParamCfg.m_sHallParamCfg.byHallSvMd;
                m_byEfuseArr[byItem + 38] = (byte)((byPwrFltSel << 6) + ((byHallStaOp & 1) << 5) + ((byHallSwiMd & 7) << 2) + ((byHallCalMd & 1) << 1) + ((byHallSvMd & 1) << 0));		// DTEST = 0;
            }

            float byFocLdVoltKp = m_sMotorParamCfg.m_eSpecialRegCfg.byFocLdVoltKp;
            float byFocLqVoltKp = m_sMotorParamCfg.m_eSpecialRegCfg.byFocLqVoltKp;
            float byFocFluxVoltKp = m_sMotorParamCfg.m_eSpecialRegCfg.byFocFluxVoltKp;

            // Both voltage gains scale the chosen inductance and a VoltKp factor by the same speed
            // and current term, multiply by 256, and truncate to ushort.
            ushort wVoltKpQ = (ushort)((dMfp_K1 * byFocLqVoltKp * (fMotorSpeedBast * cst_2PI * fHW_RS / (60.0 * fHW_Ibase))) * 256);
            float fMotor_Ls_ = dMfp_K1;
            ushort wVoltKpD = (ushort)((fMotor_Ls_ * byFocLdVoltKp * (fMotorSpeedBast * cst_2PI * fHW_RS / (60.0 * fHW_Ibase))) * 256);

            // wVoltKf starts from the already truncated wVoltKpQ, so the Lq gain also scales this
            // term.
            ushort wVoltKf = (ushort)(wVoltKpQ * (dMfp_K2_fan * fMotorSpeedBast * cst_2PI / (60000.0 * fHW_Ibase)));

            byte wVoltKpD_h = 0, wVoltKpQ_h = 0, byVoldKf_h = 0;
            // The gain code has two ranges. Values up to 0xF0 give bits 7:4 (0x80 gives 8). Values
            // above 0xF00 give 31. Values in between give 16 plus bits 11:8 (0x500 gives 21), so
            // 0xF1 to 0xFF give 16.
            if (wVoltKpD <= 0xF0)
                wVoltKpD_h = (byte)((wVoltKpD >> 4) & 0x0F);
            else if (wVoltKpD > 0xF00)
                wVoltKpD_h = (byte)(0x1F);
            else
                wVoltKpD_h = (byte)((wVoltKpD >> 8 & 0x0F) + 0x10);

            if (wVoltKpQ <= 0xF0)
                wVoltKpQ_h = (byte)((wVoltKpQ >> 4) & 0x0F);
            else if (wVoltKpQ > 0xF00)
                wVoltKpQ_h = (byte)(0x1F);
            else
                wVoltKpQ_h = (byte)((wVoltKpQ >> 8 & 0x0F) + 0x10);

            // Only bits 11:7 of wVoltKf reach the image, because byte 43 masks this code to five
            // bits.
            byVoldKf_h = (byte)((wVoltKf >> 7) & 0xff);

            // Bytes 42 and 43 depend on byHallSvMd. When it is 1, they hold the Hall alignment
            // duty, time and speed. Otherwise, they hold the voltage gain codes, with the five-bit
            // Q code split as bits 2:0 in byte 42 and bits 4:3 in byte 43. Bit 1 of byIsdMode
            // fills bit 7 of byte 43 in both cases.
            if (byHallSvMd == 1)
            {

                byte byHaDu = m_sMotorParamCfg.m_sHallParamCfg.byHaDu;
                byte byHaTi = m_sMotorParamCfg.m_sHallParamCfg.byHaTi;
                byte byHallAlignSpeed = m_sMotorParamCfg.m_sHallParamCfg.byHallAlignSpeed;

                m_byEfuseArr[byItem + 39] = (byte)(((byHaTi & 0x07) << 5) + ((byHaDu & 0x1F) << 0));		// DTEST = 0;
                m_byEfuseArr[byItem + 40] = (byte)((((byIsdMode >> 1) & 0x01) << 7) + ((byHallAlignSpeed & 0x1F) << 2) + ((byHaTi >> 3) & 0x03));
            }
            else
            {
                //oc增强
                byte vfocOcInt = wVoltKpQ_h;
                byte vfocOevInt = wVoltKpD_h;
                m_byEfuseArr[byItem + 39] = (byte)(((vfocOcInt & 0x07) << 5) + ((vfocOevInt & 0x1F) << 0));		// DTEST = 0;
                byte vfocOmInt = byVoldKf_h;
                m_byEfuseArr[byItem + 40] = (byte)((((byIsdMode >> 1) & 0x01) << 7) + ((vfocOmInt & 0x1F) << 2) + ((vfocOcInt >> 3) & 0x03));
            }

            // Each speed-block word keeps only its low byte. A value of 300, for example, becomes
            // 44.
            m_byEfuseArr[byItem + 41] = (byte)(m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0);		// DTEST = 0;
            m_byEfuseArr[byItem + 42] = (byte)(m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1);		// DTEST = 0;
            m_byEfuseArr[byItem + 43] = (byte)(m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2);		// DTEST = 0;

            byte byTheCompSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byTheCompSel;
            byte wSpdBlkWid = (byte)m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid;
            // Byte 47 holds the low nibble of byTheCompSel and the low nibble of the block width.
            m_byEfuseArr[byItem + 44] = (byte)(((byTheCompSel & 0x0F) << 4) + ((wSpdBlkWid & 0x0F) << 0));
            //ADC过温保护阈值修改 增加对应的配置项
            byte byCmp0Mod = (byte)(m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel & 0x03);
            // byCmp0ModSel holds two fields. Bits 1:0 go to byte 48 bits 7:6, and bits 3:2 to bits
            // 5:4. For example, binary 1101 gives 01 and 11.
            byte Cmp0ModSel = (byte)((m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel & 0x0C) >> 2);
            byte byCmp0Hys = m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0Hys;
            byte byCmp0CkSel = m_sMotorParamCfg.m_eSpecialRegCfg.byCmp0CkSel;

            m_byEfuseArr[byItem + 45] = (byte)(((byCmp0Mod & 0x03) << 6) + ((Cmp0ModSel & 0x03) << 4) + ((byCmp0Hys & 0x03) << 2) + ((byCmp0CkSel & 0x03) << 0));


            byte byLowSpdSel = m_paramClass.LowSpdSel;
            // Byte 49 puts byLowSpdSel at bit 6 without a mask, so it must fit in two bits. The
            // six bits of byOcpDa sit below it.
            m_byEfuseArr[byItem + 46] = (byte)((byLowSpdSel << 6) + ((m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa & 0x3F) << 0));

            byte byAmpSingle = m_sMotorParamCfg.m_sOtherParamS5Cfg.byAmpSingle;
            byte byAmpFs = m_sMotorParamCfg.m_sOtherParamS5Cfg.byAmpFs;
            byte byOcpMod = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpMod;
            // Byte 50 collects the amplifier single and fs flags, the overvoltage and overcurrent
            // disables, byOcpSel and byOcpMod.
            m_byEfuseArr[byItem + 47] = (byte)(((byAmpSingle & 0x01) << 7) + ((byAmpFs & 0x01) << 6) + ((byOvpDis & 0x01) << 5) + ((byOcpDis & 0x01) << 4) + ((byOcpSel & 0x03) << 2) + ((byOcpMod & 0x03) << 0));

            byte byEtcEn = m_sMotorParamCfg.m_sOtherParamS5Cfg.byEtcEn;
            byte byTpThrSel = m_sMotorParamCfg.m_sHallLAMfpCfg.byOuvpThr;
            byte bySetMCRst = m_sMotorParamCfg.m_eSpecialRegCfg.byStallTstEn;
            byte byDirInv = m_sMotorParamCfg.m_sOtherParamS5Cfg.byDirInv;
            byte byDirEn0 = m_sMotorParamCfg.m_sOtherParamS5Cfg.byDirEn0;
            // Byte 51 mixes configuration flags with bits 4, 3 and 2 of byIsdMode, placed at bits
            // 5, 4 and 1. byTpThrSel is read from byOuvpThr, and bySetMCRst from byStallTstEn.
            m_byEfuseArr[byItem + 48] = (byte)((byEtcEn << 7) + ((byTpThrSel & 1) << 6) + (((byIsdMode >> 4) & 1) << 5) + (((byIsdMode >> 3) & 1) << 4) + ((bySetMCRst & 1) << 3) + ((byDirInv & 1) << 2) + (((byIsdMode >> 2) & 1) << 1) + ((byDirEn0 & 1) << 0));

            byte byUdcUqEn = m_sMotorParamCfg.m_sOtherParamS5Cfg.byUdcUqEn;
            byte byLimitSel = m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitSel;
            byte byOtpAdj = m_sMotorParamCfg.m_sProtectCfg.byOtpAdj;
            byte byLtpAdj = m_sMotorParamCfg.m_sProtectCfg.byLtpAdj;
            // Byte 52 takes bit 5 of byIsdMode in bit 7, then byUdcUqEn, byLimitSel and the two
            // temperature adjustments.
            m_byEfuseArr[byItem + 49] = (byte)((((byIsdMode >> 5) & 1) << 7) + ((byUdcUqEn & 1) << 6) + ((byLimitSel & 3) << 4) + ((byOtpAdj & 3) << 2) + ((byLtpAdj & 3) << 0));

            byte byVspDivSel = m_paramClass.VspDivSel;
            byte byUvloSel = m_paramClass.UvloSel;
            byte byLtpHysPd = m_paramClass.LipHysPd;
            byte byLcpHys = m_paramClass.LcpHys;
            byte byFgMod = m_paramClass.FgMod;
            byte byFgPu = m_paramClass.FgPu;
            // Byte 53 packs six m_paramClass flags, all unmasked, so each must be 0 or 1. The
            // reference selector in bits 1:0 must match the one used for fAdcRefVoltage at the
            // start.
            m_byEfuseArr[byItem + 50] = (byte)((byVspDivSel << 7) + (byUvloSel << 6) + (byLtpHysPd << 5) + (byLcpHys << 4) + (byFgMod << 3) + (byFgPu << 2) + ((byVRefSel & 3) << 0));

            byte byChargeSel = m_paramClass.ChargeSel;
            byte byLcpSel = m_paramClass.LcpSel;
            byte byThecompMd = m_paramClass.ThecompMd;
            byte byLtpSel = m_paramClass.LtpSel;
            byte byOtpDis = m_paramClass.OtpDis;
            // Byte 54 puts byLcpSel and byLtpSel at bits 4 and 1 without masks, so each must fit
            // in two bits to leave its neighbours intact.
            m_byEfuseArr[byItem + 51] = (byte)((byChargeSel << 6) + (byLcpSel << 4) + (byThecompMd << 3) + (byLtpSel << 1) + ((byOtpDis & 1) << 0));

            // Bytes 55 and 56 are copied unchanged from the two extended address fields.
            m_byEfuseArr[byItem + 52] = m_sMotorParamCfg.m_sExtendCfg.byAddr_BC;

            m_byEfuseArr[byItem + 53] = m_sMotorParamCfg.m_sExtendCfg.byAddr_BD;
            // Addr_0xBD.bit[0] byDisUsrDspCtl
            //Addr_0xBD.bit[1] reserved
            //Addr_0xBD.bit[2] Motor_sp ，0为上电就正转，1上电反转
            //Addr_0xBD.bit[3] byPWMEN
            //Addr_0xBD.bit[4] don't care
            //Addr_0xBD.bit[5] don't care
            //Addr_0xBD.bit[7:6] 00=正常模式，01=量产模式 ，10：SPI在线调试模式，11：发电模式

            byte WriteEn              = m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir;
            // byte 57 builds its fields from these values. byMotorDir, held in WriteEn, lands in
            // bit 1. Bit 2 is always 0, and bit 0 is fixed at 1 through byUsrDspCtl.
            byte byPwmEn              = m_sMotorParamCfg.m_sUserStatusInfoCfg.byPwmEn;
            byte DbgMd_Tempt          = m_sMotorParamCfg.m_eSpecialRegCfg.byTestMode;
            byte DbgMd                = m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd;
            
            byte byUsrDspCtl          = 1;
            byte byIsdDirRev          = m_sMotorParamCfg.m_eSpecialRegCfg.byIsdDirRev;
            m_byEfuseArr[byItem + 54] = (byte)(((DbgMd & 0x03) << 6) + ((byIsdDirRev & 0x01) << 5) + ((byPwmEn & 0x01) << 4) + ((DbgMd_Tempt & 0x01) << 3)                // DTEST = 0;
                                                                   + 0
                                                                   + ((WriteEn & 0x01) << 1)
                                                                   + (byUsrDspCtl << 0));

            byte byFDS0 = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS0;
            byte byFDS1 = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS1;
            // Byte 58 holds byFDS1 in its high nibble and byFDS0 in its low nibble.
            byte value = (byte)(((byFDS1 & 0x0F) << 4) + ((byFDS0 & 0x0F) << 0));
            m_byEfuseArr[byItem + 55] = value;

            ushort ustc_PMContDuty;
            ushort utmp;
            byte bySpdCtrl = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl;
            float fProportion = 40.96f;

            // This is about 40.96 counts per percent. The float-to-ushort cast truncates, and the
            // result sits in the top 12 bits of the word, high byte first. For example, a product
            // of 2048 becomes 0x8000. 100 % is held to the largest 12-bit value, 0xFFF0.
            ustc_PMContDuty = ((ushort)Math.Min(fProportion * bySpdCtrl, 4095));
            utmp = ustc_PMContDuty;
            ustc_PMContDuty = (ushort)(utmp << 4);
            m_byEfuseArr[byItem + 56] = (byte)(ustc_PMContDuty >> 8);		// DTEST = 0;
            m_byEfuseArr[byItem + 57] = (byte)(ustc_PMContDuty & 0xFF);		// DTEST = 0;

            byte byDigMoniCt = m_sMotorParamCfg.m_eSpecialRegCfg.byDigMoniCt;
            // Byte 61, the last one written, holds the two monitor-control bits on top and the six
            // bits of byDigTst below.
            m_byEfuseArr[byItem + 58] = (byte)(((byDigMoniCt & 0x03) << 6) + (byDigTst & 0x3F));	// DTEST = 0;
            // true is returned whatever values were packed. No range check in this method reports
            // failure; out-of-range inputs are masked, clamped or carried into neighbouring bits
            // instead.
            return (true);
        }
    }
}
