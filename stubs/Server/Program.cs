// Stand-in of the game's server: the start and the transports. One port on 127.0.0.1 serves the
// WebSocket path /sockets, the HTTP path /hossim (cookie sessionid=<device id>) and the purchase
// validation path /receiptAndroid.
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class Program
{
    public const int DefaultPort = 8001;

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        string folder = args.Length > 1 ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "hospital-server");
        HttpListener server = Start(port, folder);
        Console.WriteLine($"Game server stand-in listening on 127.0.0.1:{port} (ws /sockets, http /hossim, /api.php/flow, /api.php/nps), data in {Path.GetFullPath(folder)}");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.Wait();
        server.Stop();
    }

    public static HttpListener Start(int port, string folder)
    {
        var game = new Game(new Store(folder));
        var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try { context = await server.GetContextAsync(); } catch (Exception) { return; }
                _ = Task.Run(() => Serve(game, context));
            }
        });
        return server;
    }

    static async Task Serve(Game game, HttpListenerContext e)
    {
        string path = e.Request.Url.AbsolutePath;
        if (path == "/sockets" && e.Request.IsWebSocketRequest)
        {
            WebSocket socket = (await e.AcceptWebSocketAsync(null)).WebSocket;
            await Talk(game, "ws:" + Guid.NewGuid().ToString("N"), socket);
            return;
        }
        string body;
        using (var reader = new StreamReader(e.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        string reply = null;
        if (e.Request.HttpMethod == "POST" && path == "/hossim")
            reply = game.Handle("http:" + e.Request.Cookies["sessionid"]?.Value, body, false);
        if (reply == null)
            // the purchase validation service: billing here takes no payment, so no receipt is valid
            e.Response.StatusCode = e.Request.HttpMethod == "POST" && path == "/receiptAndroid" ? 403 : 404;
        else
        {
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            e.Response.ContentType = "application/json";
            e.Response.ContentLength64 = bytes.Length;
            e.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
        e.Response.Close();
    }

    // one game client's socket: each text message is a request, answered on the same socket, in the order they came
    static async Task Talk(Game game, string key, WebSocket socket)
    {
        var buffer = new byte[64 * 1024];
        var message = new MemoryStream();
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult part = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (part.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    break;
                }
                message.Write(buffer, 0, part.Count);
                if (!part.EndOfMessage) continue;
                string reply = game.Handle(key, Encoding.UTF8.GetString(message.ToArray()), true);
                message.SetLength(0);
                await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(reply)), WebSocketMessageType.Text, true, CancellationToken.None);
            }
        }
        catch (WebSocketException) { }
        finally { game.Closed(key); socket.Dispose(); }
    }
}
