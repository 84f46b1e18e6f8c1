using UnityEngine;
using System;

public class Server
{
	/// <summary>
	/// These numbers go into the Staging URL as the host prefix and port.
	/// </summary>
	private long productionServer =2;
	private long developmentServer = 2;
    const int Development = 0;
    const int Staging = 1;
    const int Production = 2;
    const int LocalServer = 3;


    /// <summary>
    /// Maps an environment code to a websocket URL; any unknown code falls back to the Development
    /// address.
    /// </summary>
    public string getWebsocketChannel(int environment)
    {
        string websocketChannel = String.Empty;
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
