/*
 * Builds the power amplifier selection list and handles the custom title bar's drag, minimise,
 * maximise and close actions. The close button and the window's Closed event both go through one
 * shutdown routine. When the window was initialised, that routine writes the current UI values to
 * a fixed closing config file and records it as the current config if the save succeeds. It then
 * stops both timers, ends the worker thread and shuts the application down.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;

using System.Threading;
using Excel = NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS;
using TelviLix;

namespace TelviLix
{
    public partial class MainWindow : Window
    {
        public void InitPwrAmpSel()
        {
            cmb_PwrAmpSel.Items.Add("0");
            cmb_PwrAmpSel.Items.Add("1");
            cmb_PwrAmpSel.Items.Add("2");
            cmb_PwrAmpSel.Items.Add("3");
            cmb_PwrAmpSel.Items.Add("4");
            cmb_PwrAmpSel.Items.Add("5");
            cmb_PwrAmpSel.Items.Add("6");
            cmb_PwrAmpSel.Items.Add("7");

            // Items are added in order "0" to "7", so the stored byte works directly as an index:
            // a value of 3 selects "3".
            cmb_PwrAmpSel.SelectedIndex = m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrAmpSel;
        }

        private void TitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // WPF's DragMove throws unless the left button is down, so the drag is started only
            // while it is pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();
        }

        private void btn_WinMin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        private void btn_WinMax_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // One button toggles between maximised and normal.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            else
            {
                WindowState = WindowState.Maximized;
            }
        }
        private void btn_WinClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseWindowFun();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            CloseWindowFun();
        }

        private void CloseWindowFun()
        {
            // Any exception from saving or stopping the thread is swallowed, so the closing flag
            // and shutdown below still run.
            try
            {
                if (m_isInitialized)
                {
                    int resultValue = 0;
                    string configFileNameWithPath;
                    string currentConfigPath;

                    currentConfigPath = TelviLix.Properties.Settings.Default.CurrentConfig;

                    // UI--->Setting
                    ConverUIToParam();
                    // UI values are converted into the parameter structures first, so the file
                    // saved below holds what the user last saw.
                    UpdateUIDataToUserCfg();
                    // The log flag is cleared and then set only when the simulate box is checked,
                    // so the saved value follows the checkbox.
                    commonConfigSetting.m_byLogEn = 0;
                    if (checkBox_SimulateComm.IsChecked == true)
                    {
                        commonConfigSetting.m_byLogEn = 1;
                    }
                    // The path is built from the process's current directory, not the executable's
                    // folder.
                    configFileNameWithPath = System.Environment.CurrentDirectory + @"\UserConfigFile\" + @"FTClosedConfig.pfd";
                    resultValue = SaveSpecifyConfig(configFileNameWithPath);


                    // A result of zero is taken as success, and only then is the stored
                    // current-config path changed and persisted; a failed save keeps the previous
                    // path.
                    if (resultValue == 0)
                    {
                        TelviLix.Properties.Settings.Default.CurrentConfig = configFileNameWithPath;
                        TelviLix.Properties.Settings.Default.Save();
                    }

                    OnTimer.Stop();
                    OffTimer.Stop();

                    // Thread.Abort on a suspended thread throws in .NET Framework, so it is
                    // resumed first, with the test flagged finished and the set count zeroed.
                    // The state is a set of flags, e.g. Suspended with WaitSleepJoin.
                    if ((timeThread.ThreadState & System.Threading.ThreadState.Suspended) != 0)
                    {
                        m_bFinishedTest = true;
                        m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt = 0;
                        timeThread.Resume();
                    }

                    timeThread.Abort();

                    // Join waits for the aborted thread to finish unwinding before shutdown.
                    if (timeThread.IsAlive)
                        timeThread.Join();
                }
                
            }
            catch
            { }
            m_isWindowClosing = true;
            Application.Current.Shutdown();
        }
    }
}
