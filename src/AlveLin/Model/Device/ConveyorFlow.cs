using System.Runtime.CompilerServices;

namespace AlveLin.Model.Device
{
    /// <summary>
    /// 传送流程
    /// </summary>
    public class ConveyorFlow
    {
    }
}
