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
