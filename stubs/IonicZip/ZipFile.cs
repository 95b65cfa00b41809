// Stand-in for the old ionic.utils.zip library, which no registry serves: the members that IOPub
// calls, handing the work on to SharpZipLib.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ionic.utils.zip
{
    public class ZipFile : IEnumerable<ZipEntry>, IDisposable
    {
        private ICSharpCode.SharpZipLib.Zip.ZipFile zip;

        public static ZipFile Read(string zipFileName)
        {
            ZipFile z = new ZipFile();
            z.zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipFileName);
            return z;
        }

        public IEnumerator<ZipEntry> GetEnumerator()
        {
            foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry e in zip)
            {
                yield return new ZipEntry(zip, e);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            zip.Close();
        }
    }

    public class ZipEntry
    {
        private ICSharpCode.SharpZipLib.Zip.ZipFile zip;
        private ICSharpCode.SharpZipLib.Zip.ZipEntry entry;

        internal ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipFile zip, ICSharpCode.SharpZipLib.Zip.ZipEntry entry)
        {
            this.zip = zip;
            this.entry = entry;
        }

        public string FileName
        {
            get { return entry.Name; }
        }

        /// <summary>
        /// Writes the entry under the folder, with its stored path; a folder entry only makes the
        /// folder.
        /// </summary>
        public void Extract(string baseDirectory)
        {
            string target = Path.Combine(baseDirectory, entry.Name);
            if (entry.IsDirectory)
            {
                Directory.CreateDirectory(target);
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (Stream input = zip.GetInputStream(entry))
            using (FileStream output = File.Create(target))
            {
                input.CopyTo(output);
            }
        }
    }
}
