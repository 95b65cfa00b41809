/*
 * Tests the class, style, element and sequence catalogs on data folders from TestData, plus a
 * query on a missing database. Rows go in through the Biz Update methods or raw SQL via DataAccess
 * and come back through the list readers. DataAccess keeps its database path in a static field, so
 * each case that calls it directly sets that path first.
 */
using System.Data;
using taltedex.Biz;
using taltedex.DAL;
using Xunit;

namespace taltedex.Tests
{
    public class CatalogTests
    {
        [Fact]
        public void ModelClassesCountTheirTemplates()
        {
            using (TestData t = new TestData())
            {
                // Class 10 gets one template saved below, so its vcount is 1 while class 11 stays
                // at 0; the name with an apostrophe must come back unchanged.
                DataTable dt = new DataTable();
                foreach (string c in new[] { "seq", "name", "vcount", "pclass", "ordernum" }) dt.Columns.Add(c);
                dt.Rows.Add("10", "家庭相册", "0", "3", "2");
                dt.Rows.Add("11", "O'Brien", "0", "3", "1");
                new ModelClassBiz(t.Root, "", "").Update(dt);
                new ModelBiz(t.Root, "", "").savemodel("1,10,1,'m1','8寸','2026-01-01',0,1,1,1,1,800,600,0", 1);

                DataTable classes = new ModelClassBiz(t.Root, "", "").GetClasses();
                Assert.Equal(2, classes.Rows.Count);
                Assert.Equal("10", classes.Rows[0]["seq"].ToString());
                Assert.Equal("1", classes.Rows[0]["vcount"].ToString());
                Assert.Equal("0", classes.Rows[1]["vcount"].ToString());
                Assert.Equal("O'Brien", classes.Rows[1]["name"].ToString());
                Assert.Equal("3", classes.Rows[1]["pclass"].ToString());

                // A new row with no class group fails, and the saved classes stay.
                DataTable bad = dt.Clone();
                bad.Rows.Add("", "新类", "", null, "");
                // This Update gets t.Root as its third path too; the throw must leave the two
                // classes saved above in place.
                Assert.ThrowsAny<System.Exception>(() => new ModelClassBiz(t.Root, "", t.Root).Update(bad));
                Assert.Equal(2, new ModelClassBiz(t.Root, "", "").GetClasses().Rows.Count);
            }
        }

        [Fact]
        public void StylesGoToTheEditorAndTheManagerDatabase()
        {
            using (TestData editor = new TestData())
            using (TestData manager = new TestData())
            {
                DataTable dt = new DataTable();
                foreach (string c in new[] { "seq", "name", "vcount" }) dt.Columns.Add(c);
                dt.Rows.Add("", "简约", "");
                // One Update given both roots writes the style into the editor and the manager
                // database; the blank seq becomes 1 in each, read back by giving each reader only
                // its own root.
                new XStyleBiz(editor.Root, "", manager.Root).Update(dt);

                DataTable inEditor = new XStyleBiz(editor.Root, "", "").GetStylesList();
                DataTable inManager = new XStyleBiz("", "", manager.Root).GetStylesList();
                Assert.Equal("1", inEditor.Rows[0]["seq"].ToString());
                Assert.Equal("简约", inEditor.Rows[0]["name"].ToString());
                Assert.Equal("1", inManager.Rows[0]["seq"].ToString());
            }
        }

        [Fact]
        public void ElementListPageTwoHoldsTheOlderElements()
        {
            using (TestData t = new TestData())
            {
                DataAccess.path = t.Root + "/data/data.mdb";
                DataAccess.executeSql("insert into ElementClass values(5,'花边',1)");
                // Elements 1 to 5 carry 1 in their last column and element 6 carries 0; the reader
                // given 1 and a page size of 2 counts only the five, so max is 3 and page 2,
                // newest first, holds 3 and 2.
                for (int i = 1; i <= 5; i++)
                {
                    DataAccess.executeSql("insert into Elements values(" + i + ",5,'2026-01-01',1)");
                }
                DataAccess.executeSql("insert into Elements values(6,5,'2026-01-01',0)");
                int pgn = 2, max;
                DataTable dt = new ElementBiz(1, t.Root, "", "").ReadElementImgList(ref pgn, -1, -1, 1, 2, out max);
                Assert.Equal(3, max);
                Assert.Equal(new[] { "3", "2" }, new[] { dt.Rows[0][0].ToString(), dt.Rows[1][0].ToString() });

                // A page past the end is pulled back to the last page, 3, which holds element 1
                // alone.
                pgn = 9;
                dt = new ElementBiz(1, t.Root, "", "").ReadElementImgList(ref pgn, -1, -1, 1, 2, out max);
                Assert.Equal(3, pgn);
                Assert.Single(dt.Rows);
            }
        }

        [Fact]
        public void SeqCountsUpPerCounter()
        {
            using (TestData t = new TestData())
            {
                // Each counter number keeps its own count from 1: counter 4 gives 1 then 2, and
                // counter 3 still starts at 1.
                Assert.Equal(1, Seq.Getseq(4, t.Root));
                Assert.Equal(2, Seq.Getseq(4, t.Root));
                Assert.Equal(1, Seq.Getseq(3, t.Root));
            }
        }

        [Fact]
        public void JetSqlIsNotRunOnAMissingDatabase()
        {
            // With the path on a database that does not exist, the query throws instead of
            // returning a table.
            DataAccess.path = "/nonexistent/data/data.mdb";
            Assert.ThrowsAny<System.Exception>(() => DataAccess.dataTable("select * from Style"));
        }
    }
}
