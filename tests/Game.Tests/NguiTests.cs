using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NguiTests : PlayerTest
{
	class Receiver : MonoBehaviour
	{
		public readonly List<string> values = new List<string>();
		void OnActionChanged(string value) { values.Add(value); }
	}

	static UISprite Sprite(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<UISprite>();
	}

	[Fact]
	public void ToggledObjectsFollowTheirToggleAndAGroupKeepsOneChecked()
	{
		var shown = new GameObject("shown");
		var hidden = new GameObject("hidden");
		var first = new GameObject("first");
		first.SetActive(false);
		var toggleA = first.AddComponent<UIToggle>();
		toggleA.group = 1;
		toggleA.value = true;
		var objects = first.AddComponent<UIToggledObjects>();
		objects.activate = new List<GameObject> { shown };
		objects.deactivate = new List<GameObject> { hidden };
		first.SetActive(true);
		var toggleB = new GameObject("second").AddComponent<UIToggle>();
		toggleB.group = 1;
		PlayerLoop.RunFrame();

		Assert.True(shown.activeSelf);
		Assert.False(hidden.activeSelf);

		toggleB.value = true;

		Assert.False(toggleA.value);
		Assert.False(shown.activeSelf);
		Assert.True(hidden.activeSelf);

		toggleB.value = false;
		Assert.True(toggleB.value);
	}

	[Fact]
	public void ToggleButtonShowsTheChosenOptionFadingAndReportsIt()
	{
		var go = new GameObject("toggle");
		go.SetActive(false);
		var button = go.AddComponent<UIToggleButton>();
		var receiver = go.AddComponent<Receiver>();
		var a = Sprite("a", go.transform);
		var b = Sprite("b", go.transform);
		button.options = new[] { new UIToggleOption { sprite = a, value = "a" }, new UIToggleOption { sprite = b, value = "b" } };
		button.defaultValue = "a";
		go.SetActive(true);
		PlayerLoop.RunFrame();

		Assert.Equal(1f, a.alpha);
		Assert.Equal(0f, b.alpha);
		Assert.Empty(receiver.values);

		button.Set("b");
		button.Set("nothing");
		PlayerLoop.RunFrames(5);

		Assert.Equal(0f, a.alpha);
		Assert.Equal(1f, b.alpha);
		Assert.Equal(new[] { "b" }, receiver.values);
	}

	[Fact]
	public void GlowButtonGlowsOnHoverOnlyWhileEnabled()
	{
		var go = new GameObject("button");
		go.SetActive(false);
		go.AddComponent<Collider>();
		var glowButton = go.AddComponent<UIGlowButton>();
		glowButton.glowSprite = Sprite("glow", go.transform);
		glowButton.background = Sprite("background", go.transform);
		go.SetActive(true);
		Assert.Equal(0f, glowButton.glowSprite.alpha);

		go.SendMessage("OnHover", true);
		PlayerLoop.RunFrames(10);
		Assert.Equal(1f, glowButton.glowSprite.alpha);

		go.SendMessage("OnHover", false);
		glowButton.isEnabled = false;
		PlayerLoop.RunFrames(10);
		go.SendMessage("OnHover", true);
		PlayerLoop.RunFrames(10);

		Assert.False(glowButton.isEnabled);
		Assert.Equal(0f, glowButton.glowSprite.alpha);
		Assert.Equal(0.5f, glowButton.background.alpha, 3);
	}

	[Fact]
	public void HexSpriteFillsTwoQuadsSpanningItsWidthInsideItsAtlasSprite()
	{
		var atlas = new GameObject("atlas").AddComponent<UIAtlas>();
		var material = new Material((Shader)null);
		material.mainTexture = new Texture2D(200, 100);
		atlas.spriteMaterial = material;
		atlas.spriteList.Add(new UISpriteData { name = "hex", x = 100, y = 0, width = 100, height = 100 });
		var hex = new GameObject("hex").AddComponent<UIHexSprite>();
		hex.atlas = atlas;
		hex.spriteName = "hex";
		hex.width = 100;
		hex.height = 100;
		var verts = new BetterList<Vector3>();
		var uvs = new BetterList<Vector2>();
		var cols = new BetterList<Color32>();

		hex.OnFill(verts, uvs, cols);

		Assert.Equal(8, verts.size);
		Assert.Equal(verts[3], verts[4]);
		Assert.Equal(verts[2], verts[5]);
		float minX = float.MaxValue, maxX = float.MinValue;
		for (int i = 0; i < verts.size; i++) { minX = Mathf.Min(minX, verts[i].x); maxX = Mathf.Max(maxX, verts[i].x); }
		Assert.Equal(-50f, minX, 3);
		Assert.Equal(50f, maxX, 3);
		for (int i = 0; i < uvs.size; i++) Assert.InRange(uvs[i].x, 0.5f, 1f);
	}

	[Fact]
	public void ButtonActivateSetsItsTargetOnClick()
	{
		var target = new GameObject("target");
		var button = new GameObject("button").AddComponent<UIButtonActivate>();
		button.target = target;
		button.state = false;

		button.SendMessage("OnClick");

		Assert.False(target.activeSelf);
	}
}
