/*
 * Checks that a cylinder on a zeroed CylinderData enables only output A, then only output B.
 */
using AlveLin.Model.Device;
using Xunit;

public unsafe class DeviceFlowTests
{
    [Fact]
    public void CylinderDrivesToAThenB()
    {
        CylinderData data = default;
        var cylinder = new CylinderFlow(&data);
        cylinder.OutputA();
        Assert.Equal((1, 0), (data.outA_ena, data.outB_ena));
        cylinder.OutputB();
        Assert.Equal((0, 1), (data.outA_ena, data.outB_ena));
    }
}
