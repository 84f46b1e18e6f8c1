/*
 * Holds a studio's name, games, tokens and game IDs as read-only properties. Its static helpers
 * build option lists for selectors, with '---' at index 0.
 */
using System.Collections.Generic;


public class Studio
{
    string _Name;
    List<string> _Games;
    List<string> _Tokens;
    List<int> _GameIDs;

    public Studio(string @name, List<string> @games, List<string> @tokens, List<int> @gameIDs)
    {
        this.Name = name;
        this.Games = games;
        this.Tokens = tokens;
        this.GameIDs = gameIDs;
    }

    public string Name
    {
        get { return _Name; }
        private set { _Name = value; }
    }

    public List<string> Games
    {
        get { return _Games; }
        private set { _Games = value; }
    }

    public List<string> Tokens
    {
        get { return _Tokens; }
        private set { _Tokens = value; }
    }

    public List<int> GameIDs
    {
        get { return _GameIDs; }
        private set { _GameIDs = value; }
    }
	
	public static string[] GetSissTeamList (List<Studio> studios) {
		if (studios == null) {
			return new string[] {"---"};
		}
		string[] studiosList = new string[studios.Count+1];
		studiosList[0] = "---";
		string i = "";
		for (int u = 0; u < studios.Count; u++) {	
			// Each later entry gets one more trailing space, so equal names stay distinct. For
			// example, studios 'A' and 'A' give '---', 'A', 'A '.
			studiosList[u+1] = studios[u].Name + i;
			i += " ";
		}
		return studiosList;          
    }
	
	public static string[] GetSissGameList (int siiss, List<Studio> studios) {
		if (studios == null || studios[siiss].Games == null) {
			return new string[] {"---"};
		}
		// siiss indexes into studios. Its games follow the same pattern of '---' first and growing
		// spaces, so entry u+1 is game u.
		string[] gamesList = new string[studios[siiss].Games.Count+1];
		gamesList[0] = "---";
		string i = "";
		for (int u = 0; u < studios[siiss].Games.Count; u++) {	
			gamesList[u+1] = studios[siiss].Games[u] + i;
			i += " ";
		}
		return gamesList;          
    }
}
