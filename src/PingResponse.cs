using System;
using System.Collections;

public class PingResponse : CommonResponse {

    /// <summary>
    /// One entry per conversation with news; empty if the reply has no "list" entry.
    /// </summary>
    public masPing[] list = new masPing[0];

    public PingResponse() : base()
    {}
    public PingResponse(Hashtable json) : base(json)
    {}

    public override void FromJson (Hashtable json)
    {
        base.FromJson (json);
        if (json.Contains("list"))
        {
            list = MiniJsonExtensions.toArray<masPing>((ArrayList)json["list"]);
        }
    }

    /// <summary>
    /// Fields keep their defaults when a key is absent; the int cast throws if "new_messages" is
    /// stored as another numeric type.
    /// </summary>
    public class masPing : JsonInterface{
        public string id;
        public string sa;
        public int new_messages;

        public masPing ():base(){}
        public masPing (Hashtable json):base(json){}

        public override void FromJson (Hashtable json)
        {
            if (json.Contains("id"))
            {
                id = json.GetString("id");
            }
            if (json.Contains("sa"))
            {
                sa = (string)json["sa"];
            }
            if (json.Contains("new_messages"))
            {
                new_messages = (int)json["new_messages"];
            }
        }

        /// <summary>
        /// Writes nothing, so this entry is read-only.
        /// </summary>
        public override void ToJsonObject (Hashtable json)
        {
        }
    }
}
