// Stand-in of the game's server: the start and the transports. One port on 127.0.0.1 serves the
// WebSocket path /sockets, the HTTP path /hossim (cookie sessionid=<device id>) and the survey
// paths /api.php/flow and /api.php/nps.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using WebSocketSharp;
using WebSocketSharp.Server;

public static class Program
{
    public const int DefaultPort = 8001;

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        string folder = args.Length > 1 ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "hospital-server");
        HttpServer server = Start(port, folder);
        Console.WriteLine($"Game server stand-in listening on 127.0.0.1:{port} (ws /sockets, http /hossim, /api.php/flow, /api.php/nps), data in {Path.GetFullPath(folder)}");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.Wait();
        server.Stop();
    }

    public static HttpServer Start(int port, string folder)
    {
        var game = new Game(new Store(folder));
        var server = new HttpServer(IPAddress.Loopback, port);
        server.Log.Output = (data, file) => { };
        server.AddWebSocketService<Socket>("/sockets", s => s.Game = game);
        server.OnPost += (s, e) =>
        {
            string body;
            using (var reader = new StreamReader(e.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string path = e.Request.Url.AbsolutePath, reply;
            if (path == "/hossim")
                reply = game.Handle("http:" + e.Request.Cookies["sessionid"]?.Value, body, false);
            else if (path == "/api.php/flow" || path == "/api.php/nps")
                reply = game.Survey(path.Substring("/api.php/".Length), body);
            else { e.Response.StatusCode = 404; return; }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            e.Response.ContentType = "application/json";
            e.Response.ContentLength64 = bytes.Length;
            e.Response.OutputStream.Write(bytes, 0, bytes.Length);
        };
        server.Start();
        return server;
    }

    // one game client's socket: each text message is a request, answered on the same socket
    public class Socket : WebSocketBehavior
    {
        public Game Game;
        protected override void OnMessage(MessageEventArgs e) { Send(Game.Handle("ws:" + ID, e.Data, true)); }
        protected override void OnClose(CloseEventArgs e) { Game.Closed("ws:" + ID); }
    }
}
