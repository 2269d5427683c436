/*
 * Starts the server on a free loopback port, sets it as HttpClient's default proxy, and starts the
 * app through Program.Start with its data and QR folders inside a fresh temp folder. Tests drive
 * the phone with Do, which sends commands one at a time, and Wait, which polls the screen or the
 * printed output. Setting Failing makes a middleware answer matching routes with a 500 JSON error;
 * DoFailing sets and clears it around one command. Restart ends the phone and starts a new one on
 * the same folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CastNet2App.Tests
{
    /// <summary>
    /// The server stand-in on a loopback port, and the app on the phone stand-in joined as example/ joins it.
    /// </summary>
    public sealed class Run : IDisposable
    {
        public readonly WebApplication Server;
        public readonly global::Server.Store Store;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "castnet-" + Guid.NewGuid().ToString("N"));
        StringWriter _text;
        TextWriter _output;
        public Platform.Phone Phone;
        /// <summary>While set, the server answers calls whose route ends with it with an error.</summary>
        public string Failing;

        public Run(Action<WebApplication> arrange = null)
        {
            // Port 0 lets the OS choose a free port; Server.Urls then holds the real address.
            Server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            arrange?.Invoke(Server);
            // Failing is read on each request, so setting it between commands takes effect at
            // once; a route matches by its ending.
            Server.Use((context, next) => Failing != null && context.Request.Path.Value.EndsWith(Failing)
                ? Results.Json(new { Message = "服务器出错" }, statusCode: 500).ExecuteAsync(context) : next());
            Server.StartAsync().Wait();
            Store = Server.Services.GetRequiredService<global::Server.Store>();
            // With the proxy set to the server, app requests reach it whatever host they name.
            HttpClient.DefaultProxy = new WebProxy(Server.Urls.First());
            Start();
        }

        public string QrFolder => Path.Combine(Folder, "qr");

        public void Start()
        {
            _text = new StringWriter();
            // Output locks this same synchronized wrapper, so a read never overlaps a write.
            _output = TextWriter.Synchronized(_text);
            Phone = Program.Start(Path.Combine(Folder, "data"), QrFolder, _output);
        }

        public void Restart()
        {
            Phone.End();
            Start();
        }

        public string Output
        {
            get { lock (_output) return _text.ToString(); }
        }

        public void Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Phone.Do(command);
                // The pause gives the app time to handle a command before the next arrives.
                Thread.Sleep(150);
            }
        }

        /// <summary>Waits until the screen shows the text (or, with inOutput, anything printed has).</summary>
        public void Wait(string text, bool inOutput = false)
        {
            // 200 tries of 50 ms give about ten seconds before the test fails with screen and
            // output.
            for (int i = 0; i < 200; i++)
            {
                if ((inOutput ? Output : Phone.Screen).Contains(text))
                    return;
                Thread.Sleep(50);
            }
            Assert.Fail("waited for \"" + text + "\", screen:\n" + Phone.Screen + "\noutput:\n" + Output);
        }

        /// <summary>Does the command while the server fails the route, and waits for the error it shows.</summary>
        public void DoFailing(string route, string command)
        {
            Failing = route;
            Do(command);
            Wait("【错误】服务器出错", true);
            // Failing is cleared only after the error has been printed.
            Failing = null;
        }

        public void Login(string user, string password, string expected, bool inOutput = false)
        {
            Wait("button 登录");
            Do("type 1 " + user, "type 2 " + password, "tap 3");
            Wait(expected, inOutput);
        }

        public void Dispose()
        {
            Phone.End();
            Server.StopAsync().Wait();
            Directory.Delete(Folder, true);
        }
    }
}
