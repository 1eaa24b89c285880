/*
 * Builds the control-curve preview shown in gridCLCurve. A new NormalDrawingElement8215ClsLp
 * replaces whatever the grid held. It receives switch flags and limits read from m_sMotorParamCfg
 * and from on-screen text fields, and then its paired m_fTableCurveDuty and m_fTableCurvesRPM
 * arrays are filled point by point. byControlMode picks one of four branches, whose Y values are
 * speed voltages (mode 0), currents (mode 1), speeds (mode 2) or powers (any other value). Inside
 * each branch, the curve-enable, 98-point, PWM-off and PWM-reverse flags decide how many points
 * are written and at which duties. Every branch then sets the same stop-threshold fields, and the
 * full duty and Y arrays are copied into m_fTableCurveXList and m_fTableCurveYList in matching
 * order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using TelviLix;
namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds the preview from scratch on every call and always returns 0, so its results
        /// live only in the new element and in the two list fields. It throws FormatException when
        /// one of the four parsed text fields holds text that float.Parse cannot read under the
        /// current culture. It throws IndexOutOfRangeException if the element's tables hold fewer
        /// than eight slots, because several branches write index 7.
        /// </summary>
        private int HandleCtrlModeCurveShow()
        {
            // A fresh element is created on every call, so no table values from an earlier call
            // carry into this one.
            NormalDrawingElement8215ClsLp pNormalDrawingElement8215Cls = new NormalDrawingElement8215ClsLp();
            // Clearing first keeps only this call's curve in the grid; without it, each call would
            // add another element on top of the earlier ones.
            this.gridCLCurve.Children.Clear();
            // The element is attached before any of its tables are filled, and every later write
            // in this method goes to this same instance that is already in the grid.
            this.gridCLCurve.Children.Add(pNormalDrawingElement8215Cls);
            // Fixed stop-threshold inputs: a low value of 360 and a range of 1440. Every
            // control-mode branch copies them unchanged into wStopVLow and wStopVRange.
            ushort wCorrectVLowVRange = 1440, wCorrectVLow = 360;
            // bySminDutyHyster, 12, is the value each branch later stores in fStopSminDutyHyster.
            byte byReserve = 1, bySminDutyHyster = 12, byLowerFlag = 1;
            // The upper stop value is the low value plus the range: 360 + 1440 = 1800, well inside
            // the ushort range, and it is stored as wStopVLowVRange in every branch.
            ushort wStopVLowVRange = (ushort)(wCorrectVLow + wCorrectVLowVRange);
            // Hysteresis plus byReserve, computed in float and cast back to byte: 12 + 1 = 13.
            byte bySminDutyHysterToReg = (byte)((float)bySminDutyHyster + byReserve);
            // The 1800 sum scaled by 1.25 gives 2250.
            float wStopVLowVRangeVoltage = (float)((ushort)(wStopVLowVRange) * 1.25);
            // Point count for the table. It starts at 0 and stays 0 in control mode 0, where no
            // branch assigns it; modes 1 to 3 set it to between 5 and 8 depending on the flags.
            int iDutyCount = 0;

            // byControlMode picks the branch below: 0, 1, 2, or any other value, which falls into
            // the final else.
            byte CtrlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            // Mode 0 takes its PWM-off layout, with Y at 0 before the XON duty, only when this is
            // 0. Modes 1 to 3 take their shorter layout only when it equals 1 and add a zero band
            // otherwise. A value such as 2 therefore gives a floor with no zero in mode 0 but a
            // zero band in modes 1 to 3.
            byte PwmOffDisable = m_sMotorParamCfg.m_sOhterCfg.byPwmOffDis;
            // CurveEnable is checked only in modes 1 to 3, and there only the value 1 counts as
            // enabled.
            byte CurveEnable = m_sMotorParamCfg.m_sOhterCfg.byCurveEnSpd;
            // Every PWM-reverse test compares against 0, so any nonzero value selects the mirrored
            // duty layout.
            byte PwmRevEnable = m_sMotorParamCfg.m_sOhterCfg.byPwmRevEn;
            // The raw curve bytes are read from the target-speed settings, but the duty values
            // written into the table come from the text blocks parsed further down.
            byte XON0 = m_sMotorParamCfg.m_sTargetSpdCurve.byXON0;
            byte XON = m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON;
            // The voltage limits are the Y values in mode 0 only.
            float MinSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol;
            float MaxSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol;
            // MinSpeed and MaxSpeed are the Y values in mode 2. MaxSpeed also feeds the 1/64 and
            // 1/16 derivations below, which truncate to ushort.
            uint MinSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed;
            uint MaxSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed;
            // The power limits are the Y values in the final else branch.
            float MinPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower;
            float MaxPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower;
            // The current limits are the Y values in mode 1, and MaxCurrent also feeds the YMax100
            // derivation below.
            float MinCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent;
            float MaxCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent;
            // Reserve is a fixed 0, so every product it multiplies below is 0: the offsets in
            // XMaxValue, YMax100 and StartSpeedBy100. It is also the value passed to SetYMaxSel.
            byte Reserve = 0;
            byte XMax = m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max;
            // byPwmX98En decides whether an extra point at XMax98Value is placed before the
            // table's end point. Mode 0 inserts it for any nonzero value; modes 1 to 3 insert it
            // only when the value is exactly 1.
            byte XMaxSel = m_sMotorParamCfg.m_sTargetSpdCurve.byPwmX98En;
            byte YON = m_sMotorParamCfg.m_sTargetSpdCurve.byY_ON;
            byte Y25 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_25;
            byte Y50 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_50;
            byte Y75 = m_sMotorParamCfg.m_sTargetSpdCurve.byY_75;
            // The duty abscissas come from the text currently shown on screen. float.Parse uses
            // the current culture and throws on empty or non-numeric text. Because the new element
            // is already in the grid at this point, a failure here leaves it there with none of
            // its settings applied.
            float X0PwmValue = float.Parse(this.textBlock_XON0.Text);
            // XONPwmValue is the duty where the curve leaves its low region and begins rising
            // toward XMaxPwmValue.
            float XONPwmValue = float.Parse(this.textBlock_XON.Text);
            // With Reserve at 0 this product is 0.
            float XMaxValue = (float)(Reserve * 0.78125);
            // Formatting to three decimals and parsing back rounds the value to steps of 0.001.
            // Both steps use the current culture, so the round trip stays consistent. Here 0
            // becomes "0.000" and parses back as 0.
            string xMax = string.Format("{0:F3}", XMaxValue);
            XMaxValue = float.Parse(xMax);
            // With the zero offset, XMaxValue ends up as 100.
            XMaxValue = 100 - XMaxValue;
            // XMaxPwmValue is the duty at which the curve reaches its top Y value, before the
            // optional 98 point and the end point.
            float XMaxPwmValue = float.Parse(this.textBlock_XMax.Text);
            // XMaxSelValue is the duty of the table's end point and the axis that the PWM-reverse
            // layouts mirror around; it defaults to 100.
            float XMaxSelValue = 100;
            //第二项参数XMax是为了计算减速终点时占空比，而Y25、Y50只参与了曲线表的生成，这里无意义
            if (this.comboBox_SpdCtrlMD.SelectedIndex == 0)//新增了一项是否开环 导致软件与预算赋值不同
            {
                // When the speed-control combo box is at index 0, the end duty becomes 6.428571
                // instead of 100.
                XMaxSelValue = 6.428571f;
                // Rounding to two decimals turns it into 6.43.
                XMaxSelValue = (float)Math.Round(Convert.ToDouble(XMaxSelValue), 2);
            }
            // The 98 point sits at 98 percent of the end duty: 100 gives 98, and 6.43 gives about
            // 6.3014, which the next line rounds to 6.3.
            float XMax98Value = (float)(XMaxSelValue * 0.98);
            XMax98Value = (float)Math.Round(Convert.ToDouble(XMax98Value), 2);
            // Worked example with MaxCurrent 10: this gives 0.25, and the next line multiplies it
            // by Reserve, 0, leaving YMax100 at 0 for now.
            float TargetSpdYMax = (float)(MaxCurrent * 0.025);
            float YMax100 = (float)(Reserve * TargetSpdYMax);
            // A tenth of MaxCurrent, 1 for MaxCurrent 10.
            float YMaxCalc = (float)(MaxCurrent * 0.1);
            // MaxCurrent plus a tenth of itself: 10 + 1 = 11.
            float YMaxValue = (float)(MaxCurrent + YMaxCalc);
            // Subtracting the zero offset leaves YMax100 at 1.1 times MaxCurrent, 11 in the
            // example. It becomes the end-point Y in mode 1 when the curve is enabled and the 98
            // point is on.
            YMax100 = (float)(YMaxValue - YMax100);

            // MaxSpeed times 1/64, truncated by the ushort cast: 3000 gives 46.875, which becomes
            // 46.
            ushort MaxSpeedValue = (ushort)(MaxSpeed * 0.015625);
            // Reserve is 0, so this starts at 0 whatever MaxSpeed is.
            ushort StartSpeedBy100 = (ushort)(Reserve * MaxSpeedValue);
            // MaxSpeed times 1/16, truncated: 3000 gives 187.5, which becomes 187.
            ushort SpeedCalc = (ushort)(MaxSpeed * 0.0625);
            // The uint sum is narrowed to ushort. In an unchecked context a sum above 65535 wraps:
            // 62000 + 3875 = 65875 becomes 339.
            ushort Speed = (ushort)(MaxSpeed + SpeedCalc);
            // With the zero offset, StartSpeedBy100 equals MaxSpeed plus a sixteenth of it, 3187
            // for 3000. It becomes the end-point Y in mode 2 when the curve is enabled and the 98
            // point is on.
            StartSpeedBy100 = (ushort)(Speed - StartSpeedBy100);

            // The value passed to SetFlY is parsed from the max-speed text box, so the same
            // culture and format rules apply as for the duty fields above.
            float MaxValue = float.Parse(this.textBox_MaxSpeed.Text);
            // The speed-control byte from the config goes to InitEfuseBuffer, while the
            // XMaxSelValue choice above follows the combo box selection instead.
            byte EspdCtrlMode = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;

            // The element receives the switch flags, the XMax duty and the 98-point duty before
            // any table slot is written.
            pNormalDrawingElement8215Cls.SetCtrlCurveParam(CurveEnable, XMaxSel, PwmRevEnable , XMaxPwmValue, XMax98Value);
            // The PWM-off flag, control mode and speed-control byte are passed through without
            // change.
            pNormalDrawingElement8215Cls.InitEfuseBuffer(PwmOffDisable, CtrlMode, EspdCtrlMode);
            // SetFlY gets the parsed text-box value, not the config's MaxSpeed.
            pNormalDrawingElement8215Cls.SetFlY(MaxValue);
            // Mode 0 plots MinSpeedVol and MaxSpeedVol against duty. It ignores CurveEnable, never
            // assigns iDutyCount and never calls SetPointCount or SetYMaxSel, so the number of
            // points is set only by which slots get written.
            if (CtrlMode == 0)//IPM
            {
                // PWM-off enabled layout: Y stays at 0 up to the XON duty, steps up to MinSpeedVol
                // there, then climbs to MaxSpeedVol at XMax.
                if (PwmOffDisable == 0)//beep/pwmoff enable
                {
                    // Non-reversed: the duties rise from 0 to XMaxSelValue, provided XON does not
                    // exceed XMax and XMax does not exceed the end duty.
                    if (PwmRevEnable == 0)
                    {
                        // Point 0 is the origin, duty 0 and Y 0.
                        pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = 0;
                        pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)0;

                        // Points 1 and 2 share the XON duty, which makes a vertical step from 0 up
                        // to MinSpeedVol.
                        pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)XONPwmValue;
                        pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)0;

                        // From this point the curve rises in a straight segment to the XMax point.
                        pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)XONPwmValue;
                        pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)MinSpeedVol;

                        // Here a zero byPwmX98En means no 98 point: five points go into slots 0 to
                        // 4. Any other value gives six points in slots 0 to 5.
                        if (XMaxSel == 0)
                        {
                            // Point 3 reaches MaxSpeedVol at the XMax duty.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)XMaxPwmValue;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)MaxSpeedVol;

                            // Point 4 holds MaxSpeedVol flat to the end duty.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)XMaxSelValue;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)MaxSpeedVol;
                        }
                        else
                        {
                            // With the 98 point, the flat top runs through XMax, XMax98 and
                            // XMaxSelValue, all at MaxSpeedVol.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)XMaxPwmValue;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)MaxSpeedVol;

                            // Worked example with XON 10, XMax 90 and end duty 100: the duties are
                            // 0, 10, 10, 90, 98, 100.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)XMax98Value;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)MaxSpeedVol;

                            // The last point closes the table at the full end duty.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)XMaxSelValue;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)MaxSpeedVol;
                        }
                    }
                    else //pwm rev enable
                    {
                        // Reversed: each non-reversed point is mirrored as XMaxSelValue minus its
                        // duty and the points are written in reverse order. The duties therefore
                        // still rise from 0, while Y falls from MaxSpeedVol to 0.
                        pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);
                        pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeedVol);

                        // Again a zero byPwmX98En gives five points and any other value gives six.
                        if (XMaxSel == 0)
                        {
                            // Worked example with end duty 100, XMax 90 and XON 10: duties 0, 10,
                            // 90, 90, 100 with Y values MaxSpeedVol, MaxSpeedVol, MinSpeedVol, 0,
                            // 0.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - XMaxPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)MaxSpeedVol;

                            // The mirrored XON duty marks where the curve drops to MinSpeedVol.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - XONPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)MinSpeedVol;

                            // A second point at the same mirrored XON duty makes the vertical drop
                            // from MinSpeedVol to 0.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)0;

                            // The end point sits at the full end duty with Y 0, the mirror of the
                            // origin.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - 0);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(0);

                        }
                        else
                        {
                            // The mirrored 98 point comes first after the origin: with the same
                            // inputs, 100 - 98 = 2, followed by 10, 90, 90 and 100.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - XMax98Value);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)MaxSpeedVol;

                            // The mirrored XMax point keeps MaxSpeedVol, so the top is flat from
                            // duty 0 to here.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - XMaxPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)MaxSpeedVol;

                            // The ramp falls from MaxSpeedVol to MinSpeedVol at the mirrored XON
                            // duty.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)MinSpeedVol;

                            // Vertical step down to 0 at the same duty.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(0);

                            // Point 5 closes the table at the full end duty with Y 0.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - 0);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(0);
                        }
                    }
                }
                else//beep/pwmoff disable
                {
                    // PWM-off disabled layout: Y never drops to 0 and holds MinSpeedVol from duty
                    // 0 to XON instead.
                    if (PwmRevEnable == 0)
                    {
                        // Points 0 and 1 form a flat floor at MinSpeedVol between duty 0 and XON.
                        pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = 0;
                        pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MinSpeedVol);

                        // Unlike the PWM-off layout, no vertical step happens at XON, so one point
                        // fewer is needed.
                        pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)XONPwmValue;
                        pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MinSpeedVol);

                        // Four points without the 98 point, in slots 0 to 3; five with it, in
                        // slots 0 to 4.
                        if (XMaxSel == 0)
                        {
                            // From XON the curve climbs straight to MaxSpeedVol at XMax.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MaxSpeedVol);

                            // Point 3 holds MaxSpeedVol out to the end duty.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MaxSpeedVol);
                        }
                        else
                        {
                            // Same ramp to MaxSpeedVol at XMax as in the four-point case.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MaxSpeedVol);
                            // The 98 point keeps MaxSpeedVol, so the top stays flat through it.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMax98Value);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MaxSpeedVol);

                            // The end point at XMaxSelValue also uses MaxSpeedVol.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue);//Yheng
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxSpeedVol);
                        }

                    }
                    else//PWMRev enable
                    {
                        // Mirror of the floor layout: it starts at MaxSpeedVol at duty 0 and ends
                        // on the MinSpeedVol floor at the end duty.
                        pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);
                        pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeedVol);

                        // A zero byPwmX98En gives four points; any other value gives five.
                        if (XMaxSel == 0)
                        {
                            // Worked example with end duty 100, XMax 90 and XON 10: duties 0, 10,
                            // 90, 100 with Y values MaxSpeedVol, MaxSpeedVol, MinSpeedVol,
                            // MinSpeedVol.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - XMaxPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)MaxSpeedVol;

                            // The mirrored XON duty is where the ramp reaches the MinSpeedVol
                            // floor.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - XONPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)MinSpeedVol;

                            // The floor continues to the end duty with no drop to 0.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - 0);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinSpeedVol);

                        }
                        else
                        {
                            // With the 98 point and the same inputs, the duties become 0, 2, 10,
                            // 90, 100.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - XMax98Value);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)MaxSpeedVol;

                            // The mirrored XMax point ends the flat MaxSpeedVol top.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - XMaxPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)MaxSpeedVol;

                            // The ramp reaches MinSpeedVol at the mirrored XON duty.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)MinSpeedVol;

                            // The floor runs at MinSpeedVol to the end duty.
                            pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - 0);
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinSpeedVol);
                        }

                    }
                }

                // Every mode gets the same fixed 360, 1440 and 1800 stop values; only
                // fStopVLowVRangeMax differs between the modes.
                pNormalDrawingElement8215Cls.wStopVLow = wCorrectVLow;
                pNormalDrawingElement8215Cls.wStopVRange = wCorrectVLowVRange;

                // The 1800 sum computed at the top of the method.
                pNormalDrawingElement8215Cls.wStopVLowVRange = wStopVLowVRange;
                // The byte 12 widens to 12.0 in the float field.
                pNormalDrawingElement8215Cls.fStopSminDutyHyster = bySminDutyHyster;
                // Mode 0 uses a fixed upper bound of 110 rather than one derived from its Y
                // limits.
                pNormalDrawingElement8215Cls.fStopVLowVRangeMax = 110;
            }
            else if (CtrlMode == 1) //单MOS
            {
                // Mode 1 plots MinCurrent and MaxCurrent against duty. Each of its layouts starts
                // with a flat MaxCurrent segment from duty 0 to X0 and then drops at X0. The
                // enabled and disabled curve branches differ only in the end-point Y and in one
                // count value.
                if (CurveEnable == 1)//启用
                {
                    // In this mode the 98 point is inserted only when byPwmX98En is exactly 1.
                    if (XMaxSel == 1)
                    {
                        // With PwmOffDisable 1 the curve drops straight to MinCurrent at X0. Any
                        // other value drops it to 0, keeps it there until XON, and adds one point.
                        if (PwmOffDisable == 1)
                        {
                            // Seven points in slots 0 to 6.
                            iDutyCount = 7;
                            // Every slot below sets Y first and then picks the duty: the plain
                            // value when PwmRevEnable is 0, otherwise XMaxSelValue minus it.
                            // Unlike mode 0 the order is not reversed, so under PWM reverse the
                            // duties run down from XMaxSelValue to 0 while the Y sequence stays
                            // the same.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxCurrent);//Yheng
                            // Under reverse, the first point moves to the end duty, the mirror of
                            // 0.
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            // Points 1 and 2 share the X0 duty, which makes a vertical drop from
                            // MaxCurrent to MinCurrent.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            // Point 2 starts the MinCurrent floor.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            // Points 2 and 3 hold MinCurrent from X0 to XON.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            // Point 4 rises to MaxCurrent at the XMax duty.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            // Point 5 keeps MaxCurrent at the 98 duty.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMax98Value);

                            // The end point rises to YMax100, 1.1 times MaxCurrent, so MaxCurrent
                            // 10 plots 11 at the end duty. Under reverse its duty is 0.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(YMax100);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                        else
                        {
                            // Eight points in slots 0 to 7: the zero band adds one point compared
                            // with the branch above.
                            iDutyCount = 8;
                            // Worked example with end duty 100, X0 5, XON 10, XMax 90 and 98 point
                            // 98: duties 0, 5, 5, 10, 10, 90, 98, 100. Under reverse they become
                            // 100, 95, 95, 90, 90, 10, 2, 0.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxCurrent);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            // Points 2 and 3 sit at 0 between X0 and XON.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            // Point 4 steps up to MinCurrent at the XON duty, the same duty as
                            // point 3.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            // From MinCurrent the curve climbs to MaxCurrent at XMax.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue - XMax98Value);

                            // Same end point as the seven-point branch: YMax100 at the end duty.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[7] = (float)(YMax100);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(0);
                        }
                    }
                    else
                    {
                        // Without the 98 point: six points when PwmOffDisable is 1, seven
                        // otherwise.
                        if (PwmOffDisable == 1)
                        {
                            // Same shape as the seven-point layout, minus the 98 point.
                            iDutyCount = 6;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxCurrent);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxCurrent);
                            // The end point here uses MaxCurrent, not YMax100; the enabled curve
                            // plots the higher value only when the 98 point is on.
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(0);
                        }
                        else
                        {
                            // Zero-band variant without the 98 point.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxCurrent);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            // The zero band between X0 and XON.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            // The end point stays at MaxCurrent.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                    }
                }
                else
                {
                    // With the curve disabled, mode 1 writes the same duty layouts, but every end
                    // point uses MaxCurrent instead of YMax100.
                    if (XMaxSel == 1)
                    {
                        if (PwmOffDisable == 1)
                        {
                            // Seven points: MaxCurrent to X0, MinCurrent to XON, then a ramp to
                            // MaxCurrent through the 98 duty.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxCurrent);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMax98Value);

                            // In this disabled-curve branch the end point stays at MaxCurrent, so
                            // the top is flat from XMax to the end duty.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                        else
                        {
                            // Eight-point zero-band layout with the 98 point.
                            iDutyCount = 8;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxCurrent);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue - XMax98Value);

                            // MaxCurrent again at the end duty.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[7] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(0);
                        }
                    }
                    else
                    {
                        // Without the 98 point and with PwmOffDisable 1, slots 0 to 5 are written.
                        if (PwmOffDisable == 1)
                        {
                            iDutyCount = 5;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxCurrent);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxCurrent);
                            // End point at MaxCurrent; under reverse its duty is 0.
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(0);
                        }
                        else
                        {
                            // Seven-point zero-band layout without the 98 point.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxCurrent);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            // The zero band ends at XON, where point 4 steps up to MinCurrent.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxCurrent);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxCurrent);
                            // The end point is MaxCurrent.
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                    }
                }

                // Same fixed stop thresholds as in mode 0.
                pNormalDrawingElement8215Cls.wStopVLow = wCorrectVLow;
                pNormalDrawingElement8215Cls.wStopVRange = wCorrectVLowVRange;
                pNormalDrawingElement8215Cls.wStopVLowVRange = wStopVLowVRange;

                // The same 12 hysteresis as in every mode.
                pNormalDrawingElement8215Cls.fStopSminDutyHyster = bySminDutyHyster;
                // The upper bound is MaxCurrent plus a truncated fifth of it. MaxCurrent 10 gives
                // 10 + 2 = 12, while 7.5 gives 7.5 + 1 = 8.5 because the ushort cast drops the
                // 0.5.
                pNormalDrawingElement8215Cls.fStopVLowVRangeMax = (float)(MaxCurrent + (ushort)(MaxCurrent * 0.2));
            }
            else if (CtrlMode == 2) //3相
            {
                // Mode 2 follows mode 1 point for point, with MaxSpeed and MinSpeed as the Y
                // values and StartSpeedBy100 in place of YMax100. Unlike mode 1, it passes the
                // point count to the element in its enabled 98-point branch and calls SetYMaxSel
                // when the curve is enabled.
                if (CurveEnable == 1)//启用
                {
                    if (XMaxSel == 1)
                    {
                        if (PwmOffDisable == 1)
                        {
                            // Seven points: MaxSpeed flat to X0, a drop to MinSpeed, flat to XON,
                            // a rise to MaxSpeed at XMax, flat through the 98 duty, then the end
                            // point.
                            iDutyCount = 7;
                            // The unsigned speeds are converted to float for the Y slots.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeed);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            // MinSpeed floor starting at the X0 duty.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            // The ramp reaches MaxSpeed at the XMax duty.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMax98Value);

                            // The end point uses StartSpeedBy100, so MaxSpeed 3000 plots 3187 at
                            // the end duty, or at duty 0 under reverse.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(StartSpeedBy100);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                        else
                        {
                            // Eight points: the zero band between X0 and XON adds one.
                            iDutyCount = 8;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeed);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            // Y is 0 from X0 to XON in this variant.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue - XMax98Value);

                            // The end point is StartSpeedBy100, as in the seven-point branch.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[7] = (float)(StartSpeedBy100);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(0);

                        }
                        // Only this branch, an enabled curve with the 98 point, hands iDutyCount
                        // to the element, giving 7 or 8 depending on PwmOffDisable.
                        pNormalDrawingElement8215Cls.SetPointCount(iDutyCount);
                    }
                    else
                    {
                        if (PwmOffDisable == 1)
                        {
                            // Six points without the 98 point; the end point uses MaxSpeed, not
                            // StartSpeedBy100.
                            iDutyCount = 6;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeed);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(0);
                        }
                        else
                        {
                            // Seven-point zero-band layout without the 98 point, again ending at
                            // MaxSpeed.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeed);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                    }
                    // Runs for either 98-point setting while the curve is enabled and passes
                    // Reserve, which is 0.
                    pNormalDrawingElement8215Cls.SetYMaxSel(Reserve);
                }
                else
                {
                    // Curve disabled: the same layouts, with MaxSpeed at every end point and no
                    // SetPointCount or SetYMaxSel call.
                    if (XMaxSel == 1)
                    {
                        if (PwmOffDisable == 1)
                        {
                            // Seven points ending at MaxSpeed.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeed);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMax98Value);

                            // The end point is MaxSpeed, not StartSpeedBy100.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                        else
                        {
                            // Eight points with the zero band, ending at MaxSpeed.
                            iDutyCount = 8;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeed);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue - XMax98Value);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[7] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(0);
                        }
                    }
                    else
                    {
                        if (PwmOffDisable == 1)
                        {
                            // Six points: no 98 point and no zero band.
                            iDutyCount = 6;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeed);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(0);
                        }
                        else
                        {
                            // Seven points with the zero band.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxSpeed);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxSpeed);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                    }
                }

                // Same fixed stop thresholds as in the other modes.
                pNormalDrawingElement8215Cls.wStopVLow = wCorrectVLow;
                pNormalDrawingElement8215Cls.wStopVRange = wCorrectVLowVRange;
                pNormalDrawingElement8215Cls.wStopVLowVRange = wStopVLowVRange;

                pNormalDrawingElement8215Cls.fStopSminDutyHyster = bySminDutyHyster;
                // The upper bound is MaxSpeed plus a truncated eighth of it: 3000 gives 3000 + 375
                // = 3375.
                pNormalDrawingElement8215Cls.fStopVLowVRangeMax = (float)(MaxSpeed + (ushort)(MaxSpeed * 0.125));
            }
            else//驱动器
            {
                // The final else covers every byControlMode above 2 and plots MinPower and
                // MaxPower. Its layouts and calls match mode 2, but every end point, with the
                // curve enabled or not, uses MaxPower, so no headroom value is plotted.
                if (CurveEnable == 1)//启用
                {
                    if (XMaxSel == 1)
                    {
                        if (PwmOffDisable == 1)
                        {
                            // Seven points: MaxPower flat to X0, a drop to MinPower, flat to XON,
                            // a rise to MaxPower at XMax, then flat through the 98 duty to the
                            // end.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxPower);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxPower);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMax98Value);

                            // The end point keeps MaxPower even with the curve enabled.
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                        else
                        {
                            // Eight points with the zero band between X0 and XON.
                            iDutyCount = 8;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxPower);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxPower);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue - XMax98Value);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[7] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(0);

                        }
                        // As in mode 2, the count reaches the element only for an enabled curve
                        // with the 98 point.
                        pNormalDrawingElement8215Cls.SetPointCount(iDutyCount);
                    }
                    else
                    {
                        if (PwmOffDisable == 1)
                        {
                            // Six points without the 98 point.
                            iDutyCount = 6;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxPower);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxPower);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(0);
                        }
                        else
                        {
                            // Seven points: zero band, no 98 point.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxPower);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxPower);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                    }
                    // SetYMaxSel gets Reserve, which is 0, whenever the curve is enabled.
                    pNormalDrawingElement8215Cls.SetYMaxSel(Reserve);
                }
                else
                {
                    // Disabled curve: the same four layouts, with no SetPointCount or SetYMaxSel
                    // call.
                    if (XMaxSel == 1)
                    {
                        if (PwmOffDisable == 1)
                        {
                            // Seven points.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxPower);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxPower);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMax98Value);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                        else
                        {
                            // Eight points with the zero band.
                            iDutyCount = 8;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxPower);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxPower);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMax98Value);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue - XMax98Value);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[7] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[7] = (float)(0);
                        }
                    }
                    else
                    {
                        if (PwmOffDisable == 1)
                        {
                            // Six points.
                            iDutyCount = 6;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxPower);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxPower);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(0);
                        }
                        else
                        {
                            // Seven points with the zero band.
                            iDutyCount = 7;
                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[0] = (float)(MaxPower);//Yheng
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(0);//Xzero
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[0] = (float)(XMaxSelValue);//Xzero

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[1] = (float)(MaxPower);
                            if (PwmRevEnable == 0)
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[1] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[2] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(X0PwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[2] = (float)(XMaxSelValue - X0PwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[3] = (float)(0);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[3] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[4] = (float)(MinPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XONPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[4] = (float)(XMaxSelValue - XONPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[5] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxPwmValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[5] = (float)(XMaxSelValue - XMaxPwmValue);

                            pNormalDrawingElement8215Cls.m_fTableCurvesRPM[6] = (float)(MaxPower);
                            if (PwmRevEnable == 0) //PWMREV DISABLE
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(XMaxSelValue);
                            else
                                pNormalDrawingElement8215Cls.m_fTableCurveDuty[6] = (float)(0);
                        }
                    }
                }

                // The fixed stop thresholds again.
                pNormalDrawingElement8215Cls.wStopVLow = wCorrectVLow;
                pNormalDrawingElement8215Cls.wStopVRange = wCorrectVLowVRange;
                pNormalDrawingElement8215Cls.wStopVLowVRange = wStopVLowVRange;
                pNormalDrawingElement8215Cls.fStopSminDutyHyster = bySminDutyHyster;

                // The upper bound is one unit above MaxPower: 50 gives 51.
                pNormalDrawingElement8215Cls.fStopVLowVRangeMax = (float)(MaxPower + 1);
            }

            //将Duty作为X，Rpm作为Y，给XList，Ylist用来在采集的时候与点坐标画波形
            m_fTableCurveXList.Clear();
            // Both lists are emptied before refilling, so no points from an earlier call remain.
            m_fTableCurveYList.Clear();
            // The loop covers the full length of the duty array, not iDutyCount, so slots this
            // call did not write are copied too, with whatever the element holds there. The Y
            // array must be at least as long as the duty array.
            for (int i = 0; i < pNormalDrawingElement8215Cls.m_fTableCurveDuty.Length; i++)
            {
                // Slot i of each array becomes the i-th X and Y entry, which keeps each pair
                // aligned.
                m_fTableCurveXList.Add((float)(pNormalDrawingElement8215Cls.m_fTableCurveDuty[i]));
                m_fTableCurveYList.Add((float)(pNormalDrawingElement8215Cls.m_fTableCurvesRPM[i]));
            }
            // The result is always 0; the curve itself is reachable only through the element and
            // the two lists.
            return 0;
        }
    }
}
