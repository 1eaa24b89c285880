// Enums named by the window, and the namespaces its files import. Values set here are the ones
// the code fixes; the others follow declaration order.

namespace TelviLix
{
    public enum ENUM_MOTOR_STATUS
    {
        STATUS_IDLE = 0,
        STATUS_INITIAL = 1,
        STATUS_RSD = 2,
        STATUS_START = 3,
        STATUS_RUN = 4,
        STATUS_BRAKE = 5,
        STATUS_SLEEP = 6,
        STATUS_FAULT = 7,
        STATUS_WAIT = 8,
        STATUS_RPD = 9
    }

    /// <summary>
    /// MS_FAULT is the same motor status as ENUM_MOTOR_STATUS.STATUS_FAULT.
    /// </summary>
    public enum E_STATE_DEFINE
    {
        MS_FAULT = 7
    }

    /// <summary>
    /// First argument of DLL_GPLB32SetOptType.
    /// </summary>
    public enum E_COMM_SELECT_DEFINE
    {
        E_COMM_SET_COMMAND = 1
    }

    /// <summary>
    /// Values of i16SensorMode: 0 without Hall, 1 with Hall, 2 full function.
    /// </summary>
    public enum ENUM_SENSOR_MODE
    {
        SENSOR_MODE_SENSORLESS,
        SENSOR_MODE_SENSOR,
        SENSOR_MODE_FULLFUNC
    }

    public enum ENUM_SENSOR_CIRCUIT_TYPE
    {
        CIRCUIT_TYPE_SEN_HALFBRIDGE_INNER_BOOST,
        CIRCUIT_TYPE_SEN_HALFBRIDGE_OUTER_BOOST,
        CIRCUIT_TYPE_SEN_FULLBRIDGE_INNER_BOOST,
        CIRCUIT_TYPE_SEN_FULLBRIDGE_OUTER_BOOST,
        CIRCUIT_TYPE_THREE_SHUNT_RES,
        CIRCUIT_TYPE_SINGLE_SHUNT_RES_NCS32100Q1,
        CIRCUIT_TYPE_SINGLE_SHUNT_RES_NCS30100D_DONT_USE
    }
}

// Imported by MainWindow.14.xaml.cs. Inside namespace TelviLix the name DllDebuggerAPI is the
// class TelviLix.DllDebuggerAPI, so these enums are reached only through that using.
namespace DllDebuggerAPI
{
    /// <summary>
    /// Values of m_sStartCfg.byControlMode (0 is voltage).
    /// </summary>
    public enum ControlMode
    {
        ControlModeSpeed = 0,
        ControlModeCurrent = 1,
        ControlModePower = 3
    }

    /// <summary>
    /// Values of m_sOhterCfg.bySpdCtrlMd: 3 is the clock-based speed control.
    /// </summary>
    public enum SpdCtrlClass
    {
        SpdCtrlByClock = 3
    }

    public enum PwmOutMode
    {
        PwmOutModeSoftSwich
    }

    public enum CommunicationStatus
    {
        Communication_Hardware = 1
    }

    public enum OptResult
    {
        SusScess = 0,
        DowLoadFileFail = 1
    }

    /// <summary>
    /// Second argument of DLL_GPLB32SetOptType(4, ...): 0x13 is the motor config read.
    /// </summary>
    public enum OptTypeClass
    {
        GetMotorConfigToFile = 19
    }
}

// Imported by MainWindow.2.cs and MainWindow.4.xaml.cs, which use nothing from them. A namespace
// declared in the same compilation satisfies a using directive even when it holds no type.
namespace DataStruct
{
}

namespace ErrorCodeLib
{
}

namespace TelviLix.Config
{
}

namespace TelviLix.Protocol
{
}

namespace TelviLix.Common
{
}
