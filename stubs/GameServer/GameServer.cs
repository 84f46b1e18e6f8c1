// Stand-in for the game's server: an HTTP server on 127.0.0.1 that decodes the client's signed forms and answers each method with the JSON its response class reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GameServerStandIn;

/// <summary>
/// One run of the server. Every answer is HTTP 200 with a JSON object whose "code" is the result
/// the client reads (CommonResponse.type): the client takes an HTTP error for a lost connection, and
/// re-logs in on a "code" of 401.
/// </summary>
public sealed partial class GameServer
{
    /// <summary>The path of the push channel under the base address (Server.getWebsocketChannel).</summary>
    public const string ChannelPath = "bsock/";

    readonly HttpListener listener = new HttpListener();
    readonly Store store = new Store();
    readonly object storeLock = new object();
    readonly Dictionary<string, Func<Call, Json>> methods = new Dictionary<string, Func<Call, Json>>();
    /// <summary>Methods answered without a signed-in user.</summary>
    readonly HashSet<string> openMethods = new HashSet<string>();
    readonly PushChannel channel;
    volatile bool running;

    /// <summary>The server's address with a trailing slash, e.g. "http://127.0.0.1:5000/": the value for GAME_SERVER_URL.</summary>
    public string BaseUrl { get; private set; }
    public int Port { get; private set; }

    /// <summary>
    /// When set, a request whose version field differs answers the version-mismatch error
    /// (code 500, error CommonResponse.ErrorCode.APP_VERSION_MISMATCH). Null accepts every version.
    /// </summary>
    public string RequiredVersion { get; set; }

    /// <summary>Where each answered method is written as one line; null writes nothing.</summary>
    public TextWriter Log { get; set; }

    GameServer()
    {
        channel = new PushChannel(this);
        AddAccountMethods();
        AddGameMethods();
        AddSocialMethods();
        AddScoreMethods();
        AddShopMethods();
        LoadCatalogue();
    }

    /// <summary>Starts a server on 127.0.0.1 at the port; 0 picks a free port.</summary>
    public static GameServer Start(int port)
    {
        var server = new GameServer();
        for (int attempt = 0; ; attempt++)
        {
            int chosen = port != 0 ? port : FreePort();
            try
            {
                server.listener.Prefixes.Clear();
                server.listener.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                server.listener.Start();
                server.Port = chosen;
                break;
            }
            catch (HttpListenerException)
            {
                // A free port taken between the look-up and the start: another is tried.
                if (port != 0 || attempt >= 10) throw;
            }
        }
        server.BaseUrl = "http://127.0.0.1:" + server.Port + "/";
        server.running = true;
        Task.Run(server.Serve);
        return server;
    }

    public void Stop()
    {
        running = false;
        channel.CloseAll();
        try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    async Task Serve()
    {
        while (running)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                // The listener was stopped.
                return;
            }
            _ = Task.Run(() => Handle(context));
        }
    }

    async Task Handle(HttpListenerContext context)
    {
        try
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            if (context.Request.IsWebSocketRequest)
            {
                if (path + "/" == ChannelPath)
                {
                    await channel.Accept(context);
                }
                else
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                }
                return;
            }

            Json answer = Answer(path, ReadFields(context.Request));
            byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize<Dictionary<string, object>>(answer));
            context.Response.StatusCode = 200;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
            context.Response.Close();
        }
        catch (Exception e)
        {
            if (Log != null) Log.WriteLine("error: " + e.Message);
            try { context.Response.Abort(); } catch (Exception) { }
        }
    }

    /// <summary>
    /// The fields of a request: those of its query string and its form body, and, in place of the
    /// signed field, the fields of the original form it carries. The signature is taken as sent:
    /// its key holds the client's install token, which no request carries.
    /// </summary>
    static Dictionary<string, string> ReadFields(HttpListenerRequest request)
    {
        var fields = new Dictionary<string, string>();
        string raw = request.RawUrl ?? string.Empty;
        int query = raw.IndexOf('?');
        if (query >= 0) ParseForm(raw.Substring(query + 1), fields);
        if (request.HasEntityBody)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                ParseForm(reader.ReadToEnd(), fields);
            }
        }
        string signed;
        if (fields.TryGetValue(Tokens.SignedBody, out signed))
        {
            fields.Remove(Tokens.SignedBody);
            fields.Remove(Tokens.Signature);
            try
            {
                ParseForm(Encoding.UTF8.GetString(Convert.FromBase64String(signed)), fields);
            }
            catch (FormatException)
            {
                // Not base64: the request carries no original fields.
            }
        }
        return fields;
    }

    static void ParseForm(string text, Dictionary<string, string> into)
    {
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            into[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
    }

    Json Answer(string method, Dictionary<string, string> fields)
    {
        Json answer;
        var call = new Call(method, fields);
        string version;
        if (RequiredVersion != null && (!fields.TryGetValue(Tokens.AppVersion, out version) || version != RequiredVersion))
        {
            answer = Error(InternalServerError, AppVersionMismatch, "the client's version is not served");
        }
        else
        {
            Func<Call, Json> handler;
            if (!methods.TryGetValue(method, out handler))
            {
                answer = Error(NotFound, "unknown method " + method);
            }
            else
            {
                lock (storeLock)
                {
                    int userId;
                    if (call.ClientId != null && store.Sessions.TryGetValue(call.ClientId, out userId))
                    {
                        call.User = store.FindUser(userId);
                    }
                    if (call.User == null && !openMethods.Contains(method))
                    {
                        answer = Error(AuthRequired, "sign in first");
                    }
                    else
                    {
                        try
                        {
                            answer = handler(call);
                            AnnounceQuests(call, answer);
                        }
                        catch (Exception e)
                        {
                            answer = Error(InternalServerError, e.Message);
                        }
                    }
                }
            }
        }
        if (Log != null) Log.WriteLine(method + " -> " + answer["code"]);
        return answer;
    }

    void Add(string method, Func<Call, Json> handler) { methods[method] = handler; }

    void AddOpen(string method, Func<Call, Json> handler)
    {
        methods[method] = handler;
        openMethods.Add(method);
    }

    // The result codes the client reads (CommonResponse's constants).
    internal const int Ok = 200;
    internal const int NameTaken = 300;
    internal const int PartialContent = 206;
    internal const int NotModified = 304;
    internal const int Forbidden = 403;
    internal const int AuthRequired = 401;
    internal const int NotFound = 404;
    internal const int NotAcceptable = 406;
    internal const int Conflict = 409;
    internal const int InternalServerError = 500;
    /// <summary>CommonResponse.ErrorCode.APP_VERSION_MISMATCH, sent under "error" with code 500.</summary>
    internal const int AppVersionMismatch = 3;

    static Json Answer(int code) { return new Json { { "code", code } }; }

    static Json Error(int code, string message) { return new Json { { "code", code }, { "message", message } }; }

    static Json Error(int code, int error, string message)
    {
        return new Json { { "code", code }, { "error", error }, { "message", message } };
    }

    static string NewToken()
    {
        return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    }

    static string Hash(string text)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty)));
    }

    /// <summary>The user's id and token, checked as the push channel's sign-in.</summary>
    internal bool CheckToken(int userId, string token)
    {
        lock (storeLock)
        {
            var user = store.FindUser(userId);
            return user != null && !string.IsNullOrEmpty(token) && user.Token == token;
        }
    }
}

/// <summary>A JSON object as the answers are built; written by System.Text.Json.</summary>
internal sealed class Json : Dictionary<string, object>
{
}

/// <summary>One request: its method, its fields, and the user signed in on its installation.</summary>
internal sealed class Call
{
    public readonly string Method;
    public readonly Dictionary<string, string> Fields;
    public User User;

    public Call(string method, Dictionary<string, string> fields)
    {
        Method = method;
        Fields = fields;
    }

    public string ClientId
    {
        get
        {
            string id;
            return Fields.TryGetValue(Tokens.ClientId, out id) && id.Length > 0 ? id : null;
        }
    }

    public bool Has(string key) { return Fields.ContainsKey(key); }

    public string Text(string key)
    {
        string value;
        return Fields.TryGetValue(key, out value) ? value : string.Empty;
    }

    public int Int(string key)
    {
        int value;
        return int.TryParse(Text(key), out value) ? value : 0;
    }
}
