// Stand-in for the vendor's template update server, which cannot be had. It listens on
// 127.0.0.1 and answers from the catalog folder beside it: one text file per table (each line
// the values of that table's insert), withdrawn.txt (the templates that the program deletes),
// app.txt (the server's version of the program) and the template files under data/. The program
// reaches it through the http_proxy setting, so every host that the code names comes here.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace UpdateServer
{
    public class Server
    {
        private readonly string catalog;
        private readonly TcpListener listener;

        public Server(int port, string catalog)
        {
            this.catalog = catalog;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// UpdateServer.exe PORT [CATALOG]; the catalog defaults to the folder beside the .exe.
        /// </summary>
        public static void Main(string[] args)
        {
            new Server(int.Parse(args[0]), args.Length > 1 ? args[1] : AppDomain.CurrentDomain.BaseDirectory + "catalog").Start();
            Thread.Sleep(Timeout.Infinite);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
            }
        }

        /// <summary>
        /// Reads one GET (a proxy request carries the whole URL) and writes the answer, or 404.
        /// </summary>
        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                byte[] body = request.Length < 2 ? null : Answer(new Uri(new Uri("http://127.0.0.1/"), request[1]));
                byte[] head = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.0 404 Not Found" : "HTTP/1.0 200 OK")
                    + "\r\nContent-Length: " + (body == null ? 0 : body.Length) + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                if (body != null)
                {
                    stream.Write(body, 0, body.Length);
                }
            }
        }

        private byte[] Answer(Uri url)
        {
            string path = Uri.UnescapeDataString(url.AbsolutePath);
            NameValueCollection q = HttpUtility.ParseQueryString(url.Query);
            if (path.EndsWith("/getnewmodels.aspx"))
            {
                return Encoding.UTF8.GetBytes(Query(q));
            }
            if (path.EndsWith("/productswf.aspx"))
            {
                string row = Row("models", q["id"]);
                return row == null ? null : Encoding.UTF8.GetBytes("<html><body><h3>" + Field(row, 3) + "</h3><img src=\""
                    + new taltedex.Pub.Pub().PathCreateEditor(int.Parse(q["id"]), 3, "") + "\"></body></html>");
            }
            string file = null;
            if (path.Contains("/data/"))
            {
                file = catalog + path.Substring(path.IndexOf("/data/"));
            }
            else if (path.EndsWith("/softwaredown/app.txt"))
            {
                file = catalog + "/app.txt";
            }
            return file != null && File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        /// <summary>
        /// getnewmodels.aspx?f=N, in the forms that Program, Update, EditorMainPan and ModelBiz
        /// read.
        /// </summary>
        private string Query(NameValueCollection q)
        {
            switch (q["f"])
            {
                case "0":
                    return string.Join("-", new[] { "Style", "ModelClass", "ElementClass" }.Select(t => string.Join("|", Rows(t))));
                case "1":
                case "8":
                    return string.Join(",", Rows("Elements").Select(r => Field(r, 0)));
                case "2":
                    return string.Join(",", Rows("models").Select(r => Field(r, 0) + "-" + Field(r, 1)));
                case "4":
                    return Row("Elements", q["id"]) ?? "";
                case "5":
                    return Models(q);
                case "6":
                    return Row("models", q["id"]) ?? "";
                case "7":
                    return File.ReadAllText(catalog + "/withdrawn.txt").Trim();
                case "9":
                    return string.Join(",", Rows("models").Where(r => Field(r, 1) == q["ssmseq"]).Select(r => Field(r, 4)).Distinct());
            }
            return "";
        }

        /// <summary>
        /// One page of the templates named in inseqs, of a subclass, a style (-1 for all) and a
        /// size ("" for all): "page|pages|seq,class,style,name,size,date,mf|...".
        /// </summary>
        private string Models(NameValueCollection q)
        {
            string[] inseqs = q["inseqs"].Split(',');
            string[][] found = Rows("models").Where(r => inseqs.Contains(Field(r, 0)) && Field(r, 1) == q["classseq"]
                && (q["xstyle"] == "-1" || Field(r, 2) == q["xstyle"]) && (q["worksize"] == "" || Field(r, 4) == q["worksize"]))
                .Select(Values).ToArray();
            int per = int.Parse(q["perpagecount"]);
            int pages = (found.Length + per - 1) / per;
            int pgn = Math.Max(1, Math.Min(int.Parse(q["pgn"]), pages));
            return pgn + "|" + pages + string.Concat(found.Skip((pgn - 1) * per).Take(per).Select(m => "|" + string.Join(",",
                m[0], Field(Row("ModelClass", m[1]), 1), Field(Row("Style", m[2]), 1), m[3], m[4], m[5], m[6])));
        }

        private string[] Rows(string table)
        {
            return File.ReadAllLines(catalog + "/" + table + ".txt", Encoding.UTF8).Where(l => l.Trim().Length > 0).ToArray();
        }

        private string Row(string table, string seq)
        {
            return Rows(table).FirstOrDefault(r => Field(r, 0) == seq);
        }

        /// <summary>
        /// The values of a row, text without its quotes.
        /// </summary>
        private static string[] Values(string row)
        {
            return row.Split(',').Select(v => v.Trim().Trim('\'')).ToArray();
        }

        private static string Field(string row, int i)
        {
            return Values(row)[i];
        }
    }
}
