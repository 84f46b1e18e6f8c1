using UnityEngine;
using Xunit;

public class SceneTests : PlayerTest
{
	[Fact]
	public void DontDestroyOnLoadKeepsItsObjectAcrossASceneLoadAndTheRestGoes()
	{
		var kept = new GameObject("kept");
		kept.AddComponent<DontDestroyOnLoad>();
		var child = new GameObject("child");
		child.transform.parent = kept.transform;
		var dropped = new GameObject("dropped");
		string built = null;
		PlayerLoop.SceneBuilder = name => built = name;

		Application.LoadLevel("Game");
		PlayerLoop.RunFrame();

		Assert.Equal("Game", built);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(kept != null);
		Assert.True(child != null);
		Assert.True(dropped == null);
		Assert.Same(kept, GameObject.Find("kept"));
	}

	[Fact]
	public void SpawnObjectSpawnsOneCopyAtItsPlaceAsAChildOnStart()
	{
		var prefab = new GameObject("Bullet");
		prefab.AddComponent<BtnMsgClick>();
		new GameObject("inside").transform.parent = prefab.transform;
		var spawner = new GameObject("spawner").AddComponent<SpawnObject>();
		spawner.objectToSpawn = prefab;
		spawner.transform.position = new Vector3(3, 0, 4);

		PlayerLoop.RunFrame();
		PlayerLoop.RunFrame();

		Assert.Equal(1, spawner.transform.childCount);
		var spawned = spawner.transform.GetChild(0);
		Assert.Equal("Bullet(Clone)", spawned.name);
		Assert.Equal(new Vector3(3, 0, 4), spawned.position);
		Assert.NotNull(spawned.GetComponent<BtnMsgClick>());
		Assert.NotNull(spawned.Find("inside"));
		Assert.Equal(1, prefab.transform.childCount);
	}

	[Fact]
	public void SpawnObjectLeavesTheCopyAtTheRootWhenNotSpawningAsChild()
	{
		var prefab = new GameObject("Bullet");
		var spawner = new GameObject("spawner").AddComponent<SpawnObject>();
		spawner.objectToSpawn = prefab;
		spawner.spawnAsChild = false;

		PlayerLoop.RunFrame();

		Assert.Equal(0, spawner.transform.childCount);
		Assert.NotNull(GameObject.Find("Bullet(Clone)"));
	}

	[Fact]
	public void ClickMessageHidesTheButtonsParent()
	{
		var panel = new GameObject("panel");
		var button = new GameObject("button");
		button.transform.parent = panel.transform;
		button.AddComponent<BtnMsgClick>();

		button.SendMessage("OnClick");

		Assert.False(panel.activeSelf);
		Assert.False(button.activeInHierarchy);
	}

	[Fact]
	public void LookAtCamTakesTheCameraRotationEachTimeItIsEnabled()
	{
		var cam = new GameObject("cam").AddComponent<Camera>();
		cam.transform.localRotation = Quaternion.Euler(0, 90, 0);
		var go = new GameObject("billboard");
		go.SetActive(false);
		go.AddComponent<LookAtCam>().cam = cam;

		go.SetActive(true);
		Assert.Equal(Quaternion.Euler(0, 90, 0), go.transform.localRotation);

		cam.transform.localRotation = Quaternion.Euler(0, 30, 0);
		PlayerLoop.RunFrame();
		Assert.Equal(Quaternion.Euler(0, 90, 0), go.transform.localRotation);

		go.SetActive(false);
		go.SetActive(true);
		Assert.Equal(Quaternion.Euler(0, 30, 0), go.transform.localRotation);
	}

	[Fact]
	public void RealTimeLivesOnAnObjectKeptAcrossLoadsAndStepsAtMostOneSecond()
	{
		float start = RealTime.time;
		var timer = GameObject.Find("RealTimer");
		Assert.NotNull(timer);

		Application.LoadLevel("Main");
		PlayerLoop.RunFrames(3);

		Assert.True(timer != null);
		Assert.InRange(RealTime.deltaTime, 0f, 1f);
		Assert.True(RealTime.time >= start);
	}
}
