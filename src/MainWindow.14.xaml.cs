/*
 * Handles the motor curve page of the main window. It puts a DrawPolyLine plot into gridCLCurve
 * and turns pointer positions over that plot into labels, reading values off the curve table in
 * m_fTableCurveXList and m_fTableCurveYList. It checks the minimum and maximum text boxes for the
 * current startup control mode and writes only accepted values into
 * m_sMotorParamCfg.m_sTargetSpdCurve. Rejected text is replaced from the config when
 * m_byIsLoadDefault is 1, and otherwise from a resource string. ReadRegister suspends the read
 * thread, reads two register batches through DllDebuggerAPI into m_byREfuseArr and sPreReg while
 * animating a status bar, and restores the thread before every return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using System.Data.OleDb;
using DllDebuggerAPI;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Microsoft.Win32;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace TelviLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    unsafe public partial class MainWindow : Window
    {
        /// <summary>
        /// handle speed ctrl mode and curve show,new method added 2019/05/22
        /// </summary>
        /// <returns>0 success,other fail</returns>
        private int HandleCtrlModeCurveShowNew()
        {
            DrawPolyLine drawPolyLine;

            // The collection is created empty and given to the plot as DataSource, so the plot
            // starts with no points.
            System.Windows.Media.PointCollection pointCollection = new System.Windows.Media.PointCollection();

            // 速度控制模式相关
            drawPolyLine = new DrawPolyLine()
            {
                DataSource = pointCollection,

                XUnit = "%",
                YUnit = "°",
                PolyPen = new Pen(Brushes.Yellow, 1),
                DashPen = new Pen(Brushes.LightGray, 1),
                AxisPen = new Pen(Brushes.Yellow, 1),
                TextColor = Brushes.LightBlue,
                Padding = new Thickness(50, 0, 0, 20),
            };

            // Clearing first keeps exactly one plot in the grid when this method runs more than
            // once.
            gridCLCurve.Children.Clear();
            gridCLCurve.Children.Add(drawPolyLine);

            // No step here can report failure, so the result is always 0.
            return 0;
        }

        /// <summary>
        /// Reads the curve value at X by walking consecutive table pairs. An exact X match returns
        /// that table Y. A pair whose right end is below X is skipped, and the first pair whose
        /// right end is at or above X goes to PointYAtOneLine. Example: X {0,50,100}, Y {0,10,30},
        /// X = 75 skips (0,50) and passes (50,10), (100,30) and 75. The result stays 0 if X is past
        /// the last table point or the table has fewer than two points. dbMouseY is not used in
        /// this lookup.
        /// </summary>
        private double ConvertToCurveY(double wMouseX, double dbMouseY)
        {
            double dbCurveY = 0;
            int i = 0;
            // fCurveY is indexed with positions taken from fCurveX, so the Y list must be at least
            // as long as the X list.
            float[] fCurveX = new float[m_fTableCurveXList.Count];
            float[] fCurveY = new float[m_fTableCurveYList.Count];

            m_fTableCurveXList.CopyTo(fCurveX, 0);
            m_fTableCurveYList.CopyTo(fCurveY, 0);

            // Stopping at Length - 1 keeps i + 1 a valid index.
            for (i = 0; i < fCurveX.Length - 1; i++)
            {
                // These are exact equality tests on the double against widened float values, so
                // only exact table X values take this path.
                if (wMouseX == fCurveX[i])
                {
                    dbCurveY = fCurveY[i];
                    break;
                }
                if (wMouseX == fCurveX[i + 1])
                {
                    dbCurveY = fCurveY[i + 1];
                    break;
                }
                // For an X below the first table point, this test fails on the first pair, and
                // that pair is used.
                if (wMouseX > fCurveX[i + 1])
                {
                    continue;
                }
                // The values are widened from float to double when each Point is built.
                dbCurveY = PointYAtOneLine(new Point(fCurveX[i], fCurveY[i]), new Point(fCurveX[i + 1], fCurveY[i + 1]),
                    wMouseX);
                break;
            }

            // Result of the lookup, or 0 when no pair matched.
            return dbCurveY;
        }

        /// <summary>
        /// Shows the control input under the pointer in labelPWM and the matching curve value in
        /// labelRPM. The pixel window and the Y scale depend on byControlMode. Each branch sets
        /// both label strings before the shared assignment at the end.
        /// </summary>
        private void gridCLCurve_MouseMove(object sender, MouseEventArgs e)
        {
            ushort wCtrlPower = 0, wCurve8215Power, wInitPower = 0;
            // The config values are read on every mouse move, so edits accepted by the validators
            // show up at once.
            byte byStartMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            byte bySpdCtrl = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
            byte byPwmOffDis = m_sMotorParamCfg.m_sOhterCfg.byPwmOffDis;
            uint wTargetMaxSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed;
            float fTargetMaxCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent;
            float fTargetMaxSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol;
            float fTargetMaxPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower;
            // flXMax and flYMax set the right edge of the X window and the top Y clamp in the
            // first two mode branches only. The last two branches use fixed pixel limits.
            float fCurveEndX = flXMax;
            float fCurveEndY = flYMax;


            // wInitPower is 5 in speed control mode. Otherwise it depends on byPwmOffDis: 5 for
            // the soft switch output mode, and 6 for any other value.
            if (byStartMode == (byte)ControlMode.ControlModeSpeed)
            {
                wInitPower = 5;
            }
            else
            {
                if (byPwmOffDis == (byte)PwmOutMode.PwmOutModeSoftSwich)
                {
                    wInitPower = 5;
                }
                else
                {
                    wInitPower = 6;
                }
            }

            NormalDrawingElement8215ClsLp drawingElementLp = new NormalDrawingElement8215ClsLp();
            // The position is measured relative to gridCLCurve, so the pixel constants below are
            // in that grid's coordinates.
            Point curPos = e.GetPosition(gridCLCurve);
            double m_x = curPos.X;
            double m_y = curPos.Y;
            ushort wCurveTitlePower = 0;
            string strTableMax;
            string strTableMin;
            string strCtrlPower = "";
            string strTableTitlePower = "";
            double fValue;

            if (byStartMode == (byte)ControlMode.ControlModeSpeed)
            {
                // X from 35 to fCurveEndX maps to a fraction of the axis. Example with fCurveEndX
                // = 435 and X = 235: the fraction is 0.5. Index 0 of comboBox_SpdCtrlMD gives 0.5
                // * 4.5 * 10 / 7 = 3.21 after rounding, shown with V. Any other index gives 50,
                // shown with %.
                if (m_x >= 35 && m_x <= fCurveEndX)
                {
                    if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                    {
                        fValue = ((m_x - 35) / (fCurveEndX - 35));
                        m_x = fValue * 4.5 * 10 / 7;
                    }
                    else
                    {
                        fValue = ((m_x - 35) / (fCurveEndX - 35));
                        m_x = fValue * 100;
                    }
                    m_x = Math.Round(m_x, 2);

                    // The Y clamp keeps the pointer between fCurveEndY and 287 before scaling.
                    if (m_y < fCurveEndY)
                    {
                        m_y = fCurveEndY;
                    }
                    if (m_y > 287)
                    {
                        m_y = 287;
                    }
                    // Scales Y by fTargetMaxSpeedVol. For example, Y = 163.5 gives (1 - 143.5 /
                    // 287) = 0.5 of the maximum. ConvertToCurveY does not use this scaled value,
                    // because the label takes the table value at m_x.
                    m_y = (1 - (m_y - 20) / (287)) * fTargetMaxSpeedVol;
                    m_y = Math.Round(ConvertToCurveY(m_x, m_y), 2);

                    strTableMax = m_x.ToString();
                    strTableMin = m_y.ToString();
                }
                else
                {
                    // Outside the X window both strings become "NC", and the labels are still
                    // updated.
                    strTableMax = "NC";
                    strTableMin = "NC";
                }
                // With clock speed control, the value is shown with no unit. Otherwise the PWM
                // unit follows the same combo index that chose the scaling above.
                if (bySpdCtrl == (byte)SpdCtrlClass.SpdCtrlByClock)
                {
                    strCtrlPower = "CLOCK: " + strTableMax;
                }
                else
                {
                    if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                        strCtrlPower = "PWM: " + strTableMax + " V";
                    else
                        strCtrlPower = "PWM: " + strTableMax + " %";
                }
                // In this mode the curve value is shown as the output duty percentage.
                strTableTitlePower = "OutDuty: " + strTableMin + " %";
            }
            else if (byStartMode == (byte)ControlMode.ControlModeCurrent)
            {
                // Current mode uses the same mapping as the branch above with a left edge of 40.
                // It scales Y by fTargetMaxCurrent and rounds the curve value to three decimals.
                if (m_x >= 40 && m_x <= fCurveEndX)
                {
                    if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                    {
                        fValue = ((m_x - 40) / (fCurveEndX - 40));
                        m_x = fValue * 4.5 * 10 / 7;
                    }
                    else
                    {
                        m_x = ((m_x - 40) / (fCurveEndX - 40)) * 100;
                    }
                    m_x = Math.Round(m_x, 2);

                    if (m_y < fCurveEndY)
                    {
                        m_y = fCurveEndY;
                    }
                    if (m_y > 287)
                    {
                        m_y = 287;
                    }
                    m_y = (1 - (m_y - 20) / (287)) * fTargetMaxCurrent;
                    m_y = Math.Round(ConvertToCurveY(m_x, m_y), 3);

                    strTableMax = m_x.ToString();
                    strTableMin = m_y.ToString();

                    strTableTitlePower = "CUR: " + strTableMin;
                }
                else
                {
                    strTableMax = "NC";
                    strTableMin = "NC";

                    if (byStartMode == (byte)ControlMode.ControlModeCurrent)
                    {
                        strTableTitlePower = "CUR: " + strTableMin;
                    }
                }

                if (bySpdCtrl == (byte)SpdCtrlClass.SpdCtrlByClock)
                {
                    strCtrlPower = "CLOCK: " + strTableMax;
                }
                else
                {
                    if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                        strCtrlPower = "PWM: " + strTableMax + " V";
                    else
                        strCtrlPower = "PWM: " + strTableMax + " %";
                }
            }
            else if (byStartMode == (byte)ControlMode.ControlModePower)
            {
                // Power mode uses fixed pixel limits: X from 50 to 435, and Y clamped to 35..193.
                if (m_x >= 50 && m_x <= 435)
                {
                    // Maps pixel X 50..435 to percent over 383 pixels. For example, X = 241.5
                    // gives 50, and X = 435 gives 100.52, which the ushort cast truncates to 100.
                    // Index 0 of comboBox_SpdCtrlMD turns it into volts, as the branches above do.
                    m_x = (m_x - 50) / (385 - 2) * 100;
                    // The truncated integer percentage feeds the CLOCK label and the % display.
                    // The volt display uses the unrounded percentage: 50.6 gives wCtrlPower 50,
                    // and 50.6 / 100 * 4.5 * 10 / 7 = 3.25 V.
                    wCtrlPower = (ushort)(m_x);
                    m_x = (comboBox_SpdCtrlMD.SelectedIndex == 0) ? Math.Round(m_x / 100 * 4.5 * 10 / 7, 2) : wCtrlPower;
                    if (m_y < 35)
                    {
                        m_y = 35;
                    }
                    if (m_y > 193)
                    {
                        m_y = 193;
                    }
                    // Y = 35 gives the full fTargetMaxPower and Y = 193 gives 0. For example, Y =
                    // 114 gives (1 - 79 / 158) = 0.5 of it.
                    m_y = (1 - (m_y - 35) / (158)) * fTargetMaxPower;
                    m_y = Math.Round(ConvertToCurveY(m_x, m_y), 3);
                }
                else
                {
                    // Outside the window this branch shows zeros instead of "NC".
                    m_x = 0;
                    wCtrlPower = 0;
                    m_y = 0;
                }

                if (bySpdCtrl == (byte)SpdCtrlClass.SpdCtrlByClock)
                {
                    strCtrlPower = "CLOCK: " + wCtrlPower.ToString();
                }
                else
                {
                    strCtrlPower = "PWM: " + m_x.ToString() + ((comboBox_SpdCtrlMD.SelectedIndex == 0) ? " V" : " %");
                }
                // The power value always shows three decimals.
                strTableTitlePower = "POWER: " + m_y.ToString("0.000") + " W";
            }
            else        // speed mode
            {
                // Every other byControlMode value lands here. It has the same pixel geometry as
                // power mode and scales Y by wTargetMaxSpeed.
                if (m_x >= 50 && m_x <= 435)
                {
                    m_x = (m_x - 50) / (385 - 2) * 100;
                    wCtrlPower = (ushort)(m_x);
                    m_x = (comboBox_SpdCtrlMD.SelectedIndex == 0) ? Math.Round(m_x / 100 * 4.5 * 10 / 7, 2) : wCtrlPower;
                    wCurve8215Power = wInitPower;
                    if (m_y < 35)
                    {
                        m_y = 35;
                    }
                    if (m_y > 193)
                    {
                        m_y = 193;
                    }
                    m_y = (1 - (m_y - 35) / (158)) * wTargetMaxSpeed;
                    // The curve value is rounded to a whole number and then cast, so the RPM label
                    // shows an integer.
                    wCurveTitlePower = (ushort)Math.Round(ConvertToCurveY(m_x, m_y), 0);
                }
                else
                {
                    m_x = 0;
                    wCtrlPower = 0;
                    wCurveTitlePower = 0;
                }

                if (bySpdCtrl == (byte)SpdCtrlClass.SpdCtrlByClock)
                {
                    strCtrlPower = "CLOCK: " + wCtrlPower.ToString();
                }
                else
                {
                    strCtrlPower = "PWM: " + m_x.ToString() + ((comboBox_SpdCtrlMD.SelectedIndex == 0) ? " V" : " %");
                }
                strTableTitlePower = "RPM: " + wCurveTitlePower.ToString();
            }

            // Both labels are written once, after all branches have chosen their strings.
            labelPWM.Content = strCtrlPower;
            labelRPM.Content = strTableTitlePower;
        }

        /// <summary>
        /// Inclusive range check: returns 1 when dCurrent is below dMin or above dMax, and 0
        /// otherwise. For example, (0.0, 4.0, 4.0) returns 0.
        /// </summary>
        public int CheckValueValid(double dMin, double dMax, double dCurrent)
        {
            if (dCurrent < dMin || dCurrent > dMax)
            {
                string strerrormsg = "invalid value, please input floating number between " + dMin + " and " + dMax;
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// The ushort is compared against int bounds, so the range is inclusive. For example, (0,
        /// 200, 201) returns 1.
        /// </summary>
        public int CheckValueValid(int iMin, int iMax, ushort wCurrent)
        {
            if (wCurrent < iMin || wCurrent > iMax)
            {
                string strerrormsg = "invalid value, please input decimal integer between " + iMin + " and " + iMax;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Only Enter triggers validation. The plot is redrawn with HandleCtrlModeCurveShow only
        /// when CheckSpeedMinValidationNew returns 0.
        /// </summary>
        private void textBox_MinSpeed_KeyDown(object sender, KeyEventArgs e)
        {
            int iResult;
            if (e.Key == Key.Enter)
            {
                iResult = 0;
                iResult = CheckSpeedMinValidationNew();
                if (iResult == 0)    // success
                    HandleCtrlModeCurveShow();
            }
        }

        /// <summary>
        /// The same validation and redraw run on focus loss, so an edit is checked even without
        /// Enter.
        /// </summary>
        private void textBox_MinSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            int iResult = 0;
            iResult = CheckSpeedMinValidationNew();
            if (iResult == 0)    // success
                HandleCtrlModeCurveShow();
        }

        /// <summary>
        /// Validates textBox_MinSpeed for the current byControlMode. Modes 0, 1 and 2 each have a
        /// branch, and every other value is treated as power. The parse and range result decides
        /// between storing the value into m_sTargetSpdCurve and restoring the box text. Returns 0
        /// on success and 1 on rejection. float.Parse follows the current culture, so the accepted
        /// decimal separator depends on system settings.
        /// </summary>
        private int CheckSpeedMinValidationNew()
        {
            byte byStartupMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            // The three base fields are zeroed before CacluCurrenAndSpeedBase runs. The limits
            // below are read from them after that call.
            m_fMotorVoltageBase = 0;
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;
            CacluCurrenAndSpeedBase();
            int iResult = 0;
            // Minimum limits are half of the base values. For example, a current base of 10 gives
            // 5.
            float fTargetMaxCurrent = m_fMotorCurrentBase / 2;
            // The uint cast truncates. For example, a speed base of 2999 gives 1499.
            uint wTargetMaxSpeed = (uint)(m_fMotorSpeedBase / 2);
            string strMinSpeed = textBox_MinSpeed.Text;

            // Mode 0 replaces the current-based limit with 50 and rejects only values above it. On
            // rejection the box falls back to "0" instead of a resource string.
            if (byStartupMode == 0)
            {
                float fMinSpeedVol = 0;
                fTargetMaxCurrent = 50;
                try
                {
                    fMinSpeedVol = float.Parse(strMinSpeed);
                    if (fMinSpeedVol > fTargetMaxCurrent)
                    {
                        System.Windows.MessageBox.Show("invalid value, please input data between 0 and " + fTargetMaxCurrent.ToString());
                        iResult = 1;
                    }
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("invalid value, please input data between 0 and " + fTargetMaxCurrent.ToString());
                    iResult = 1;
                }

                // The config field changes only when iResult is still 0. A rejected entry leaves
                // the stored value as it was.
                if (iResult != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol.ToString();
                    else
                        textBox_MinSpeed.Text = "0";
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol = fMinSpeedVol;
            }
            else if (byStartupMode == 1)
            {
                // Mode 1 rejects only text that fails to parse. No numeric range is checked,
                // although the message quotes half the current base.
                float fMinCurrent = 0;
                try
                {
                    fMinCurrent = float.Parse(strMinSpeed);
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("invalid value, please input float data between 0.0 and " + fTargetMaxCurrent.ToString());
                    iResult = 1;
                }

                if (iResult != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent.ToString();
                    else
                        textBox_MinSpeed.Text = (string)FindResource("Cfg_RunMinCurrent");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent = fMinCurrent;
            }
            else if (byStartupMode == 2)
            {
                // ushort.Parse rejects negative input and values above 65535 by throwing. The
                // explicit test then caps the value at half the speed base.
                ushort wMinSpeed = 0;
                try
                {
                    wMinSpeed = ushort.Parse(strMinSpeed);
                    if (wMinSpeed > wTargetMaxSpeed)
                    {
                        System.Windows.MessageBox.Show("invalid value, please input decimal integer between 0 and " + wTargetMaxSpeed.ToString());
                        iResult = 1;
                    }
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("invalid value, please input decimal integer between 0 and " + wTargetMaxSpeed.ToString());
                    iResult = 1;
                }

                if (iResult != 0)
                {
                    if (m_byIsLoadDefault == 1)  //load default
                        textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed.ToString();
                    else
                        textBox_MinSpeed.Text = (string)FindResource("Cfg_RunMinSpeed");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed = wMinSpeed;
            }
            else
            {
                // The power branch accepts 0..100 inclusive. The limit is set inside the try
                // block, so the catch message still shows half the current base.
                float fMinPower = 0;
                try
                {
                    fMinPower = float.Parse(strMinSpeed);
                    fTargetMaxCurrent = 100;
                    if (fMinPower > fTargetMaxCurrent || fMinPower < 0)
                    {
                        System.Windows.MessageBox.Show("invalid value, please input float data between 0.0 and " + fTargetMaxCurrent.ToString());
                        iResult = 1;
                    }
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("invalid value, please input float data between 0.0 and " + fTargetMaxCurrent.ToString());
                    iResult = 1;
                }

                if (iResult != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower.ToString("0.000");
                    else
                        textBox_MinSpeed.Text = (string)FindResource("Cfg_RunMinPower");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower = fMinPower;
            }

            // 0 means the value was stored, and 1 means the text box was reset.
            return iResult;
        }

        /// <summary>
        /// Always returns 0 without reading any input.
        /// </summary>
        private int CheckSpeedMinValidation()
        {
            int iResult = 0;

            return iResult;
        }

        private void textBox_MaxSpeed_KeyDown(object sender, KeyEventArgs e)
        {
            int iResult;
            if (e.Key == Key.Enter)
            {
                iResult = 0;
                iResult = CheckSpeedMaxValidationNew();
                if (iResult == 0)    // success
                    HandleCtrlModeCurveShow();
            }
        }

        private void textBox_MaxSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            int iResult = 0;
            iResult = CheckSpeedMaxValidationNew();
            if (iResult == 0)    // success
                HandleCtrlModeCurveShow();
        }

        /// <summary>
        /// Same flow as CheckSpeedMinValidationNew, but applied to textBox_MaxSpeed. The limits are
        /// the full base values rather than half of them.
        /// </summary>
        private int CheckSpeedMaxValidationNew()
        {
            byte byStartupMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            m_fMotorVoltageBase = 0;
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;
            CacluCurrenAndSpeedBase();
            int iResult = 0;
            // For example, a speed base of 3000 lets mode 2 accept up to 3000, while the minimum
            // check allows at most 1500.
            float fTargetMaxCurrent = m_fMotorCurrentBase;
            uint wTargetMaxSpeed = (uint)m_fMotorSpeedBase;
            string strMaxSpeed = textBox_MaxSpeed.Text;

            // Mode 0 caps the value at 100 instead of 50.
            if (byStartupMode == 0)
            {
                float fMaxSpeedVol = 0;
                fTargetMaxCurrent = 100;
                try
                {
                    fMaxSpeedVol = float.Parse(strMaxSpeed);
                    if (fMaxSpeedVol > fTargetMaxCurrent)
                    {
                        System.Windows.MessageBox.Show("invalid value, please input data between 0 and " + fTargetMaxCurrent.ToString());
                        iResult = 1;
                    }
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("invalid value, please input data between 0 and " + fTargetMaxCurrent.ToString());
                    iResult = 1;
                }

                if (iResult != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol.ToString();
                    else
                        textBox_MaxSpeed.Text = "0";
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol = fMaxSpeedVol;
            }
            else if (byStartupMode == 1)
            {
                float fMaxCurrent = 0;
                try
                {
                    fMaxCurrent = float.Parse(strMaxSpeed);
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("invalid value, please input float data between 0.0 and " + fTargetMaxCurrent.ToString());
                    iResult = 1;
                }

                if (iResult != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent.ToString("0.000");
                    else
                        textBox_MaxSpeed.Text = (string)FindResource("Cfg_RunMaxCurrent");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent = fMaxCurrent;
            }
            else if (byStartupMode == 2)
            {
                // uint.Parse allows values up to 4294967295, so the speed base comparison is the
                // only upper bound in this branch.
                uint wMaxSpeed = 0;
                try
                {
                    wMaxSpeed = uint.Parse(strMaxSpeed);
                    if (wMaxSpeed > wTargetMaxSpeed)
                    {
                        System.Windows.MessageBox.Show("invalid value, please input decimal integer between 0 and " + wTargetMaxSpeed.ToString());
                        iResult = 1;
                    }
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("invalid value, please input decimal integer between 0 and " + wTargetMaxSpeed.ToString());
                    iResult = 1;
                }

                if (iResult != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed.ToString();
                    else
                        textBox_MaxSpeed.Text = (string)FindResource("Cfg_RunMaxSpeed");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed = wMaxSpeed;
            }
            else
            {
                // The power maximum must only be non-negative, and no upper limit is applied.
                float fMaxPower = 0;
                try
                {
                    fMaxPower = float.Parse(strMaxSpeed);
                    if (fMaxPower < 0)
                    {
                        System.Windows.MessageBox.Show("invalid value, please input float data  >= 0.0  ");
                        iResult = 1;
                    }
                }
                catch (Exception exp)
                {
                    System.Windows.MessageBox.Show("invalid value, please input float data between 0.0 and " + fTargetMaxCurrent.ToString());
                    iResult = 1;
                }

                if (iResult != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower.ToString("0.000");
                    else
                        textBox_MaxSpeed.Text = (string)FindResource("Cfg_RunMaxPower");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower = fMaxPower;
            }

            return iResult;
        }

        private int CheckSpeedMaxValidation()
        {
            int iResult = 0;

            return iResult;
        }

        // 版本发布新方法,读寄存器数据
        /// <summary>
        /// read registers from motor, added 2019/05/30
        /// </summary>
        /// <returns>0 successful,other fail</returns>
        public int ReadRegister()
        {
            // Reads 35 registers, then 4 more, through DllDebuggerAPI, and fills
            // m_byREfuseArr[0..38]. It drives a progress bar and an elapsed time display in
            // statusBar1. Returns the last DLL or scan status, or DowLoadFileFail when setting the
            // operation type fails.
            int iResult = 0;

            // Each return below calls RestoreReadThread, pairing with this suspend.
            SurspendReadThread();

            //清空编程状态
            statusBar1.Items.Clear();

            //设备
            TextBlock DeviceSatus;
            // Items are added in a fixed order: 0 Device, 1 status, 2 time caption, 3 time value,
            // 4 ellipse, 5 message, 6 progress bar. The later GetItemAt(3) and GetItemAt(6) calls
            // rely on this order.
            DeviceSatus = new TextBlock();
            DeviceSatus.Text = "Device:";
            DeviceSatus.Width = 50;

            DeviceSatus.HorizontalAlignment = HorizontalAlignment.Left;
            statusBar1.Items.Add(DeviceSatus);
            //读取寄存器
            TextBlock ReleaseSatus;
            ReleaseSatus = new TextBlock();
            ReleaseSatus.Text = "reading reg...";
            ReleaseSatus.Width = 80;
            ReleaseSatus.HorizontalAlignment = HorizontalAlignment.Left;
            ReleaseSatus.VerticalAlignment = VerticalAlignment.Stretch;
            statusBar1.Items.Add(ReleaseSatus);
            //已用时间
            TextBlock TimeElapsed;
            TimeElapsed = new TextBlock();
            TimeElapsed.Text = "Elaps Time:";
            TimeElapsed.Width = 80;
            statusBar1.Items.Add(TimeElapsed);
            //显示时间
            TextBlock TimeElapsedValue;
            TimeElapsedValue = new TextBlock();

            TimeElapsedValue.Text = "00:00:00";
            TimeElapsedValue.Width = 80;
            statusBar1.Items.Add(TimeElapsedValue);

            //设备在线状态标识
            Ellipse flagEllipseTemp = new Ellipse();
            flagEllipseTemp.HorizontalAlignment = HorizontalAlignment.Right;
            flagEllipseTemp.VerticalAlignment = VerticalAlignment.Center;
            flagEllipseTemp.Width = 12;
            flagEllipseTemp.Height = 12;
            // The ellipse copies flagEllipse's background at this moment and is not updated while
            // the read runs.
            flagEllipseTemp.Fill = flagEllipse.Background;
            //将其添加到状态栏中
            statusBar1.Items.Add(flagEllipseTemp);

            //设备在线Message标识
            TextBlock DeviceMessageStatus;
            DeviceMessageStatus = new TextBlock();
            // This is a one-time copy of lblMessage's text.
            DeviceMessageStatus.Text = lblMessage.Content.ToString();
            DeviceMessageStatus.Width = 80;
            statusBar1.Items.Add(DeviceMessageStatus);

            //进度条动作
            ProgressBar pgbbarReading = new ProgressBar();
            pgbbarReading.Width = 600;
            pgbbarReading.Height = 18;
            // The progress value animates to 20 over one second, independently of the register
            // traffic.
            Duration duTime4 = new Duration(TimeSpan.FromSeconds(1));
            DoubleAnimation daWidth4 = new DoubleAnimation(20, duTime4);
            pgbbarReading.BeginAnimation(ProgressBar.ValueProperty, daWidth4);
            ToolTip tooltipReadImage = new ToolTip();

            tooltipReadImage.Content = "reading efs: 20%";
            pgbbarReading.ToolTip = tooltipReadImage;

            //显示进度条动作
            statusBar1.Items.Add(pgbbarReading);
            // The elapsed time is measured from here to dtEndTime, including the 10 ms sleep near
            // the end.
            dtBeginTime = System.DateTime.Now;

            int k, i = 0;
            // Requests 35 consecutive addresses, 0x85 through 0x85 + 34, with all values cleared
            // before the pass-through fills them.
            sPreReg.byRegisterNum = 35;
            for (k = 0; k < sPreReg.byRegisterNum; k++)
            {
                sPreReg.adwRegAdd[k] = (uint)(0x85 + k);
                sPreReg.adwRegVal[k] = 0x00;
            }

            // The operation type must be set before each pass-through. A false result aborts with
            // DowLoadFileFail.
            byte ObjectID = 4;
            byte OptType = (byte)OptTypeClass.GetMotorConfigToFile;
            bool blresult = DllDebuggerAPI.DLL_GPLB32SetOptType(ObjectID, OptType);
            if (blresult == false)
            {
                RestoreReadThread();
                iResult = (int)OptResult.DowLoadFileFail;
                return iResult;
            }

            // Up to three passes. Each pass must return SusScess, then the communication status is
            // checked. A non-hardware status ends the loop and the data is used. With a hardware
            // status, the second pass runs ScanI2CAddrDevID and returns if the status is still
            // hardware. If the scan changes the status, pass three runs, and the copy below
            // follows even if the status is hardware again.
            for (i = 0; i < 3; i++)
            {
                iResult = DllDebuggerAPI.DLL_GPLB32CmdPassThrough(0, ref sPreReg);
                if (iResult != (int)OptResult.SusScess)      //passthrough fail
                {
                    RestoreReadThread();
                    return iResult;

                }

                // iResult equals SusScess here, so OR-ing in GetCommStatus leaves a result that
                // passes only when the combined value still equals SusScess.
                iResult |= GetCommStatus();
                if (iResult != (byte)OptResult.SusScess)  // get communication information fail
                {
                    RestoreReadThread();
                    System.Windows.MessageBox.Show("usb communication fail.");
                    return iResult;
                }

                // m_byCommunicationStatus is read after GetCommStatus, and again after
                // ScanI2CAddrDevID on the second pass.
                if (m_byCommunicationStatus == (byte)CommunicationStatus.Communication_Hardware)
                {
                    if (i == 1)
                    {
                        iResult = ScanI2CAddrDevID();

                        if (iResult != (int)OptResult.SusScess)  // get communication information fail
                        {
                            RestoreReadThread();
                            System.Windows.MessageBox.Show("usb communication fail.");
                            return iResult;
                        }

                        // A hardware status that survives the scan ends the read with the scan's
                        // successful result, without copying register data.
                        if (m_byCommunicationStatus == (byte)CommunicationStatus.Communication_Hardware)
                        {
                            RestoreReadThread();
                            return iResult;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
            byte addr;
            sPreReg.byRegisterNum = 35;
            // Keeps the low byte of each returned value in m_byREfuseArr[0..34].
            for (k = 0; k < sPreReg.byRegisterNum; k++)
            {
                if (k <= 34)
                {
                    addr = (byte)sPreReg.adwRegAdd[k];
                    m_byREfuseArr[k] = (byte)sPreReg.adwRegVal[k];
                }
                else
                {
                    addr = (byte)sPreReg.adwRegAdd[k];
                    m_byREfuseArr[k] = (byte)sPreReg.adwRegVal[k];
                }
            }

            //进度条动作
            ProgressBar pgbbarMain = new ProgressBar();

            // Index 6 is the progress bar added above, and its animation now moves to 40.
            pgbbarMain = (ProgressBar)statusBar1.Items.GetItemAt(6);
            Duration durationRefuseBrun = new Duration(TimeSpan.FromSeconds(1));
            DoubleAnimation doubleanimationRefuseBrun = new DoubleAnimation(40, durationRefuseBrun);
            pgbbarMain.BeginAnimation(ProgressBar.ValueProperty, doubleanimationRefuseBrun);
            //显示具体的进度
            ToolTip toolTipMain = new ToolTip();
            toolTipMain.Content = "reading:40%";
            pgbbarMain.ToolTip = toolTipMain;
            statusBar1.Items.Refresh();

            // The second batch reads four registers in the order 0x04, 0x06, 0x02, 0x03.
            sPreCcfgReg.byRegisterNum = 4;
            // Raises sPreReg's count from 35 to 39, so that record covers both batches once the
            // loop below appends the extra four.
            sPreReg.byRegisterNum += sPreCcfgReg.byRegisterNum;
            for (k = 0; k < sPreCcfgReg.byRegisterNum; k++)
            {
                if (k == 0)
                    sPreCcfgReg.adwRegAdd[k] = 0x04;
                else if (k == 1)
                    sPreCcfgReg.adwRegAdd[k] = 0x06;
                else if (k == 2)
                    sPreCcfgReg.adwRegAdd[k] = 0x02;
                else
                    sPreCcfgReg.adwRegAdd[k] = 0x03;

                sPreCcfgReg.adwRegVal[k] = 0x00;
            }

            ObjectID = 4;
            OptType = (byte)OptTypeClass.GetMotorConfigToFile;
            blresult = DllDebuggerAPI.DLL_GPLB32SetOptType(ObjectID, OptType);
            if (blresult == false)
            {
                RestoreReadThread();
                iResult = (int)OptResult.DowLoadFileFail;
                return iResult;
            }

            // Any nonzero result from this single attempt aborts the read, and no retry is made.
            iResult = DllDebuggerAPI.DLL_GPLB32CmdPassThrough(0, ref sPreCcfgReg);
            if (iResult != 0)
            {
                RestoreReadThread();
                return iResult;
            }
            // Appends the second batch at positions 35..38 in both m_byREfuseArr and sPreReg.
            // Addresses and values are narrowed to a byte.
            for (k = 0; k < sPreCcfgReg.byRegisterNum; k++)
            {
                addr = (byte)sPreCcfgReg.adwRegAdd[k];
                m_byREfuseArr[35 + k] = (byte)sPreCcfgReg.adwRegVal[k];
                sPreReg.adwRegAdd[35 + k] = addr;
                sPreReg.adwRegVal[35 + k] = (byte)sPreCcfgReg.adwRegVal[k];
            }

            System.Threading.Thread.Sleep(10);
            dtEndTime = System.DateTime.Now;//设置结束时间

            // For example, a span of 1.2345678 seconds is shown as 00:00:01.23.
            TimeSpan ts = dtEndTime.Subtract(dtBeginTime);

            // Keeps hundredths, e.g. 00:00:01.2345678 becomes 00:00:01.23.
            string strTimesDispShort = ts.ToString(@"hh\:mm\:ss\.ff");
            TextBlock textblockpltrace = new TextBlock();
            textblockpltrace.Text = strTimesDispShort;
            //显示时间
            textblockpltrace = (TextBlock)statusBar1.Items.GetItemAt(3);
            textblockpltrace.Text = strTimesDispShort;
            statusBar1.Items.Refresh();

            //进度条动作
            ProgressBar pgbbarMain1 = new ProgressBar();

            pgbbarMain1 = (ProgressBar)statusBar1.Items.GetItemAt(6);
            Duration duTime3 = new Duration(TimeSpan.FromSeconds(1));
            // The progress bar animates to 100, marking the end of both batches.
            DoubleAnimation daWidth3 = new DoubleAnimation(100, duTime3);
            pgbbarMain1.BeginAnimation(ProgressBar.ValueProperty, daWidth3);


            //显示具体的进度
            ToolTip toolTipShow = new ToolTip();
            toolTipShow.Content = "100%, read register completely";
            pgbbarMain1.ToolTip = toolTipShow;
            statusBar1.Items.Refresh();

            // Logging runs after both batches are in the arrays and before the read thread is
            // restored.
            LogReadDataToTxt();

            RestoreReadThread();

            // Returns the result of the second pass-through, which is 0 on this path.
            return iResult;
        }

        /// <summary>
        /// Accepts whole numbers 0..32768. ushort.Parse throws on negatives and values above 65535,
        /// and the test then narrows the range. This handler only resets the box on rejection and
        /// writes nothing to m_sMotorParamCfg.
        /// </summary>
        private void textBox_EBw_LostFocus(object sender, RoutedEventArgs e)
        {
            int iResult = 0;
            string strEbw = textBox_EBw.Text;
            try
            {
                ushort num = ushort.Parse(strEbw);
                // 0x8000 is 32768, the upper bound quoted in the message.
                if (num > 0x8000)
                {
                    System.Windows.MessageBox.Show("invalid value, please input decimal integer between 0 and 32768.");
                    iResult = -1;
                }
            }
            catch (Exception exp)
            {
                System.Windows.MessageBox.Show("invalid value, please input decimal integer between 0 and 32768.");
                iResult = -1;
            }

            if (iResult != 0)
            {
                // On rejection the text comes from wEbw when defaults were loaded, and from the
                // Cfg_FocEbwTxtBox resource otherwise.
                if (m_byIsLoadDefault == 1)
                    textBox_EBw.Text = m_sMotorParamCfg.m_sFocParamCfg.wEbw.ToString();
                else
                    textBox_EBw.Text = (string)FindResource("Cfg_FocEbwTxtBox");
            }
        }

        /// <summary>
        /// byte.Parse throws outside 0..255, and the test then limits the value to 0..200. On
        /// rejection the text is restored from fAtoBw or from the Cfg_FocAtoBw resource.
        /// </summary>
        private void textBox_AtoBw_LostFocus(object sender, RoutedEventArgs e)
        {
            int iResult = 0;
            string strAtoBw = textBox_AtoBw.Text;
            try
            {
                byte num = byte.Parse(strAtoBw);
                if (num > 200)
                {
                    System.Windows.MessageBox.Show("invalid value, please input decimal integer between 0 and 200.");
                    iResult = -1;
                }
            }
            catch (Exception exp)
            {
                System.Windows.MessageBox.Show("invalid value, please input decimal integer between 0 and 200.");
                iResult = -1;
            }

            if (iResult != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_AtoBw.Text = m_sMotorParamCfg.m_sFocParamCfg.fAtoBw.ToString();
                else
                    textBox_AtoBw.Text = (string)FindResource("Cfg_FocAtoBw");
            }
        }

        /// <summary>
        /// Accepts 0.001 to 20.0 inclusive. On rejection the text returns to fStartCurrent or to
        /// the Cfg_StartCurrent resource, and accepted text is not stored here.
        /// </summary>
        private void textBox_StartCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            string strStartCurrent = textBox_StartCurrent.Text;
            int iResult = 0;
            try
            {
                float num = float.Parse(strStartCurrent);
                // The float is compared against double literals. For example, 0.0005 and 20.5 are
                // rejected, and 20 is accepted.
                if (num < 0.001 || num > 20.0)
                {
                    System.Windows.MessageBox.Show("invalid value, please input float data between 0.001 and 20.000.");
                    iResult = -1;
                }
            }
            catch (Exception exp)
            {
                System.Windows.MessageBox.Show("invalid value, please input float data between 0.001 and 20.000.");
                iResult = -1;
            }

            if (iResult != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_StartCurrent.Text = m_sMotorParamCfg.m_sStartCfg.fStartCurrent.ToString();
                else
                    textBox_StartCurrent.Text = (string)FindResource("Cfg_StartCurrent");
            }
        }

        /// <summary>
        /// Accepts 0.0 to 4.0 inclusive. On rejection the text returns to fDqKp or to the
        /// Cfg_RunDQKP resource.
        /// </summary>
        private void textBox_DQKp_LostFocus(object sender, RoutedEventArgs e)
        {
            string strDQKp = textBox_DQKp.Text;
            int iResult = 0;
            try
            {
                float num = float.Parse(strDQKp);
                // Both bounds are inclusive. For example, 4.0 is accepted and 4.01 or -0.1 is
                // rejected.
                if (num < 0.0f || num > 4.0f)
                {
                    System.Windows.MessageBox.Show("invalid value, please input float data between 0.0 and 4.0");
                    iResult = -1;
                }
            }
            catch (Exception exp)
            {
                System.Windows.MessageBox.Show("invalid value, please input float data between 0.0 and 4.0");
                iResult = -1;
            }

            if (iResult != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_DQKp.Text = m_sMotorParamCfg.m_sRunCfg.fDqKp.ToString();
                else
                    textBox_DQKp.Text = (string)FindResource("Cfg_RunDQKP");
            }
        }
    }
}
