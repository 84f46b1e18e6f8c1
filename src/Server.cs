using UnityEngine;
using System;

public class Server
{
	/// <summary>
	/// These numbers go into the Staging URL as the host prefix and port.
	/// </summary>
	private long productionServer =2;
	private long developmentServer = 2;
    public const int Development = 0;
    public const int Staging = 1;
    public const int Production = 2;
    public const int LocalServer = 3;


    /// <summary>
    /// Maps an environment code to a websocket URL; any unknown code falls back to the Development
    /// address. When the setting GAME_SERVER_URL names the server, its channel is the same host
    /// under ws:// (wss:// for https) with the path bsock/, whatever the environment.
    /// </summary>
    public string getWebsocketChannel(int environment)
    {
        string websocketChannel = String.Empty;
        string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (!String.IsNullOrEmpty(serverUrl))
        {
            UriBuilder channel = new UriBuilder(serverUrl);
            channel.Scheme = channel.Scheme == Uri.UriSchemeHttps ? "wss" : "ws";
            channel.Path = channel.Path.TrimEnd('/') + "/bsock/";
            return channel.Uri.ToString();
        }
        switch (environment)
        {
            case Development: websocketChannel = "wss://dev.game-server.example/bsock/";
			break;
			case Staging: websocketChannel = "wss://" + developmentServer + ".game-server.example:" + productionServer + "/bsock/"; break;
			case Production: websocketChannel = "wss://r1.game-server.example/bsock/"; break;
		    case LocalServer: websocketChannel = "ws://203.0.113.10:7662"; break;
			default: websocketChannel = "wss://dev.game-server.example/bsock/"; break;
        }
        return websocketChannel;
    }
}
