using System;
using System.Collections;

public class PingResponse : CommonResponse {

    /// <summary>
    /// Stays null if the reply has no "test" entry.
    /// </summary>
    public masPing[] test;

    public PingResponse() : base()
    {}
    public PingResponse(Hashtable json) : base(json)
    {}

    public override void FromJson (Hashtable json)
    {
        base.FromJson (json);
        if (json.Contains("test"))
        {
            test = MiniJsonExtensions.toArray<masPing>((ArrayList)json["test"]);
        }
    }

    /// <summary>
    /// Fields keep their defaults when a key is absent; the int cast throws if "n" is stored as
    /// another numeric type.
    /// </summary>
    public class masPing : JsonInterface{
        public string s;
        public string sa;
        public int n;

        public masPing ():base(){}
        public masPing (Hashtable json):base(json){}

        public override void FromJson (Hashtable json)
        {
            if (json.Contains("s"))
            {
                s = (string)json["s"];
            }
            if (json.Contains("sa"))
            {
                sa = (string)json["sa"];
            }
            if (json.Contains("n"))
            {
                n = (int)json["n"];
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
