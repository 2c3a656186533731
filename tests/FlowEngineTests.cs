/*
 * Drives FlowEngine steps through a FlowData block in shared memory, then checks the outputs and
 * axis position read back from Device and the status fields the engine writes into the block. Each
 * test takes a new block from NewData, adds steps, calls Start and then sets start_cmd, which the
 * engine clears to 0 once it takes the command. Pause, single-step, stop and mask commands are
 * written straight into the block while the engine runs. WaitFor polls for the expected state, and
 * short sleeps let the engine act before a value is read.
 */
using AlveLin.Flow;
using AlveLin.Model;
using Xunit;
using YKCat2;

// One class: FlowEngine.config is shared by every engine.
public unsafe class FlowEngineTests
{
    /// <summary>
    /// Each test gets its own block sized for one FlowData, created with false like the
    /// non-realtime blocks in the MemOper tests.
    /// </summary>
    static FlowData* NewData()
    {
        MemOper.CreateShareMemory(sizeof(FlowData), false, out ulong addr);
        return (FlowData*)addr;
    }

    /// <summary>
    /// SpinUntil gives up after 5000 ms, so an engine that never reaches the state fails the test
    /// instead of hanging it.
    /// </summary>
    static void WaitFor(Func<bool> done) => Assert.True(SpinWait.SpinUntil(done, 5000));

    static uint Output(uint index)
    {
        Device.GetOutput(index, out uint value);
        return value;
    }

    /// <summary>
    /// Reads a NUL-terminated fixed byte buffer, such as flow_name or cur_name, as a string.
    /// </summary>
    static string Text(byte* name) => new string((sbyte*)name);

    [Fact]
    public void RunsOutputsDelayAndMoveToFinish()
    {
        FlowData* data = NewData();
        var engine = new FlowEngine(data) { Name = "main" };
        engine.AddDigitalOutput("out", 1, 1, 0);
        engine.AddDigitalOutput("group", new uint[] { 2, 3 }, new uint[] { 1, 1 }, new ulong[] { 0, 50000 });
        engine.AddDelayUs("delay", 200000);
        engine.AddSingleAxis("move", 0, 30, 300, 1000, 1000, 0);
        engine.Start();
        data->start_cmd = 1;
        // Phases count from 0 in the order steps were added, so phase 2 is the delay, and by then
        // both output steps have set outputs 1, 2 and 3.
        WaitFor(() => data->cur_phase == 2);
        Assert.Equal((1u, 1u, 1u), (Output(1), Output(2), Output(3)));
        Assert.Equal(("main", "delay", "move"), (Text(data->flow_name.FixedElementField), Text(data->cur_name.FixedElementField), Text(data->next_name.FixedElementField)));
        WaitFor(() => data->start_cmd == 0 && engine.Finish);
        Device.GetPosition(0, out double pos);
        engine.Stop();
        Assert.Equal(30, pos);
        // After the last of the four steps, cur_phase equals the step count, 4, and error stays 0.
        Assert.Equal((4, 0), (data->cur_phase, data->error));
    }

    [Fact]
    public void CommandsPauseStepStopAndMaskTheFlow()
    {
        FlowData* data = NewData();
        var engine = new FlowEngine(data);
        int calls = 0;
        bool enabled = true;
        engine.AddDigitalOutput("a", 10, 1, 200000);
        engine.AddAct("b", (enable, index, para) => { calls++; enabled = enable; return FlowRet.FINISH; }, null);
        engine.Start();

        // Pause is set before the start, so the start is taken but step a does not set output 10
        // until pause is cleared.
        data->pause_cmd = 1;
        data->start_cmd = 1;
        WaitFor(() => data->start_cmd == 0);
        Thread.Sleep(20);
        Assert.Equal(0u, Output(10));
        data->pause_cmd = 0;
        WaitFor(() => engine.Finish);

        // In single mode the flow stays at phase 0 and b is not called again, so calls is still 1
        // from the first run.
        data->single_mode = 1;
        data->start_cmd = 1;
        Thread.Sleep(300);
        Assert.Equal((0, false, 1), (data->cur_phase, engine.Finish, calls));
        // The engine clears next_step when it advances to phase 1, and b then runs once more,
        // bringing calls to 2.
        data->next_step = 1;
        WaitFor(() => data->cur_phase == 1 && data->next_step == 0);
        Thread.Sleep(20);
        Assert.Equal(2, calls);
        data->single_mode = 0;
        WaitFor(() => engine.Finish);

        data->start_cmd = 1;
        WaitFor(() => data->start_cmd == 0);
        // The stop comes just after the start is taken, before b runs: calls stays 2, cur_phase
        // reads 0 and Finish is false.
        data->stop_cmd = 1;
        WaitFor(() => data->stop_cmd == 0);
        Thread.Sleep(300);
        Assert.Equal((0, false, 2), (data->cur_phase, engine.Finish, calls));

        // Output 10 is cleared first so the masked run can be seen: with mask set the flow
        // finishes, Mask reads true, b gets enable false and output 10 stays 0.
        Device.SetOutput(10, 0);
        data->mask = 1;
        data->start_cmd = 1;
        WaitFor(() => data->start_cmd == 0 && engine.Finish);
        engine.Stop();
        Assert.Equal((true, false, 0u), (engine.Mask, enabled, Output(10)));
    }

    /// <summary>
    /// The steps built by the caller are followed by an output on 20, so error 1, the expected
    /// cur_phase and output 20 still 0 show that the flow stopped at the failing step.
    /// </summary>
    static void HaltsAt(int phase, Action<FlowEngine> build)
    {
        FlowData* data = NewData();
        var engine = new FlowEngine(data);
        build(engine);
        engine.AddDigitalOutput("after", 20, 1, 0);
        engine.Start();
        data->start_cmd = 1;
        WaitFor(() => data->start_cmd == 0 && engine.error);
        Thread.Sleep(20);
        engine.Stop();
        Assert.Equal((1, phase, 0u), (data->error, data->cur_phase, Output(20)));
    }

    [Fact]
    public void AnErrorHaltsTheFlowAtItsStep()
    {
        HaltsAt(0, e => e.AddAct("fail", (enable, index, para) => FlowRet.ERROR, null));
        // An output index equal to Device.Outputs is rejected when its step runs, so the flow
        // halts at phase 1, after the zero delay.
        HaltsAt(1, e => { e.AddDelayUs("wait", 0); e.AddDigitalOutput("no such output", Device.Outputs, 1, 0); });
        HaltsAt(0, e => e.AddSingleAxis("no such axis", Device.Axes, 1, 1, 1, 1, 1));
    }

    [Fact]
    public void RejectedAndClearedStepsAreNotRun()
    {
        FlowData* data = NewData();
        var engine = new FlowEngine(data);
        // A null action and arrays of different lengths make the Add methods return false, and
        // ClearAct drops the cleared step, so only the delay runs: cur_phase 1 and output 21
        // untouched.
        Assert.False(engine.AddAct("none", null, null));
        Assert.False(engine.AddDigitalOutput("group", new uint[] { 21, 22 }, new uint[] { 1 }, new ulong[] { 0, 0 }));
        Assert.False(engine.AddSingleAxis("axes", new uint[] { 1, 2 }, new double[] { 5 }, new double[] { 1 }, new double[] { 1 }, new double[] { 1 }, new double[] { 1 }));
        engine.AddDigitalOutput("cleared", 21, 1, 0);
        engine.ClearAct();
        engine.AddDelayUs("only", 0);
        engine.Start();
        data->start_cmd = 1;
        WaitFor(() => data->start_cmd == 0 && engine.Finish);
        engine.Stop();
        Assert.Equal((1, 0u), (data->cur_phase, Output(21)));
    }
}
