/*
 * Tests the toggle button through the player loop. Options and the default are set while the
 * object is inactive, and then one frame runs. The test then checks each option sprite's alpha,
 * and checks the values that OnActionChanged delivered to a receiver on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NguiTests : PlayerTest
{
	/// <summary>
	/// Records every value sent to OnActionChanged on its GameObject, in arrival order, so the test
	/// can see which choices were reported.
	/// </summary>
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
	public void ToggleButtonShowsTheChosenOptionFadingAndReportsIt()
	{
		var go = new GameObject("toggle");
		// Kept inactive until options and defaultValue are assigned, so the button's activation
		// happens with both already in place.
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
		// Showing the default at start reports nothing.
		Assert.Empty(receiver.values);

		button.Set("b");
		// A value no option carries leaves the shown option and the reported list unchanged. The
		// five frames let the alphas settle at 0 and 1.
		button.Set("nothing");
		PlayerLoop.RunFrames(5);

		Assert.Equal(0f, a.alpha);
		Assert.Equal(1f, b.alpha);
		Assert.Equal(new[] { "b" }, receiver.values);
	}
}
