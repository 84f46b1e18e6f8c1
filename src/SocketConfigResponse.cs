using System.Collections;

/// <summary>
/// Socket settings read from a server reply. A field changes only when its key is present;
/// otherwise it keeps its earlier or default value.
/// </summary>
public class SocketConfigResponse : CommonResponse {
	public string Host;
	public string Path;
	public int Port;
	public int Timeout;

	public override void FromJson(Hashtable data)
	{
		base.FromJson(data);
		if (data.Contains(AccessResponseKeys.SocketConfigResponse.PublicKeyTag))
		{
			Host = (string)data[AccessResponseKeys.SocketConfigResponse.PublicKeyTag];
		}
		if (data.Contains(AccessResponseKeys.SocketConfigResponse.SecureKeyTag))
		{
			Path = (string)data[AccessResponseKeys.SocketConfigResponse.SecureKeyTag];
		}
		if (data.Contains(AccessResponseKeys.SocketConfigResponse.IpIdxTag))
		{
			// The value must already be a boxed int; unboxing any other numeric type to int
			// throws.
			Port = (int)data[AccessResponseKeys.SocketConfigResponse.IpIdxTag];
		}
		if (data.Contains(AccessResponseKeys.SocketConfigResponse.PartIdxTag))
		{
			Timeout = (int)data[AccessResponseKeys.SocketConfigResponse.PartIdxTag];
		}
	}
}
