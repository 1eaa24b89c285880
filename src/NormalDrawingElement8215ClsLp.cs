using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DllDebuggerAPI;

namespace TelviLix
{
    /// <summary>
    /// Draws the control curve of the Curve tab: table duty (X, 0 to full scale) against the
    /// target value (Y, 0 to fStopVLowVRangeMax), with axes, a dashed grid and value labels. It
    /// fills gridCLCurve from (0, 0) and uses the fixed pixel frame gridCLCurve_MouseMove reads
    /// back: duty 0 at X 35 in mode 0, 40 in mode 1 and 50 otherwise, full scale at X 433, the
    /// ceiling at Y 35 and 0 at Y 193. It hands X 433 and Y 35 to MainWindow.flXMax and flYMax,
    /// the curve end the read-out of modes 0 and 1 uses.
    /// </summary>
    public class NormalDrawingElement8215ClsLp : FrameworkElement
    {
        private const double RIGHT = 433;
        private const double TOP = 35;
        private const double BOTTOM = 193;

        public float[] m_fTableCurveDuty = new float[8];
        public float[] m_fTableCurvesRPM = new float[8];
        // Stop-window settings; the curve drawing reads only fStopVLowVRangeMax.
        public ushort wStopVLow;
        public ushort wStopVRange;
        public ushort wStopVLowVRange;
        public float fStopSminDutyHyster;
        public float fStopVLowVRangeMax;

        private byte m_byCtrlMode;
        private float m_fXFullScale = 100;
        private float m_fFlY;
        private int m_iPointCount;

        /// <summary>
        /// Only the 98% duty changes the drawing: full scale is that value / 0.98, rounded to two
        /// decimals as the caller rounds it (98 gives 100, 6.30 gives 6.43). The other choices
        /// are already in the table the caller fills.
        /// </summary>
        public void SetCtrlCurveParam(byte byCurveEnable, byte byXMaxSel, byte byPwmRevEnable, float fXMaxPwmValue, float fXMax98Value)
        {
            m_fXFullScale = (float)Math.Round(fXMax98Value / 0.98, 2);
        }

        /// <summary>
        /// Only the control mode changes the drawing (the X origin).
        /// </summary>
        public void InitEfuseBuffer(byte byPwmOffDisable, byte byCtrlMode, byte byEspdCtrlMode)
        {
            m_byCtrlMode = byCtrlMode;
        }

        /// <summary>
        /// Y ceiling used when fStopVLowVRangeMax is not above 0.
        /// </summary>
        public void SetFlY(float fMaxValue)
        {
            m_fFlY = fMaxValue;
        }

        /// <summary>
        /// Number of table points to draw. Without it the table is drawn up to its last point
        /// that is not (0, 0), since unwritten slots stay 0.
        /// </summary>
        public void SetPointCount(int iDutyCount)
        {
            m_iPointCount = iDutyCount;
        }

        /// <summary>
        /// The full-duty Y this selects is already in the table, so the drawing does not change.
        /// </summary>
        public void SetYMaxSel(byte byReserve)
        {
        }

        protected override void OnRender(DrawingContext dc)
        {
            double dLeft = (m_byCtrlMode == (byte)ControlMode.ControlModeSpeed) ? 35
                : ((m_byCtrlMode == (byte)ControlMode.ControlModeCurrent) ? 40 : 50);
            float fYMax = (fStopVLowVRangeMax > 0) ? fStopVLowVRangeMax : m_fFlY;
            double dScaleX = (RIGHT - dLeft) / m_fXFullScale;
            double dScaleY = (fYMax > 0) ? (BOTTOM - TOP) / fYMax : 0;
            int iCount = m_iPointCount;
            Pen penAxis = new Pen(Brushes.Yellow, DrawingConstants.PenThickness);
            Pen penDash = new Pen(Brushes.LightGray, DrawingConstants.PenThickness);
            Pen penCurve = new Pen(Brushes.Yellow, DrawingConstants.PenThickness);
            MainWindow pMainWnd = Window.GetWindow(this) as MainWindow;

            if (pMainWnd != null)
            {
                pMainWnd.flXMax = (float)RIGHT;
                pMainWnd.flYMax = (float)TOP;
            }

            DrawPolyLine.DrawFrame(dc, this, penDash, penAxis, new Typeface(TextElement.GetFontFamily(this), FontStyles.Normal,
                FontWeights.Normal, FontStretches.Normal), 10, Brushes.LightBlue, dLeft, RIGHT, TOP, BOTTOM, m_fXFullScale, fYMax, "", "");

            if (iCount <= 0)
            {
                for (iCount = m_fTableCurveDuty.Length; iCount > 0; iCount--)
                {
                    if (m_fTableCurveDuty[iCount - 1] != 0 || m_fTableCurvesRPM[iCount - 1] != 0)
                        break;
                }
            }
            for (int i = 0; i < iCount - 1; i++)
            {
                dc.DrawLine(penCurve,
                    new Point(dLeft + m_fTableCurveDuty[i] * dScaleX, BOTTOM - m_fTableCurvesRPM[i] * dScaleY),
                    new Point(dLeft + m_fTableCurveDuty[i + 1] * dScaleX, BOTTOM - m_fTableCurvesRPM[i + 1] * dScaleY));
            }
        }
    }
}
