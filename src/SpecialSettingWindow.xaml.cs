using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TelviLix
{
    /// <summary>
    /// The Config dialog: picks the sensor mode and circuit type and hands them to the main
    /// window. It is created once with the main window, so closing it only hides it.
    /// </summary>
    public partial class SpecialSettingWindow : Window
    {
        private MainWindow m_mainWindow;

        public SpecialSettingWindow()
        {
            InitializeComponent();
            m_mainWindow = (MainWindow)Application.Current.MainWindow;
            // The list position is the ENUM_SENSOR_MODE value.
            for (short i = 0; i < 3; i++)
            {
                comboBox_SensorMode.Items.Add(m_mainWindow.GetSensorModeText(i));
            }
        }

        /// <summary>
        /// Lists the circuit type names of the chosen mode; the full-function mode has none.
        /// </summary>
        private void comboBox_SensorMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            short i16SensorMode = (short)comboBox_SensorMode.SelectedIndex;
            string strKey = i16SensorMode == (short)ENUM_SENSOR_MODE.SENSOR_MODE_SENSOR ? "SensorCircuitType" : "SensorlessCircuitType";
            comboBox_CircuitType.Items.Clear();
            for (int i = 0; i16SensorMode != (short)ENUM_SENSOR_MODE.SENSOR_MODE_FULLFUNC && TryFindResource(strKey + i) != null; i++)
            {
                comboBox_CircuitType.Items.Add(TryFindResource(strKey + i));
            }
            comboBox_CircuitType.SelectedIndex = 0;
        }

        /// <summary>
        /// A mode or circuit type other than the main window's current ones makes it reload its
        /// defaults when it applies them.
        /// </summary>
        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            short i16SensorMode = (short)comboBox_SensorMode.SelectedIndex;
            byte byCircuitType = (byte)Math.Max(comboBox_CircuitType.SelectedIndex, 0);
            m_mainWindow.SetReloadFlag(i16SensorMode != m_mainWindow.m_i16SensorMode || byCircuitType != m_mainWindow.m_byCircuitType);
            m_mainWindow.SetSensorModeCircuitType(i16SensorMode, byCircuitType, false);
            Hide();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
