/*
 * Listeners added under one key through four different registration calls get a send only when
 * their parameters take its arguments. Each send is followed by asserts on the counters the other
 * listeners bump, and the finally block removes all four so the key leaves nothing behind.
 */
using Xunit;

public class BusTests : PlayerTest
{
	[Fact]
	public void ASendReachesTheListenersWhoseParametersTakeItsArguments()
	{
		const string key = "BusTests.typed";
		BaseProductConfig bought = null;
		int counts = 0, bare = 0, pairs = 0;
		Callback<BaseProductConfig> onConfig = c => bought = c;
		Callback<int> onCount = n => counts++;
		Callback onBare = () => bare++;
		Callback<GameSettings.Options, object> onOption = (o, v) => pairs += (bool)v ? 1 : 0;
		Messenger.AddListener(key, onConfig);
		EventManager.AddListener(key, onCount);
		N.AddListener(key, onBare);
		EventBus.AddEvent(key, onOption);
		try
		{
			TeamConfig team = TeamsConfig.Instance.getTeamById(2);
			MAFE.Dispatch(key, team);
			Assert.Same(team, bought);
			Assert.Equal(0, counts);
			Assert.Equal(0, bare);

			// A null sent as TeamConfig still reaches the config listener, which resets bought
			// from the team to null.
			EventManager.SendEvent<TeamConfig>(key, null);
			Assert.Null(bought);
			Assert.Equal(0, counts);

			EventMessenger.TriggerEvent(key, GameSettings.Options.SOUND_MUTE, true);
			Assert.Equal(1, pairs);
			N.Emit(key);
			Assert.Equal(1, bare);
			Assert.Equal(0, counts);
		}
		finally
		{
			Messenger.RemoveListener(key, onConfig);
			EventManager.RemoveListener(key, onCount);
			N.RemoveListener(key, onBare);
			EventBus.RemoveListener(key, onOption);
		}
		Assert.False(EventBus.Listeners.ContainsKey(key));
	}
}
