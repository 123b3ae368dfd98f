using System.Collections;
using System.Collections.Generic;
using System.Data;
using Xunit;

namespace VellaRio.Tests
{
    public class SqliteTests
    {
        /// <summary>
        /// Names and values are paired by position, so both lists must have the same length.
        /// </summary>
        private static VELLATRA_SQLITE.cParameter Insert(long id, string name)
        {
            return new VELLATRA_SQLITE.cParameter
            {
                cSql = "INSERT INTO t (id, name) VALUES (@id, @name)",
                cParaName = new List<string> { "@id", "@name" },
                cParaValue = new List<object> { id, name }
            };
        }

        [Fact]
        public void CreateWriteAndRead()
        {
            string dir = Helpers.NewDir();
            // This overload joins the name and the folder; null means success.
            Assert.Null(VELLATRA_SQLITE.CreateDB("a.db", dir, false));
            VELLATRA_SQLITE.sConnection = "Data Source=" + dir + "\\a.db";
            Assert.Null(VELLATRA_SQLITE.TestConnection());
            Assert.Null(VELLATRA_SQLITE.ExecSql("CREATE TABLE t (id INTEGER, name TEXT)"));

            // Success values differ by overload: the string and ArrayList forms give null, the
            // parameter forms give "".
            Assert.Equal("", VELLATRA_SQLITE.ExecSql(Insert(1, "一")));
            Assert.Equal("", VELLATRA_SQLITE.ExecSql(new List<VELLATRA_SQLITE.cParameter> { Insert(2, "二"), Insert(3, "三") }));

            string error;
            DataTable table = VELLATRA_SQLITE.GetDataTable("SELECT id, name FROM t ORDER BY id", out error);
            Assert.Null(error);
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal("二", table.Rows[1]["name"]);
            // SQLite integers come back as long, so the expected count is 3L.
            Assert.Equal(3L, VELLATRA_SQLITE.GetValue("SELECT COUNT(*) FROM t", out error));
            // Each statement with a result set gives one table.
            DataSet set = VELLATRA_SQLITE.GetDataSet("SELECT * FROM t; SELECT 1", out error);
            Assert.Equal(2, set.Tables.Count);

            // A batch that fails part way leaves nothing behind.
            string message = VELLATRA_SQLITE.ExecSql(new ArrayList { "INSERT INTO t VALUES (4, 'x')", "INSERT INTO nowhere VALUES (1)" });
            Assert.Contains("nowhere", message);
            Assert.Equal(3L, VELLATRA_SQLITE.GetValue("SELECT COUNT(*) FROM t", out error));
            Assert.Null(VELLATRA_SQLITE.ExecSql(new ArrayList { "INSERT INTO t VALUES (4, 'x')" }));
            Assert.Equal(4L, VELLATRA_SQLITE.GetValue("SELECT COUNT(*) FROM t", out error));

            // Each statement of a batch binds only its own positional parameters.
            var five = new VELLATRA_SQLITE.cParameter { cSql = "INSERT INTO t VALUES (?, ?)", cParaName = new List<string> { "", "" }, cParaValue = new List<object> { 5L, "五" } };
            var six = new VELLATRA_SQLITE.cParameter { cSql = "INSERT INTO t VALUES (?, ?)", cParaName = new List<string> { "", "" }, cParaValue = new List<object> { 6L, "六" } };
            Assert.Equal("", VELLATRA_SQLITE.ExecSql(new List<VELLATRA_SQLITE.cParameter> { five, six }));
            Assert.Equal("六", VELLATRA_SQLITE.GetValue("SELECT name FROM t WHERE id = 6", out error));
        }

        [Fact]
        public void ErrorPaths()
        {
            string dir = Helpers.NewDir();
            Assert.Null(VELLATRA_SQLITE.CreateDB(dir + "\\b.db", false));
            // Without overwrite, both overloads refuse an existing file; true replaces it and
            // succeeds.
            Assert.Equal("该路径下已存在同名数据库", VELLATRA_SQLITE.CreateDB(dir + "\\b.db", false));
            Assert.Equal("该路径下已存在同名数据库", VELLATRA_SQLITE.CreateDB("b.db", dir, false));
            Assert.Null(VELLATRA_SQLITE.CreateDB(dir + "\\b.db", true));

            VELLATRA_SQLITE.sConnection = "Data Source=" + dir + "\\b.db";
            string error;
            Assert.Contains("syntax error", VELLATRA_SQLITE.ExecSql("CREATE TABLEX t (id)"));
            Assert.Null(VELLATRA_SQLITE.GetDataTable("SELECT * FROM nowhere", out error));
            Assert.Contains("nowhere", error);
            Assert.Null(VELLATRA_SQLITE.GetValue("SELECT * FROM nowhere", out error));
            Assert.Contains("nowhere", error);
            Assert.Null(VELLATRA_SQLITE.GetDataSet("SELECT * FROM nowhere", out error));
            Assert.Contains("nowhere", error);
            // A statement with no result set has no first table.
            Assert.Null(VELLATRA_SQLITE.GetDataTable("CREATE TABLE u (id)", out error));
            Assert.NotNull(error);
            // b.db has no table t, so the insert reports an error.
            Assert.NotEqual("", VELLATRA_SQLITE.ExecSql(Insert(1, "x")));

            // FailIfMissing makes opening a missing file an error instead of creating it.
            VELLATRA_SQLITE.sConnection = "Data Source=" + dir + "\\missing\\c.db;FailIfMissing=True";
            Assert.NotNull(VELLATRA_SQLITE.TestConnection());
        }

        [Fact]
        public void SetPasswordEncrypts()
        {
            string dir = Helpers.NewDir();
            VELLATRA_SQLITE.CreateDB(dir + "\\p.db", true);
            VELLATRA_SQLITE.sConnection = "Data Source=" + dir + "\\p.db";
            VELLATRA_SQLITE.ExecSql("CREATE TABLE t (id INTEGER, name TEXT)");
            VELLATRA_SQLITE.ExecSql(Insert(1, "秘密"));

            // SetPassword encrypts the database of sConnection; a connection string with no
            // Password can then no longer read it.
            Assert.Null(VELLATRA_SQLITE.SetPassword("pass1"));
            string error;
            Assert.Null(VELLATRA_SQLITE.GetValue("SELECT name FROM t", out error));
            Assert.NotNull(error);

            VELLATRA_SQLITE.sConnection = "Data Source=" + dir + "\\p.db;Password=pass1";
            Assert.Equal("秘密", VELLATRA_SQLITE.GetValue("SELECT name FROM t", out error));
            // On an encrypted database the password changes.
            Assert.Null(VELLATRA_SQLITE.SetPassword("pass2"));
            // The old Password=pass1 connection string fails once the password has changed.
            Assert.Null(VELLATRA_SQLITE.GetValue("SELECT name FROM t", out error));
            VELLATRA_SQLITE.sConnection = "Data Source=" + dir + "\\p.db;Password=pass2";
            Assert.Equal("秘密", VELLATRA_SQLITE.GetValue("SELECT name FROM t", out error));
        }
    }
}
