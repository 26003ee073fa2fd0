// Stand-in for Crystal Reports' automation library (CRAXDRT): a report renderer that isn't here. A Report holds a
// title and named field values; Export writes them to ExportOptions.DiskFileName: a minimal RTF document for the
// rich-text formats, plain text otherwise. Only the members the suite uses, plus the title and fields to render.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CRAXDRT
{
    public enum CRExportDestinationType
    {
        crEDTNoDestination = 0,
        crEDTDiskFile = 1
    }

    public enum CRExportFormatType
    {
        crEFTNoFormat = 0,
        crEFTText = 1,
        crEFTRichText = 2,
        crEFTExactRichText = 3
    }

    public class ExportOptions
    {
        public string DiskFileName { get; set; } = string.Empty;
        public CRExportDestinationType DestinationType { get; set; } = CRExportDestinationType.crEDTNoDestination;
        public CRExportFormatType FormatType { get; set; } = CRExportFormatType.crEFTNoFormat;
    }

    /// <summary>A named value printed in the report.</summary>
    public class FormulaFieldDefinition
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }

    /// <summary>A named parameter and the value given to it.</summary>
    public class ParameterFieldDefinition
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    /// <summary>A field collection, 1-based like the automation library's.</summary>
    public class FieldDefinitions<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        public int Count => items.Count;
        public T Item(int index) => items[index - 1];
        public void Add(T item) => items.Add(item);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Report
    {
        public string ReportTitle { get; set; } = string.Empty;
        public FieldDefinitions<FormulaFieldDefinition> FormulaFields { get; } = new FieldDefinitions<FormulaFieldDefinition>();
        public FieldDefinitions<ParameterFieldDefinition> ParameterFields { get; } = new FieldDefinitions<ParameterFieldDefinition>();
        public ExportOptions ExportOptions { get; } = new ExportOptions();

        /// <summary>
        /// Writes the report to ExportOptions.DiskFileName (replacing the file). Only disk files are supported;
        /// <paramref name="promptUser"/> is ignored (no dialog is shown).
        /// </summary>
        public void Export(bool promptUser = true)
        {
            if (ExportOptions.DestinationType != CRExportDestinationType.crEDTDiskFile)
                throw new InvalidOperationException("Only export to a disk file is supported.");
            if (string.IsNullOrEmpty(ExportOptions.DiskFileName))
                throw new InvalidOperationException("ExportOptions.DiskFileName is not set.");

            bool rich = ExportOptions.FormatType == CRExportFormatType.crEFTRichText
                        || ExportOptions.FormatType == CRExportFormatType.crEFTExactRichText;
            string text = rich ? RenderRtf() : RenderText();
            File.WriteAllText(ExportOptions.DiskFileName, text, rich ? Encoding.ASCII : Encoding.UTF8);
        }

        private string Title => string.IsNullOrEmpty(ReportTitle) ? "Report" : ReportTitle;

        private IEnumerable<KeyValuePair<string, string>> Lines()
        {
            foreach (ParameterFieldDefinition field in ParameterFields)
                yield return new KeyValuePair<string, string>(field.Name, Convert.ToString(field.Value));
            foreach (FormulaFieldDefinition field in FormulaFields)
                yield return new KeyValuePair<string, string>(field.Name, field.Text);
        }

        private string RenderText()
        {
            var text = new StringBuilder();
            text.AppendLine(Title);
            foreach (var line in Lines())
                text.AppendLine(line.Key + ": " + line.Value);
            return text.ToString();
        }

        private string RenderRtf()
        {
            var rtf = new StringBuilder();
            rtf.Append(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fswiss Arial;}}").Append("\r\n");
            rtf.Append(@"\f0\fs20{\b\fs28 ").Append(RtfEscape(Title)).Append(@"}\par").Append("\r\n");
            foreach (var line in Lines())
                rtf.Append(@"{\b ").Append(RtfEscape(line.Key)).Append(@":} ").Append(RtfEscape(line.Value)).Append(@"\par").Append("\r\n");
            rtf.Append("}");
            return rtf.ToString();
        }

        private static string RtfEscape(string value)
        {
            var escaped = new StringBuilder();
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\' || c == '{' || c == '}')
                    escaped.Append('\\').Append(c);
                else if (c == '\n')
                    escaped.Append(@"\line ");
                else if (c == '\r')
                    continue;
                else if (c > 127)
                    escaped.Append(@"\u").Append((int)(short)c).Append('?');
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }
    }
}
