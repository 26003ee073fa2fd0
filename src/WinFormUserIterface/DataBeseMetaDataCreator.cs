/*
 * Loads the native library at the given path, finds its DllCreateDatabase export and, if present,
 * calls it with the database location, an empty local path and "MSSQL". A message box is shown
 * before and after the call, and the library is freed whether or not the export exists.
 */
namespace WinFormUserIterface
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public static class DataBeseMetaDataCreator
    {
        public static void CreateMetaData(string dllPath, string dataBaseLocation)
        {
            IntPtr hModule = Api.LoadLibrary(dllPath);
            if (hModule != IntPtr.Zero)
            {
                IntPtr procAddress = Api.GetProcAddress(hModule, "DllCreateDatabase");
                if (procAddress != IntPtr.Zero)
                {
                    MessageBox.Show(dllPath, "Register");
                    DllCreateDatabase generator = (DllCreateDatabase)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(DllCreateDatabase));
                    generator(dataBaseLocation, "", "MSSQL");
                    MessageBox.Show(dllPath, "Complete");
                }
                Api.FreeLibrary(hModule);
            }
        }

        /// <summary>
        /// The export is marshalled to this signature. Its int result is not read, so a failure
        /// inside the call still shows "Complete".
        /// </summary>
        private delegate int DllCreateDatabase(string databasePath, string databaseLocalPath, string DatabaseType);
    }
}
