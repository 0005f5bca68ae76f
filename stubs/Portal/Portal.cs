// Stand-in for the attachment portal (not the real portal): HTTP on this machine, answering the two requests that
// dsAttachmentOpt.GetFileFromAM makes, from the files it serves (<folder>/<attachment id>/<file name>).
//  GET /api/cash-entry-documents/{id} with header X-API-Key (must equal the key, when one is given)
//      → {"result":{"url":"<base>files/{id}?response-content-disposition=attachment%3B%20filename%3D<name>&expires=..."}}
//  GET /files/{id}?... → the file's bytes.
// Unknown id: 404; wrong key: 401. Start: mono Portal.exe <folder> [port, default 8443] [key]; the program's setting
// PortalUrl is then http://127.0.0.1:<port>/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Portal
{
    public sealed class PortalZastepczy : IDisposable
    {
        readonly HttpListener sluchacz = new HttpListener();
        readonly string folder, klucz;
        public readonly string Adres;

        public PortalZastepczy(string folder, int port, string klucz = null)
        {
            this.folder = folder;
            this.klucz = klucz;
            Adres = "http://127.0.0.1:" + port + "/";
            sluchacz.Prefixes.Add(Adres);
            sluchacz.Start();
            new Thread(Obsluguj) { IsBackground = true }.Start();
        }

        void Obsluguj()
        {
            while (sluchacz.IsListening)
            {
                HttpListenerContext k;
                try { k = sluchacz.GetContext(); }
                catch (Exception) { return; }
                try { Odpowiedz(k); }
                catch (Exception ex) { Console.WriteLine("Portal: " + ex.Message); }
                finally { k.Response.Close(); }
            }
        }

        void Odpowiedz(HttpListenerContext k)
        {
            string[] czesci = k.Request.Url.AbsolutePath.Trim('/').Split('/');
            string id = czesci.Last();
            string plik = Directory.Exists(Path.Combine(folder, id)) ? Directory.GetFiles(Path.Combine(folder, id)).FirstOrDefault() : null;
            Console.WriteLine("Portal: " + k.Request.HttpMethod + " " + k.Request.Url.PathAndQuery);
            if (czesci.Length == 3 && czesci[0] == "api" && czesci[1] == "cash-entry-documents")
            {
                if (klucz != null && k.Request.Headers["X-API-Key"] != klucz) { k.Response.StatusCode = 401; return; }
                if (plik == null) { k.Response.StatusCode = 404; return; }
                string url = Adres + "files/" + id + "?response-content-disposition=attachment%3B%20filename%3D"
                    + Uri.EscapeDataString(Path.GetFileName(plik)) + "&expires=" + DateTime.UtcNow.AddMinutes(5).Ticks;
                Wyslij(k, "application/json", Encoding.UTF8.GetBytes("{\"result\":{\"url\":\"" + url + "\"}}"));
            }
            else if (czesci.Length == 2 && czesci[0] == "files" && plik != null)
                Wyslij(k, "application/octet-stream", File.ReadAllBytes(plik));
            else
                k.Response.StatusCode = 404;
        }

        static void Wyslij(HttpListenerContext k, string typ, byte[] tresc)
        {
            k.Response.ContentType = typ;
            k.Response.ContentLength64 = tresc.Length;
            k.Response.OutputStream.Write(tresc, 0, tresc.Length);
        }

        public void Dispose() => sluchacz.Close();

        public static void Main(string[] args)
        {
            if (args.Length < 1) { Console.WriteLine("Portal.exe <folder> [port] [key]"); return; }
            using (var portal = new PortalZastepczy(args[0], args.Length > 1 ? int.Parse(args[1]) : 8443, args.Length > 2 ? args[2] : null))
            {
                Console.WriteLine("Portal: " + portal.Adres + " serves " + Path.GetFullPath(args[0]));
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
