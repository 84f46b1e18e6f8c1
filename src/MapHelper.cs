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
		// The picked config's environment id and its own id (the team environment's when it has no
		// active config) are stored in idMapEnvironment and idMapInfo.
		map.idMapEnvironment = randomMapInfo != null ? randomMapInfo.idClientMapEnvironment : mapEnv.UID;
		map.idMapInfo = randomMapInfo != null ? randomMapInfo.UID : mapEnv.UID;
		
		return map;
	}
	
	public static string GetMultiMapJson(TeamConfig teamconfig)
	{
		Map map = MapHelper.GenerateRandomMapForTeam(teamconfig);
		return MiniJSON.jsonEncode(map);
	}
}
