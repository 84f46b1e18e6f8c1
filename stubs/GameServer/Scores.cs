// Stand-in for the game's server: scoreboards and ranks from the games played (elo/…), the profile's level, the day's quests, and the smaller methods (achievements, missions, wheel, news, rewards, reports, push channel settings).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn;

public sealed partial class GameServer
{
    const int ScoreboardLength = 100;

    void AddScoreMethods()
    {
        Add("elo/scoreboard", call => Scoreboard(call, GeneralRanking()));
        Add("elo/scoreboard/friends", call => Scoreboard(call, FriendsRanking(call.User)));
        Add("elo/scoreboard/weekly", call => Scoreboard(call, WeeklyRanking()));
        Add("elo/rank", Ranks);
        Add("achievement/index", Trophies);
        Add("quests", DailyQuests);
        Add("mission/complete", CompleteMission);
        Add("wheel", Wheel);
        AddOpen("news", call => Answer(Ok));
        AddOpen("challenges/rewards", call => Answer(Ok));
        AddOpen("report/error", call => Answer(Ok));
        AddOpen("report/feedback", call => Answer(Ok));
        AddOpen("ws", SocketConfig);
        LoadMissionGold();
    }

    sealed class Standing
    {
        public User User;
        public int Score;
        public int Wins;
        public int Losses;
    }

    /// <summary>Every named player by Elo rating, then wins.</summary>
    List<Standing> GeneralRanking()
    {
        return store.Users.Where(u => u.IsComplete)
            .Select(u => new Standing { User = u, Score = u.Elo, Wins = u.Wins, Losses = u.Losses })
            .OrderByDescending(s => s.Score).ThenByDescending(s => s.Wins).ThenBy(s => s.User.Id).ToList();
    }

    List<Standing> FriendsRanking(User me)
    {
        var ids = new HashSet<int>(store.FriendIds(me.Id)) { me.Id };
        return GeneralRanking().Where(s => ids.Contains(s.User.Id)).ToList();
    }

    /// <summary>Every named player by the games won in the last seven days, then fewest lost.</summary>
    List<Standing> WeeklyRanking()
    {
        long since = Store.Now() - 7 * 24 * 3600;
        var week = store.Games.Where(g => g.Status == GameStatus.Finished && g.Updated >= since).ToList();
        return store.Users.Where(u => u.IsComplete)
            .Select(u => new Standing
            {
                User = u,
                Score = week.Count(g => g.WinnerId == u.Id),
                Wins = week.Count(g => g.WinnerId == u.Id),
                Losses = week.Count(g => g.Has(u.Id) && g.WinnerId != u.Id)
            })
            .OrderByDescending(s => s.Score).ThenBy(s => s.Losses).ThenBy(s => s.User.Id).ToList();
    }

    /// <summary>The user's place on the general scoreboard; 0 for a player without a name.</summary>
    int Place(User user)
    {
        return GeneralRanking().FindIndex(s => s.User == user) + 1;
    }

    /// <summary>ScoreboardResponse: the player's own entry ("UserScore") and the top of the board ("Scoreboard").</summary>
    Json Scoreboard(Call call, List<Standing> ranking)
    {
        int mine = ranking.FindIndex(s => s.User == call.User);
        Json answer = Answer(Ok);
        answer["UserScore"] = mine >= 0
            ? ScoreEntry(ranking[mine], mine + 1)
            : ScoreEntry(new Standing { User = call.User, Score = call.User.Elo, Wins = call.User.Wins, Losses = call.User.Losses }, 0);
        answer["Scoreboard"] = ranking.Take(ScoreboardLength).Select((s, i) => (object)ScoreEntry(s, i + 1)).ToList();
        return answer;
    }

    /// <summary>UserScoreboard: one entry, with the player's level and skill band as its profile has them.</summary>
    static Json ScoreEntry(Standing standing, int place)
    {
        return new Json
        {
            { Tokens.ScorePlace, place },
            { Tokens.ScoreSkillRating, standing.Score },
            { Tokens.ScoreUserName, standing.User.Nickname },
            { Tokens.ScoreWins, standing.Wins },
            { Tokens.ScoreLosses, standing.Losses },
            { "id", standing.User.Id },
            { "level", Points(standing.User) / 10 + 1 },
            { "rank", SkillBand(standing.User) }
        };
    }

    /// <summary>
    /// RanksResponse: "rank" the player's place on the general board. "ranks" holds the lower
    /// bounds of rank tiers (RankColumn); this server keeps no tier table, so the list is empty.
    /// </summary>
    Json Ranks(Call call)
    {
        Json answer = Answer(Ok);
        answer["ranks"] = new List<object>();
        answer["rank"] = Place(call.User);
        return answer;
    }

    /// <summary>
    /// Events (ChallengesConfigCacheManager.SendAchievementIncrements) or data
    /// (TutorialsConfigCacheManager): the achievement events the client registered, counted to the
    /// player. TrophiesResponse: a trophy for each event the player has counted, earned (State 1),
    /// under the event's name.
    /// </summary>
    Json Trophies(Call call)
    {
        CountAchievements(call.User, call.Has("Events") ? call.Text("Events") : call.Text("data"));
        Json answer = Answer(Ok);
        answer["Trophies"] = call.User.Achievements.Where(a => a.Value > 0).Select(a => (object)new Json { { "Code", a.Key }, { "State", 1 } }).ToList();
        return answer;
    }

    /// <summary>A JSON object of event name to count (AchievementsController.registeredEvents): each count is added to the player's.</summary>
    static void CountAchievements(User user, string events)
    {
        if (events.Length == 0) return;
        using (var document = JsonDocument.Parse(events))
        {
            foreach (var e in document.RootElement.EnumerateObject())
            {
                int had;
                user.Achievements.TryGetValue(e.Name, out had);
                user.Achievements[e.Name] = had + e.Value.GetInt32();
            }
        }
    }

    /// <summary>
    /// The day's quests (UTC), the same for every player: finish games, win games. Each counts the
    /// games the player finished that day; a quest done gives its coins once, and is announced once,
    /// as "acquiredDailyQuests" on the player's next answer (CommonResponse).
    /// </summary>
    static readonly (int Id, string Title, string Description, string Icon, bool Wins, int Target, int Coins)[] QuestKinds =
    {
        (1, "Player", "Finish two games", "Textures/DailyQuests/games", false, 2, 50),
        (2, "Winner", "Win a game", "Textures/DailyQuests/wins", true, 1, 100)
    };

    /// <summary>The quests announced done, per player: the day and the quest's id.</summary>
    readonly Dictionary<int, HashSet<(long, int)>> questsAnnounced = new Dictionary<int, HashSet<(long, int)>>();

    List<Json> Quests(User user)
    {
        long day = Store.Now() / (24 * 3600);
        var finished = store.Games.Where(g => g.Status == GameStatus.Finished && g.Has(user.Id) && g.Updated / (24 * 3600) == day).ToList();
        return QuestKinds.Select(q => new Json
        {
            { Tokens.QuestId, q.Id }, { Tokens.QuestTitle, q.Title }, { Tokens.QuestDescription, q.Description }, { Tokens.QuestIcon, q.Icon },
            { Tokens.QuestProgress, Math.Min(q.Target, finished.Count(g => !q.Wins || g.WinnerId == user.Id)) }, { Tokens.QuestTarget, q.Target },
            { Tokens.QuestReward, new Json { { Tokens.RewardCoins, q.Coins }, { Tokens.RewardElo, 0 } } }
        }).ToList();
    }

    static bool Done(Json quest) { return (int)quest[Tokens.QuestProgress] == (int)quest[Tokens.QuestTarget]; }

    /// <summary>DailyQuestsResponse: the day's quests, and the seconds left until the next day's.</summary>
    Json DailyQuests(Call call)
    {
        var quests = Quests(call.User);
        Json answer = Answer(Ok);
        answer[Tokens.QuestsCompletedCount] = quests.Count(Done);
        answer[Tokens.QuestsTotalCount] = quests.Count;
        answer[Tokens.QuestsList] = quests.Cast<object>().ToList();
        answer["server_time"] = (int)(24 * 3600 - Store.Now() % (24 * 3600));
        return answer;
    }

    /// <summary>Adds the quests the player has newly done to an answer, and gives their coins.</summary>
    void AnnounceQuests(Call call, Json answer)
    {
        if (call.User == null || !call.User.IsComplete || (int)answer["code"] != Ok) return;
        long day = Store.Now() / (24 * 3600);
        if (!questsAnnounced.TryGetValue(call.User.Id, out var announced)) questsAnnounced[call.User.Id] = announced = new HashSet<(long, int)>();
        var done = Quests(call.User).Where(q => Done(q) && announced.Add((day, (int)q[Tokens.QuestId]))).ToList();
        if (done.Count == 0) return;
        call.User.Coins += done.Sum(q => QuestKinds.First(k => k.Id == (int)q[Tokens.QuestId]).Coins);
        store.TouchProfile(call.User);
        PushProfile(call.User);
        answer["acquiredDailyQuests"] = done.Cast<object>().ToList();
    }

    /// <summary>
    /// The profile's level and XP bar (PreferencesResponse): two points a win and one a loss, a level
    /// every ten points; and the band of 100 Elo points the rating falls in, from 1.
    /// </summary>
    static void AddProgress(Json entry, User user)
    {
        int points = Points(user);
        entry["LEVEL"] = points / 10 + 1;
        entry["twoWinsPoints"] = points;
        entry["pointsPrevLevel"] = points / 10 * 10;
        entry["pointsNextLevel"] = points / 10 * 10 + 10;
        entry["skillRatingLevel"] = SkillBand(user);
    }

    static int Points(User user) { return 2 * user.Wins + user.Losses; }

    static int SkillBand(User user) { return Math.Max(1, (user.Elo - 900) / 100); }

    /// <summary>
    /// preferences: a JSON object of mission id to stars (NetworkController.CompleteMission), the best
    /// kept with the player. The stars a mission newly gains give their coins, as the game's pack data
    /// names them (its challengeReward, summed as ChallengeReward.UpdateReward sums them).
    /// MissionsCompletedResponse: postChallengeRating the coins given, which ChallengesForm shows;
    /// preChallengeRating the missions the player completed (TotalMissions); no card reward.
    /// </summary>
    Json CompleteMission(Call call)
    {
        var user = call.User;
        int coins = 0;
        try
        {
            using (var document = JsonDocument.Parse(call.Text("preferences")))
            {
                foreach (var property in document.RootElement.EnumerateObject())
                {
                    string kept;
                    int from = user.Missions.TryGetValue(property.Name, out kept) ? int.Parse(kept) : 0;
                    int to = int.Parse(property.Value.ToString());
                    int[] gold;
                    if (missionGold.TryGetValue(property.Name, out gold))
                    {
                        for (int star = from; star < to && star < gold.Length; star++) coins += gold[star];
                    }
                    user.Missions[property.Name] = Math.Max(from, to).ToString();
                }
            }
        }
        catch (Exception)
        {
            return Answer(Forbidden);
        }
        if (coins > 0 && user.CoinsBeforeMission < 0) user.CoinsBeforeMission = user.Coins;
        user.Coins += coins;
        store.TouchProfile(user);
        PushProfile(user);
        Json answer = Answer(Ok);
        answer["postChallengeRating"] = coins;
        answer["preChallengeRating"] = user.Missions.Count;
        answer["reward"] = new List<object>();
        return answer;
    }

    /// <summary>Each mission's coins for its first, second and third star, by mission id, from the game's pack data (PackListDatabaseData, under its hidden resource folder).</summary>
    readonly Dictionary<string, int[]> missionGold = new Dictionary<string, int[]>();

    void LoadMissionGold()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "_1168641787PackListDatabaseData.json");
        using (var document = JsonDocument.Parse(File.ReadAllText(path)))
        {
            foreach (var mission in document.RootElement.EnumerateArray().SelectMany(pack => pack.GetProperty("challenges").EnumerateArray()))
            {
                missionGold[mission.GetProperty("id").ToString()] = mission.GetProperty("challengeReward").GetProperty("REWARDS").EnumerateArray().Select(r => r.GetProperty("gold").GetInt32()).ToArray();
            }
        }
    }

    /// <summary>
    /// The wheel's prizes, numbered from 1 in this order: the number is the result the client's wheel
    /// turns to (WheelRotation.wheelConfig holds the prize number of each segment). Each gives coins or
    /// crystals; no paid item or VIP time is among them.
    /// </summary>
    public static readonly (string Sku, int Coins, int Crystals)[] WheelPrizes =
    {
        ("wheel_coins_50", 50, 0), ("wheel_coins_100", 100, 0), ("wheel_crystals_2", 0, 2), ("wheel_coins_250", 250, 0)
    };

    /// <summary>The prize number of each of the wheel's segments, in the order the client's wheel holds them (WheelRotation.wheelConfig).</summary>
    static readonly int[] WheelSegments = { 1, 2, 3, 4, 3, 2, 1, 2, 3, 4 };

    /// <summary>
    /// spin 1 asks for the wheel (WheelResponse), spin 0 spins it (NetworkController.GetWheelData,
    /// SM_RequestWheelFortune). Each player has one free spin a day (UTC); a spin picks one of the
    /// prizes at random, adds its coins or crystals to the player's balance and answers the prize's
    /// number. Spins are not sold, so with the day's spin used a spin is refused. Each answer names
    /// the segments' prizes (lastPrizeItems), which the wheel's slots show.
    /// </summary>
    Json Wheel(Call call)
    {
        long today = Store.Now() / (24 * 3600);
        int freeSpins = call.User.WheelSpinDay == today ? 0 : 1;
        Json answer = Answer(Ok);
        if (call.Int("spin") == 0)
        {
            if (freeSpins == 0)
            {
                return Error(NotAcceptable, "no spins left");
            }
            int number = Random.Shared.Next(WheelPrizes.Length) + 1;
            call.User.Coins += WheelPrizes[number - 1].Coins;
            call.User.Gems += WheelPrizes[number - 1].Crystals;
            call.User.WheelSpinDay = today;
            store.TouchProfile(call.User);
            PushProfile(call.User);
            freeSpins = 0;
            answer["wheelFortuneResultPosition"] = number;
        }
        answer["requestAvailableWheelFortuneFreeSpinsCount"] = freeSpins;
        answer["requestAvailableSpinCount"] = 0;
        answer["lastPrizeItems"] = WheelSegments.Select(n => WheelPrizes[n - 1].Sku).ToArray();
        return answer;
    }

    /// <summary>SocketConfigResponse: where WebSocketController signs in to the push channel.</summary>
    Json SocketConfig(Call call)
    {
        Json answer = Answer(Ok);
        answer["host"] = "ws://127.0.0.1:" + Port + "/" + ChannelPath;
        answer["server"] = PushChannel.Domain;
        answer["port"] = Port;
        answer["jiddPeroid"] = 0;
        return answer;
    }
}
