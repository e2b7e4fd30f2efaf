/*
 * Tests BaseServlet against the shared Qms database: its public calls directly, and, through a
 * nested subclass, members that only a derived class can reach. Several tests add rows to the same
 * tbNews table. Tests that depend on row order or counts therefore start from NewsABC, which
 * empties the table first. They also rely on the assembly-wide setting in ServiceTests that stops
 * tests from running in parallel.
 */
using System.Data;
using System.Data.SqlClient;
using Tellevia.Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Against the Qms database on localhost: the SQL Server stand-in in stubs/SqlServer.
    /// </summary>
    public class BaseServletTests
    {
        /// <summary>
        /// Exposes getReader, GetLocation and getSmallPic for the tests to call. ConnectionOpen
        /// reads the conn field so a test can check that a call left no connection open.
        /// </summary>
        class Servlet : BaseServlet
        {
            public SqlDataReader Reader(string table, int intRecord, string strWhereClause, string strOrder)
            {
                return getReader(table, intRecord, strWhereClause, strOrder);
            }

            public string Location(string strIP)
            {
                return GetLocation(strIP);
            }

            public string SmallPic(string strPic)
            {
                return getSmallPic(strPic);
            }

            public bool ConnectionOpen
            {
                get { return conn != null && conn.State != ConnectionState.Closed; }
            }
        }

        static readonly string[] NewsColumns = { "Title", "Hits" };
        /// <summary>
        /// Title is passed with true and Hits with false. The tests below expect an empty value in
        /// a false column to read back as 0.
        /// </summary>
        static readonly bool[] NewsTypes = { true, false };

        // Empties tbNews, then adds A, B and C with Hits 1, 2 and 3.
        static Servlet NewsABC()
        {
            var servlet = new Servlet();
            // The where clause "1 = 1" matches every row, so rows left by earlier tests cannot
            // change the orders or counts asserted later.
            servlet.Delete("tbNews", "1 = 1");
            servlet.Add("tbNews", NewsColumns, new[] { "A", "1" }, NewsTypes);
            servlet.Add("tbNews", NewsColumns, new[] { "B", "2" }, NewsTypes);
            servlet.Add("tbNews", NewsColumns, new[] { "C", "3" }, NewsTypes);
            return servlet;
        }

        static string[] Titles(DataTable table)
        {
            var titles = new string[table.Rows.Count];
            for (int i = 0; i < titles.Length; i++) titles[i] = table.Rows[i]["Title"].ToString();
            return titles;
        }

        [Fact]
        public void AddReturnsTheNewIdentity()
        {
            var servlet = new BaseServlet();
            // The apostrophe in O'Brien checks that a quote inside a text value survives the
            // insert. The empty Hits value is expected back as "0", and the next Add is expected
            // to return the next identity.
            int id = servlet.Add("tbNews", NewsColumns, new[] { "O'Brien", "" }, NewsTypes);
            Assert.Equal(id + 1, servlet.Add("tbNews", NewsColumns, new[] { "Next", "5" }, NewsTypes));
            Assert.Equal("O'Brien", servlet.getValueById("tbNews", id.ToString(), "News_ID", "Title"));
            Assert.Equal("0", servlet.getValueById("tbNews", id.ToString(), "News_ID", "Hits"));
        }

        [Fact]
        public void GetValueByIdReadsCodeValue()
        {
            var servlet = new BaseServlet();
            int id = servlet.Add("Code", new[] { "Code_Value" }, new[] { "Red" }, new[] { true });
            Assert.Equal("Red", servlet.getValueById("Code", id.ToString()));
            // An id with no matching row is expected to give an empty string, not an exception.
            Assert.Equal("", servlet.getValueById("Code", "-1"));
        }

        [Fact]
        public void UpdateAnswersWhetherRowsChanged()
        {
            var servlet = new BaseServlet();
            string where = "News_ID = " + servlet.Add("tbNews", NewsColumns, new[] { "Old", "1" }, NewsTypes);
            Assert.True(servlet.Update("tbNews", NewsColumns, new[] { "It's new", "7" }, NewsTypes, where));
            Assert.Equal("It's new", servlet.getDataSet("tbNews", 0, where, "").Tables[0].Rows[0]["Title"]);
            Assert.True(servlet.Update("tbNews", "Title", "One", true, where));
            Assert.Equal(7L, servlet.getDataSet("tbNews", 0, where, "").Tables[0].Rows[0]["Hits"]);
            Assert.True(servlet.Update("tbNews", "Hits", "", false, where));
            Assert.Equal(0L, servlet.getDataSet("tbNews", 0, where, "").Tables[0].Rows[0]["Hits"]);
            // No row has News_ID -1, so the update changes nothing and must return false.
            Assert.False(servlet.Update("tbNews", "Title", "None", true, "News_ID = -1"));
        }

        [Fact]
        public void DeleteAnswersWhetherRowsChanged()
        {
            var servlet = new BaseServlet();
            string where = "News_ID = " + servlet.Add("tbNews", NewsColumns, new[] { "Gone", "1" }, NewsTypes);
            Assert.True(servlet.Delete("tbNews", where));
            // The second delete finds no row and must return false.
            Assert.False(servlet.Delete("tbNews", where));
        }

        [Fact]
        public void QueriesTakeTopWhereAndOrder()
        {
            Servlet servlet = NewsABC();
            // The top 2 rows with Hits above 0, by Hits descending, are C (3) and B (2).
            Assert.Equal(new[] { "C", "B" }, Titles(servlet.getDataSet("tbNews", 2, "Hits > 0", "Hits DESC").Tables[0]));
            // Without paging arguments the call is expected to return a DataView. Hits < 3 ordered
            // by Title leaves A and B.
            var view = (DataView)servlet.getDataSource("tbNews", 0, "Hits < 3", "Title");
            Assert.Equal(new[] { "A", "B" }, Titles(view.ToTable()));
            using (SqlDataReader reader = servlet.Reader("tbNews", 1, "", "Title DESC"))
            {
                Assert.True(reader.Read());
                Assert.Equal("C", reader["Title"]);
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void PagedGetDataSourceReturnsOnePageAndTheCounts()
        {
            Servlet servlet = NewsABC();
            // The request is page 2 with a page size of 2, over rows A, B and C. Only A appears on
            // page 2, so the rows come newest first: C and B fill page 1. The counts come back in
            // place as {index, size, total}, giving {"2", "2", "3"}. Title is the only column
            // because it is the field list.
            string[] pages = { "2", "", "" };
            DataTable page = servlet.getDataSource("tbNews", "Title", "Hits > 0", "", 1, 2, ref pages).Tables[0];
            Assert.Equal(new[] { "A" }, Titles(page));
            Assert.Single(page.Columns);
            Assert.Equal(new[] { "2", "2", "3" }, pages);

            pages = new[] { "1", "", "" };
            // This overload takes no field list, so every column comes back, News_ID among them. A
            // page of 10 holds both matching rows, so pages becomes {"1", "10", "2"}.
            page = servlet.getDataSource("tbNews", "Hits < 3", "Title DESC", 10, ref pages).Tables[0];
            Assert.Equal(new[] { "B", "A" }, Titles(page));
            Assert.True(page.Columns.Contains("News_ID"));
            Assert.Equal(new[] { "1", "10", "2" }, pages);
        }

        [Fact]
        public void GetAutoTxtResultFindsKeywordWithQuote()
        {
            var servlet = new BaseServlet();
            servlet.Delete("tbNews", "1 = 1");
            servlet.Add("tbNews", NewsColumns, new[] { "It's here", "1" }, NewsTypes);
            servlet.Add("tbNews", NewsColumns, new[] { "Its not", "1" }, NewsTypes);
            // The keyword "t's" contains a quote. It must match "It's here" but not "Its not".
            Assert.Equal(new[] { "It's here" }, Titles(servlet.GetAutoTxtResult("tbNews", "Title", "t's").Tables[0]));
        }

        [Fact]
        public void GetLocationNamesTheRangeHoldingTheAddress()
        {
            var servlet = new Servlet();
            string[] columns = { "StartIP", "EndIP", "country", "local" };
            bool[] types = { false, false, true, true };
            servlet.Add("IPLocation", columns, new[] { "16909056", "16909311", "中国", "北京" }, types);
            servlet.Add("IPLocation", columns, new[] { "84281088", "84281343", "Land", "" }, types);
            // Country and local are joined by a comma, and an empty local leaves just the country.
            // An address in no range and an unparsable one both give the same fallback text.
            Assert.Equal("中国,北京", servlet.Location("1.2.3.4"));
            Assert.Equal("Land", servlet.Location("5.6.7.8"));
            Assert.Equal("未知位置", servlet.Location("9.9.9.9"));
            Assert.Equal("未知位置", servlet.Location(" "));
        }

        [Fact]
        public void GetSmallPicInsertsCutAfterTheFirstPart()
        {
            var servlet = new Servlet();
            // "_Cut" goes in after the part before the first underscore; later underscores are
            // left as they are. An empty name gives the no-picture image path.
            Assert.Equal("a_Cut_b.jpg", servlet.SmallPic("a_b.jpg"));
            Assert.Equal("a_Cut_b_c.jpg", servlet.SmallPic("a_b_c.jpg"));
            Assert.Equal("/Images/Page_NoPic.jpg", servlet.SmallPic(""));
        }

        [Fact]
        public void EveryCallClosesItsConnection()
        {
            var servlet = new Servlet();
            string id = servlet.Add("tbNews", NewsColumns, new[] { "Open", "1" }, NewsTypes).ToString();
            // After Add, and after each call in the list below, the connection must be closed.
            // That includes a reader, which is checked once the caller has closed it.
            Assert.False(servlet.ConnectionOpen);
            string[] pages = { "1", "", "" };
            var calls = new System.Action[]
            {
                () => servlet.getValueById("tbNews", id, "News_ID", "Title"),
                () => servlet.getValueById("Code", id),
                () => servlet.Update("tbNews", "Hits", "2", false, "News_ID = " + id),
                () => servlet.getDataSource("tbNews", "", "", 10, ref pages),
                () => servlet.Location("1.2.3.4"),
                () => servlet.Reader("tbNews", 1, "", "").Close(),
                () => servlet.Delete("tbNews", "News_ID = " + id),
            };
            foreach (System.Action call in calls)
            {
                call();
                Assert.False(servlet.ConnectionOpen);
            }
        }

        [Fact]
        public void BadStatementThrowsSqlException()
        {
            Assert.Throws<SqlException>(() => new BaseServlet().getDataSet("NoSuchTable", 0, "", ""));
        }
    }
}
