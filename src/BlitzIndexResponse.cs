using System.Collections;

	/// <summary>
	/// Reads the whole response body as the GameReference, after the common fields.
	/// </summary>
	public class BlitzIndexResponse : CommonResponse
	{
		public GameReference gameRef;

		public BlitzIndexResponse() 
		{
		}

		public BlitzIndexResponse(Hashtable data) : base(data)
		{
		}
		
		public override void FromJson(Hashtable data)
		{
			base.FromJson(data);
			
			gameRef = data.toObject<GameReference>();
		}
	}
