// Stand-in for the SMS gateway (not a real gateway): listens on a loopback HTTP address and, for every POST with the
// form fields `to` and `text` (as dsSerwis.wyslijSms sends them), appends one line "time to=... text=..." to a file
// and answers 200 OK. A message without `to` gets 400.
// Start: mono SmsBramka.exe [prefix, default http://127.0.0.1:8025/] [file, default $OPTIMAEDI_DB/sms.txt]; runs until
// stopped. The program's setting SmsBramkaUrl must point at it (default http://127.0.0.1:8025/sms).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace SmsBramka
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefiks = args.Length > 0 ? args[0] : "http://127.0.0.1:8025/";
            string plik = args.Length > 1 ? args[1]
                : Path.Combine(Environment.GetEnvironmentVariable("OPTIMAEDI_DB") ?? ".", "sms.txt");
            var listener = new HttpListener();
            listener.Prefixes.Add(prefiks);
            listener.Start();
            Console.WriteLine("Bramka SMS: " + prefiks + " -> " + plik);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                string tresc;
                using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) tresc = r.ReadToEnd();
                var pola = HttpUtility.ParseQueryString(tresc, Encoding.UTF8);
                bool ok = !string.IsNullOrWhiteSpace(pola["to"]);
                if (ok)
                {
                    string linia = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " to=" + pola["to"] + " text=" + pola["text"];
                    File.AppendAllText(plik, linia + Environment.NewLine);
                    Console.WriteLine("SMS: " + linia);
                }
                ctx.Response.StatusCode = ok ? 200 : 400;
                byte[] odp = Encoding.UTF8.GetBytes(ok ? "OK" : "brak numeru");
                ctx.Response.OutputStream.Write(odp, 0, odp.Length);
                ctx.Response.Close();
            }
        }
    }
}
