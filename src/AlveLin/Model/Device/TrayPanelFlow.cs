using System.Runtime.CompilerServices;

namespace AlveLin.Model.Device
{
    /// <summary>
    /// 托盘流程
    /// </summary>
    public class TrayPanelFlow
    {
    }
}
