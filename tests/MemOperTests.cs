/*
 * Checks MemOper's shared-block, app-loading and name-copying helpers through their return codes
 * and the memory they write. A created block opens again at the same address with its data, and a
 * zero size is refused. A missing file fails to load, and StrToByte both shortens long names and
 * zero-fills the rest of the buffer.
 */
using AlveLin.Model;
using NoLib;
using Xunit;
using YKCat2;

// The shared block has one name, so no two tests may create it at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class MemOperTests
{
    [Fact]
    public void CreatedBlockOpensAgainWithItsData()
    {
        Assert.Equal(NoCode.Ok, MemOper.CreateShareMemory(64, false, out ulong addr));
        *(int*)addr = 42;
        ulong opened = 0;
        Assert.Equal(NoCode.Ok, MemOper.OpenShareMemory(0, false, ref opened));
        Assert.Equal(addr, opened);
        Assert.Equal(42, *(int*)opened);

        // A zero size fails and sets the out address to 0.
        Assert.NotEqual(NoCode.Ok, MemOper.CreateShareMemory(0, false, out addr));
        Assert.Equal(0ul, addr);
    }

    [Fact]
    public void OpeningNoBlockFailsAndKeepsAddr()
    {
        ulong addr = 7; // no test creates a realtime block
        // A failed open leaves the ref address as it was, 7 here.
        Assert.NotEqual(NoCode.Ok, MemOper.OpenShareMemory(0, true, ref addr));
        Assert.Equal(7ul, addr);
    }

    [Fact]
    public void LoadsAnAppFileThatIsThere()
    {
        string file = Path.GetTempFileName();
        Assert.Equal(RetCode.Ok, MemOper.LoadNotimeApp(YKM_NODE.Node1, file, "app.rtss"));
        Assert.Equal("app.rtss", Master.LoadedApp(YKM_NODE.Node1));
        File.Delete(file);
        Assert.NotEqual(RetCode.Ok, MemOper.LoadNotimeApp(YKM_NODE.Node1, file, "app.rtss"));
    }

    [Fact]
    public void StrToByteCutsLongNamesAndClearsOldOnes()
    {
        byte* buf = stackalloc byte[MemOper.NAME_LEN];
        // 80 characters into a NAME_LEN buffer keep NAME_LEN - 1 of them and end with a 0 byte.
        MemOper.StrToByte(new string('x', 80), buf, MemOper.NAME_LEN);
        Assert.Equal(new string('x', MemOper.NAME_LEN - 1), new string((sbyte*)buf));
        Assert.Equal(0, buf[MemOper.NAME_LEN - 1]);

        MemOper.StrToByte("ab", buf, MemOper.NAME_LEN);
        Assert.Equal("ab", new string((sbyte*)buf));
        // A shorter name zero-fills the rest of the buffer, so no x from the earlier name is left
        // after "ab".
        Assert.All(new Span<byte>(buf + 2, MemOper.NAME_LEN - 2).ToArray(), b => Assert.Equal(0, b));
    }
}
