using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace taltedex.Tests
{
    /// <summary>
    /// A temporary folder laid out as the program's: data/data.mdb is a copy of the shipped
    /// database.
    /// </summary>
    public sealed class TestData : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "taltedex-" + Guid.NewGuid().ToString("N"));

        public TestData()
        {
            Directory.CreateDirectory(Root + "/data");
            File.Copy(AppDomain.CurrentDomain.BaseDirectory + "/data/data.mdb", Root + "/data/data.mdb");
        }

        /// <summary>
        /// Makes this folder the program's: Program.EditorPath and the database path point here.
        /// </summary>
        public void SetEditorPath()
        {
            typeof(taltedex.Editor.MainFrm).Assembly.GetType("taltedex.Editor.Program").GetField("EditorPath").SetValue(null, Root);
            taltedex.DAL.DataAccess.path = Root + "/data/data.mdb";
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
