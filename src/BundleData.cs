/*
 * Describes one downloadable asset bundle: its revision, cache version and server URL read from
 * JSON, plus the loaded bundle and any download in progress. Url fills the server URL's folder
 * placeholder, while StartDownload, ReleaseDownload and UnloadBundle manage the download and the
 * loaded bundle.
 */
using System;
using System.Collections;

public class BundleData: JsonInterface
{
	public int Revision;
	public int CacheVersion;
	public UnityEngine.AssetBundle LoadedBundle;
	public UnityEngine.WWW Download;
	string _serverURL;
	
	public string Url { 
		get { 
			string url = Platform.CurrentApplicationFolderPath() + "/" + Version.MajorVersion + "/"+ Version.MinorVersion;
			// For example, "[folder]/packs" becomes the application folder path, the major version
			// and the minor version joined by slashes, followed by "/packs".
			return _serverURL.Replace ("[folder]", url);
		}
	}
	
	public bool IsCached {
		get{ 
			
			UnityEngine.Debug.Log("bundle cache url = "+Url+ " version = "+CacheVersion+" version = "+UnityEngine.Caching.IsVersionCached (Url, CacheVersion));
			return UnityEngine.Caching.IsVersionCached (Url, CacheVersion);
		}
	}
	
	public void StartDownload ()
	{
		// Repeated calls reuse the running download until ReleaseDownload clears it.
		if (Download != null)
			return;
		
		Download = UnityEngine.WWW.LoadFromCacheOrDownload (Url, CacheVersion);
		
	}
	
	public void ReleaseDownload () {
		if (Download == null)
			return;
		
		Download.Dispose ();
		Download = null;		
	}
	
	public void UnloadBundle ()
	{
		if(LoadedBundle==null) return;
		// Passing true also unloads the objects already loaded from the bundle.
		LoadedBundle.Unload(true);
		LoadedBundle = null;	
	}
	#region implemented abstract members of JsonInterface
		
	public override void FromJson (Hashtable v)
	{
		// Missing keys leave the current values unchanged.
		if (v.Contains ("id"))
			Revision = MiniJsonExtensions.GetInt32 (v, "id");
		
		if (v.Contains ("bundle_url"))
			_serverURL = (string)v ["bundle_url"];
		
		
		if (v.Contains ("version"))
			CacheVersion = MiniJsonExtensions.GetInt32 (v, "version");
	}
	
	public override void ToJsonObject (Hashtable v)
	{		
		v ["id"] = Revision;
		v ["bundle_url"] = _serverURL;
		v ["version"] = CacheVersion;
	}
	#endregion
}
