// Builds a small flow against the runtime's stand-ins and drives a cylinder, as a caller of AlveLin would.
using AlveLin.Flow;
using AlveLin.Model;
using AlveLin.Model.Device;
using YKCat2;

unsafe
{
    // The three structs sit back to back in one shared block, so its size is their sum and each
    // pointer below starts just past the previous struct.
    int size = sizeof(GlobalDataRT) + sizeof(FlowData) + sizeof(CylinderData);
    Console.WriteLine($"create shared block: {MemOper.CreateShareMemory(size, true, out ulong addr)}");
    GlobalDataRT* global = (GlobalDataRT*)addr;
    // global + 1 steps by sizeof(GlobalDataRT), so the flow data starts right after the global
    // data.
    FlowData* flow = (FlowData*)(global + 1);
    CylinderData* cylinder = (CylinderData*)(flow + 1);
    global->size_win = size;

    // The app file is written first because LoadNotimeApp fails for a file that is not there.
    string app = Path.Combine(Path.GetTempPath(), "alvelin-example.rtss");
    File.WriteAllText(app, "example app");
    Console.WriteLine($"load app: {MemOper.LoadNotimeApp(YKM_NODE.Node0, app, Path.GetFileName(app))}");

    var engine = new FlowEngine(flow) { Name = "example" };
    engine.AddDigitalOutput("lamp on", 0, 1, 1000);
    engine.AddDelayUs("wait 100 ms", 100000);
    engine.AddSingleAxis("axis 0 to 25", 0, 25, 250, 1000, 1000, 0);
    engine.Start();
    flow->start_cmd = 1;
    // The engine clears start_cmd once it takes the command, so the loop waits for that and then
    // for the flow to finish or fail.
    while (flow->start_cmd != 0 || !(engine.Finish || engine.error))
        Thread.Sleep(1);
    engine.Stop();
    Device.GetOutput(0, out uint lamp);
    Device.GetPosition(0, out double pos);
    Console.WriteLine($"output 0: {lamp}, axis 0 at {pos}");
    // flow_name holds the engine's Name as NUL-terminated bytes.
    Console.WriteLine($"flow '{new string((sbyte*)flow->flow_name.FixedElementField)}': finished {engine.Finish}, cur_phase {flow->cur_phase}, error {flow->error}");

    var cyl = new CylinderFlow(cylinder);
    // OutputA sets outA_ena to 1 and outB_ena to 0, and OutputB does the reverse.
    cyl.OutputA();
    Console.WriteLine($"cylinder to A: outA_ena {cylinder->outA_ena}, outB_ena {cylinder->outB_ena}");
    cyl.OutputB();
    Console.WriteLine($"cylinder to B: outA_ena {cylinder->outA_ena}, outB_ena {cylinder->outB_ena}");
}
