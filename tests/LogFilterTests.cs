/*
 * Tests the log filters: inclusive send-size bounds, size formatting, And/Or/Nand/Nor combination
 * of sub-filters, and an XML round trip through Create and Save.
 */
using System;
using System.IO;
using System.Xml;
using DaltaNix.AccessAnalyzer;
using Xunit;

public class LogFilterTests {
    [Fact]
    public void MatchIncludesBothBounds() {
        var filter = new LogFilterSendSize(100, 200);
        // Both ends of the range match, and one byte past either end fails.
        Assert.True(filter.Match(new Log { SendSize = 100 }));
        Assert.True(filter.Match(new Log { SendSize = 200 }));
        Assert.False(filter.Match(new Log { SendSize = 99 }));
        Assert.False(filter.Match(new Log { SendSize = 201 }));
    }

    [Fact]
    public void ToStringScalesEachBound() {
        // Each bound is scaled on its own: 1536 is 1.5×1024 and prints 1.50KB, 51200 is 50×1024
        // and prints 50.0KB, and 2199023255552 is 2048×1024³ and stays in GB.
        Assert.Equal("送信サイズ: 0B - 1023B", new LogFilterSendSize(0, 1023).ToString());
        Assert.Equal("送信サイズ: 1.50KB - 50.0KB", new LogFilterSendSize(1536, 51200).ToString());
        Assert.Equal("送信サイズ: 500KB - 5.00MB", new LogFilterSendSize(512000, 5242880).ToString());
        Assert.Equal("送信サイズ: 50.0MB - 2048.00GB", new LogFilterSendSize(52428800, 2199023255552).ToString());
    }

    [Fact]
    public void CollectionsCombineTheirSubFilters() {
        LogFilter[] both = { new LogFilterSendSize(100, 200), new LogFilterSendSize(150, 300) };
        LogFilter[] filters = { new LogFilterAnd(both), new LogFilterOr(both), new LogFilterNand(both), new LogFilterNor(both) };
        // 170 lies in both ranges, 100–200 and 150–300, so And and Or match while their negations
        // Nand and Nor fail.
        Assert.Equal(new[] { true, true, false, false }, Array.ConvertAll(filters, f => f.Match(new Log { SendSize = 170 })));
        // 120 lies only in the first range.
        Assert.Equal(new[] { false, true, true, false }, Array.ConvertAll(filters, f => f.Match(new Log { SendSize = 120 })));
        // 400 lies in neither range.
        Assert.Equal(new[] { false, false, true, true }, Array.ConvertAll(filters, f => f.Match(new Log { SendSize = 400 })));
    }

    [Fact]
    public void TreeLoadsAndSavesInOrder() {
        var reader = XmlReader.Create(new StringReader("<Filter type='Or'><FILTER type='And'><filter type='SendSize' min='3' max='4' /></FILTER>"
            + "<note /><filter type='Nand' /><filter type='SendSize' min='1' max='2' /></Filter>"));
        // Create is called with the reader already on the root element.
        reader.MoveToContent();
        var or = Assert.IsType<LogFilterOr>(LogFilter.Create(reader));
        // Differently cased element names load, the note element is skipped, and the empty Nand
        // gets no sub-filters.
        Assert.Collection(or.subFilter,
            f => Assert.IsType<LogFilterSendSize>(Assert.Single(Assert.IsType<LogFilterAnd>(f).subFilter)),
            f => Assert.Empty(Assert.IsType<LogFilterNand>(f).subFilter),
            f => Assert.IsType<LogFilterSendSize>(f));
        var text = new StringWriter();
        using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true })) {
            or.Save(writer);
        }
        // Save writes lowercase element names, keeps the loaded order and omits the skipped note.
        Assert.Equal("<filter type=\"Or\"><filter type=\"And\"><filter type=\"SendSize\" min=\"3\" max=\"4\" /></filter>"
            + "<filter type=\"Nand\" /><filter type=\"SendSize\" min=\"1\" max=\"2\" /></filter>", text.ToString());
    }
}
