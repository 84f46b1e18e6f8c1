using System;
using System.Collections;

/// <summary>
/// A match's chat as the server sends it: the match id, the server time of this batch (sent back as
/// "time" to get only newer messages) and the messages themselves.
/// </summary>
public class IndexResponse : CommonResponse
{
    public int id;
    public int time;
    public MessageAdd[] messages = new MessageAdd[0];

    public IndexResponse() : base()
    {}
    public IndexResponse(Hashtable json) : base(json)
    {}

    public override void FromJson(Hashtable json)
    {
        base.FromJson(json);
        if (json.Contains("id"))
        {
            id = (int)json["id"];
        }
        if (json.Contains("time"))
        {
            time = (int)json["time"];
        }
        if (json.Contains("messages"))
        {
            messages = MiniJsonExtensions.toArray<MessageAdd>((ArrayList)json["messages"]);
        }
    }

    /// <summary>
    /// One chat message: master_id is the author, created_at the time it was written, sent in
    /// seconds since 1970 (UTC).
    /// </summary>
    public class MessageAdd : JsonInterface
    {
        public int id;
        public int master_id;
        public string text;
        public DateTime created_at;

        public MessageAdd() : base() {}
        public MessageAdd(Hashtable json) : base(json) {}

        public override void FromJson(Hashtable json)
        {
            if (json.Contains("id"))
            {
                id = (int)json["id"];
            }
            if (json.Contains("master_id"))
            {
                master_id = (int)json["master_id"];
            }
            if (json.Contains("text"))
            {
                text = (string)json["text"];
            }
            if (json.Contains("created_at"))
            {
                created_at = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(json.GetLong("created_at"));
            }
        }
    }
}
