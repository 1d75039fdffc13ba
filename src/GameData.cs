/*
 * Holds the logged-in player's session state in one object that the rest of the game reaches
 * through Global.Instance._GameData: currencies, regenerating action points, inventory, dimension,
 * expedition, PvP and event-invite data, and many one-shot scene flags. Several setters act on
 * each write: they refresh the top bar of the current world scene, and the gold and
 * accumulated-money setters log an analytics cohort when the value moves into a new bucket. Each
 * timed action point keeps a base count and a last-update time; its getter asks Util how many
 * points have accrued since then and how long until the next one. Init clears the per-session
 * fields before the object is reused, and the invite helpers keep two dictionaries of requests and
 * essence data in step with the open UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GameData
{
    // Account
    public int _userId = 0;
    /// <summary>
    /// Init resets this to an empty string together with the user id; the request classes copy the
    /// id, not the name, into their inputs.
    /// </summary>
    public string _userName;

    // Currency
    public Dictionary<short, GetDimensionFloorListPramOutPutData> _dimensionFloorList = new Dictionary<short, GetDimensionFloorListPramOutPutData>();
    
    /// <summary>
    /// Raw backing value. Writing this field directly skips every side effect of _gold: the cohort
    /// logging, the top-bar refresh and the gold mission progress.
    /// </summary>
    public long gold;

    /// <summary>
    /// Every write stores the value and refreshes the top bar of whichever world scene is current.
    /// A change also logs a cohort when the balance moves into a new bucket. A rise counts toward
    /// the gold mission.
    /// </summary>
    public long _gold
    {
        get { return this.gold; }
        set
        {
            // Only the cohort check depends on the value actually changing; the store, the scene
            // refresh and the mission step below run on every write, even when the value is
            // unchanged.
            if (this.gold != value)
            {
                // Maps the old balance to a bucket label: anything below 50000 is 0, each later
                // upper bound is inclusive, and anything above 50000000 is 5000. For example
                // 100000 maps to 5 and 100001 maps to 10.
                int prevCashColor = 0;
                if (this.gold < 50000) prevCashColor = 0;
                else if (this.gold <= 100000) prevCashColor = 5;
                else if (this.gold <= 300000) prevCashColor = 10;
                else if (this.gold <= 500000) prevCashColor = 30;
                else if (this.gold <= 1000000) prevCashColor = 50;
                else if (this.gold <= 3000000) prevCashColor = 100;
                else if (this.gold <= 5000000) prevCashColor = 300;
                else if (this.gold <= 10000000) prevCashColor = 500;
                else if (this.gold <= 30000000) prevCashColor = 1000;
                else if (this.gold <= 50000000) prevCashColor = 3000;
                else if (this.gold > 50000000) prevCashColor = 5000;

                int curCashColor = 0;
                // Same mapping for the new value. Going from 40000 (bucket 0) to 60000 (bucket 5)
                // changes the bucket, so gold_5 is logged; going from 60000 to 90000 stays in
                // bucket 5 and logs nothing.
                if (value < 50000) curCashColor = 0;
                else if (value <= 100000) curCashColor = 5;
                else if (value <= 300000) curCashColor = 10;
                else if (value <= 500000) curCashColor = 30;
                else if (value <= 1000000) curCashColor = 50;
                else if (value <= 3000000) curCashColor = 100;
                else if (value <= 5000000) curCashColor = 300;
                else if (value <= 10000000) curCashColor = 500;
                else if (value <= 30000000) curCashColor = 1000;
                else if (value <= 50000000) curCashColor = 3000;
                else if (value > 50000000) curCashColor = 5000;

                // Only a bucket change is reported, and always under the second cohort slot with
                // the new bucket in the label.
                if( prevCashColor != curCashColor )
                    AnalyticsIntegration.Instance.LogCustomCohort((int)CohortVariable.COHORT_2, string.Format( "gold_{0}", curCashColor ) );
            }

            // Stored before the scene refresh so that UpdateTopInfo reads the new balance.
            this.gold = value;

            // Both world scene kinds have a top bar; the current scene is cast to each, so at most
            // one of the two refreshes runs and neither runs in other scenes.
            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }

            OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
            if (otherWorldScene != null)
            {
                otherWorldScene.UpdateTopInfo();
            }

            // _beforeMoney is the last balance seen by this setter. Only increases feed the
            // Get_Gold mission: going from 1000 to 1500 sends 500 and lets UnionManager check the
            // new total, while a drop only moves the baseline. Because Init sets the baseline to
            // zero, the first balance written after Init is sent as a gain of its full amount.
            if (_beforeMoney != gold)
            {
                if (_beforeMoney < gold)
                {
                    // The gain is narrowed to int for the mission call.
                    int curruntMoney = (int)(gold - _beforeMoney);
                    WWWMissionProgress.SendProgress(DesignMission.Condition.Get_Gold, curruntMoney);

                    UnionManager.Instance.CheckHave_Gold(Global.Instance._GameData._gold);
                }

                // The baseline follows every change, up or down, so the next gain is measured from
                // the latest balance.
                _beforeMoney = gold;
            }
        }
    }

    /// <summary>
    /// Premium balance; its setter always stores the value and refreshes only a WorldScene top bar,
    /// not an OtherWorldScene one, and logs no cohort.
    /// </summary>
    private int cash;

    public int _cash
    {
        get { return this.cash; }
        set
        {
            this.cash = value;
            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }
        }
    }

    private int eventCash;
    /// <summary>
    /// Same pattern as _cash: store, then refresh the WorldScene top bar if that scene is current.
    /// </summary>
    public int _eventCash
    {
        get { return this.eventCash; }
        set
        {
            this.eventCash = value;
            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }
        }
    }

    /// <summary>
    /// Raw backing value; writing it directly skips the cohort logging in _accumCash.
    /// </summary>
    public int accumCash;
    /// <summary>
    /// Cohort buckets for accumulated cash: below 10000 is 0, upper bounds are inclusive, and
    /// anything above 10000000 is 1000. Example: 25000 maps to 1 and 30001 maps to 3, so crossing
    /// from one to the other logs cash_3 under the third cohort slot. No UI refresh happens here.
    /// </summary>
    public int _accumCash
    {
        get { return this.accumCash; }
        set
        {
            if (this.accumCash != value)
            {
                int prevCashColor = 0;
                if (this.accumCash < 10000) prevCashColor = 0;
                else if (this.accumCash <= 30000) prevCashColor = 1;
                else if (this.accumCash <= 50000) prevCashColor = 3;
                else if (this.accumCash <= 100000) prevCashColor = 5;
                else if (this.accumCash <= 300000) prevCashColor = 10;
                else if (this.accumCash <= 500000) prevCashColor = 30;
                else if (this.accumCash <= 1000000) prevCashColor = 50;
                else if (this.accumCash <= 3000000) prevCashColor = 100;
                else if (this.accumCash <= 5000000) prevCashColor = 300;
                else if (this.accumCash <= 10000000) prevCashColor = 500;
                else if (this.accumCash > 10000000) prevCashColor = 1000;

                int curCashColor = 0;
                if (value < 10000) curCashColor = 0;
                else if (value <= 30000) curCashColor = 1;
                else if (value <= 50000) curCashColor = 3;
                else if (value <= 100000) curCashColor = 5;
                else if (value <= 300000) curCashColor = 10;
                else if (value <= 500000) curCashColor = 30;
                else if (value <= 1000000) curCashColor = 50;
                else if (value <= 3000000) curCashColor = 100;
                else if (value <= 5000000) curCashColor = 300;
                else if (value <= 10000000) curCashColor = 500;
                else if (value > 10000000) curCashColor = 1000;

                // Logged only when the old and new buckets differ; the value is stored either way.
                if (prevCashColor != curCashColor)
                    AnalyticsIntegration.Instance.LogCustomCohort((int)CohortVariable.COHORT_3, string.Format( "cash_{0}", curCashColor));
            }
            this.accumCash = value;
        }
    }

    private int accumRealMoney;
    /// <summary>
    /// Uses exactly the same buckets as _accumCash and the same third cohort slot, but the label is
    /// prefixed realMoney_, so the two series in that slot differ only by prefix.
    /// </summary>
    public int _accumRealMoney
    {
        get { return this.accumRealMoney; }
        set
        {
            if (this.accumRealMoney != value)
            {
                int prevCashColor = 0;
                if (this.accumRealMoney < 10000) prevCashColor = 0;
                else if (this.accumRealMoney <= 30000) prevCashColor = 1;
                else if (this.accumRealMoney <= 50000) prevCashColor = 3;
                else if (this.accumRealMoney <= 100000) prevCashColor = 5;
                else if (this.accumRealMoney <= 300000) prevCashColor = 10;
                else if (this.accumRealMoney <= 500000) prevCashColor = 30;
                else if (this.accumRealMoney <= 1000000) prevCashColor = 50;
                else if (this.accumRealMoney <= 3000000) prevCashColor = 100;
                else if (this.accumRealMoney <= 5000000) prevCashColor = 300;
                else if (this.accumRealMoney <= 10000000) prevCashColor = 500;
                else if (this.accumRealMoney > 10000000) prevCashColor = 1000;

                int curCashColor = 0;
                if (value < 10000) curCashColor = 0;
                else if (value <= 30000) curCashColor = 1;
                else if (value <= 50000) curCashColor = 3;
                else if (value <= 100000) curCashColor = 5;
                else if (value <= 300000) curCashColor = 10;
                else if (value <= 500000) curCashColor = 30;
                else if (value <= 1000000) curCashColor = 50;
                else if (value <= 3000000) curCashColor = 100;
                else if (value <= 5000000) curCashColor = 300;
                else if (value <= 10000000) curCashColor = 500;
                else if (value > 10000000) curCashColor = 1000;

                if (prevCashColor != curCashColor)
                    AnalyticsIntegration.Instance.LogCustomCohort((int)CohortVariable.COHORT_3, string.Format("realMoney_{0}", curCashColor));
            }
            this.accumRealMoney = value;
        }
    }

    public Currency _currency = new Currency();

    // ActionPoint
    private short actionPoint = 0;

    /// <summary>
    /// Plain stored count with no regeneration logic; each write refreshes the WorldScene top bar.
    /// </summary>
    public short _actionPoint
    {
        get { return this.actionPoint; }
        set
        {
            this.actionPoint = value;
            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }
        }
    }
    
    /// <summary>
    /// Count as of _pvpActionPointUpdateTime. The public property adds whatever has regenerated
    /// since that time, so this field and that time must describe the same moment.
    /// </summary>
    [NonSerialized]
    private short pvpActionPoint = 0;
    public DateTime _pvpActionPointUpdateTime;
    public short _pvpActionPoint
    {
        // The getter never writes back: each read recomputes the base count plus the points Util
        // reports since the update time, so repeated reads stay consistent until the setter or the
        // time changes.
        get {
            short getCount = 0;
            DateTime getTime = new DateTime(); ;
            // The time and base count are read through Global.Instance._GameData rather than
            // through this instance.
            Util.getPvpActionPointTime(Global.Instance._GameData._pvpActionPointUpdateTime, Global.Instance._GameData.pvpActionPoint, ref getCount, ref getTime);
            return (short)(this.pvpActionPoint + getCount);
        }
        // Sets only the base count; the update time must be set separately to match it.
        set { this.pvpActionPoint = value; }
    }

    /// <summary>
    /// Time left until the next PvP point, taken from the same Util call; its count and time
    /// outputs are discarded.
    /// </summary>
    public TimeSpan _pvpActionPointRemainTime
    {
        get
        {
            short getCount = 0;
            DateTime getTime = new DateTime(); ;
            return Util.getPvpActionPointTime(Global.Instance._GameData._pvpActionPointUpdateTime, Global.Instance._GameData.pvpActionPoint, ref getCount, ref getTime);
        }
    }

    [NonSerialized]
    private short dimensionAP = 0;

    /// <summary>
    /// Limit passed to Util.getAPJustHourTime for both the dimension point count and its remaining
    /// time.
    /// </summary>
    public int _dimensionAPMax;
    public DateTime _dimensionAPUpdateTime;
    /// <summary>
    /// Same base-count-plus-accrued pattern as the PvP points, but the accrual comes from
    /// getAPJustHourTime with _dimensionAPMax as the limit. The sum is narrowed to short.
    /// </summary>
    public short _dimensionAP
    {
        get 
         {
             short getCount = 0;
             DateTime getTime = new DateTime(); 
             Util.getAPJustHourTime(Global.Instance._GameData._dimensionAPUpdateTime, Global.Instance._GameData.dimensionAP, ref getCount, ref getTime, _dimensionAPMax);
             return (short)(this.dimensionAP + getCount);
         }
        set { this.dimensionAP = value; }
    }
    /// <summary>
    /// Remaining time from the same getAPJustHourTime call, ignoring its count output.
    /// </summary>
    public TimeSpan _dimensionAPRemainTime
    {
        get
        {
            short getCount = 0;
            DateTime getTime = new DateTime(); ;
            return Util.getAPJustHourTime(Global.Instance._GameData._dimensionAPUpdateTime, Global.Instance._GameData.dimensionAP, ref getCount, ref getTime, _dimensionAPMax);
        }
    }

    public short _dimensionLastFloor;
    public byte _dimensionLastLevel;
    public DateTime _dimensionUpdateTime;
    public bool _isGeneralStoreRefresh;
    public DateTime _createTime;
    public DateTime _lastLogoutTime;

    /// <summary>
    /// Storage multipliers: the three capacity methods below add one configured extension step per
    /// unit of these values.
    /// </summary>
    public short _characterStorageMax;
    public short _monsterStorageMax;
    public short _itemStorageMax;

    public int honorPoint;
    public int _honorPoint
    {
        get { return this.honorPoint; }
        set
        {
            this.honorPoint = value;
            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }
        }
    }

    public int _maxHonorPoint;
    public int _industryPoint;
    public int _maxIndustryPoint;
    public int _guildId;
    public string _guildName;
    public bool _isNewBossReward;
    public int _battleBeforeNewBossLevel = 0;
    public bool _isEstablishUnion;

    /// <summary>
    /// Cached leader record handed out by _myLeaderInfo; the setter replaces the whole object.
    /// </summary>
    LeaderInfo myLeaderInfo = new LeaderInfo();

    /// <summary>
    /// Every read first copies the current user id, name and honor point into the cached object, so
    /// those three fields always mirror the account; the object's other fields, such as the
    /// character and monster indexes, keep whatever was last stored.
    /// </summary>
    public LeaderInfo _myLeaderInfo
    {
        get {
            myLeaderInfo._userId = Global.Instance._GameData._userId;
            myLeaderInfo._userName = Global.Instance._GameData._userName;
            myLeaderInfo._honorPoint = Global.Instance._GameData._honorPoint;
            return myLeaderInfo;
        }
        set { this.myLeaderInfo = value; }
    }

    /// <summary>
    /// Picks the leader unit: a positive character index wins; otherwise the monster index goes to
    /// the same inventory lookup. Whatever that lookup yields is returned, null included.
    /// </summary>
    public AliveObject GetMyLeaderObject
    {
        get
        {
            AliveObject aliveObj = null;

            if (_myLeaderInfo._characterIdx > 0)
            {
                aliveObj = Global.Instance._GameData._inventory.GetCharacterData(_myLeaderInfo._characterIdx);
            }
            else
            {
                aliveObj = Global.Instance._GameData._inventory.GetCharacterData(_myLeaderInfo._monsterIdx);
            }
            return aliveObj;
        }
    }

    // Auction
    [NonSerialized]
    private short auctionActionPoint = 0;
    /// <summary>
    /// Moved forward by the _auctionActionPoint getter whenever Util reports points.
    /// </summary>
    public DateTime _auctionActionPointUpdateTime;
    /// <summary>
    /// Unlike the other point getters, this one writes back. When Util reports a positive count,
    /// that count replaces the stored value rather than being added to it, and the reported time
    /// replaces _auctionActionPointUpdateTime. Reading the property can therefore change state.
    /// </summary>
    public short _auctionActionPoint
    {
        get {
            short getCount = 0;
            DateTime getTime = new DateTime();
            Util.getAuctionActionPointTime(Global.Instance._GameData._auctionActionPointUpdateTime, Global.Instance._GameData.auctionActionPoint, ref getCount, ref getTime);
            if (0 < getCount)
            {
                auctionActionPoint = getCount;
                _auctionActionPointUpdateTime = getTime;
            }
            return auctionActionPoint;
        }
        set
        {
            this.auctionActionPoint = value;
        }
    }
    /// <summary>
    /// Computed from the stored values without the write-back of the count getter, so reading the
    /// count first can change what this returns.
    /// </summary>
    public TimeSpan _auctionActionPointRemainTime
    {
        get
        {
            short getCount = 0;
            DateTime getTime = new DateTime();
            TimeSpan getTimeSpan = Util.getAuctionActionPointTime(Global.Instance._GameData._auctionActionPointUpdateTime, Global.Instance._GameData.auctionActionPoint, ref getCount, ref getTime);
            return getTimeSpan;
        }
    }

    // Industry
    [NonSerialized]
    private short industryActionPoint = 0;
    /// <summary>
    /// Plain wrapper with no regeneration, no update time and no UI refresh.
    /// </summary>
    public short _industryActionPoint
    {
        get { return this.industryActionPoint; }
        set { this.industryActionPoint = value; }
    }

    // Explorer
    [NonSerialized]
    private int exploreActionPoint = 0;
    /// <summary>
    /// Reference time for the explore base count.
    /// </summary>
    public DateTime _exploreActionPointUpdateTime;
    /// <summary>
    /// Same base-plus-accrued pattern using Util.getExploreAPTime, with int rather than short
    /// counts; the getter does not write back.
    /// </summary>
    public int _exploreActionPoint
    {
        get
        {
            int getCount = 0;
            DateTime getTime = new DateTime();
            Util.getExploreAPTime(Global.Instance._GameData._exploreActionPointUpdateTime, Global.Instance._GameData.exploreActionPoint, ref getCount, ref getTime);
            return exploreActionPoint + getCount;
        }
        set { this.exploreActionPoint = value; }
    }
    /// <summary>
    /// Remaining time until the next explore point; the count and time outputs are discarded.
    /// </summary>
    public TimeSpan _exploreActionPointRemainTime
    {
        get
        {
            int getCount = 0;
            DateTime getTime = new DateTime();
            TimeSpan getTimeSpan = Util.getExploreAPTime(Global.Instance._GameData._exploreActionPointUpdateTime, Global.Instance._GameData.exploreActionPoint, ref getCount, ref getTime);
            return getTimeSpan;
        }
    }

    // NewBoss
    [NonSerialized]
    private int newBossAP = 0;
    /// <summary>
    /// Reference time for the new-boss base count.
    /// </summary>
    public DateTime _newBossAPTime;
    /// <summary>
    /// Base count plus what Util.getNewBossAPTime reports since _newBossAPTime; nothing is stored
    /// by the getter.
    /// </summary>
    public int _newBossAP
    {
        get
        {
            int getCount = 0;
            DateTime getTime = new DateTime();
            Util.getNewBossAPTime(Global.Instance._GameData._newBossAPTime, Global.Instance._GameData.newBossAP, ref getCount, ref getTime);
            return newBossAP + getCount;
        }
        set { this.newBossAP = value; }
    }

    public TimeSpan _newBossAPRemainTime
    {
        get
        {
            int getCount = 0;
            DateTime getTime = new DateTime();
            TimeSpan getTimeSpan = Util.getNewBossAPTime(Global.Instance._GameData._newBossAPTime, Global.Instance._GameData.newBossAP, ref getCount, ref getTime);
            return getTimeSpan;
        }
    }

    [NonSerialized]
    private bool pushEnable = false;
    public bool _pushEnable
    {
        get
        {
            return this.pushEnable;
        }
        set
        {
            this.pushEnable = value;
        }
    }


    /// <summary>
    /// SetGuildNewBossData updates this instance field by field rather than replacing it, so
    /// anything holding a reference sees the new values.
    /// </summary>
    public GetGuildTabNewBossPramOutPutData _newBossSchedule = new GetGuildTabNewBossPramOutPutData();

    public List<UnionQuickNoticeData> _unionNotiDataList = new List<UnionQuickNoticeData>();

    // PVP
    public bool _isBattlePVE = true;
    public bool _pushWorldBossEnable = true;
    public bool _isPvpAutoSave = true;
    /// <summary>
    /// Five is only the initial capacity; Queue grows past it as items are added.
    /// </summary>
    public Queue<long> _pvpMatchingQueue = new Queue<long>(5);
    public List<int> _pvpAiMatching = new List<int>();
    public byte _pvpRefreshCount = 0;

    // Inventory
    public Inventory _inventory = new Inventory();

    // World Rumor
    public curRumor _curRumor = new curRumor();

    // Present
    public PresentBook _presentBook = null;

    /// <summary>
    /// Nested holder for the current rumor schedule and its receive time; GameData keeps one
    /// instance in _curRumor.
    /// </summary>
    public class curRumor
    {
        public DesignRumorSchedule _rumorSchedule = null;
        public DateTime _RecvDate = new DateTime();
    }

    // Global Short Menu
    public DateTime _getNoticeTime = new DateTime(1970, 1, 1);

    // PvpRank
    public DateTime _getPvpRankTime = new DateTime();
    public PvpInfo _prevPvpInfo = new PvpInfo();
    public PvpInfo _curPvpInfo = new PvpInfo();
    
    // PvpInviteFriend
    public PvpParty _pvpParty = new PvpParty();

    // My Other World
    public bool _isGuest = false;
    public UserInfoPramOutPutData _userInfo = new UserInfoPramOutPutData();
    public UserInformationPramOutPutData _userGameInfo = new UserInformationPramOutPutData();
    public long _otherWorldIdx = 0;
    public int _otherWorldID = 0;
    public OtherWorld _OtherWorld = new OtherWorld();
    public long _otherWorldCityIdx = 0;
    public int _otherWorldCityID = 0;
    public int _focusOtherWorldTileID = 0;

    // OpenWorld
    public long _openfortressIdx = 0;
    public int _fortressNeutralizationID = 0;
    public List<FortressReward> _fortressRewardList = new List<FortressReward>();
    public List<BattleOpenRegionMonsterPramOutPutData> _fortressGetMonsterList = new List<BattleOpenRegionMonsterPramOutPutData>();

    // EventEssence
    public bool _otherWorldIsNew = false;
    /// <summary>
    /// Keyed by each request's own _idx.
    /// </summary>
    public Dictionary<long, EventEssenceRequestData> _eventEssenceInviteRequestList = new Dictionary<long, EventEssenceRequestData>(); // 초대 들어온 Request
    /// <summary>
    /// Keyed by the essence data's _idx; RemoveEventEssenceInviteRequest reaches these entries
    /// through a request's _eseenceIdx.
    /// </summary>
    public Dictionary<long, NewEssenceData> _eventEssenceInviteRequestDataList = new Dictionary<long, NewEssenceData>(); // 초대 들어온 RequestData
    /// <summary>
    /// Stamped as UTC plus nine hours whenever the full request list is replaced.
    /// </summary>
    public DateTime _eventEssenceInviteRequestTime = new DateTime();

    // GetMonster
    public PopupMonsterGet.eType _getMonsterType = PopupMonsterGet.eType.none;
    public List<long> _getMonsterIdxs = new List<long>();
    public List<int> _getMonsterIDList = new List<int>();
    public bool _missMonster = false;
    public int _missMonsterId = 0;

    // EssenceLocation
    public long _occupyDungeonIdx = 0;
    public int _occupyEssenceId = 0;
    public long _occupyEssenceCount = 0;
    public long _occupyEssenceIdx = 0;

    // ShowEffectWhenOccupy
    public long _effectAfterOccupyDungeonIdx = 0;
    public bool _isNextWorldSceneShowEffect = false;

    // DungeonEvent
    public long _dungeonEventAttackedIdx = 0;

    // OpenWorldRegionAlert
    public int _worldOpenRegionID = 0;

    // Gacha
    public int _gachaId = 0;
    public Dictionary<long, GachaCharacterParamOutputData> _gachaResultList = new Dictionary<long, GachaCharacterParamOutputData>();

    // Shop
    public PopupShop.Tab _initShopTab = PopupShop.Tab.TabPromotion;

    // ChangeScene
    public bool _isGotoGatcha = false;
    public bool _isHonorChange = false;
    public bool _isFirstHonorUp = false;
    public int _prevHonorPoint = 0;
    public bool _isRankChange = false;
    public int _prevRankPoint = 0;
    public int _curRankPoint = 0;
    public int _worldMapTopInstanceMsg = 0;
    public bool _isWorldPvpPopup = false;

    // Expedition
    public bool _isExepdition = false;
    public ExpeditionInfo _expeditionInfo = new ExpeditionInfo();

    // ExpeditionQuick
    public bool _isExpeditionQuick = false;
    public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();
    public int _expeditionQuick_dungeonId = 0;
    public string _expeditionQuick_userName = string.Empty;
    public int _expeditionQuick_honorPoint = 0;

    public string _aosPublicKey = string.Empty;
    public string _aosPayLoad = string.Empty;

    // Current KingdomPoint
    public bool _newIndustryPoint = false;
    public int _isWorldGuildDetailPopup = 0;

    // Other World 
    public bool _isOtherWorldFromIncomeRanking = false;
    public bool _isOtherWorldFromLevelRanking = false;    
    public bool _isFirstWorld = true;

    // Explorer
    public List<SupplierQuickNoticeData> _supplierQuickNoticeData = new List<SupplierQuickNoticeData>();

    // Mission
    public List<MissionQuickNoticeData> _missionQuickNoticeData = new List<MissionQuickNoticeData>();

    // Money History
    public long _beforeMoney = 0;

    // BattleLoseTutorial
    public bool _isBattleLoseTutorial = false;

    // World Last View
    public float _lastWorldScale = -1f;
    /// <summary>
    /// Init restores this to Vector3.zero and the scale to -1.
    /// </summary>
    public Vector3 _lastWorldPos = Vector3.zero;

    // Dimension
    public List<Item> _dimensionRewardList = new List<Item>();
    
    public int _lastDimensionFloor = 0;
    public int _openDimensionFloor = 0;

    public bool _isDimension = false;
    public bool _dimensionFirstFloor = false;

    
    public int _curDimensionEventID = 0;

    public bool _isAutoPVP = false;
    public bool _isAutoPVPStart = false;
    /// <summary>
    /// The auto-PvP flags and result counters are reset together by ResetAutoPVP.
    /// </summary>
    public int _autoPVPCount = 0;
    public int _autoPVPWinCount = 0;
    public int _autoPVPLoseCount = 0;
    public int _autoPVPDrawCount = 0;

    public bool _isCheckDimensionPlay = false;
    public bool _isAutoDimensionPlay = false;
    public int _autoDimensionPlayCount = 0;
    /// <summary>
    /// Cleared with the other auto-play counters in ResetAutoDimensionPlay.
    /// </summary>
    public int _autoCurDimensionPlayCount = 0;
    public Dictionary<int, Item> _sumDimensionRewardList = new Dictionary<int, Item>();
    
    public bool _isDimensionEventCube = false;
    public int _playDimensionCubeID = 0;
    public int _dimensionCubeAP = 0;
    public DayOfWeek _dimensionCubePlayWeek;

    public List<int> _dimensionCompleteList = new List<int>();
    /// <summary>
    /// Only its date part is compared in CheckGetDimentionCube; the default DateTime value, year 1,
    /// makes that check true for any later day.
    /// </summary>
    public DateTime _dimensionCubeCheckTime = new DateTime();
    public List<Item> _dimensionCubeRewardList = new List<Item>();

    public short _dimensionEventCubeLastLevel = 0;
    public short _dimensionEventCubeLastPlayLevel = 0;
    /// <summary>
    /// Same role for CheckGetDimentionEventCube; Init resets it to the default DateTime.
    /// </summary>
    public DateTime _dimensionEventCubeCheckTime = new DateTime();
    public GetDimensionPramOutPutData.DimensionAPInfo _dimensionEventCubeAP = new GetDimensionPramOutPutData.DimensionAPInfo();

    // CoercionCancel
    public int _coercionCancelOccupyDungeonID = 0;
    public bool _coercionCancelOccupyDungeonWin = false;

    // CheatCancel
    public bool _isQuickExpedition = false;

    // AuctionFilter
    public AuctionFilter _auctionFilter = new AuctionFilter();

    // BattleSkip
    public bool _isBattleSkip = false;

    // CampReport
    public bool _isCheckCampReport = false;

    // 광고보상
    public Dictionary<int, long> _dungeonAdsList = new Dictionary<int, long>();

    // EventMonster
    public Dictionary<int, MonsterEventData> _monsterEventList = new Dictionary<int, MonsterEventData>();

    public List<int> _lstExpeditionQuickDungeonId = new List<int>();

    // DimensionFragment
    public int _dimensionFragmentEventID = 0;

    public List<short> _dimensionFragmentOpenRegionStage = new List<short>();
    /// <summary>
    /// Init restores 1 here, not 0.
    /// </summary>
    public short _focusDimensionFragmentStage = 1;

    public int _dimensionFragmentAfterScenario = 0;

    public GetDimensionPramOutPutData.DimensionAPInfo _dimensionFragmentAP = new GetDimensionPramOutPutData.DimensionAPInfo();
    public Dictionary<short, GetDimensionFragmentPramOutPutData> _dimensionFragmentInfo = new Dictionary<short, GetDimensionFragmentPramOutPutData>();
    public List<Item> _dimensionFragmentRewardList = new List<Item>();
    public bool[] _dimensionFragmentPurchaseBuff;
    public int _dimensionFragmentAPMax;         // 최대 AP

    /// <summary>
    /// Reads from _dimensionFragmentAP rather than a private field: the stored _apCount plus what
    /// getAPJustHourTime reports since _apTime, with _dimensionFragmentAPMax as the limit. There is
    /// no setter; change _dimensionFragmentAP to change the result.
    /// </summary>
    public short _dimensionFragmentAPCount
    {
        get
        {
            short getCount = 0;
            DateTime getTime = new DateTime();;
            Util.getAPJustHourTime(Global.Instance._GameData._dimensionFragmentAP._apTime, Global.Instance._GameData._dimensionFragmentAP._apCount, ref getCount, ref getTime, _dimensionFragmentAPMax);
            return (short)(Global.Instance._GameData._dimensionFragmentAP._apCount + getCount);
        }
    }

    /// <summary>
    /// Remaining time for the fragment points from the same Util call, ignoring its count output.
    /// </summary>
    public TimeSpan _dimensionFragmentAPRemainTime
    {
        get
        {
            short getCount = 0;
            DateTime getTime = new DateTime(); ;
            return Util.getAPJustHourTime(Global.Instance._GameData._dimensionFragmentAP._apTime, Global.Instance._GameData._dimensionFragmentAP._apCount, ref getCount, ref getTime, _dimensionFragmentAPMax);
        }
    }

    // 이벤트 초대
    public readonly InviteEssenceUserData _inviteEssenceUserData = new InviteEssenceUserData();

    // 강화실패
    public Dictionary<long, EnchantItemFailListPramOutPutData> _enchantItemFailList = new Dictionary<long, EnchantItemFailListPramOutPutData>();  // 강화 실패 캐릭터
    public Agit _agit = new Agit();

    //몬스터 도감
    public Dictionary<byte, Dictionary<int, DesignCollection.DataCollection>> _collections = new Dictionary<byte, Dictionary<int, DesignCollection.DataCollection>>();
    public List<int> _collectionRewards = new List<int>();
    public Dictionary<int, DesignCollection> _eventCollections = new Dictionary<int, DesignCollection>();

    // 칭호
    public int _titleId = 0;
    public List<int> _newTitleList = new List<int>();

    // 랜덤박스 이벤트
    public Dictionary<int, RandomboxEventPramOutPutData> _randomboxEventOpenList = new Dictionary<int, RandomboxEventPramOutPutData>();
    
    /// <summary>
    /// Starts at First; Init does not reset it.
    /// </summary>
    public BannerState _isBannerShow = BannerState.First;
    public enum BannerState
    {
        First,
        Show,
        Close
    }

    // 필터
    public byte _dungeonMonsterConditionFilter = 0;
    public byte _dungeonMonsterAttributeFilter = 0;

    /// <summary>
    /// Prepares the object for a new session. It resets the account id and name, the inventory,
    /// expedition, dimension, auto-play, other-world, fortress, invite, collection and title data,
    /// and flags held on Global and WWWExploreWorld, and calls UnionManager's clear. Fields not
    /// listed here, including the currencies and action points, keep their values until the server
    /// sets them again.
    /// </summary>
    public void Init()
    {
        Global.Instance._is53591 = false;
        WWWExploreWorld._prevExplore = false;

        _userId = 0;
        _userName = string.Empty;

        _pvpAiMatching.Clear();

        // Inventory, expedition info, agit and invite data are cleared in place, so references
        // other code holds to these objects stay valid.
        _inventory.Clear();

        _expeditionInfo.Clear();

        _getMonsterType = PopupMonsterGet.eType.none;
        _getMonsterIdxs.Clear();
        _getMonsterIDList.Clear();
        _missMonster = false;
        _missMonsterId = 0;

        _presentBook = null;

        _occupyDungeonIdx = 0;
        _occupyEssenceId = 0;
        _occupyEssenceCount = 0;
        _occupyEssenceIdx = 0;

        _effectAfterOccupyDungeonIdx = 0;
        _isNextWorldSceneShowEffect = false;

        _dungeonEventAttackedIdx = 0;

        _worldOpenRegionID = 0;

        _gachaId = 0;
        _gachaResultList.Clear();

        _initShopTab = PopupShop.Tab.TabPromotion;

        _isHonorChange = false;
        _isFirstHonorUp = false;
        _prevHonorPoint = 0;

        _isRankChange = false;
        _prevRankPoint = 0;
        _curRankPoint = 0;

        _worldMapTopInstanceMsg = 0;
        _isWorldPvpPopup = false;

        _isExepdition = false;

        _isExpeditionQuick = false;
        _rewardList.Clear();
        _expeditionQuick_dungeonId = 0;
        _expeditionQuick_userName = string.Empty;
        _expeditionQuick_honorPoint = 0;

        _newIndustryPoint = false;

        _isOtherWorldFromIncomeRanking = false;
        _isOtherWorldFromLevelRanking = false;
        _isFirstWorld = true;

        _beforeMoney = 0;

        _isBattleLoseTutorial = false;

        _lastWorldScale = -1f;
        _lastWorldPos = Vector3.zero;

        _lastDimensionFloor = 0;
        _openDimensionFloor = 0;
        _isDimension = false;
        _dimensionFirstFloor = false;

        _dimensionRewardList.Clear();
        _curDimensionEventID = 0;

        // The auto-play resets live in their own methods so they can also run outside Init.
        ResetAutoPVP();
        ResetAutoDimensionPlay();

        _isDimensionEventCube = false;
        _playDimensionCubeID = 0;
        _dimensionCubeAP = 0;
        _dimensionCompleteList.Clear();
        // Back to the default DateTime, so both daily cube checks report a new day on their first
        // use.
        _dimensionCubeCheckTime = new DateTime();
        _dimensionCubeRewardList.Clear();
        
        _dimensionEventCubeLastLevel = 0;
        _dimensionEventCubeLastPlayLevel = 0;
        _dimensionEventCubeCheckTime = new DateTime();

        _coercionCancelOccupyDungeonID = 0;
        _coercionCancelOccupyDungeonWin = false;

        _dungeonAdsList.Clear();

        _monsterEventList.Clear();

        _isQuickExpedition = false;

        _lstExpeditionQuickDungeonId.Clear();

        UnionManager.Instance.clear();

        _isGuest = false;

        _otherWorldIdx = 0;
        _otherWorldID = 0;

        _otherWorldCityIdx = 0;
        _otherWorldCityID = 0;

        _focusOtherWorldTileID = 0;

        _openfortressIdx = 0;
        _fortressNeutralizationID = 0;

        _fortressRewardList.Clear();
        _fortressGetMonsterList.Clear();

        _otherWorldIsNew = false;
        _eventEssenceInviteRequestList.Clear();
        _eventEssenceInviteRequestDataList.Clear(); 
        _randomboxEventOpenList.Clear();

        _isBattleSkip = false;

        _dungeonMonsterConditionFilter = 0;
        _dungeonMonsterAttributeFilter = 0;

        _enchantItemFailList.Clear();
        _agit.Clear();
        _battleBeforeNewBossLevel = 0;

        _dimensionFragmentEventID = 0;
        _dimensionFragmentOpenRegionStage.Clear();
        _focusDimensionFragmentStage = 1;
        _dimensionFragmentAfterScenario = 0;

        _inviteEssenceUserData.Clear();

        _collections.Clear();
        _collectionRewards.Clear();
        _eventCollections.Clear();

        _titleId = 0;
        _newTitleList.Clear();
    }

    /// <summary>
    /// Capacity is the configured default plus one extension step per unit of _characterStorageMax.
    /// Example: default 50, step 5 and a multiplier of 3 give 65. Convert.ToInt16 throws
    /// OverflowException if a config value or the sum falls outside the short range.
    /// </summary>
    public short getCharacterInventoryMax()
    {
        short defaultCharacterInventory = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("INVENTORY_DEFAULT"));
        short extendCharacterInventory = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("INVENTORY_EXTEND"));

        short invetoryMax = System.Convert.ToInt16(defaultCharacterInventory + (extendCharacterInventory * _characterStorageMax));

        return invetoryMax;
    }

    /// <summary>
    /// Full means the current count plus addCount reaches the capacity. With capacity 65 and 63
    /// held, addCount 2 gives 65 and reports full, so callers pass the number they are about to
    /// add; the default 0 asks whether the inventory is already at or over capacity.
    /// </summary>
    public bool isCharacterFull(int addCount = 0)
    {
        int maxCount = getCharacterInventoryMax();
        int count = _inventory.GetCharacterCount() + addCount;

        if( count >= maxCount )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same formula as the character capacity, using the monster config keys and
    /// _monsterStorageMax.
    /// </summary>
    public short getMonsterInventoryMax()
    {
        short defaultCharacterInventory = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("MONSTERINVENTORY_DEFAULT"));
        short extendCharacterInventory = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("MONSTERINVENTORY_EXTEND"));

        short invetoryMax = System.Convert.ToInt16(defaultCharacterInventory + (extendCharacterInventory * _monsterStorageMax));

        return invetoryMax;
    }

    /// <summary>
    /// Same at-or-over test as isCharacterFull, against the monster count and capacity.
    /// </summary>
    public bool isMonsterFull(int addCount = 0)
    {
        int maxCount = getMonsterInventoryMax();
        int count = _inventory.GetMonsterCount() + addCount;

        if (count >= maxCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same formula using the item config keys and _itemStorageMax.
    /// </summary>
    public short getItemInventoryMax()
    {
        short defaultItemInventory = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("ITEMINVENTORY_DEFAULT"));
        short extendItemInventory = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTEND"));

        short invetoryMax = System.Convert.ToInt16(defaultItemInventory + (extendItemInventory * _itemStorageMax));

        return invetoryMax;
    }

    /// <summary>
    /// Same at-or-over test against the item count and capacity.
    /// </summary>
    public bool isItemFull(int addCount = 0)
    {
        int maxCount = getItemInventoryMax();
        int count = _inventory.GetItemCount() + addCount;

        if (count >= maxCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Consumes one step of a multi-response expedition load. Steps 1 to 8 each fill a different
    /// part of _expeditionInfo; a step of 8 or higher also marks the expedition active, records its
    /// type and switches to the World scene. Steps are handled independently, so the earlier steps
    /// must already have arrived for the scene to open with complete data.
    /// </summary>
    public void SetExpeditionInfo(GetWorldUserParamOutput response)
    {
        byte step = response._step;
        byte type = response._type;

        if (step == 1)
        {
            _expeditionInfo._userId = response._otherUserId;
            _expeditionInfo._userName = response._userName;
            _expeditionInfo._honorPoint = response._honorPoint;
            _expeditionInfo._titleId = response._titleId;
        }
        else if (step == 2)
        {
            _expeditionInfo.setCharacterListData(response._charList);
        }
        else if (step == 3)
        {
            _expeditionInfo.setMonsterListData(response._monList);
        }
        else if (step == 4)
        {
            _expeditionInfo.setWorldListData(response._worldList);
        }
        else if (step == 6)
        {
            _expeditionInfo.setTownListData(response._townList);
        }
        else if (step == 7)
        {
            _expeditionInfo._townState.SetTownState(response._townState);
        }
        else if (step == 5)
        {
            // Step 5 merges the three event kinds into one DungeonEvent list, in attacked,
            // collapse, strike order, and stores it together with the dungeon list.
            List<DungeonEvent> eventList = new List<DungeonEvent>();

            foreach (DungeonEventAttacked attacked in response._attackedList)
            {
                eventList.Add(attacked);
            }

            foreach (DungeonEventCollapse collapse in response._collapseList)
            {
                eventList.Add(collapse);
            }

            foreach (DungeonEventStrike strike in response._strikeList)
            {
                eventList.Add(strike);
            }

            _expeditionInfo.setDungeonListData(response._dungeonList);
            _expeditionInfo.setDungeonEventListData(eventList);
        }
        else if (step == 8)
        {
            _expeditionInfo.setIndustryListData(response._industryList);
        }

        // Step 8 stores its industry data above before this check, so the switch happens with that
        // part in place; any step number above 8 also triggers the switch without storing
        // anything.
        if (step >= 8)
        {
            _expeditionInfo._isExpedition = true;
            _expeditionInfo._type = (ExpeditionInfo.eType)type;

            SceneDirector.ChangeScene("World", SceneDirector.LoadingType.Normal);
        }
    }

    /// <summary>
    /// Clears the auto-PvP flags and all four counters; Init calls this, and it can be called
    /// alone.
    /// </summary>
    public void ResetAutoPVP()
    {
        _isAutoPVP = false;
        _isAutoPVPStart = false;
        _autoPVPCount = 0;
        _autoPVPWinCount = 0;
        _autoPVPLoseCount = 0;
        _autoPVPDrawCount = 0;
    }

    /// <summary>
    /// Clears the auto-dimension flags and counters and empties the summed reward list.
    /// </summary>
    public void ResetAutoDimensionPlay()
    {
        _isCheckDimensionPlay = false;
        _isAutoDimensionPlay = false;
        _autoDimensionPlayCount = 0;
        _autoCurDimensionPlayCount = 0;
        _sumDimensionRewardList.Clear();
    }

    /// <summary>
    /// Compares calendar dates only. A stored time of 23:59 on one day and a curTime of 00:01 on
    /// the next are one day apart and return true; two times on the same date return false, as does
    /// a curTime dated before the stored time.
    /// </summary>
    public bool CheckGetDimentionCube(DateTime curTime)
    {
        DateTime current = new DateTime(curTime.Year, curTime.Month, curTime.Day);
        DateTime before = new DateTime(_dimensionCubeCheckTime.Year, _dimensionCubeCheckTime.Month, _dimensionCubeCheckTime.Day);

        TimeSpan t = current - before;
        if (t.Days > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Same date-only comparison against _dimensionEventCubeCheckTime.
    /// </summary>
    public bool CheckGetDimentionEventCube(DateTime curTime)
    {
        DateTime current = new DateTime(curTime.Year, curTime.Month, curTime.Day);
        DateTime before = new DateTime(_dimensionEventCubeCheckTime.Year, _dimensionEventCubeCheckTime.Month, _dimensionEventCubeCheckTime.Day);

        TimeSpan t = current - before;
        if (t.Days > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Returns the world's event only while it still matches: the event's group record names a
    /// monster, and if the world's _findMonsterId differs, the stale entry is removed and false is
    /// returned. Both misses set eventData to null.
    /// </summary>
    public bool GetEventMonsterData(int worldId , out MonsterEventData eventData)
    {
        MonsterEventData monsterEvent = null;

        World wld = Global.Instance.GetInventory().GetWorld(worldId);
        if (Global.Instance._GameData._monsterEventList.TryGetValue(worldId, out monsterEvent))
        {
            DesignMonsterEventGroup designMonsterEvent = null;
            TableManager.Instance.GetMonsterEventGroup(monsterEvent._eventId, ref designMonsterEvent);
            if (wld._findMonsterId != designMonsterEvent._monsterId)
            {
                _monsterEventList.Remove(worldId);
                eventData = null;
                return false;
            }

            eventData = monsterEvent;
            return true;
        }

        eventData = null;
        return false;
    }

    /// <summary>
    /// Copies every field into the existing schedule object; the two times are converted from their
    /// double form with Util.gettimeof64bit, and the raw doubles are kept alongside.
    /// </summary>
    public void SetGuildNewBossData(bool isNewBossReward, GetGuildTabNewBossPramOutPutData data)
    {
        _isNewBossReward = isNewBossReward;

        _newBossSchedule._guildId = data._guildId;
        _newBossSchedule._schedule = data._schedule;
        _newBossSchedule._cycle = data._cycle;
        _newBossSchedule._state = data._state;
        _newBossSchedule._time = Util.gettimeof64bit(data._timeDouble);
        _newBossSchedule._timeDouble = data._timeDouble;
        _newBossSchedule._bossId = data._bossId;
        _newBossSchedule._lv = data._lv;
        _newBossSchedule._hp = data._hp;
        _newBossSchedule._rage = data._rage;
        _newBossSchedule._rageTime = Util.gettimeof64bit(data._rageTimeDouble);
        _newBossSchedule._rageTimeDouble = data._rageTimeDouble;
        _newBossSchedule._rageTimeValue = data._rageTimeValue;
        _newBossSchedule._battleTimeValue = data._battleTimeValue;
        _newBossSchedule._restTimeValue = data._restTimeValue;
        _newBossSchedule._rageMin = data._rageMin;
    }

    /// <summary>
    /// Full replacement: both dictionaries are cleared and rebuilt from the server lists, the
    /// receive time is stamped as UTC plus nine hours, and the global menu and any open invite-list
    /// popup are refreshed. Dictionary.Add throws ArgumentException if either list repeats an _idx.
    /// </summary>
    public void SetEventEssenceInviteRequest(List<EventEssenceRequestData> requestList, List<NewEssenceData> requestDataList)
    {
        _eventEssenceInviteRequestTime = System.DateTime.UtcNow.AddHours(9);
        _eventEssenceInviteRequestList.Clear();
        _eventEssenceInviteRequestDataList.Clear();

        foreach (EventEssenceRequestData request in requestList)
        {
            _eventEssenceInviteRequestList.Add(request._idx, request);
        }

        foreach (NewEssenceData requestData in requestDataList)
        {
            _eventEssenceInviteRequestDataList.Add(requestData._idx, requestData);
        }

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null)
        {
            worldScene._globalMenu.UpdateEventEssenceRequest();
        }
        
        PopupInviteSanctumList invitePopupScript = PopupManager.Instance.GetPopupScript<PopupInviteSanctumList>(PopupManager.PopupType.InviteSanctumList);
        if (invitePopupScript != null)
        {
            invitePopupScript.UpdateList();
        }
    }

    /// <summary>
    /// Upserts one request and its essence data: any entry with the same key is removed first so
    /// that Add cannot throw, then both views refresh.
    /// </summary>
    public void SetEventEssenceInviteRequest(EventEssenceRequestData request, NewEssenceData requestData)
    {
        if( _eventEssenceInviteRequestList.ContainsKey(request._idx) )
        {
            _eventEssenceInviteRequestList.Remove(request._idx);
        }

        _eventEssenceInviteRequestList.Add(request._idx, request);

        if( _eventEssenceInviteRequestDataList.ContainsKey(requestData._idx) )
        {
            _eventEssenceInviteRequestDataList.Remove(requestData._idx);
        }

        _eventEssenceInviteRequestDataList.Add(requestData._idx, requestData);

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null)
        {
            worldScene._globalMenu.UpdateEventEssenceRequest();
        }

        PopupInviteSanctumList invitePopupScript = PopupManager.Instance.GetPopupScript<PopupInviteSanctumList>(PopupManager.PopupType.InviteSanctumList);
        if (invitePopupScript != null)
        {
            invitePopupScript.UpdateList();
        }
    }

    /// <summary>
    /// Goes through RemoveEventEssenceInviteRequest, which also drops the essence data linked by
    /// the old request's _eseenceIdx. Only the request is added back, so if a request with this
    /// _idx existed, its essence data is absent until SetEventEssenceInviteEssence adds it.
    /// </summary>
    public void SetEventEssenceInviteRequest(EventEssenceRequestData request)
    {
        RemoveEventEssenceInviteRequest(request._idx);

        _eventEssenceInviteRequestList.Add(request._idx, request);

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null)
        {
            worldScene._globalMenu.UpdateEventEssenceRequest();
        }

        PopupInviteSanctumList invitePopupScript = PopupManager.Instance.GetPopupScript<PopupInviteSanctumList>(PopupManager.PopupType.InviteSanctumList);
        if (invitePopupScript != null)
        {
            invitePopupScript.UpdateList();
        }
    }

    /// <summary>
    /// Upserts only the essence data, keyed by its _idx, and refreshes the same two views.
    /// </summary>
    public void SetEventEssenceInviteEssence(NewEssenceData essenceData)
    {
        if( _eventEssenceInviteRequestDataList.ContainsKey( essenceData._idx ) )
        {
            _eventEssenceInviteRequestDataList.Remove(essenceData._idx);
        }

        _eventEssenceInviteRequestDataList.Add(essenceData._idx, essenceData);

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null)
        {
            worldScene._globalMenu.UpdateEventEssenceRequest();
        }

        PopupInviteSanctumList invitePopupScript = PopupManager.Instance.GetPopupScript<PopupInviteSanctumList>(PopupManager.PopupType.InviteSanctumList);
        if (invitePopupScript != null)
        {
            invitePopupScript.UpdateList();
        }
    }

    /// <summary>
    /// Returns null for an unknown idx, since TryGetValue leaves the out value at its default.
    /// </summary>
    public EventEssenceRequestData FindEventEssenceInviteRequest(long idx)
    {
        EventEssenceRequestData requestData = null;
        _eventEssenceInviteRequestList.TryGetValue(idx, out requestData);
        return requestData;
    }
    /// <summary>
    /// Removes a request and the essence data it points to through _eseenceIdx; an unknown idx
    /// changes nothing. Unlike the Set methods, it refreshes no UI.
    /// </summary>
    public void RemoveEventEssenceInviteRequest(long idx)
    {
        EventEssenceRequestData requestData = FindEventEssenceInviteRequest(idx);
        if (requestData != null)
        {
            if (_eventEssenceInviteRequestDataList.ContainsKey(requestData._eseenceIdx))
            {
                _eventEssenceInviteRequestDataList.Remove(requestData._eseenceIdx);
            }

            _eventEssenceInviteRequestList.Remove(idx);
        }
    }

    /// <summary>
    /// Takes the first request whose _eseenceIdx equals the given index and removes it by its own
    /// _idx; the matching essence data entry stays. The menu and invite-list views are refreshed
    /// afterwards.
    /// </summary>
    public void RemoveEventEssenceInviteRequestByEssenceIdx(long essenceIdx)
    {
        long removeIdx = 0;

        foreach( EventEssenceRequestData requestData in _eventEssenceInviteRequestList.Values )
        {
            if (requestData._eseenceIdx.Equals(essenceIdx))
            {
                removeIdx = requestData._idx;
                break;
            }
        }
        _eventEssenceInviteRequestList.Remove(removeIdx);

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null)
        {
            worldScene._globalMenu.UpdateEventEssenceRequest();
        }

        PopupInviteSanctumList invitePopupScript = PopupManager.Instance.GetPopupScript<PopupInviteSanctumList>(PopupManager.PopupType.InviteSanctumList);
        if (invitePopupScript != null)
        {
            invitePopupScript.UpdateList();
        }
    }

    public NewEssenceData FindEventEssenceInviteRequestData(long eseenceIdx)
    {
        NewEssenceData eseence = null;
        _eventEssenceInviteRequestDataList.TryGetValue(eseenceIdx, out eseence);
        return eseence;
    }

    /// <summary>
    /// Reads from a two-level map: the outer key is the collection type and the inner key is an
    /// entry's _value. Returns null when either level is missing; the outer ContainsKey check keeps
    /// the inner lookup from running on a missing type.
    /// </summary>
    public DesignCollection.DataCollection getCollection(byte type, int designId)
    {
        DesignCollection.DataCollection dataCollection = null;

        if (_collections.ContainsKey(type))
        {
            Dictionary<int, DesignCollection.DataCollection> collection = null;
            _collections.TryGetValue(type, out collection);
            if (collection.ContainsKey(designId))
            {
                collection.TryGetValue(designId, out dataCollection);
            }
        }

        return dataCollection;
    }
    
    /// <summary>
    /// Creates the inner dictionary on the first entry of a type; otherwise removes any entry with
    /// the same _value before Add, so a re-sent record replaces the old one instead of throwing.
    /// </summary>
    public void setCollection(DesignCollection.DataCollection data)
    {
        Dictionary<int, DesignCollection.DataCollection> collection = null;
        if (_collections.ContainsKey(data._type))
        {
            _collections.TryGetValue(data._type, out collection);
            if (collection.ContainsKey(data._value))
                collection.Remove(data._value);
        }
        else
        {
            collection = new Dictionary<int, DesignCollection.DataCollection>();
            _collections.Add(data._type, collection);
        }
        collection.Add(data._value, data);
    }

    /// <summary>
    /// Title 0 and an id with no table record both give an empty string; otherwise the record's
    /// _name is resolved through the string table.
    /// </summary>
    public string GetTitleName()
    {
        if (_titleId == 0)
            return string.Empty;

        DesignTitle title = TableManager.Instance.GetTitle(_titleId);
        if (title == null)
            return string.Empty;

        return TableManager.String(title._name);
    }

    // 색상 변경용
    public enum CohortVariable
    {
        /// <summary>
        /// The gold setter logs to COHORT_2 and both accumulated-money setters log to COHORT_3;
        /// COHORT_1 is not used in this class.
        /// </summary>
        COHORT_1,
        COHORT_2,
        COHORT_3
    }
}
