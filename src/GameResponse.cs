/// <summary>
/// Holds one match response from the server. FromJson first runs the common CommonResponse reader,
/// then copies each key that is present into its field, so an absent key leaves the field's current
/// value. The older short-named fields come from ParseKeys constants, and the match-state fields
/// come from literal keys that match their names. The reward arrives as a nested JSON string and is
/// decoded into a PlayerReward. The reward properties read that object and fall back to zero or
/// empty objects when parts are missing. NewTrophies builds its array from the reward once and
/// caches it. The deck getters map card skus to cards through ExtraCardsConfig.
/// </summary>
public class GameResponse : CommonResponse
{
    private string _rewardJSON;
    /// <summary>
    /// Backing fields for WinnerName, TotalWins, TotalDraw, Battle_result_type,
    /// Battle_result_subtype, ReturnToCampaign and vip. FromJson fills them through those setters.
    /// </summary>
    private int _totalWins;
    private int _totalDraw;
    private string _winnerName;
    private string _G;
    private string _J;
    private string _RJC;
    private bool _Vir;
    /// <summary>
    /// Filled by FromJson from ParseKeys entries whose names do not match the fields one to one,
    /// for example G2SN from ParseKeys.O and R from ParseKeys.P. Check the reader before renaming
    /// either side.
    /// </summary>
    public int G2SN;
    public int R;
    public string H;
    public string S;
    public int W;
    public int L;
    public int D;
    public int P;
    public int Q;
    public int M;
    /// <summary>
    /// Both stay null until their ParseKeys arrays arrive. CardDeckSelection and CardDeck turn them
    /// into Card arrays.
    /// </summary>
    public CardProfile[] CardProfileDeckSelection;
    public CardProfile[] CardProfileDeck;
    /// <summary>
    /// isOpponentCard searches OpponentCards by InstanceId. Cards is read from ParseKeys.E.
    /// </summary>
    public PlayerToken[] OpponentCards;
    public PlayerToken[] Cards;
    public int ANB;
    public int EIT;
    /// <summary>
    /// Parsed from the ParseKeys.TMH object when it is present.
    /// </summary>
    public BlitzTimers Timers;
    /// <summary>
    /// CSSTotal and CSSLast are read from the literal keys "CSSTotal" and "HCS"; the other CSS
    /// fields are read from ParseKeys entries.
    /// </summary>
    public int CSSTotal;
    public int CSSPlaced;
    public int CSSDeck;
    public GameActionData[] Actions;
    public int CSSLast;
    public int FEC;
    /// <summary>
    /// A server value of -1 is stored as int.MaxValue at the end of the ParseKeys part of FromJson.
    /// </summary>
    public int AEB;

    /// <summary>
    /// Cache for NewTrophies. Null means it has not been built yet, and the ReceivedReward setter
    /// sets it back to null.
    /// </summary>
    private TrophyDetails[] trophies;

    // The state of the match as the server keeps it.
    public int numberOfActions;
    /// <summary>1 when the player has won, -1 when lost, 0 while the match goes on.</summary>
    public int winner;
    /// <summary>0 while the opponent is to move.</summary>
    public int eligibleMoveForCurrentUser;
    /// <summary>
    /// These are read with bool casts, so the server must send JSON booleans. A number under these
    /// keys makes the cast throw.
    /// </summary>
    public bool isFirstPlayer;
    public bool isMainGamer;
    /// <summary>
    /// Team ids read through GetInt; they stay 0 when the keys are absent.
    /// </summary>
    public int teamId;
    public int opponentTeamId;
    /// <summary>JSON of the player's and the opponent's Hand.</summary>
    public string hand;
    public string opponentHand;
    /// <summary>JSON of the Map the round started on, and of the Map after the last turn.</summary>
    public string currentRoundDataMap;
    public string turnData;
    /// <summary>
    /// Kept as the raw string from the response; no parsing happens here.
    /// </summary>
    public string statsEvents;
    /// <summary>Blitz moves made so far in the turn.</summary>
    public GameActionData[] moveDataList;
    /// <summary>
    /// Read through GetInt from keys named like the fields.
    /// </summary>
    public int movesCount;
    public int maximumTimePerTurn;
    public int totalTimeLimit;
    /// <summary>
    /// Starts as an empty MatchSettings, so timeOffset reads 0 when no gameSettings key arrives.
    /// When the key is present, FromJson replaces the whole object.
    /// </summary>
    public MatchSettings gameSettings = new MatchSettings();
    public int limitedMinimumHitpoints;
    public int limitedMinimumHitpointsWhenPercentage;
    public int minHealth;
    public int gameState;
    public int needDeadArtifacts;
    /// <summary>
    /// Unlike rewards or trophiesDetails, these arrays stay null until their keys arrive, so check
    /// them before looping.
    /// </summary>
    public CardProfile[] extraCards;
    public CardProfile[] opponentExtraCards;
    public int extraCardsCount;
    public int hiddenEnemyExtraCardsCount;
    public int reinforceAmount;
    public int opponentReinforceCards;
    public int usedReinforceCards;
    /// <summary>
    /// Starts as an empty array, so a loop over rewards works when the response has no "rewards"
    /// key.
    /// </summary>
    public PlayerReward[] rewards = new PlayerReward[0];
    /// <summary>True for the player who started the game (the other one accepted it).</summary>
    public bool isInitiator;
    /// <summary>True when this player's side is shown first (TEAM_1) in the match views.</summary>
    public bool isRelativeFirst;
    /// <summary>Moves of the turn being replayed after which the blitz token switched sides; 0 when it did not.</summary>
    public int switchTokenUsedInReplayPart;
    /// <summary>Seconds a blitz turn may last, and the seconds left on the opponent's clock.</summary>
    public int turnTimeout;
    public int remainingTime;
    /// <summary>0 when extra cards are switched off for this match.</summary>
    public int extraCardsEnabled;
    /// <summary>
    /// Read through GetInt; 0 when absent.
    /// </summary>
    public int maxExtraCardsCount;
    /// <summary>Protocol version of the opponent's client.</summary>
    public int protocolVersion;
    /// <summary>Store products the opponent owns.</summary>
    public string[] opponentProducts = new string[0];
    /// <summary>The server's count of moves, its opaque match data, and whose turn it is.</summary>
    public int move;
    public string serverData;
    public string initialServerData;
    public int playerTurn;
    /// <summary>
    /// Read through GetInt from the "status" key.
    /// </summary>
    public int status;
    public int gameHashID;
    public CurrentStateEnum CurrentState;
    /// <summary>
    /// Both are kept as raw strings.
    /// </summary>
    public string winCode;
    public string code;
    /// <summary>
    /// Nullable, so it stays null when no "stamina" key arrives, which tells a missing value apart
    /// from a real 0.
    /// </summary>
    public int? stamina;
    /// <summary>
    /// Parsed straight from the "trophiesDetails" array. This is separate from NewTrophies, which
    /// is built from the reward.
    /// </summary>
    public TrophyDetails[] trophiesDetails = new TrophyDetails[0];
    /// <summary>
    /// Read with a bool cast, so the key must hold a JSON boolean.
    /// </summary>
    public bool IsSaveMode;
    public int entranceTeam;
    /// <summary>JSON of the deck and of the moves sent with a saved game.</summary>
    public string deck;
    public string moveData;
    /// <summary>
    /// Kept as raw strings, like the other JSON-carrying fields.
    /// </summary>
    public string playerProfiles;
    public string playerSelectedParams;
    public int playerRank;
    /// <summary>Goals scored less goals conceded, from this player's side: above 0 a win, below 0 a loss.</summary>
    public int goalsDiff;
    /// <summary>Coins the match earned, bonuses included.</summary>
    public int earnedCoins;
    /// <summary>Ids of the extra cards each player used in the match.</summary>
    public System.Collections.ArrayList extraCardsFirstPlayerList = new System.Collections.ArrayList();
    /// <summary>
    /// Each list holds the parser's ArrayList as it is; its elements are not converted. Both start
    /// empty so they can be enumerated when the keys are absent.
    /// </summary>
    public System.Collections.ArrayList extraCardsSecondPlayerList = new System.Collections.ArrayList();

    /// <summary>
    /// Settings of one match.
    /// </summary>
    public class MatchSettings : JsonInterface
    {
        /// <summary>Seconds added to each turn's time.</summary>
        public int timeOffset;

        /// <summary>
        /// A missing "timeOffset" leaves the current value, which is 0 for a new object.
        /// </summary>
        public override void FromJson(System.Collections.Hashtable o)
        {
            if( o.Contains( "timeOffset" ) )
                timeOffset = o.GetInt( "timeOffset" );
        }

        /// <summary>
        /// Always writes timeOffset, so a written object reads back the same value.
        /// </summary>
        public override void ToJsonObject(System.Collections.Hashtable o)
        {
            o["timeOffset"] = timeOffset;
        }
    }

    public GameResponse() { }
    /// <summary>
    /// Builds the response from an already parsed hashtable through the CommonResponse constructor.
    /// </summary>
    public GameResponse(System.Collections.Hashtable o): base(o) { }

    public string WinnerName
    {
        get { return _winnerName; }
        set { _winnerName = value; }
    }

    public int TotalWins
    {
        get { return _totalWins; }
        set { _totalWins = value; }
    }

    public int TotalDraw
    {
        get { return _totalDraw; }
        set { _totalDraw = value; }
    }

    /// <summary>
    /// Hold the raw strings from their ParseKeys entries; no parsing happens here.
    /// </summary>
    public string Battle_result_type
    {
        get { return _G; }
        set { _G = value; }
    }

    public string Battle_result_subtype
    {
        get { return _J; }
        set { _J = value; }
    }

    public string ReturnToCampaign
    {
        get { return _RJC; }
        set { _RJC = value; }
    }

    public bool vip
    {
        get { return _Vir; }
        set { _Vir = value; }
    }

    /// <summary>
    /// Builds a new array on every call. Each profile's sku gives its config, whose UID gives the
    /// card, so three profiles give three cards in the same order.
    /// </summary>
    public Card[] CardDeckSelection
    {
        get
        {
            System.Collections.Generic.List<Card> list = new System.Collections.Generic.List<Card>();
            // These getters throw if the deck array was never parsed, or if a sku has no
            // matching config, because cfg is used without a null check.
            foreach (CardProfile cp in this.CardProfileDeckSelection)
            {
                ExtraCardConfig cfg = ExtraCardsConfig.Instance.GetConfigBySKU(cp.sku);
                list.Add(ExtraCardsConfig.Instance.GetCardByUID(cfg.UID));
            }
            return list.ToArray();
        }
    }

    /// <summary>
    /// Same sku-to-card mapping as CardDeckSelection, but over CardProfileDeck. It also rebuilds on
    /// each call.
    /// </summary>
    public Card[] CardDeck
    {
        get
        {
            System.Collections.Generic.List<Card> list = new System.Collections.Generic.List<Card>();
            foreach (CardProfile cp in this.CardProfileDeck)
            {
                ExtraCardConfig cfg = ExtraCardsConfig.Instance.GetConfigBySKU(cp.sku);
                list.Add(ExtraCardsConfig.Instance.GetCardByUID(cfg.UID));
            }
            return list.ToArray();
        }
    }

    /// <summary>
    /// Set by FromJson from the decoded reward string and by the ReceivedReward setter. Null means
    /// no reward arrived.
    /// </summary>
    private PlayerReward _RWD;//rewardJSON
    private System.Collections.Hashtable rewardTable = new System.Collections.Hashtable();
    /// <summary>
    /// With no reward the getter returns a new empty PlayerReward each time, so changes made to
    /// that object are lost. The setter also clears the trophy cache.
    /// </summary>
    public PlayerReward ReceivedReward
    {
        get { return ( this._RWD == null ) ? new PlayerReward() : this._RWD; }
        set { this._RWD = value; trophies = null; }
    }

    /// <summary>
    /// Decodes SessionJson again on each call and reads "SC" from the table under
    /// ParseKeys.PlayerReward. It gives 0 only when there is no reward or the JSON is empty.
    /// </summary>
    public int CoinsOfSessionReward
    {
        get
        {
            if( this._RWD != null && !string.IsNullOrEmpty( this._RWD.SessionJson ) )
            {
                System.Collections.Hashtable ret = MiniJsonExtensions.hashtableFromJson( this._RWD.SessionJson );
                // The casts throw if the inner table or its "SC" entry is missing.
                return (int)( (System.Collections.Hashtable)ret[ParseKeys.PlayerReward] )["SC"];
            }
            return 0;
        }
    }

    /// <summary>
    /// 0 when either the reward or its Currency is null.
    /// </summary>
    public int Gold
    {
        get
        {
            return ( this._RWD != null && this._RWD.Currency != null ) ? this._RWD.Currency.Gold : 0;
        }
    }

    /// <summary>
    /// Returns the reward's own list, not a copy, so changes to it reach the reward. With no list,
    /// a new empty one is returned.
    /// </summary>
    public System.Collections.ArrayList RewardCardProfile
    {
        get
        {
            return ( this._RWD == null || this._RWD.CardProfileDeck == null ) ? new System.Collections.ArrayList() : this._RWD.CardProfileDeck;
        }
    }

    /// <summary>
    /// Reads the reward's CardProfileDeckSelection list; it is the same object, or a new empty list
    /// when absent.
    /// </summary>
    public System.Collections.ArrayList RewardChestProfile
    {
        get
        {
            return ( this._RWD == null || this._RWD.CardProfileDeckSelection == null ) ? new System.Collections.ArrayList() : this._RWD.CardProfileDeckSelection;
        }
    }

    /// <summary>
    /// With no reward or Elo, a new empty RewardElo is returned on each call.
    /// </summary>
    public RewardElo RewardPlayerElo
    {
        get
        {
            return ( this._RWD == null || this._RWD.Elo == null ) ? new RewardElo() : this._RWD.Elo;
        }
    }

    /// <summary>
    /// Falls back to a new empty RewardExpirience in the same way.
    /// </summary>
    public RewardExpirience RewardPlayerExpirience
    {
        get
        {
            return ( this._RWD == null || this._RWD.Expirience == null ) ? new RewardExpirience() : this._RWD.Expirience;
        }
    }

    public TrophyDetails[] NewTrophies
    {
        get
        {
            // Built only on the first read after a reset. Later reads return the cached array.
            if( trophies == null )
            {
                BetterList<TrophyDetails> details = new BetterList<TrophyDetails>();
                if( _RWD != null && _RWD.NewTrophies != null )
                {
                    // Each key of the reward's NewTrophies table is a trophy tag. The table's
                    // value for that key becomes the trophy's last timestamp. Hashtable order is
                    // not defined, so the array order is not either.
                    foreach( string uid in _RWD.NewTrophies.Keys )
                    {
                        TrophyDetails td = UserController.Instance.GetUserTrophyWithTag( uid );
                        // Tags the user has no trophy for are skipped. Two tags with one unknown
                        // give an array of one.
                        if( td != null )
                        {
                            td._LastTrophyTS = (string)_RWD.NewTrophies[uid];
                            // Each found trophy is marked as one new trophy, and the object is
                            // changed in place.
                            td.NewTrophiesCount = 1;
                            details.Add( td );
                        }
                    }
                }
                var t = details.ToArray();
                // A null from ToArray becomes an empty array, so callers always get an array.
                trophies = ( t == null ) ? new TrophyDetails[0] : t;
            }
            return trophies;
        }
    }
    #region Json methods

    public override void FromJson(System.Collections.Hashtable o)
    {
        // The common fields are read first; every read below is guarded by Contains.
        base.FromJson( o );

        if( o.Contains( ParseKeys.HDB ) )
            WinnerName = (string)o[ParseKeys.HDB];
        if( o.Contains( ParseKeys.W ) )
            TotalWins = (int)o[ParseKeys.W];
        // TotalDraw is read from ParseKeys.Location; the key names in this block do not follow the
        // field names.
        if( o.Contains( ParseKeys.Location ) )
            TotalDraw = (int)o[ParseKeys.Location];
        if( o.Contains( ParseKeys.HIM ) )
            Battle_result_type = (string)o[ParseKeys.HIM];
        if( o.Contains( ParseKeys.HMO ) )
            Battle_result_subtype = (string)o[ParseKeys.HMO];
        if( o.Contains( ParseKeys.HNI ) )
            ReturnToCampaign = (string)o[ParseKeys.HNI];
        // The vip flag is read with a bool cast from ParseKeys.R.
        if( o.Contains( ParseKeys.R ) )
            vip = (bool)o[ParseKeys.R];

        if( o.Contains( ParseKeys.O ) )
            G2SN = (int)o[ParseKeys.O];
        if( o.Contains( ParseKeys.P ) )
            R = (int)o[ParseKeys.P];
        if( o.Contains( ParseKeys.Q ) )
            H = (string)o[ParseKeys.Q];
        if( o.Contains( ParseKeys.S ) )
            S = (string)o[ParseKeys.S];
        if( o.Contains( ParseKeys.DEF ) )
            FEC = (int)o[ParseKeys.DEF];

        // The reward is a JSON string inside the message, so it is decoded a second time before
        // mapping to PlayerReward. This path sets _RWD directly and does not touch the trophies
        // cache, unlike the ReceivedReward setter.
        if( o.Contains( ParseKeys.x ) )
        {
            this._RWD = MiniJsonExtensions.toObject<PlayerReward>( MiniJSON.jsonDecode( (string)o[ParseKeys.x] ) as System.Collections.Hashtable );
        }

        if( o.Contains( ParseKeys.HDC ) )
            AEB = (int)o[ParseKeys.HDC];
        if( o.Contains( ParseKeys.V ) )
            L = (int)o[ParseKeys.V];
        if( o.Contains( ParseKeys.HDD ) )
            D = (int)o[ParseKeys.HDD];
        if( o.Contains( ParseKeys.HGB ) )
            Q = (int)o[ParseKeys.HGB];
        // "B" is a literal key here, not a ParseKeys constant.
        if( o.Contains( "B" ) )
            P = (int)o["B"];

        if( o.Contains( ParseKeys.ProfileUID ) )
            CardProfileDeckSelection = MiniJsonExtensions.toArray<CardProfile>((System.Collections.ArrayList)o[ParseKeys.ProfileUID]);
        if( o.Contains( ParseKeys.F8 ) )
            M = (int)o[ParseKeys.F8];
        if( o.Contains( ParseKeys.HEA ) )
            CardProfileDeck = MiniJsonExtensions.toArray<CardProfile>( (System.Collections.ArrayList)o[ParseKeys.HEA] );

        if( o.Contains( ParseKeys.J ) )
            OpponentCards = MiniJsonExtensions.toArray<PlayerToken>( (System.Collections.ArrayList)o[ParseKeys.J] );
        if( o.Contains( ParseKeys.E ) )
            Cards = MiniJsonExtensions.toArray<PlayerToken>((System.Collections.ArrayList)o[ParseKeys.E]);

        if( o.Contains( ParseKeys.HNC ) )
            ANB = (int)o[ParseKeys.HNC];
        if( o.Contains( ParseKeys.Teller ) )
            CSSDeck = (int)o[ParseKeys.Teller];
        if( o.Contains( ParseKeys.TOF ) )
            EIT = (int)o[ParseKeys.TOF];
        if( o.Contains( ParseKeys.TMH ) )
            Timers = MiniJsonExtensions.toObject<BlitzTimers>( (System.Collections.Hashtable)o[ParseKeys.TMH] );
        if( o.Contains( "CSSTotal" ) )
            CSSTotal = (int)o["CSSTotal"];
        if( o.Contains( ParseKeys.HCA ) )
            CSSPlaced = (int)o[ParseKeys.HCA];
        if( o.Contains( ParseKeys.BID ) )
            Actions = MiniJsonExtensions.toArray<GameActionData>( (System.Collections.ArrayList)o[ParseKeys.BID] );
        if( o.Contains( "HCS" ) )
            CSSLast = (int)o["HCS"];
        if( o.Contains( ParseKeys.U ) )
            W = (int)o[ParseKeys.U];
        // The check runs after all reads, so it also catches a -1 left by an earlier call: -1
        // becomes 2147483647.
        if( AEB == -1 )
        {
            AEB = int.MaxValue;
        }

        // The match state, read under the fields' own names.
        if( o.Contains( "numberOfActions" ) )
            numberOfActions = o.GetInt( "numberOfActions" );
        if( o.Contains( "winner" ) )
            winner = o.GetInt( "winner" );
        if( o.Contains( "eligibleMoveForCurrentUser" ) )
            eligibleMoveForCurrentUser = o.GetInt( "eligibleMoveForCurrentUser" );
        if( o.Contains( "isFirstPlayer" ) )
            isFirstPlayer = (bool)o["isFirstPlayer"];
        if( o.Contains( "isMainGamer" ) )
            isMainGamer = (bool)o["isMainGamer"];
        if( o.Contains( "teamId" ) )
            teamId = o.GetInt( "teamId" );
        if( o.Contains( "opponentTeamId" ) )
            opponentTeamId = o.GetInt( "opponentTeamId" );
        if( o.Contains( "hand" ) )
            hand = o.GetString( "hand" );
        if( o.Contains( "opponentHand" ) )
            opponentHand = o.GetString( "opponentHand" );
        if( o.Contains( "currentRoundDataMap" ) )
            currentRoundDataMap = o.GetString( "currentRoundDataMap" );
        if( o.Contains( "turnData" ) )
            turnData = o.GetString( "turnData" );
        if( o.Contains( "statsEvents" ) )
            statsEvents = o.GetString( "statsEvents" );
        if( o.Contains( "moveDataList" ) )
            moveDataList = MiniJsonExtensions.toArray<GameActionData>( (System.Collections.ArrayList)o["moveDataList"] );
        if( o.Contains( "movesCount" ) )
            movesCount = o.GetInt( "movesCount" );
        if( o.Contains( "maximumTimePerTurn" ) )
            maximumTimePerTurn = o.GetInt( "maximumTimePerTurn" );
        if( o.Contains( "totalTimeLimit" ) )
            totalTimeLimit = o.GetInt( "totalTimeLimit" );
        if( o.Contains( "gameSettings" ) )
            gameSettings = MiniJsonExtensions.toObject<MatchSettings>( (System.Collections.Hashtable)o["gameSettings"] );
        if( o.Contains( "limitedMinimumHitpoints" ) )
            limitedMinimumHitpoints = o.GetInt( "limitedMinimumHitpoints" );
        if( o.Contains( "limitedMinimumHitpointsWhenPercentage" ) )
            limitedMinimumHitpointsWhenPercentage = o.GetInt( "limitedMinimumHitpointsWhenPercentage" );
        if( o.Contains( "minHealth" ) )
            minHealth = o.GetInt( "minHealth" );
        if( o.Contains( "gameState" ) )
            gameState = o.GetInt( "gameState" );
        if( o.Contains( "needDeadArtifacts" ) )
            needDeadArtifacts = o.GetInt( "needDeadArtifacts" );
        if( o.Contains( "extraCards" ) )
            extraCards = MiniJsonExtensions.toArray<CardProfile>( (System.Collections.ArrayList)o["extraCards"] );
        if( o.Contains( "opponentExtraCards" ) )
            opponentExtraCards = MiniJsonExtensions.toArray<CardProfile>( (System.Collections.ArrayList)o["opponentExtraCards"] );
        if( o.Contains( "extraCardsCount" ) )
            extraCardsCount = o.GetInt( "extraCardsCount" );
        if( o.Contains( "hiddenEnemyExtraCardsCount" ) )
            hiddenEnemyExtraCardsCount = o.GetInt( "hiddenEnemyExtraCardsCount" );
        if( o.Contains( "reinforceAmount" ) )
            reinforceAmount = o.GetInt( "reinforceAmount" );
        if( o.Contains( "opponentReinforceCards" ) )
            opponentReinforceCards = o.GetInt( "opponentReinforceCards" );
        if( o.Contains( "usedReinforceCards" ) )
            usedReinforceCards = o.GetInt( "usedReinforceCards" );
        if( o.Contains( "rewards" ) )
            rewards = MiniJsonExtensions.toArray<PlayerReward>( (System.Collections.ArrayList)o["rewards"] );
        if( o.Contains( "isInitiator" ) )
            isInitiator = (bool)o["isInitiator"];
        if( o.Contains( "isRelativeFirst" ) )
            isRelativeFirst = (bool)o["isRelativeFirst"];
        if( o.Contains( "switchTokenUsedInReplayPart" ) )
            switchTokenUsedInReplayPart = o.GetInt( "switchTokenUsedInReplayPart" );
        if( o.Contains( "turnTimeout" ) )
            turnTimeout = o.GetInt( "turnTimeout" );
        if( o.Contains( "remainingTime" ) )
            remainingTime = o.GetInt( "remainingTime" );
        if( o.Contains( "extraCardsEnabled" ) )
            extraCardsEnabled = o.GetInt( "extraCardsEnabled" );
        if( o.Contains( "maxExtraCardsCount" ) )
            maxExtraCardsCount = o.GetInt( "maxExtraCardsCount" );
        if( o.Contains( "protocolVersion" ) )
            protocolVersion = o.GetInt( "protocolVersion" );
        // The parsed list becomes a string array. ToArray with typeof(string) throws if any
        // element is not a string.
        if( o.Contains( "opponentProducts" ) )
            opponentProducts = (string[])( (System.Collections.ArrayList)o["opponentProducts"] ).ToArray( typeof( string ) );
        if( o.Contains( "move" ) )
            move = o.GetInt( "move" );
        if( o.Contains( "serverData" ) )
            serverData = o.GetString( "serverData" );
        if( o.Contains( "initialServerData" ) )
            initialServerData = o.GetString( "initialServerData" );
        if( o.Contains( "playerTurn" ) )
            playerTurn = o.GetInt( "playerTurn" );
        if( o.Contains( "status" ) )
            status = o.GetInt( "status" );
        if( o.Contains( "gameHashID" ) )
            gameHashID = o.GetInt( "gameHashID" );
        if( o.Contains( "winCode" ) )
            winCode = o.GetString( "winCode" );
        if( o.Contains( "code" ) )
            code = o.GetString( "code" );
        // Gets a value only when the key is present; otherwise stamina keeps its previous state,
        // null for a new response.
        if( o.Contains( "stamina" ) )
            stamina = o.GetInt( "stamina" );
        if( o.Contains( "trophiesDetails" ) )
            trophiesDetails = MiniJsonExtensions.toArray<TrophyDetails>( (System.Collections.ArrayList)o["trophiesDetails"] );
        if( o.Contains( "IsSaveMode" ) )
            IsSaveMode = (bool)o["IsSaveMode"];
        if( o.Contains( "entranceTeam" ) )
            entranceTeam = o.GetInt( "entranceTeam" );
        if( o.Contains( "deck" ) )
            deck = o.GetString( "deck" );
        if( o.Contains( "moveData" ) )
            moveData = o.GetString( "moveData" );
        if( o.Contains( "playerProfiles" ) )
            playerProfiles = o.GetString( "playerProfiles" );
        if( o.Contains( "playerSelectedParams" ) )
            playerSelectedParams = o.GetString( "playerSelectedParams" );
        if( o.Contains( "playerRank" ) )
            playerRank = o.GetInt( "playerRank" );
        if( o.Contains( "goalsDiff" ) )
            goalsDiff = o.GetInt( "goalsDiff" );
        if( o.Contains( "earnedCoins" ) )
            earnedCoins = o.GetInt( "earnedCoins" );
        // The lists are taken as the parser built them, replacing the empty defaults.
        if( o.Contains( "extraCardsFirstPlayerList" ) )
            extraCardsFirstPlayerList = (System.Collections.ArrayList)o["extraCardsFirstPlayerList"];
        if( o.Contains( "extraCardsSecondPlayerList" ) )
            extraCardsSecondPlayerList = (System.Collections.ArrayList)o["extraCardsSecondPlayerList"];
    }

    /// <summary>True when the opponent owns the store product sku.</summary>
    public bool HasProduct(string sku)
    {
        // A linear, exact, case-sensitive match. The empty default array gives false.
        return System.Array.IndexOf( opponentProducts, sku ) >= 0;
    }

    /// <summary>
    /// Compares each token's InstanceId with uid using ordinal string equality. It gives false when
    /// OpponentCards was never parsed.
    /// </summary>
    public bool isOpponentCard(string uid)
    {
        if( this.OpponentCards == null )
        {
            return false;
        }
        // A linear scan that stops at the first match.
        foreach( PlayerToken pt in this.OpponentCards )
        {
            if( pt.InstanceId == uid )
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
