using System;

namespace ModuleDBCreator
{
    /// <summary>
    /// Started once per module with "module,instance,instance,MSSQL,application"; creates the
    /// module's database through its library. Exit code 1 is success, anything else makes the
    /// caller try again.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // The installer passes the list unquoted, so a path with spaces arrives in pieces.
            var parts = string.Join(" ", args).Split(',');
            try
            {
                CommerceSuite.AppRegistry.ApplicationName = parts[4];
                WinFormUserIterface.DataBeseMetaDataCreator.CreateMetaData(parts[0], parts[1]);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
