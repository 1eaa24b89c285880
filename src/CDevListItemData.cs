namespace TelviLix
{
    /// <summary>
    /// One USB debugger box in m_DevList.
    /// </summary>
    public class CDevListItemData
    {
        public enum WORKER_STATE
        {
            WS_IDLE,
            WS_READY,
            WS_DOINGTASK,
            WS_ENDEDTASK
        }

        public WORKER_STATE DevWorkState;
        public string m_strDevSN;
    }
}
