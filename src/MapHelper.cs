/// <summary>
/// Хелпер для работы с картами.
/// </summary>
public static class MapHelper 
{
	/// <summary>
	/// Возвращает случайную карту в окружении команды.
	/// </summary>
	/// <param name="team">Команда.</param>
	public static Map GenerateRandomMapForTeam(TeamConfig team)
	{
		
		Map map = new Map();
		MapEnvironment mapEnv		= team.GetRandomEnvironment();
		MapConfig randomMapInfo	= mapEnv.GetRandomHintMap();
		// The picked config's environment id (the team environment's when it has no active config)
		// is stored in idMapEnvironment, and the team environment's id is stored in idMapInfo.
		map.idMapEnvironment = randomMapInfo != null ? randomMapInfo.idClientMapEnvironment : mapEnv.UID;
		map.idMapInfo = mapEnv.UID;
		
		return map;
	}
	
	public static string GetMultiMapJson(TeamConfig teamconfig)
	{
		Map map = MapHelper.GenerateRandomMapForTeam(teamconfig);
		return MiniJSON.jsonEncode(map);
	}
}
