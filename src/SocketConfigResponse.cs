/*
 * Reads socket connection settings from a parsed JSON hashtable after the base response fields.
 * Each key is copied only when present, so an absent key leaves that field unchanged; the casts
 * expect strings for host and server and boxed ints for port and jiddPeroid.
 */
using System.Collections;

public class SocketConfigResponse : CommonResponse {
	public string host;
	public string server;
	public int port;
	public int jiddPeroid;

	public override void FromJson(Hashtable data)
	{
		base.FromJson(data);
		if (data.Contains(AccessResponseKeys.SocketConfigResponse.host))
		{
			host = (string)data[AccessResponseKeys.SocketConfigResponse.host];
		}
		if (data.Contains(AccessResponseKeys.SocketConfigResponse.server))
		{
			server = (string)data[AccessResponseKeys.SocketConfigResponse.server];
		}
		if (data.Contains(AccessResponseKeys.SocketConfigResponse.port))
		{
			port = (int)data[AccessResponseKeys.SocketConfigResponse.port];
		}
		if (data.Contains(AccessResponseKeys.SocketConfigResponse.jiddPeroid))
		{
			jiddPeroid = (int)data[AccessResponseKeys.SocketConfigResponse.jiddPeroid];
		}
	}
}
