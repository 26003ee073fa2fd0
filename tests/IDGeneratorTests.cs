/*
 * Tests ID generation, table schema upkeep and queued transaction writes against SQL Server
 * databases. Each database is either made fresh for the test or registered as test data.
 * Connection strings carry a "sqlnet;" prefix for these classes. GetConnectionString gives the
 * plain form, which is used for SqlConnection and as the key of the static connection pool.
 * TransactionManager keeps its state statically: after StartTransaction, Update calls and
 * AddCommandText queue their writes, and Commit runs them. Some tests poll with WaitFor before
 * reading what Commit wrote.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CommerceSuite;
using IDGenerator;
using UIACTIVEXLib;
using Xunit;

namespace Tests
{
    public class IDGeneratorTests
    {
        static readonly string App = "IDGeneratorTests" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// xUnit makes a new instance for each test, so the name is set again before every test,
        /// after other classes may have changed it.
        /// </summary>
        public IDGeneratorTests()
        {
            AppRegistry.ApplicationName = App;
        }

        static string NewDatabase()
        {
            // Eight hex digits of a new GUID give each call its own database name, e.g.
            // IdGen3f2a9c1b.
            return "sqlnet;" + TestDatabase.ConnectionString("IdGen" + Guid.NewGuid().ToString("N").Substring(0, 8));
        }

        static Table NewTable(string connectionString, params string[] columns)
        {
            var table = new Table() { TableName = "Items", ConnectionData = new ConnectionData() { ConnectionString = connectionString } };
            // Every column is an int. The last argument is true only for IntOID.
            foreach (var column in columns)
                table.AddColumn(column, "int", 0, column == "IntOID");
            return table;
        }

        static void AddCommandText(string connectionString, string sql, int id, SQLCommandType type)
        {
            // AddCommandText is private and static. Any exception it throws arrives wrapped in a
            // TargetInvocationException, which the queue test reads.
            typeof(TransactionManager).GetMethod("AddCommandText", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { UniqueIDGenerator.GetConnectionString(connectionString), sql, id, type });
        }

        static void WaitFor(Func<bool> done)
        {
            // Polls up to 100 times, 100 ms apart, so for about ten seconds. On timeout it returns
            // without failing and leaves that to the asserts after it.
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
        }

        [Fact]
        public void UpDateCreatesAndRegistersTheTableOnceAndAddsNewColumns()
        {
            var database = NewDatabase();
            // The first UpDate creates Items with IntOID and Price. The second, on the same table
            // name, must only add Amount and Title.
            NewTable(database, "IntOID", "Price").UpDate("11111111111111111111111111111111", "Items", "f");
            var table = NewTable(database, "IntOID", "Price", "Amount");
            table.AddColumn("Title", "nvarchar", 30, false);
            table.UpDate("11111111111111111111111111111111", "Items", "f");
            // A 20-character title is passed as @p0, so the new nvarchar column has to hold at
            // least that many characters.
            TestDatabase.Scalar(database, "INSERT INTO Items (IntOID, Price, Amount, Title) VALUES (1, 5, 7, @p0)", new string('x', 20));
            using (var connection = new SqlConnection(UniqueIDGenerator.GetConnectionString(database)))
            {
                // RetrieveTableColumns is private. It reports column names in lower case, and
                // title's length is the 30 given to AddColumn.
                var columns = typeof(Table).GetMethod("RetrieveTableColumns", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "Items", connection });
                Assert.Equal(30, (columns as System.Collections.Generic.List<Table.ColumnData>).Single(column => column.Name == "title").Length);
            }

            var generator = new UniqueIDGenerator();
            generator.SetDataBaseConnection(database);
            var recordset = generator.ExecuteReader("SELECT IntOID, Price, Amount FROM Items");
            Assert.True(recordset.MoveNext());
            // Field names are matched regardless of case: AMOUNT and price both resolve.
            Assert.Equal(7, Convert.ToInt32(recordset.GetValue("AMOUNT")));
            Assert.Equal(5, Convert.ToInt32(recordset.GetValue("price")));
            // Two UpDate calls on Items leave exactly one orgsource row for it.
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar(database, "SELECT COUNT(*) FROM orgsource WHERE sourcename = 'Items'")));
        }

        [Fact]
        public void NextIDAscendsOnAPooledOpenConnection()
        {
            var database = NewDatabase();
            NewTable(database, "IntOID").UpDate("22222222222222222222222222222222", "Items", "f");
            var generator = new UniqueIDGenerator();
            generator.SetDataBaseConnection(database);
            int first = generator.NextID, second = generator.NextID;
            Assert.True(first > 0 && second > first);
            // The generator's connection stays open in the static pool, keyed by the plain
            // connection string.
            Assert.Equal(System.Data.ConnectionState.Open, UniqueIDGenerator.ConnectionsPool[UniqueIDGenerator.GetConnectionString(database)].State);
        }

        [Fact]
        public void CommitWritesQueuedNewObjectsThenEnlistedOnes()
        {
            var database = TestDatabase.ConnectionString(TestDatabase.Register("MenuData"));
            var stored = new PopUpMenu() { Name = "stored" };
            // Updated before any transaction, so it is written at once. After StartTransaction,
            // the new menu's insert and the change to stored are queued.
            stored.Update();
            new TransactionManager().StartTransaction();
            var created = new PopUpMenu() { Name = "created" };
            created.Update();
            stored.Name = "changed";
            stored.Update();
            Func<int, string> name = id => TestDatabase.Scalar(database, "SELECT Name FROM popupmenu WHERE IntOID = " + id) as string;
            // Nothing queued is written before Commit: created has no row yet, and stored keeps
            // its old name.
            Assert.Null(name(created.IntOID));
            Assert.Equal("stored", name(stored.IntOID));
            new TransactionManager().Commit();

            // Waits for the change before asserting, giving Commit's writes time to land.
            WaitFor(() => name(stored.IntOID) == "changed");
            Assert.Equal("changed", name(stored.IntOID));
            Assert.Equal("created", name(created.IntOID));
        }

        [Fact]
        public void QueuedCommandsKeepTheLastUpdatePerIdSkipFailuresAndNeedATransaction()
        {
            var database = NewDatabase();
            NewTable(database, "IntOID", "Price").UpDate("33333333333333333333333333333333", "Items", "f");
            new TransactionManager().StartTransaction();
            // Five commands are queued. The first targets a table that doesn't exist, so Commit
            // throws a SqlException.
            AddCommandText(database, "INSERT INTO NoSuchTable (IntOID) VALUES (1)", 1, SQLCommandType.InsertObject);
            AddCommandText(database, "INSERT INTO Items (IntOID, Price) VALUES (1, 1)", 1, SQLCommandType.InsertObject);
            AddCommandText(database, "UPDATE Items SET Price = Price + 10 WHERE IntOID = 1", 1, SQLCommandType.UpdateObject);
            AddCommandText(database, "UPDATE Items SET Price = Price + 100 WHERE IntOID = 1", 1, SQLCommandType.UpdateObject);
            AddCommandText(database, "INSERT INTO Items (IntOID, Price) VALUES (2, 2)", 2, SQLCommandType.InsertObject);
            Assert.Throws<SqlException>(() => new TransactionManager().Commit());

            // Waits until both rows exist and the transaction has ended.
            WaitFor(() => Convert.ToInt32(TestDatabase.Scalar(database, "SELECT COUNT(*) FROM Items")) == 2 && !TransactionManager.TransactionActive);
            // The other commands still ran. IntOID 1 was inserted with Price 1 and only its last
            // update per ID was kept, so 1 + 100 = 101, not 111. IntOID 2 got Price 2.
            Assert.Equal(101, Convert.ToInt32(TestDatabase.Scalar(database, "SELECT Price FROM Items WHERE IntOID = 1")));
            Assert.Equal(2, Convert.ToInt32(TestDatabase.Scalar(database, "SELECT Price FROM Items WHERE IntOID = 2")));
            // Once the transaction has ended, queuing a command needs a new StartTransaction. The
            // message is read from inside the reflection wrapper.
            var error = Assert.Throws<TargetInvocationException>(() => AddCommandText(database, "SELECT 1", 3, SQLCommandType.InsertObject));
            Assert.Equal("Invalid state of transaction", error.InnerException.Message);
        }

        [Fact]
        public void UpDateGivesTheErrorOfAServerItCannotReach()
        {
            // Port 1 on localhost with a two-second connect timeout is a server that can't be
            // reached, and UpDate lets the SqlException through.
            var table = NewTable("sqlnet;Data Source=localhost,1;Initial Catalog=IdGen;User ID=sa;Password=commerce;Connect Timeout=2", "IntOID");
            Assert.Throws<SqlException>(() => table.UpDate("44444444444444444444444444444444", "Items", "f"));
        }

        [Fact]
        public void TableUpdatesAndCommitsGiveTheirConnectionsBack()
        {
            // With a pool of one connection and a three-second timeout, any UpDate or Commit that
            // kept its connection would make the next open in the loop wait and fail.
            var database = NewDatabase() + ";Max Pool Size=1;Connect Timeout=3";
            var manager = new TransactionManager();
            for (int id = 1; id <= 2; id++)
            {
                // In the second round, Items already exists.
                NewTable(database, "IntOID").UpDate("55555555555555555555555555555555", "Items", "f");
                manager.StartTransaction();
                AddCommandText(database, "INSERT INTO Items (IntOID) VALUES (" + id + ")", id, SQLCommandType.InsertObject);
                manager.Commit();
            }
            // Both rounds inserted their row, giving 2.
            Assert.Equal(2, Convert.ToInt32(TestDatabase.Scalar(database, "SELECT COUNT(*) FROM Items")));
        }

        [Fact]
        public void CommitEndsBeforeTheNextTransactionStartsAndReportsAnObjectItCouldNotWrite()
        {
            var database = TestDatabase.ConnectionString(TestDatabase.Register("MenuData"));
            Func<int, string> name = id => TestDatabase.Scalar(database, "SELECT Name FROM popupmenu WHERE IntOID = " + id) as string;
            var stored = new PopUpMenu() { Name = "stored" };
            stored.Update();
            var manager = new TransactionManager();
            manager.StartTransaction();
            var created = new PopUpMenu() { Name = "created" };
            created.Update();
            stored.Name = "changed";
            stored.Update();
            manager.Commit();
            // Read right after Commit with no wait, so these writes have finished by the time
            // Commit returns.
            Assert.Equal("changed", name(stored.IntOID));
            Assert.Equal("created", name(created.IntOID));
            manager.StartTransaction();

            stored.Name = "lost";
            stored.Update();
            // A restore closes the application's open connections.
            UniqueIDGenerator.ConnectionsPool[UniqueIDGenerator.GetConnectionString(database)].Close();
            // The queued rename to lost can't be written on the closed pooled connection, so
            // Commit throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => manager.Commit());
        }

        [Fact]
        public void CommitWritesEveryEnlistedObjectWhileAnotherThreadStartsATransaction()
        {
            var database = TestDatabase.ConnectionString(TestDatabase.Register("MenuData"));
            // Fifty menus and one command are stored, then all are renamed inside one transaction.
            // The command is enlisted last.
            var menus = Enumerable.Range(0, 50).Select(i => new PopUpMenu() { Name = "stored" }).ToList();
            var command = new MenuCommand() { Name = "stored" };
            menus.ForEach(menu => menu.Update());
            command.Update();
            var manager = new TransactionManager();
            manager.StartTransaction();
            menus.ForEach(menu => { menu.Name = "changed"; menu.Update(); });
            command.Name = "changed";
            command.Update();
            // SpinUntil busy-waits until the commit clears TransactionActive, then starts a
            // transaction from another thread.
            var other = Task.Run(() => { SpinWait.SpinUntil(() => !TransactionManager.TransactionActive); manager.StartTransaction(); });
            manager.Commit();
            other.Wait();
            // Ends the transaction the other task started.
            manager.Commit();
            // The command, enlisted last, must still be written even though another transaction
            // started on the other thread.
            Assert.Equal("changed", TestDatabase.Scalar(database, "SELECT Name FROM menucommand WHERE IntOID = " + command.IntOID));
        }
    }
}
