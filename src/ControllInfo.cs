/*
 * Loads popup info from an XML text asset into controllInfoData. LoadConfig deserializes the asset
 * as InfoData with no XML resolver, so external references are not fetched. ApplyInfo then copies
 * the name and description and points the image path at the player's team picture. A null asset
 * leaves the data unchanged.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

public class ControllInfo : MonoBehaviour
{
    public TextAsset controlConfig;

    public InfoData controllInfoData;

    void Awake()
    {
        controllInfoData = new InfoData();
    }

    public void LoadConfig()
    {
        LoadConfig(controlConfig);
    }

    public void LoadConfig(TextAsset config )
    {
        if ( config != null )
        {
           XmlSerializer deserializer = new XmlSerializer(typeof(InfoData));
           TextReader reader = new StringReader(config.text);
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = null;
                InfoData data = deserializer.Deserialize(XmlReader.Create(reader, settings)) as InfoData;
                ApplyInfo(data);
            }
            finally
            {
                reader.Dispose();
            }
        }
    }

    public void ApplyInfo(InfoData data)
    {
        string teamTextureString = TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.OwnTeam)).storePicture;
        controllInfoData.Name = data.Name;
        controllInfoData.Description = data.Description;
        
        // Replaces each "image_team" followed by one digit; for example, "ui/image_team2" becomes
        // "ui/" plus the own team's storePicture.
        controllInfoData.ImageTexture = data.ImageTexture == null ? null : Regex.Replace(data.ImageTexture, @"image_team[0-9]", teamTextureString);
    } 
}
