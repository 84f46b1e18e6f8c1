using System;

/// <summary>
/// Settings of the push channel. When the server does not send its own (see
/// NetworkController.GetSocketConfig), the client connects to the production channel.
/// </summary>
public static class WebSocketConfig
{
    /// <summary>
    /// Pushes over the socket replace the polling of preferences, lobby and chat while connected.
    /// </summary>
    public static bool USE_WEBSOCKET = true;

    public static string HOST
    {
        get { return new Server().getWebsocketChannel(Server.Production); }
    }

    /// <summary>
    /// The XMPP domain: the channel's host name.
    /// </summary>
    public static string SERVER
    {
        get { return new Uri(HOST).Host; }
    }

    public static int PORT
    {
        get { return new Uri(HOST).Port; }
    }

    public static int JIDD_PEROID = 0;
}
