using System.Collections;

/// <summary>
/// The reply to a news request; its listeners receive it whole.
/// </summary>
public class NewsResponse : CommonResponse
{
    public NewsResponse() : base()
    {}
    public NewsResponse(Hashtable json) : base(json)
    {}
}
