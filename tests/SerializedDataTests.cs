using System.IO;
using ProtoBuf;
using Xunit;

public class SerializedDataTests
{
    [Fact]
    public void PacksDataRoundTrips()
    {
        var data = new GamePacksData();
        data.packIDs[1] = "p1";
        data.packTitles["p1"] = "First";
        var ms = new MemoryStream();
        Serializer.Serialize(ms, data);
        ms.Position = 0;
        var back = Serializer.Deserialize<GamePacksData>(ms);
        Assert.Equal("First", back.packTitles[back.packIDs[1]]);
    }
}
