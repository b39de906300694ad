/*
 * Loads a filter from the XML file named in the first argument, reports whether each remaining
 * argument, parsed as a send size, matches it, then prints the filter back as indented XML.
 */
#:project src
using System.Xml;
using DaltaNix.AccessAnalyzer;

var reader = XmlReader.Create(args[0]);
reader.MoveToContent();
var filter = LogFilter.Create(reader);
foreach (var size in args[1..]) {
    Console.WriteLine(size + ": " + filter.Match(new Log { SendSize = long.Parse(size) }));
}
using (var writer = XmlWriter.Create(Console.Out, new XmlWriterSettings { Indent = true })) {
    filter.Save(writer);
}
Console.WriteLine();
