using UnityEngine;
using Xunit;

public class PrefsTests : PlayerTest
{
	[Fact]
	public void SavedPrefsAreReadBackAfterTheGameStartsAgain()
	{
		PlayerPrefsExt.SetInt("wins", 7);
		PlayerPrefsExt.SetFloat("volume", 0.5f);
		PlayerPrefsExt.SetString("nick", "hex");
		PlayerPrefsExt.Save();

		Application.persistentDataPath = DataPath;

		Assert.Equal(7, PlayerPrefsExt.GetInt("wins"));
		Assert.Equal(0.5f, PlayerPrefsExt.GetFloat("volume"));
		Assert.Equal("hex", PlayerPrefsExt.GetString("nick"));
	}

	[Fact]
	public void UnsavedPrefsAreLostAndMissingKeysGiveTheDefault()
	{
		PlayerPrefsExt.SetInt("wins", 7);
		Application.persistentDataPath = DataPath;

		Assert.False(PlayerPrefsExt.HasKey("wins"));
		Assert.Equal(3, PlayerPrefsExt.GetInt("wins", 3));
		Assert.Equal(string.Empty, PlayerPrefsExt.GetString("nick"));
	}

	[Fact]
	public void DeletedKeysAreGone()
	{
		PlayerPrefsExt.SetString("a", "1");
		PlayerPrefsExt.SetString("b", "2");
		PlayerPrefsExt.DeleteKey("a");
		Assert.False(PlayerPrefsExt.HasKey("a"));
		Assert.True(PlayerPrefsExt.HasKey("b"));
		PlayerPrefsExt.DeleteAll();
		Assert.False(PlayerPrefsExt.HasKey("b"));
	}
}
