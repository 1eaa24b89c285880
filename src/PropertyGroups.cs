using System.Windows.Controls;

namespace TelviLix
{
    // The tab pages of MainWindow.xaml. Their content is written inside MainWindow.xaml, so the
    // named controls in them stay fields of MainWindow.
    public class CtrlOverPropertyGroup : UserControl
    {
    }

    public class CtrlInfoPropertyGroup1 : UserControl
    {
    }

    public class CtrlCurvePropertyGroup1 : UserControl
    {
    }

    public class Extend : UserControl
    {
    }

    public class Protect : UserControl
    {
    }
}
