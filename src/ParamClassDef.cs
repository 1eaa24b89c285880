namespace TelviLix
{
    /// <summary>
    /// Register bits saved in the config file as named keys (MainWindow.2.cs
    /// OpenSpecifyConfigNew). tabControl1.DataContext is bound to it, so they are properties.
    /// </summary>
    public class ParamClassDef
    {
        public byte LowSpdSel { get; set; }
        public byte LcpDa { get; set; }
        public byte VspDivSel { get; set; }
        public byte UvloSel { get; set; }
        public byte LipHysPd { get; set; }
        public byte LcpHys { get; set; }
        public byte FgMod { get; set; }
        public byte FgPu { get; set; }
        public byte ChargeSel { get; set; }
        public byte LcpSel { get; set; }
        public byte ThecompMd { get; set; }
        public byte LtpSel { get; set; }
        public byte OtpDis { get; set; }
    }
}
