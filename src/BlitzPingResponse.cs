/*
 * Reads the common response fields, then queueTimer only if present. Otherwise it keeps its value,
 * zero when newly built.
 */
using System.Collections;

	public class BlitzPingResponse : CommonResponse
	{
		public int queueTimer;

		public BlitzPingResponse() 
		{
		}

		public BlitzPingResponse(Hashtable data) : base(data)
		{
		}
		
		public override void FromJson(Hashtable data)
		{
			base.FromJson(data);
			
			if (data.Contains("queueTimer")) {
				queueTimer = (int) data["queueTimer"];
			}
		}
	}
