using System;
using System.Runtime.InteropServices;

namespace PRINTENGINELib
{
    [ComVisible(true), Guid("6E5AEE14-860C-4DF2-B2EF-0984C5BDDFAE")]
    public class PrintManipulator
    {
        public string ReportFolder { get; set; }
    }

    public class PrintReport
    {
    }
}
