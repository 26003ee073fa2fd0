// Stand-in for Crystal Reports' automation library (CRAXDRT): a report renderer that isn't here. Export writes an
// empty RTF document to ExportOptions.DiskFileName. Only the members the suite uses.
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
        public ExportOptions ExportOptions { get; } = new ExportOptions();

        /// <summary>Writes the report, an empty RTF document here, to ExportOptions.DiskFileName (replacing the file); no dialog is shown.</summary>
        public void Export(bool promptUser = true)
        {
            File.WriteAllText(ExportOptions.DiskFileName, @"{\rtf1\ansi\deff0{\fonttbl{\f0\fswiss Arial;}}\f0\fs20\par}", Encoding.ASCII);
        }
    }
}
