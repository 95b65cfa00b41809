using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using taltedex.Biz;
using taltedex.DAL;
using taltedex.Editor;
using taltedex.Editor.BizCtrl;
using Xunit;

namespace taltedex.Tests
{
    public class EditorTests
    {
        [Fact]
        public void ProductListShowsTheClassesAndTemplatesOfTheDatabase()
        {
            using (TestData t = new TestData())
            {
                typeof(MainFrm).Assembly.GetType("taltedex.Editor.Program").GetField("EditorPath").SetValue(null, t.Root);
                DataAccess.path = t.Root + "/data/data.mdb";
                DataAccess.excuteSql("insert into ModelClass values(10,'家庭相册',1,3)");
                DataAccess.excuteSql("insert into ModelClass values(11,'贺卡',1,5)");
                new ModelBiz(t.Root, "", "").savemodel("4,10,1,'海边','8寸','2026-01-01',0,1,1,1,1,800,600,0", 4);

                MainFrm mf = new MainFrm();
                Assert.NotEqual(IntPtr.Zero, mf.Handle);
                mf.LoadPage(0);
                ProductList pl = mf.Controls.OfType<ProductList>().Single();
                Control classes = pl.Controls.Find("modelclassflpanel", true)[0];
                Assert.Equal(new[] { "相册制作", "家庭相册", "卡片制作" }, classes.Controls.Cast<ModelListItem>().Select(i => i.text).ToArray());
                ModelBtn tile = pl.Controls.Find("modellistflpanel", true)[0].Controls.Cast<ModelBtn>().Single();
                Assert.Equal(4, tile.seq);
                Assert.True(tile.ifchose);

                mf.LoadPage(0);
                Assert.Single(mf.Controls.OfType<ProductList>());
                mf.Dispose();
            }
        }

        [Fact]
        public void PreviewBoxTransitionEndsOnTheNewImage()
        {
            PreviewBox pb = new PreviewBox();
            Bitmap first = new Bitmap(40, 30), second = new Bitmap(40, 30);
            using (Graphics g = Graphics.FromImage(second)) g.Clear(Color.Red);
            pb.ShowImage = first;
            pb.ShowImage = second;
            Assert.False(pb.ChangeEnabled);
            for (int i = 0; i < 100 && !pb.ChangeEnabled; i++) Thread.Sleep(50);
            Assert.True(pb.ChangeEnabled);
            Assert.Same(second, pb.Image);
            Assert.Same(second, pb.ShowImage);
        }
    }
}
