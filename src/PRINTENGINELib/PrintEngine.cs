using System.Runtime.InteropServices;

namespace PRINTENGINELib
{
    /// <summary>The print engine's settings, the same for every instance of the process.</summary>
    [ComVisible(true), Guid("6E5AEE14-860C-4DF2-B2EF-0984C5BDDFAE"), ClassInterface(ClassInterfaceType.None)]
    public class PrintManipulator
    {
        private static string Folder;

        /// <summary>The folder of the report files.</summary>
        public string ReportFolder { get { return Folder; } set { Folder = value; } }
    }

    /// <summary>A report that the print engine prints; the export names its file after the instance.</summary>
    public class PrintReport
    {
    }
}
