/*
 * Builds a tree of predicates over Log entries and stores it as nested XML "filter" elements. Leaf
 * filters test whether a number falls in a range. And and Or nodes combine their child filters,
 * and Nand and Nor negate the result of the class they inherit from. Save writes each node's
 * FilterType name as its type attribute. Create rebuilds a node by appending that name to the
 * LogFilter class name, so each enum name must match a class-name suffix.
 */
using System;
using System.Xml;

namespace DaltaNix.AccessAnalyzer {
    public abstract class LogFilter {
        public abstract bool Match(Log l);
        public abstract ELogFilter FilterType();
        protected abstract void SaveImpl(XmlWriter writer);
        protected abstract void LoadImpl(XmlReader reader);

        /// <summary>
        /// SaveImpl runs after the type attribute is written, because XmlWriter needs all
        /// attributes written before any child element.
        /// </summary>
        public void Save(XmlWriter writer) {
            writer.WriteStartElement("filter");
            writer.WriteAttributeString("type", FilterType().ToString());
            SaveImpl(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A type attribute of "And" resolves to DaltaNix.AccessAnalyzer.LogFilterAnd. The reader
        /// must be positioned on the filter element so that its attributes can be read.
        /// </summary>
        public static LogFilter Create(XmlReader reader) {
            var filter = (LogFilter)Activator.CreateInstance(Type.GetType(typeof(LogFilter).FullName + reader.GetAttribute("type")));
            filter.LoadImpl(reader);
            return filter;
        }

        /// <summary>
        /// The closing tag is matched case-insensitively, the same way LoadImpl detects opening
        /// filter tags.
        /// </summary>
        protected static bool EndFilter(XmlReader reader) {
            return reader.NodeType == XmlNodeType.EndElement && reader.LocalName.ToLower() == "filter";
        }
    }

    public abstract class LogFilterNumber : LogFilter {
        public long min, max;

        public LogFilterNumber() { }

        public LogFilterNumber(long min, long max) {
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// Both bounds are inclusive, so a min of 100 and a max of 100 match only the value 100.
        /// </summary>
        protected bool Match(long value) { return min <= value && value <= max; }
        protected string ToString(string name) { return name + ": " + ToString(min) + " - " + ToString(max); }
        /// <summary>
        /// Subclasses override this to format the bounds with units.
        /// </summary>
        protected virtual string ToString(long value) { return value.ToString(); }

        protected override void SaveImpl(XmlWriter writer) {
            writer.WriteAttributeString("min", min.ToString());
            writer.WriteAttributeString("max", max.ToString());
        }

        protected override void LoadImpl(XmlReader reader) {
            min = long.Parse(reader.GetAttribute("min"));
            max = long.Parse(reader.GetAttribute("max"));
        }
    }

    public abstract class LogFilterCollection : LogFilter {
        /// <summary>
        /// The array starts empty so that Match and SaveImpl work before any children are set.
        /// </summary>
        public LogFilter[] subFilter = new LogFilter[0];

        public LogFilterCollection() { }

        public LogFilterCollection(LogFilter[] subFilter) {
            this.subFilter = subFilter;
        }

        protected override void SaveImpl(XmlWriter writer) {
            foreach (var filter in subFilter) {
                filter.Save(writer);
            }
        }

        /// <summary>
        /// Reads child filters until the closing tag is reached. A nested collection reads through
        /// its own closing tag inside Create, so that tag does not end this loop. A self-closing
        /// element has no children, so reading is skipped for it.
        /// </summary>
        protected override void LoadImpl(XmlReader reader) {
            var subFilters = new System.Collections.Generic.LinkedList<LogFilter>();
            if (!reader.IsEmptyElement) {
                while (reader.Read()) {
                    if (EndFilter(reader)) {
                        break;
                    }
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName.ToLower() == "filter") {
                        subFilters.AddLast(Create(reader));
                    }
                }
            }
            subFilter = new LogFilter[subFilters.Count];
            subFilters.CopyTo(subFilter, 0);
        }
    }

    public class LogFilterAnd : LogFilterCollection {
        public LogFilterAnd() { }
        public LogFilterAnd(LogFilter[] subFilter) : base(subFilter) { }
        /// <summary>
        /// TrueForAll returns true on an empty array, so an And with no children matches every log.
        /// </summary>
        public override bool Match(Log l) { return Array.TrueForAll(subFilter, filter => filter.Match(l)); }
        public override ELogFilter FilterType() { return ELogFilter.And; }
    }

    public class LogFilterOr : LogFilterCollection {
        public LogFilterOr() { }
        public LogFilterOr(LogFilter[] subFilter) : base(subFilter) { }
        /// <summary>
        /// Exists returns false on an empty array, so an Or with no children matches nothing.
        /// </summary>
        public override bool Match(Log l) { return Array.Exists(subFilter, filter => filter.Match(l)); }
        public override ELogFilter FilterType() { return ELogFilter.Or; }
    }

    public class LogFilterNand : LogFilterAnd {
        public LogFilterNand() { }
        public LogFilterNand(LogFilter[] subFilter) : base(subFilter) { }
        /// <summary>
        /// The base is LogFilterAnd, so this is true when at least one child fails; a Nand with no
        /// children matches nothing.
        /// </summary>
        public override bool Match(Log l) { return !base.Match(l); }
        public override ELogFilter FilterType() { return ELogFilter.Nand; }
    }

    public class LogFilterNor : LogFilterOr {
        public LogFilterNor() { }
        public LogFilterNor(LogFilter[] subFilter) : base(subFilter) { }
        /// <summary>
        /// The negation of an empty Or is true, so a Nor with no children matches every log.
        /// </summary>
        public override bool Match(Log l) { return !base.Match(l); }
        public override ELogFilter FilterType() { return ELogFilter.Nor; }
    }

    public class LogFilterSendSize : LogFilterNumber {
        public LogFilterSendSize() { }
        public LogFilterSendSize(long min, long max) : base(min, max) { }
        public override bool Match(Log l) { return Match(l.SendSize); }
        public override ELogFilter FilterType() { return ELogFilter.SendSize; }
        public override string ToString() { return ToString("送信サイズ"); }
        /// <summary>
        /// Picks a unit by size and fixes the digit count within each band. For example, 1536
        /// becomes 1.5 KB and prints as "1.50KB", and 20000 becomes 19.53 KB and prints as
        /// "19.5KB".
        /// </summary>
        protected override string ToString(long value) {
            if (value == 0) return "0B";
            if (value < 1024L) return value + "B";
            if (value < 10240L) return String.Format("{0:0.00}KB", value / 1024.0);
            if (value < 102400L) return String.Format("{0:00.0}KB", value / 1024.0);
            if (value < 1048576L) return String.Format("{0:000}KB", value / 1024.0);
            if (value < 10485760L) return String.Format("{0:0.00}MB", value / 1024.0 / 1024.0);
            if (value < 104857600L) return String.Format("{0:00.0}MB", value / 1024.0 / 1024.0);
            if (value < 1073741824L) return String.Format("{0:000}MB", value / 1024.0 / 1024.0);
            return String.Format("{0:0.00}GB", value / 1024.0 / 1024.0 / 1024.0);
        }
    }
}
