/*
 * Holds a lazily created, shared credits config. LoadBlocks deserializes the current language's
 * "credits" XML text asset, with root element "CheatConfig", into a new shared instance. It
 * returns that instance's blocks.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

using System.IO;

public class CreditsConfig
{
	private static CreditsConfig instance;

	public static CreditsConfig Current
	{
		get
		{
			if (instance == null)
			{
				instance = new CreditsConfig();
			}

			return instance;
		}
	}

	[XmlArray("Blocks")]
	[XmlArrayItem("Block")]
	public List<Block> blocks = new List<Block>();




	public int GetBlocksCount()
	{
		// Reads the shared instance that Current or LoadBlocks set, so the count reflects the last
		// load.
		return instance.blocks.Count;
	}

	public List<Block> LoadBlocks()
	{
		var configFolder = string.Format("Configuration_{0}", GameSettings.Instance.getLanguage());
		var im = (ResourcesHelper.Load(configFolder+"/credits", typeof(TextAsset))) as TextAsset;
		var serializer = new XmlSerializer(typeof(CreditsConfig), new XmlRootAttribute("CheatConfig"));
		using (var reader = new StringReader(im.text))
			instance = serializer.Deserialize(reader) as CreditsConfig;

		return instance.blocks;
	}
}
