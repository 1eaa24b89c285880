/*
 * Relabels and refills the shared min/max text boxes to match a control mode byte, using the
 * stored target speed curve, then enables the curve inputs and redraws the curve.
 * HandleCurveCfgSpeedDisplay picks the quantity (speed, current, power or duty), sets labels,
 * tooltips, input lengths and text, records the mode in m_byPreCtrlMode where it is known, and
 * then calls HandleCurveCtrl and HandleCtrlModeCurveShow in that order.
 */
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;

namespace TelviLix
{
    public partial class MainWindow:Window,IComponentConnector
    {
		/// <summary>
		/// Toggles the min/max fields and the XON0 slider group as one unit; byCtrlMode is not
		/// read, and the result is always 0.
		/// </summary>
		private int HandleCurveCtrl(byte byCtrlMode, bool bEnabled)
		{
			this.label_MinSpeed.IsEnabled = bEnabled;
			this.label_MaxSpeed.IsEnabled = bEnabled;
			this.textBox_MinSpeed.IsEnabled = bEnabled;
			this.textBox_MaxSpeed.IsEnabled = bEnabled;
			this.label_XON0.IsEnabled = bEnabled;
			this.slider_XON0.IsEnabled = bEnabled;
			this.textBox_XON0.IsEnabled = bEnabled;
			this.textBlock_XON0.IsEnabled = bEnabled;
			this.label_XON0_Percent.IsEnabled = bEnabled;
			return 0;
		}

		private int HandleCurveCfgSpeedDisplay(byte byCtrlMode)
		{
			// Mode 2 shows speed as whole numbers, and the max box allows one more character than
			// the min box.
			if (byCtrlMode == 2)
			{
				this.m_byPreCtrlMode = 2;
				this.label_MinSpeed.Content = "MinSpeed";
				this.label_MaxSpeed.Content = "MaxSpeed";
				this.textBox_MinSpeed.ToolTip = null;
				this.textBox_MaxSpeed.ToolTip = null;
				this.textBox_MinSpeed.MaxLength = 5;
				this.textBox_MaxSpeed.MaxLength = 6;
				this.textBox_MinSpeed.Text = this.m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed.ToString();
				this.textBox_MaxSpeed.Text = this.m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed.ToString();
				this.HandleCurveCtrl(byCtrlMode, true);
			}
			else if (byCtrlMode == 1)
			{
				// Modes 1 and 3 show current or power with three decimals, so 1.5 is shown as
				// "1.500".
				this.m_byPreCtrlMode = 1;
				this.label_MinSpeed.Content = "MinCurrent";
				this.label_MaxSpeed.Content = "MaxCurrent";
				this.textBox_MinSpeed.ToolTip = null;
				this.textBox_MaxSpeed.ToolTip = null;
				this.textBox_MinSpeed.MaxLength = 6;
				this.textBox_MaxSpeed.MaxLength = 6;
				this.textBox_MinSpeed.Text = this.m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent.ToString("0.000");
				this.textBox_MaxSpeed.Text = this.m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent.ToString("0.000");
				this.HandleCurveCtrl(byCtrlMode, true);
			}
			else if (byCtrlMode == 3)
			{
				this.m_byPreCtrlMode = 3;
				this.label_MinSpeed.Content = "MinPower";
				this.label_MaxSpeed.Content = "MaxPower";
				this.textBox_MinSpeed.ToolTip = null;
				this.textBox_MaxSpeed.ToolTip = null;
				this.textBox_MinSpeed.MaxLength = 7;
				this.textBox_MaxSpeed.MaxLength = 7;
				this.textBox_MinSpeed.Text = this.m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower.ToString("0.000");
				this.textBox_MaxSpeed.Text = this.m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower.ToString("0.000");
				this.HandleCurveCtrl(byCtrlMode, true);
			}
			else
			{
				this.label_MinSpeed.Content = "MinDuty";
				this.label_MaxSpeed.Content = "MaxDuty";
				this.textBox_MinSpeed.ToolTip = "range:0-50 integer";
				this.textBox_MaxSpeed.ToolTip = "range:0-100 integer";
				this.textBox_MinSpeed.MaxLength = 5;
				this.textBox_MaxSpeed.MaxLength = 5;
				this.textBox_MinSpeed.Text = this.m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol.ToString();
				this.textBox_MaxSpeed.Text = this.m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol.ToString();
				this.HandleCurveCtrl(byCtrlMode, true);
			}
			// Every branch passes true to HandleCurveCtrl, and the curve is redrawn only after the
			// fields are filled.
			this.HandleCtrlModeCurveShow();
			return 0;
		}
	}
}
