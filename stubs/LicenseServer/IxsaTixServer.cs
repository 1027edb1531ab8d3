// Stand-in for the maker's licence server (IxsaTix service), written from MobileScan's calls
// (LicenseHelper.GetLizenzStrings -> IxsaTixClient, SOAP 1.1, basicHttpBinding).
// It always refuses: every GetLizenzStrings call gets a result whose Fehler says so.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenseServer
{
    public static class IxsaTixServer
    {
        public const string DefaultPrefix = "http://127.0.0.1:8733/";
        public const string Refusal = "Lizenz ungültig: Dieser Server aktiviert keine Lizenzen.";
        private const string GetLizenzStringsAction = "http://tempuri.org/IIxsaTix/GetLizenzStrings";

        private const string Response =
            "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
            "<s:Body>" +
            "<GetLizenzStringsResponse xmlns=\"http://tempuri.org/\">" +
            "<GetLizenzStringsResult>" +
            "<Fehler>" + Refusal + "</Fehler>" +
            "</GetLizenzStringsResult>" +
            "</GetLizenzStringsResponse>" +
            "</s:Body>" +
            "</s:Envelope>";

        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : DefaultPrefix;
            Start(prefix);
            Console.WriteLine($"LicenseServer hört auf {prefix}");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts the listener on the prefix and serves requests on a background thread.
        /// Stop it with Close() on the returned listener.
        /// </summary>
        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            var thread = new Thread(() => Serve(listener)) { IsBackground = true };
            thread.Start();
            return listener;
        }

        private static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Stopped or closed: the thread ends.
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // The client went away; serve the next one.
                }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                reader.ReadToEnd();
            }
            var action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
            var response = context.Response;
            if (context.Request.HttpMethod == "POST" && action == GetLizenzStringsAction)
            {
                var body = Encoding.UTF8.GetBytes(Response);
                response.StatusCode = 200;
                response.ContentType = "text/xml; charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                response.StatusCode = 404;
            }
            response.Close();
        }
    }
}
