/*
 * Collects SQL statements per connection string between StartTransaction and Commit. At commit it
 * runs them, together with updates for the persistent objects enlisted under each connection
 * string and table. AddCommandText queues statements only while a transaction is active. Commit
 * hands its work to a process-wide SerializeTaskScheduler, so commits run one after another, and
 * blocks until its own work has finished. The statement queue, the enlisted objects and the active
 * flag are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;


namespace IDGenerator
{
    [ComVisible(true)]
    [Guid("84360070-EF2D-4788-9165-8B595A2BFADE")]
    public class TransactionManager : ITransactionManager
    {
        /// <summary>
        /// One scheduler per process, started by the static constructor, serializes every Commit.
        /// </summary>
        private static SerializeTaskScheduler SerializeTaskScheduler;
        private class CommandData
        {
            public int OID;
            public SQLCommandType SQLCommandType;
            public string CommandText;
            public DateTime Date = DateTime.Now;
        }

        public static bool TransactionActive = false;
        private object CommitLock = new object();
        /// <summary>
        /// Pending statements per connection string, in the order they were queued; Commit copies
        /// and empties this under its lock.
        /// </summary>
        private static Dictionary<string, List<CommandData>> CommandsText = new Dictionary<string, List<CommandData>>();
        /// <summary>
        /// Objects to persist, keyed by connection string, table name and IntOID; at commit the
        /// connection string key is mapped through UniqueIDGenerator.GetConnectionString to a
        /// pooled connection.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Dictionary<int, PRESISTENTCOMLib.IPersistPropSet>>> EnlistedObjects = new Dictionary<string, Dictionary<string, Dictionary<int, PRESISTENTCOMLib.IPersistPropSet>>>();

        public TransactionManager()
        {
        }

        static TransactionManager()
        {
            SerializeTaskScheduler = new SerializeTaskScheduler();
            SerializeTaskScheduler.RunAsync();
        }

        /// <summary>
        /// Opens a transaction for every instance and drops any objects enlisted before it;
        /// statements already queued are kept.
        /// </summary>
        public void StartTransaction()
        {
            TransactionActive = true;
            lock (EnlistedObjects)
                EnlistedObjects.Clear();
        }
        public void Commit()
        {
            // The commit runs in the background after those queued before it; this method waits
            // for it to end and throws the first error of a statement, an object or a connection.
            Exception error = null;
            using var committed = new ManualResetEvent(false);
            SerializeTaskScheduler.AddTask(async () =>
            {
                lock (CommitLock)
                lock (EnlistedObjects)
                {

                    // The shared queue is copied and emptied under its lock, and the flag is
                    // cleared, so AddCommandText throws until StartTransaction is called again.
                    Dictionary<string, List<CommandData>> commandTexts = new Dictionary<string, List<CommandData>>();
                    lock (CommandsText)
                    {
                        TransactionActive = false;
                        foreach (var connectionString in CommandsText.Keys)
                        {
                            commandTexts[connectionString] = CommandsText[connectionString].ToList();
                        }
                        CommandsText.Clear();
                    }

                    foreach (var connectionString in commandTexts.Keys)
                    {
                        try
                        {
                            using SqlConnection connection = new SqlConnection(connectionString);
                            if (connection.State != ConnectionState.Open)
                                connection.Open();
                            // Statements run in queue order, each on its own with no database
                            // transaction; a failing statement is recorded and the rest still run.
                            foreach (var commandData in commandTexts[connectionString])
                            {
                                var command = connection.CreateCommand();
                                command.CommandText = commandData.CommandText;
                                try
                                {
                                    command.ExecuteNonQuery();
                                }
                                catch (Exception e)
                                {
                                    error = error ?? e;
                                }

                            }

                        }
                        catch (Exception e)
                        {
                            error = error ?? e;
                            // Failing to open a connection ends the whole commit task: later
                            // connection strings and the enlisted objects are skipped, and
                            // EnlistedObjects is left uncleared.
                            throw;
                        }
                    }


                    foreach (var connectionString in EnlistedObjects.Keys)
                    {
                        SqlConnection connection;
                        // Enlisted objects are written on a shared pooled connection, which is
                        // locked while each statement runs.
                        lock (UniqueIDGenerator.ConnectionsPool)
                            connection = UniqueIDGenerator.ConnectionsPool[UniqueIDGenerator.GetConnectionString(connectionString)];
                        foreach (var tableName in EnlistedObjects[connectionString].Keys)
                        {
                            foreach (var intOid in EnlistedObjects[connectionString][tableName].Keys)
                            {
                                try
                                {
                                    // The object's statement has its [TABLENAME] placeholder
                                    // replaced and a filter appended, so IntOID 7 gives "... WHERE
                                    // IntOID = 7".
                                    string command = EnlistedObjects[connectionString][tableName][intOid].GetSqlCommand(2, "MSSQL");
                                    command = command.Replace("[TABLENAME]", tableName);
                                    command += " WHERE IntOID = " + intOid.ToString();
                                    var sqlCommand = connection.CreateCommand();
                                    sqlCommand.CommandText = command;
                                    lock (connection)
                                        sqlCommand.ExecuteNonQuery();
                                }
                                catch (Exception e)
                                {
                                    error = error ?? e;
                                }
                            }
                        }
                    }
                    EnlistedObjects.Clear();
                }
                return true;
            });
            // Tasks run in the order they were queued, so this one runs once the commit has ended.
            SerializeTaskScheduler.AddTask(async () => committed.Set());
            // Commit must not be called from inside a scheduled task, because this wait would
            // block the very loop that has to run the queued commit.
            committed.WaitOne();
            if (error != null)
                throw error;
        }


        /// <summary>
        /// Queues a statement for the given connection string; throws unless a transaction is
        /// active.
        /// </summary>
        internal static void AddCommandText(string connectionString, string sqlScript, int intOID, SQLCommandType sqlCommandType)
        {
            if (!TransactionActive)
                throw new Exception("Invalid state of transaction");
            lock (CommandsText)
            {
                List<CommandData> commands = null;
                if (!CommandsText.TryGetValue(connectionString, out commands))
                {
                    commands = new List<CommandData>();
                    CommandsText[connectionString] = commands;
                }
                // Updates are merged per OID: a second UpdateObject for the same OID overwrites
                // the first entry's text and keeps its place, so updates "A" then "B" for OID 5
                // leave one entry that runs "B".
                if (sqlCommandType == SQLCommandType.UpdateObject)
                {
                    var command = commands.Where(x => x.OID == intOID && x.SQLCommandType == SQLCommandType.UpdateObject).FirstOrDefault();
                    if (command == null || newCommand)
                    {
                        command = new CommandData();
                        commands.Add(command);
                    }
                    command.OID = intOID;
                    command.CommandText = sqlScript;
                    command.SQLCommandType = sqlCommandType;
                }
                else
                {
                    // Every other command type is appended, so it runs once per call, in call
                    // order.
                    var data = new CommandData();
                    data.OID = intOID;
                    data.CommandText = sqlScript;
                    data.SQLCommandType = sqlCommandType;
                    commands.Add(data);
                }
            }
        }
        static bool newCommand = false;
    }
}
