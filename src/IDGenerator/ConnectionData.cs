/*
 * Holds the connection string that a COM client sets; Table.UpDate reads it through
 * IConnectionData to open its SQL Server connection.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Data.Common;

namespace IDGenerator
{
    [ComVisible(true)]
    [Guid("3BA3FFC2-DA7A-4398-AFF4-635CF0944455")]
    public class ConnectionData : IConnectionData
    {
        private string _ConnectionString;
        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }
    }
}
