// Stand-in for Crystal Reports' automation library (CRAXDRT): a report renderer that isn't here. A Report holds a
// title; Export writes it as a minimal RTF document to ExportOptions.DiskFileName. Only the members the suite uses,
// plus the title to render.
using System.IO;
using System.Text;

namespace CRAXDRT
{
    public enum CRExportDestinationType
    {
        crEDTDiskFile = 1
    }

    public enum CRExportFormatType
    {
        crEFTExactRichText = 3
    }

    public class ExportOptions
    {
        public string DiskFileName { get; set; }
        public CRExportDestinationType DestinationType { get; set; }
        public CRExportFormatType FormatType { get; set; }
    }

    public class Report
    {
        public string ReportTitle { get; set; } = string.Empty;
        public ExportOptions ExportOptions { get; } = new ExportOptions();

        /// <summary>Writes the report to ExportOptions.DiskFileName (replacing the file); no dialog is shown.</summary>
        public void Export(bool promptUser = true)
        {
            var rtf = new StringBuilder();
            rtf.Append(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fswiss Arial;}}").Append("\r\n");
            rtf.Append(@"\f0\fs20{\b\fs28 ").Append(RtfEscape(ReportTitle)).Append(@"}\par").Append("\r\n");
            rtf.Append("}");
            File.WriteAllText(ExportOptions.DiskFileName, rtf.ToString(), Encoding.ASCII);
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
