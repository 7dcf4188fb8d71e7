/*
 * Works as the xUnit class fixture behind JobTests. It picks a free loopback port, runs run.sh
 * with PORT set to it, and waits until /Home/about answers. Each Client call gives a new
 * HttpClient with its own cookie container, based at that address. The static Get and Post block
 * on the async calls. Get turns a failed request into null, while Post returns where redirects
 * ended together with the body. Dispose stops the started process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    // Starts the program with its start command on a free port and a fresh database, and stops it afterwards.
    public class Site : IDisposable
    {
        /// <summary>
        /// Four levels above the folder of the test binaries, taken as the root that holds run.sh
        /// and src.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public static readonly string Database = Path.Combine(Root, "src/RoadServices/App_Data/Database1.sqlite");
        private readonly Process process;
        private readonly string address;

        public Site()
        {
            // Removing the database before start makes the program create it anew, so every run
            // starts from the same rows.
            File.Delete(Database);
            // Port 0 lets the system choose a free port. The listener is stopped at once so the
            // program can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            address = "http://127.0.0.1:" + port;
            var start = new ProcessStartInfo("bash", "run.sh") { WorkingDirectory = Root, UseShellExecute = false };
            start.EnvironmentVariables["PORT"] = port.ToString();
            process = Process.Start(start);
            var client = Client();
            // Polls up to 180 times, one second apart, while Get returns null. If the site never
            // answers, the constructor still returns and the tests fail on their own requests.
            for (var i = 0; Get(client, "/Home/about") == null && i < 180; i++)
            {
                Thread.Sleep(1000);
            }
        }

        public HttpClient Client()
        {
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(address) };
        }

        public static string Get(HttpClient client, string path)
        {
            try
            {
                // Result wraps any failure in AggregateException, including the exception for a
                // non-success status, so an error page gives null.
                return client.GetStringAsync(path).Result;
            }
            catch (AggregateException)
            {
                return null;
            }
        }

        // Posts the fields, with the shipped placeholder image to the bus forms (addBus, updateBus),
        // and answers the final path and the page after redirects.
        public static string Post(HttpClient client, string path, params string[] fields)
        {
            var form = new MultipartFormDataContent();
            // Fields alternate name and value, so an odd count would index past the end.
            for (var i = 0; i < fields.Length; i += 2)
            {
                form.Add(new StringContent(fields[i + 1]), fields[i]);
            }
            // The match is case-sensitive, so addBus and updateBus get the image and /Bus/bus does
            // not.
            if (path.EndsWith("Bus"))
            {
                form.Add(new ByteArrayContent(File.ReadAllBytes(Path.Combine(Root, "src/RoadServices/img/123.jpg"))), "image", "bus.jpg");
            }
            var response = client.PostAsync(path, form).Result;
            // After redirects the response's request message is the last request, so its path
            // shows where the post ended. Unlike Get, an error status is returned here instead of
            // throwing.
            return response.RequestMessage.RequestUri.AbsolutePath + "\n" + response.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            // Sends the default signal to the bash process started above. The first wait is for
            // kill itself, and the second for that process to exit.
            Process.Start("kill", process.Id.ToString()).WaitForExit();
            process.WaitForExit();
        }
    }
}
