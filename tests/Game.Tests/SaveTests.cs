using System.Collections.Generic;
using Xunit;

public class SaveTests
{
    public enum Kind { A, B, C }

    public class Holder
    {
        public Dictionary<int, Kind> map = new Dictionary<int, Kind>();
        public List<int> list = new List<int>();
        public string text;
    }

    [Fact]
    public void SavedObjectLoadsBackFromTheEncryptedFile()
    {
        TestEnv.FreshSave();
        var h = new Holder { text = "neko" };
        h.map[3] = Kind.C; h.map[7] = Kind.B;
        h.list.AddRange(new[] { 1, 2, 3 });
        saveMsgPack.save(h);
        var back = saveMsgPack.load<Holder>();
        Assert.Equal("neko", back.text);
        Assert.Equal(Kind.C, back.map[3]);
        Assert.Equal(Kind.B, back.map[7]);
        Assert.Equal(new List<int> { 1, 2, 3 }, back.list);
    }
}
