using System.Collections;

	/// <summary>
	/// Reads the whole response body as the blitz challenge, after the common fields.
	/// </summary>
	public class BlitzIndexResponse : CommonResponse
	{
		public GameReference challenge;

		public BlitzIndexResponse() 
		{
		}

		public BlitzIndexResponse(Hashtable data) : base(data)
		{
		}
		
		public override void FromJson(Hashtable data)
		{
			base.FromJson(data);
			
			challenge = data.toObject<GameReference>();
		}
	}
