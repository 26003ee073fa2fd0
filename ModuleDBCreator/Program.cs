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
                Create(parts);
                return 1;
            }
            catch (Exception)
            {
                // Also a suite that can't be loaded: Create is compiled only when called.
                return 0;
            }
        }

        static void Create(string[] parts)
        {
            CommerceSuite.AppRegistry.ApplicationName = parts[4];
            WinFormUserIterface.DataBeseMetaDataCreator.CreateMetaData(parts[0], parts[1]);
        }
    }
}
