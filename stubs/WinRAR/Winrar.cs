// Stand-in for WinRAR, a host program that this machine lacks. It takes the command line that
// IOPub.winRAR gives ("a -r [-df] -ep1 ARCHIVE -s -ibck [-zCOMMENTFILE] -sfx [MODULE] FOLDER") and
// packs the folder into the archive, as a zip, with the comment and the deletion asked for. The
// self-extracting module is not built in.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

class Winrar
{
    static int Main(string[] args)
    {
        if (args.Length < 3 || args[0] != "a")
        {
            Console.Error.WriteLine("usage: Winrar.exe a [switches] ARCHIVE FOLDER");
            return 1;
        }
        string archive = null, comment = null;
        bool delete = false;
        for (int i = 1; i < args.Length - 1; i++)
        {
            if (args[i] == "-df") delete = true;
            else if (args[i].StartsWith("-z")) comment = File.ReadAllText(args[i].Substring(2));
            else if (args[i] == "-sfx") { if (i + 1 < args.Length - 1 && !args[i + 1].StartsWith("-")) i++; }
            else if (!args[i].StartsWith("-") && archive == null) archive = args[i];
        }
        string folder = Path.GetFullPath(args[args.Length - 1].TrimEnd('/', '\\'));
        string parent = Path.GetDirectoryName(folder);
        using (ZipOutputStream zs = new ZipOutputStream(File.Create(archive)))
        {
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                zs.PutNextEntry(new ZipEntry(file.Substring(parent.Length + 1)));
                byte[] data = File.ReadAllBytes(file);
                zs.Write(data, 0, data.Length);
            }
            if (comment != null) zs.SetComment(comment);
        }
        if (delete) Directory.Delete(folder, true);
        return 0;
    }
}
