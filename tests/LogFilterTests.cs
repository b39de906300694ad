using System.IO;
using System.Xml;
using DaltaNix.AccessAnalyzer;
using Xunit;

public class LogFilterTests {
    [Fact]
    public void MatchIncludesBothBounds() {
        var filter = new LogFilterSendSize(100, 200);
        Assert.True(filter.Match(new Log { SendSize = 100 }));
        Assert.True(filter.Match(new Log { SendSize = 200 }));
        Assert.False(filter.Match(new Log { SendSize = 99 }));
        Assert.False(filter.Match(new Log { SendSize = 201 }));
    }

    [Fact]
    public void ToStringScalesEachBound() {
        Assert.Equal("時間: 0B - 1023B", new LogFilterSendSize(0, 1023).ToString());
        Assert.Equal("時間: 1.50KB - 50.0KB", new LogFilterSendSize(1536, 51200).ToString());
        Assert.Equal("時間: 500KB - 5.00MB", new LogFilterSendSize(512000, 5242880).ToString());
        Assert.Equal("時間: 50.0MB - 2048.00GB", new LogFilterSendSize(52428800, 2199023255552).ToString());
    }

    [Fact]
    public void SaveThenCreateGivesTheSameFilter() {
        var text = new StringWriter();
        using (var writer = XmlWriter.Create(text)) {
            new LogFilterSendSize(1536, 51200).Save(writer);
        }
        var reader = XmlReader.Create(new StringReader(text.ToString()));
        reader.MoveToContent();
        var loaded = Assert.IsType<LogFilterSendSize>(LogFilter.Create(reader));
        Assert.Equal("時間: 1.50KB - 50.0KB", loaded.ToString());
    }
}
