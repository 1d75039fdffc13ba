/*
 * Holds the in-memory design tables of TableManager as instance fields, each created empty by its
 * initializer, so every collection exists from construction onward. Most tables are a primary map
 * from an int key to one Design record. Several have companion collections over the same record
 * type: flat lists, maps that group records into lists, and two-level maps whose inner dictionary
 * gathers records under an outer key. Companions are separate objects, so code that adds to one
 * must add the matching entries to the others, or lookups through different collections give
 * different answers. The scalar fields hold starting values that other members can overwrite.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TableManager
    {    
        /// <summary>
        /// Public and mutable, so code outside this class can add, remove or reorder entries. A
        /// List keeps insertion order and accepts the same delegate more than once, so anything
        /// iterating it sees a repeated delegate as separate entries.
        /// </summary>
        public List<TableLoadDelegate> _tableLoadList = new List<TableLoadDelegate>();

        #region-------특수 문구 ------

        /// <summary>
        /// Kept apart from _dicDesignLanguage although both map int to DesignLanguage. The same int
        /// key can resolve to different records in the two maps, so each lookup has to choose the
        /// right map.
        /// </summary>
        private Dictionary<int, DesignLanguage> _dicDesignCommonLanguage = new Dictionary<int, DesignLanguage>();

        #endregion

        /// <summary>
        /// Keyed by string with the default comparer, which is ordinal and case-sensitive. Keys
        /// that differ only in case are distinct entries, and a read needs the exact spelling used
        /// when the entry was stored.
        /// </summary>
        private Dictionary<string, DesignGameConfig> _dicDesignGameConfig = new Dictionary<string, DesignGameConfig>();

        #region-------길드선거------
        /// <summary>
        /// Public list with no key, so finding one DesignGuildVote takes a linear scan. Nothing
        /// here prevents the same record from being added twice.
        /// </summary>
        public List<DesignGuildVote> _lstGuildVote = new List<DesignGuildVote>();
        #endregion
        #region-------문자열 ------

        private Dictionary<int, DesignLanguage> _dicDesignLanguage = new Dictionary<int, DesignLanguage>();

        #endregion
        #region-------몬스터 ------

        /// <summary>
        /// Primary by-id map for DesignMonster. Add with a key that is already present throws
        /// ArgumentException, while the indexer setter overwrites silently, so the code that fills
        /// this map decides whether a duplicate id fails or replaces.
        /// </summary>
        private Dictionary<int, DesignMonster> _dicDesignMonster = new Dictionary<int, DesignMonster>();
        /// <summary>
        /// Same record type as the by-id map, but ordered and unkeyed. It matches the map only if
        /// both are filled from the same rows; removing a monster from one does not touch the
        /// other.
        /// </summary>
        private List<DesignMonster> _lstDesignMonster = new List<DesignMonster>();
        /// <summary>
        /// Groups monsters into lists under an int key. An absent key means no group was ever
        /// added, and reading it through the indexer throws KeyNotFoundException, so reads that may
        /// miss should use TryGetValue.
        /// </summary>
        private Dictionary<int, List<DesignMonster>> _dicDesignMonsterFromAttribute = new Dictionary<int, List<DesignMonster>>();
        /// <summary>
        /// Two-level index: the outer int key selects an inner map, and the inner int key picks one
        /// DesignMonster. A monster therefore appears at most once per outer key, but the same
        /// monster object can sit under many outer keys.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignMonster>> _dicDesignMonsterFromItemIdToMonsterList = new Dictionary<int, Dictionary<int, DesignMonster>>();
        private Dictionary<int, DesignMonsterCondition> _dicDesignMonsterCondition = new Dictionary<int, DesignMonsterCondition>();
        private Dictionary<int, DesignMonsterConditionPenalty> _dicDesignMonsterConditionPenalty = new Dictionary<int, DesignMonsterConditionPenalty>();
        /// <summary>
        /// Despite the _dic prefix this is a List, so there is no key lookup. Entries keep
        /// insertion order and may repeat.
        /// </summary>
        private List<DesignMonsterConditionFeedback> _dicDesignMonsterConditionFeedback = new List<DesignMonsterConditionFeedback>();
        private Dictionary<int, DesignMonsterNature> _dicDesignMonsterNature = new Dictionary<int, DesignMonsterNature>();
        private Dictionary<int, DesignMonsterSize> _dicDesignMonsterSize = new Dictionary<int, DesignMonsterSize>();
        private Dictionary<int, DesignMonsterType> _dicDesignMonsterType = new Dictionary<int, DesignMonsterType>();
        private Dictionary<int, DesignMonsterGrade> _dicDesignMonsterGrade = new Dictionary<int, DesignMonsterGrade>();

        #endregion
        #region-------캐릭터 ------

        private Dictionary<int, DesignCamp> _dicDesignCamp = new Dictionary<int, DesignCamp>();
        private Dictionary<int, DesignCharacter> _dicDesignCharacter = new Dictionary<int, DesignCharacter>();
        private Dictionary<int, DesignCharacterGrade> _dicDesignCharacterGrade = new Dictionary<int, DesignCharacterGrade>();
        private Dictionary<int, DesignCharacterJob> _dicDesignCharacterJob = new Dictionary<int, DesignCharacterJob>();
        /// <summary>
        /// A List despite the _dic prefix. The keyed view of the same record type is the two-level
        /// map that follows.
        /// </summary>
        private List<DesignCharacterJobGrade> _dicDesignCharacterJobGrade = new List<DesignCharacterJobGrade>();
        /// <summary>
        /// Reaching a DesignCharacterJobGrade takes two int keys, checked outer first and then
        /// inner, since the indexer at either level throws on a missing key. Each inner key holds
        /// one record, so a second record with the same key pair must either fail on Add or replace
        /// the first.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignCharacterJobGrade>> _dicDesignCharacterJobGradeByJobGrade = new Dictionary<int, Dictionary<int, DesignCharacterJobGrade>>();
        private Dictionary<int, DesignCharacterPromotion> _dicDesignCharacterPromotion = new Dictionary<int, DesignCharacterPromotion>();
        private Dictionary<int, DesignCharacterUpgradePrice> _dicDesignCharacterUpgradePrice = new Dictionary<int, DesignCharacterUpgradePrice>();

        #endregion

        #region-------시즌 ------

        private Dictionary<int, DesignScheduleSeason> _dicDesignScheduleSeason = new Dictionary<int, DesignScheduleSeason>();

        #endregion

        #region-------월드 ------

        private Dictionary<int, DesignWorld> _dicDesignWorld = new Dictionary<int, DesignWorld>();
        /// <summary>
        /// Groups DesignWorld records into lists under an int key. One key can hold several worlds,
        /// kept in the order they were added.
        /// </summary>
        private Dictionary<int, List<DesignWorld>> _dicDesignWorldSameGroup = new Dictionary<int, List<DesignWorld>>();
        /// <summary>
        /// Two-level map ending in single DesignWorld records. It shares DesignWorld objects with
        /// the by-id map, so the two stay consistent only if they are filled together.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignWorld>> _dicDesignWorldFromExploreType = new Dictionary<int, Dictionary<int, DesignWorld>>();
        private Dictionary<int, DesignWorldType> _dicDesignWorldType = new Dictionary<int, DesignWorldType>();
        private Dictionary<int, DesignWorldGroup> _dicDesignWorldGroup = new Dictionary<int, DesignWorldGroup>();

        #endregion

        #region-------캐릭터 가챠 ------
        /// <summary>
        /// Primary map for DesignCharacterGacha. The three group maps after it share one shape (int
        /// key to list) but hold different record types, so a key present in one of them says
        /// nothing about the others.
        /// </summary>
        private Dictionary<int, DesignCharacterGacha> _dicDesignCharacterGacha = new Dictionary<int, DesignCharacterGacha>();
        private Dictionary<int, List<DesignCharacterGachaGroup>> _dicDesignCharacterGachaGroup = new Dictionary<int, List<DesignCharacterGachaGroup>>();
        private Dictionary<int, List<DesignMonsterGachaGroup>> _dicDesignMonsterGachaGroup = new Dictionary<int, List<DesignMonsterGachaGroup>>();
        private Dictionary<int, List<DesignItemGachaGroup>> _dicDesignItemGachaGroup = new Dictionary<int, List<DesignItemGachaGroup>>();

        #endregion
        #region-------캐릭터 획득 ------

        private Dictionary<int, DesignCharacterRecruit> _dicDesignCharacterRecruit = new Dictionary<int, DesignCharacterRecruit>();

        #endregion
        #region-------명예도 ------

        private Dictionary<int, DesignHonor> _dicDesignHonor = new Dictionary<int, DesignHonor>();
        private Dictionary<int, DesignHonorPoint> _dicDesignHonorPoint = new Dictionary<int, DesignHonorPoint>();

        #endregion
        #region-------친밀도------

        private Dictionary<int, DesignIntimacy> _dicDesignIntimacy = new Dictionary<int, DesignIntimacy>();

        #endregion
        #region-------아이템 대성공 ------

        /// <summary>
        /// One of four separate lists of DesignExplore. A record's membership comes from the list
        /// it was added to, not from its type. As a List despite the prefix, it has no key lookup
        /// and keeps duplicates.
        /// </summary>
        private List<DesignExplore> _dicDesignExploreItem = new List<DesignExplore>();
        /// <summary>
        /// The outer int key leads to an inner map of DesignWorld keyed by int. Each world appears
        /// at most once under a given outer key.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignWorld>> _dicDesignExploreItemFromItemIdToWorldList = new Dictionary<int, Dictionary<int, DesignWorld>>();

        #endregion

        #region-------몬스터 대성공 ------

        /// <summary>
        /// A List of the same DesignExplore type as the neighbouring lists. Moving a record between
        /// these lists changes which group it counts in.
        /// </summary>
        private List<DesignExplore> _dicDesignExploreMonster = new List<DesignExplore>();
        private Dictionary<int, Dictionary<int, DesignWorld>> _dicDesignExploreMonsterFromMonsterIdToWorldList = new Dictionary<int, Dictionary<int, DesignWorld>>();
        /// <summary>
        /// Plain int list: Contains on it is a linear scan, and repeated values stay as separate
        /// entries.
        /// </summary>
        private List<int> _dicDesignExploreMonsterFallenEventList = new List<int>();

        #endregion

        #region-------던전 대성공 ------

        private List<DesignExplore> _dicDesignExploreDungeon = new List<DesignExplore>();
        /// <summary>
        /// Same two-level shape as the other world indexes. An outer key with no inner map has to
        /// be handled before the inner key can be read.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignWorld>> _dicDesignExploreDungeonFromDungeonIdToWorldList = new Dictionary<int, Dictionary<int, DesignWorld>>();
        /// <summary>
        /// Int list like its monster counterpart: ordered, unkeyed, duplicates kept.
        /// </summary>
        private List<int> _dicDesignExploreDungeonFallenEventList = new List<int>();

        #endregion

        #region-------목표 던전 대성공 ------

        /// <summary>
        /// Fourth DesignExplore list. It is separate from the others, so a record here is not seen
        /// by code that walks them.
        /// </summary>
        private List<DesignExplore> _dicDesignExploreSpecialDungeon = new List<DesignExplore>();
        private Dictionary<int, Dictionary<int,  DesignWorld>> _dicDesignExploreSpecialDungeonFromDungeonIdToWorldList = new Dictionary<int, Dictionary<int, DesignWorld>>();

        #endregion

        #region-------아이템 ------

        private Dictionary<int, DesignItem> _dicDesignItem = new Dictionary<int, DesignItem>();
        private List<DesignItem> _lstDesignItem = new List<DesignItem>();
        /// <summary>
        /// Two int keys lead to a list of DesignItem, so several items can share the same pair of
        /// keys. Both dictionary levels must exist before the list can be read, and adding an item
        /// may first require creating the inner map and the list.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<DesignItem>>> _dicDesignItemFromDetailType = new Dictionary<int, Dictionary<int, List<DesignItem>>>();
        /// <summary>
        /// String-keyed, ordinal and case-sensitive, holding one item per exact string. Two items
        /// whose name strings are equal cannot both be stored: Add throws and the indexer keeps the
        /// last one.
        /// </summary>
        private Dictionary<string, DesignItem> _dicDesignItemByName = new Dictionary<string, DesignItem>();

        /// <summary>
        /// Groups items into lists by an int key. The next field has the same shape but is a
        /// separate object, so an item in one list is not automatically in the other.
        /// </summary>
        private Dictionary<int, List<DesignItem>> _itemFromGrade = new Dictionary<int, List<DesignItem>>();
        private Dictionary<int, List<DesignItem>> _itemFromGradeByEssenceMaterial = new Dictionary<int, List<DesignItem>>();

        private Dictionary<int, DesignItemGrade> _dicDesignItemGrade = new Dictionary<int, DesignItemGrade>();
        /// <summary>
        /// Two-level map to single DesignItemType records; the inner int key must be unique within
        /// each outer key.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignItemType>> _dicDesignItemTypeByType = new Dictionary<int, Dictionary<int, DesignItemType>>();

        #endregion

        #region-------캐릭터 기능 ------

        private Dictionary<int, DesignCharacterFunction> _dicDesignCharacterFunction = new Dictionary<int, DesignCharacterFunction>();

        #endregion
        #region-------던전 ------

        private Dictionary<int, DesignDungeon> _dicDesignDungeon = new Dictionary<int, DesignDungeon>();
        /// <summary>
        /// Groups dungeons into lists by int key, in insertion order, with repeats allowed.
        /// </summary>
        private Dictionary<int, List<DesignDungeon>> _dicDesignDungeonFromAttribute = new Dictionary<int, List<DesignDungeon>>();
        /// <summary>
        /// Two-level map to single DesignDungeon records. The four maps of this shape in this
        /// region are independent indexes over the same record type.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignDungeonFromResourceType = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignDungeonFromRelicType = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignDungeonCloseFromItemIdToDungeonList = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignDungeonExpeditionFromItemIdToDungeonList = new Dictionary<int, Dictionary<int, DesignDungeon>>();
        private Dictionary<int, DesignDungeonTechTree> _dicDesignDungeonTechTree = new Dictionary<int, DesignDungeonTechTree>();
        private Dictionary<int, DesignDungeonGrade> _dicDesignDungeonGrade = new Dictionary<int, DesignDungeonGrade>();
        /// <summary>
        /// Keyed by DesignDungeonStat.StatType rather than int, each key holding a list of stat
        /// records in insertion order.
        /// </summary>
        private Dictionary<DesignDungeonStat.StatType, List<DesignDungeonStat>> _dicDesignDungeonStat = new Dictionary<DesignDungeonStat.StatType, List<DesignDungeonStat>>();
        private Dictionary<int, DesignDungeonState> _dicDesignDungeonState = new Dictionary<int, DesignDungeonState>();

        /// <summary>
        /// Two int keys reach one DesignDungeonExtend; both levels need checking before a read.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignDungeonExtend>> _dicDesignDungeonExtend = new Dictionary<int, Dictionary<int, DesignDungeonExtend>>();

        #endregion

        #region-------마을 기본 ------

        private Dictionary<int, DesignTown> _dicDesignTown = new Dictionary<int, DesignTown>();
        /// <summary>
        /// This field and the ints after it in this region are mutable instance state, not
        /// constants. Any TableManager member can assign them, so their starting values hold only
        /// until such an assignment.
        /// </summary>
        private int _lastTownId = 1;
        private int _firstAgitId = 9999999;
        /// <summary>
        /// Groups towns into lists by an int key. The same DesignTown object can also be held by
        /// the by-id map.
        /// </summary>
        private Dictionary<int, List<DesignTown>> _dicDesignTownByGrade = new Dictionary<int, List<DesignTown>>();
        private int _maxFacility = 3;
        private int _maxAgitFacility = 2; // 아지트에서는 공방을 제외한 최대 건설 개수

        #endregion

        #region-------Pub ------
        private Dictionary<int, DesignPub> _dicDesignPub = new Dictionary<int, DesignPub>();

        #endregion

        #region-------시설물 ------

        private Dictionary<int, DesignFacility> _dicDesignFacility = new Dictionary<int, DesignFacility>();
        /// <summary>
        /// Outer key is DesignFacility.BuildType and the inner key is an int, so one facility sits
        /// at most once per build type.
        /// </summary>
        private Dictionary<DesignFacility.BuildType, Dictionary<int, DesignFacility>> _dicDesignFacilityByBuildType = new Dictionary<DesignFacility.BuildType, Dictionary<int, DesignFacility>>();
        private Dictionary<int, Dictionary<int, DesignFacility>> _dicDesignFacilityByGrade = new Dictionary<int, Dictionary<int, DesignFacility>>();
        private Dictionary<int, Dictionary<int, DesignFacility>> _dicDesignFacilityByProductionType = new Dictionary<int, Dictionary<int, DesignFacility>>();
        private Dictionary<int, Dictionary<int, DesignFacility>> _dicDesignFacilityFromItemIdToFacilityList = new Dictionary<int, Dictionary<int, DesignFacility>>();
        private Dictionary<int, DesignFacilityState> _dicDesignFacilityState = new Dictionary<int, DesignFacilityState>();
        /// <summary>
        /// A List despite the prefix: levels are kept in insertion order and may repeat.
        /// </summary>
        private List<DesignFacilityLevel> _dicDesignFacilityLevel = new List<DesignFacilityLevel>();
        /// <summary>
        /// Stores a bare int per key rather than a record. The indexer throws on an absent key,
        /// while TryGetValue returns false and sets the value to 0, which looks like a stored 0
        /// unless the bool result is checked.
        /// </summary>
        private Dictionary<int, int> _dicDesignFacilityLevelForMaxLevel = new Dictionary<int, int>();
        #endregion

        #region-------생산------

        private Dictionary<int, DesignProduction> _dicDesignProduction = new Dictionary<int, DesignProduction>();
        /// <summary>
        /// Groups DesignProduction records into lists by an int key, beside the by-id map of the
        /// same type.
        /// </summary>
        private Dictionary<int, List<DesignProduction>> _dicDesignProductionByType = new Dictionary<int, List<DesignProduction>>();
        /// <summary>
        /// Two-level map that ends in DesignFacility, not DesignProduction, so entries here share
        /// objects with the facility maps.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignFacility>> _dicDesignProductionFromItemIdToFacilityList = new Dictionary<int, Dictionary<int, DesignFacility>>();

        #endregion

        #region-------모험가 ------

        private Dictionary<int, DesignAdventurer> _dicDesignAdventurer = new Dictionary<int, DesignAdventurer>();
        /// <summary>
        /// Groups adventurers into lists by an int key. A key with no entry has no list, not an
        /// empty one.
        /// </summary>
        private Dictionary<int, List<DesignAdventurer>> _dicDesignAdventurerEachFacility = new Dictionary<int, List<DesignAdventurer>>();

        #endregion

        #region-------속성 ------

        private Dictionary<int, DesignAttribute> _dicDesignAttribute = new Dictionary<int, DesignAttribute>();
        /// <summary>
        /// Each int key holds a list of DesignAttributeStat, so several stat rows can belong to one
        /// key.
        /// </summary>
        private Dictionary<int, List<DesignAttributeStat>> _dicDesignAttributeStat = new Dictionary<int, List<DesignAttributeStat>>();

        #endregion

        #region-------자원 종류------

        private Dictionary<int, DesignResourceType> _dicDesignResourceType = new Dictionary<int, DesignResourceType>();
        /// <summary>
        /// Two-level map ending in DesignDungeon. Its objects can be the same ones held by the
        /// dungeon maps.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignResourceTypeFromItemIdToDungeonList = new Dictionary<int, Dictionary<int, DesignDungeon>>();

        #endregion

        #region-------유물 종류------

        private Dictionary<int, DesignRelicType> _dicDesignRelicType = new Dictionary<int, DesignRelicType>();
        /// <summary>
        /// Same shape as the resource-type index but a separate object, filled independently.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignDungeon>> _dicDesignRelicTypeFromItemIdToDungeonList = new Dictionary<int, Dictionary<int, DesignDungeon>>();

        #endregion

        #region-------스킬------

        /// <summary>
        /// The inner key is a byte, so each outer key can hold at most 256 skills, with inner keys
        /// from 0 to 255.
        /// </summary>
        private Dictionary<int, Dictionary<byte, DesignSkill>> _dicDesignSkill = new Dictionary<int, Dictionary<byte, DesignSkill>>();

        #endregion

        #region-------전투 함수------

        private Dictionary<int, DesignFightFunction> _dicDesignFightFunction = new Dictionary<int, DesignFightFunction>();

        #endregion

        #region-------전투 난수 시드------

        private Dictionary<int, DesignFightRandomSeed> _dicDesignFightRandomSeed = new Dictionary<int, DesignFightRandomSeed>();

        #endregion

        #region-------금지어------

        /// <summary>
        /// A List of strings: Contains compares with ordinal, case-sensitive string equality and
        /// takes time in proportion to the list length.
        /// </summary>
        private List<string> _dicDesignProhibitedWords = new List<string>();

        #endregion

        #region-------메일------

        private Dictionary<int, DesignMailBox> _dicDesignMailBox = new Dictionary<int, DesignMailBox>();

        #endregion

        #region-------소문 ------

        private Dictionary<int, DesignRumor> _dicDesignRumor = new Dictionary<int, DesignRumor>();
        /// <summary>
        /// Keyed by byte, so at most 256 DesignRumorSchedule entries fit, with keys 0 to 255.
        /// </summary>
        private Dictionary<byte, DesignRumorSchedule> _dicDesignRumorSchedule = new Dictionary<byte, DesignRumorSchedule>();

        #endregion

        #region-------위업------

        /// <summary>
        /// Byte-keyed like the rumor schedule map, so it holds at most 256 modes.
        /// </summary>
        private Dictionary<byte, DesignRankingMode> _dicDesignRankingMode = new Dictionary<byte, DesignRankingMode>();
        private Dictionary<int, DesignRankingReward> _dicDesignRankingReward = new Dictionary<int, DesignRankingReward>();
        /// <summary>
        /// Two-level map to single DesignRankingReward records, sharing objects with the by-id
        /// reward map.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignRankingReward>> _dicDesignRankingRewardFromItemIdToRankingRewardList = new Dictionary<int, Dictionary<int, DesignRankingReward>>();

        #endregion

        #region-------샵 ------

        private Dictionary<int, DesignShop> _dicDesignShop = new Dictionary<int, DesignShop>();
        /// <summary>
        /// Two-level map of DesignShop; the inner int key is unique per outer key.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignShop>> _dicDesignShopFromItemIdToShopList = new Dictionary<int, Dictionary<int, DesignShop>>();
        private Dictionary<int, DesignShopIAP> _dicDesignShopIAP = new Dictionary<int, DesignShopIAP>();
        /// <summary>
        /// Inner keys are bytes, so each outer key holds up to 256 monthly records.
        /// </summary>
        private Dictionary<int, Dictionary<byte, DesignShopMonthly>> _dicDesignShopMonthly = new Dictionary<int, Dictionary<byte, DesignShopMonthly>>();

        #endregion

        private Dictionary<int, DesignDungeonEvent> _dicDesignDungeonEvent = new Dictionary<int, DesignDungeonEvent>();

        #region-------국가 ------

        private Dictionary<int, DesignNation> _dicDesignNation = new Dictionary<int, DesignNation>();

        #endregion

        #region-------보스 몬스터 ------
        private Dictionary<int, DesignBossMonster> _dicDesignBossMonster = new Dictionary<int, DesignBossMonster>();
        /// <summary>
        /// Two-level map over DesignBossMonster. The by-id map above it and this index are filled
        /// separately.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignBossMonster>> _dicDesignBossMonsterFromItemIdToBossList = new Dictionary<int, Dictionary<int, DesignBossMonster>>();
        private Dictionary<int, DesignBossMonsterFightMoney> _dicDesignBossMonsterFightMoney = new Dictionary<int, DesignBossMonsterFightMoney>();
        #endregion

        #region-------잡화점 ------
        private Dictionary<int, DesignGeneralStore> _dicDesignGeneralStore = new Dictionary<int, DesignGeneralStore>();

        #endregion

        #region-------업장 ------
        private Dictionary<int, DesignIndustry> _dicDesignIndustry = new Dictionary<int, DesignIndustry>();
        private Dictionary<int, DesignIndustryPromotion> _dicDesignIndustryPromotion = new Dictionary<int, DesignIndustryPromotion>();

        #endregion

        #region-------스킬 효과 ------

        private Dictionary<int, DesignSkillEffect> _dicDesignSkillEffect = new Dictionary<int, DesignSkillEffect>();

        #endregion

        #region-------튜토리얼------

        /// <summary>
        /// Two int keys reach one DesignTutorial, and a missing outer key means there is no inner
        /// map to search.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignTutorial>> _dicDesignTutorial = new Dictionary<int, Dictionary<int, DesignTutorial>>();

        #endregion

        #region-------튜토리얼 가이드------

        private Dictionary<int, DesignGuide> _dicDesignGuide = new Dictionary<int, DesignGuide>();

        #endregion
		
		#region-------미션------
		
        /// <summary>
        /// Separate from the mission map; a group key and a mission key can coincide without either
        /// map linking them.
        /// </summary>
        private Dictionary<int, DesignMissionGroup> _dicDesignMissionGroup = new Dictionary<int, DesignMissionGroup>();
        private Dictionary<int, DesignMission> _dicDesignMission = new Dictionary<int, DesignMission>();
        #endregion

        #region-------스토리------

        /// <summary>
        /// Ordered list of tab records with no key.
        /// </summary>
        private List<DesignScenarioTap> _scenarioTab = new List<DesignScenarioTap>();
        /// <summary>
        /// Two int keys reach one DesignScenario.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignScenario>> _dicDesignScenario = new Dictionary<int, Dictionary<int, DesignScenario>>();
        /// <summary>
        /// Each of these int-to-list maps stores bare int values, not records. Resolving a value
        /// means a further lookup in another map.
        /// </summary>
        private Dictionary<int, List<int>> _dicDesignScenarioWorld = new Dictionary<int, List<int>>();
        private Dictionary<int, List<int>> _dicDesignScenarioOtherWorld = new Dictionary<int, List<int>>();
        private Dictionary<int, List<int>> _dicDesignScenarioMonsterFind = new Dictionary<int, List<int>>();
        private Dictionary<int, List<int>> _dicDesignScenarioDungeonFind = new Dictionary<int, List<int>>();
        private Dictionary<int, List<int>> _scenarioGroupList = new Dictionary<int, List<int>>();
        #endregion
        #region-------원소 ------

        private Dictionary<int, DesignEssenceProduction> _dicDesignEssenceProduction = new Dictionary<int, DesignEssenceProduction>();
        /// <summary>
        /// Two-level index beside the by-id essence production map, holding the same record type.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignEssenceProduction>> _dicDesignEssenceProductionFromItemIdToEssenceProductionList = new Dictionary<int, Dictionary<int, DesignEssenceProduction>>();
        #endregion

        //엔챈트
        private Dictionary<int, Dictionary<byte, DesignCharacterEnchant>> _dicDesignCharacterEnchant = new Dictionary<int, Dictionary<byte, DesignCharacterEnchant>>(); 

        //엔챈트 몬스터
        private Dictionary<int, Dictionary<byte, DesignMonsterEnchant>> _dicDesignMonsterEnchant = new Dictionary<int, Dictionary<byte, DesignMonsterEnchant>>();
        /// <summary>
        /// String-keyed with ordinal, case-sensitive comparison; one DesignAds per exact key.
        /// </summary>
        private Dictionary<string, DesignAds> _dicAds = new Dictionary<string, DesignAds>();
        /// <summary>
        /// Four-level lookup: two string keys, then two int keys, reach one DesignAdsZone. Every
        /// level is a separate dictionary that must exist before the next can be read, so a full
        /// read is four TryGetValue checks, and adding a record means creating any missing
        /// intermediate dictionaries first.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<int, Dictionary<int, DesignAdsZone>>>> _dicAdsZone = new Dictionary<string, Dictionary<string, Dictionary<int, Dictionary<int, DesignAdsZone>>>>();

        #region-------업적------

        /// <summary>
        /// String-keyed, ordinal and case-sensitive, like the ads map.
        /// </summary>
        private Dictionary<string, DesignAchievement> _dicAchievement = new Dictionary<string, DesignAchievement>();

        #endregion

        #region-------차원 관련 ------

        private Dictionary<int, DesignDimension> _dicDesignDimension = new Dictionary<int, DesignDimension>();
        /// <summary>
        /// Two-level index over DesignDimension, sharing objects with the by-id map above it.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignDimension>> _dicDesignDimensionFromItemIdToDimensionList = new Dictionary<int, Dictionary<int, DesignDimension>>();
        private Dictionary<int, DesignDimensionAdvantage> _dicDesignDimensionAdvantage = new Dictionary<int, DesignDimensionAdvantage>();

        /// <summary>
        /// A short, so its range is -32768 to 32767. It is mutable and can be reassigned by any
        /// member.
        /// </summary>
        private short _lastDiemnsionAdvantageFailCount = 1;

        private Dictionary<int, DesignDimensionEvent> _dicDesignDimensionEvent = new Dictionary<int, DesignDimensionEvent>();
        private Dictionary<int, DesignDimensionSeason> _dicDesignDimensionSeason = new Dictionary<int, DesignDimensionSeason>();

        private Dictionary<int, DesignFragment> _dicDesignFragment = new Dictionary<int, DesignFragment>();
        /// <summary>
        /// The inner key is a short, so a lookup with an int value must be cast, and values outside
        /// the short range cannot be inner keys.
        /// </summary>
        private Dictionary<int, Dictionary<short, DesignFragment>> _dicDesignFragmentFromEventID = new Dictionary<int, Dictionary<short, DesignFragment>>();
        /// <summary>
        /// Three levels: int, then short, then a list of short values. The list holds bare numbers
        /// that refer elsewhere rather than records.
        /// </summary>
        private Dictionary<int, Dictionary<short, List<short>>> _dicDesignFragmentOpenList = new Dictionary<int, Dictionary<short, List<short>>>();

        private Dictionary<int, DesignFragmentEvent> _dicDesignFragmentEvent = new Dictionary<int, DesignFragmentEvent>();

        private Dictionary<int, DesignWorldTile> _dicDesignWorldTile = new Dictionary<int, DesignWorldTile>();

        #endregion

        #region-------로그인 이벤트------

        private Dictionary<int, DesignLoginEvent> _dicDesignLoginEvent = new Dictionary<int, DesignLoginEvent>();

        #endregion

        #region-------마을 통합------

        private Dictionary<int, DesignUnion> _dicDesignUnion = new Dictionary<int, DesignUnion>();
        private Dictionary<int, DesignUnionLevel> _dicDesignUnionLevel = new Dictionary<int, DesignUnionLevel>();

        #endregion
        #region-------큐브------
        private Dictionary<int, DesignCube> _dicDesignCube = new Dictionary<int, DesignCube>();
        private Dictionary<int, Dictionary<int, DesignCube>> _dicDesignCubeFromItemIdToCubeList = new Dictionary<int, Dictionary<int, DesignCube>>();
        private Dictionary<int, DesignEventCube> _dicDesignEventCube = new Dictionary<int, DesignEventCube>();
        private Dictionary<int, Dictionary<int, DesignEventCube>> _dicDesignCubeFromItemIdToEventCubeList = new Dictionary<int, Dictionary<int, DesignEventCube>>();
        #endregion

        #region-------다른 월드 나라------

        private Dictionary<int, DesignWorldCamp> _dicDesignWorldCamp = new Dictionary<int, DesignWorldCamp>();
        private Dictionary<int, DesignWorldCampLevel> _dicDesignWorldCampLevel = new Dictionary<int, DesignWorldCampLevel>();

        #endregion
        #region-------아이템강화-------
        /// <summary>
        /// System.Collections.Generic.Dictionary is the same type as the Dictionary used elsewhere
        /// here. The inner byte key limits each outer key to 256 enchant records.
        /// </summary>
        private Dictionary<int, System.Collections.Generic.Dictionary<byte, DesignItemEnchant>> _dicDesignItemEnchant = new Dictionary<int, System.Collections.Generic.Dictionary<byte, DesignItemEnchant>>();
        /// <summary>
        /// Holds a byte per int key, so a stored value ranges from 0 to 255. TryGetValue on an
        /// absent key yields 0 with a false result.
        /// </summary>
        private Dictionary<int, byte> _maxItemEnchantLevel = new Dictionary<int, byte>();
        #endregion

        #region-------아이템 마법봉인 옵션------
        private Dictionary<int, DesignItemMagic> _dicDesignItemMagic = new Dictionary<int, DesignItemMagic>();
        #endregion

        #region-------위업 매칭

        /// <summary>
        /// Each int key holds a list of matching records in insertion order.
        /// </summary>
        private Dictionary<int, List<DesignRankingMatching>> _dicDesignRankingMatching = new Dictionary<int, List<DesignRankingMatching>>();

        #endregion

        #region-------몬스터 이벤트

        /// <summary>
        /// Two unkeyed lists, so finding an event or a group is a linear scan.
        /// </summary>
        private List<DesignMonsterEvent> _designMonsterEventList = new List<DesignMonsterEvent>();
        private List<DesignMonsterEventGroup> _designMonsterEventGroupList = new List<DesignMonsterEventGroup>();

        #endregion

        #region-------랜덤박스 이벤트------
        /// <summary>
        /// A Dictionary despite the List in its name, keyed by int with one record per key.
        /// </summary>
        private Dictionary<int, DesignRandomboxEvent> _randomboxEventList = new Dictionary<int, DesignRandomboxEvent>();
        #endregion
		
        #region 세계지도
        private Dictionary<int, DesignOtherWorld> _dicDesignOtherWorldList = new Dictionary<int, DesignOtherWorld>();
        private Dictionary<int, DesignOtherWorldTile> _dicDesignOtherWorldTileList = new Dictionary<int, DesignOtherWorldTile>();
        /// <summary>
        /// Groups tiles into lists by an int key, alongside the by-id tile map of the same type.
        /// </summary>
        private Dictionary<int, List<DesignOtherWorldTile>> _dicDesignOtherWorldTileListFromWorldId = new Dictionary<int, List<DesignOtherWorldTile>>();
        /// <summary>
        /// Two-level map ending in single DesignOtherWorldTile records.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignOtherWorldTile>> _dicDesignOtherWorldTileListFromGuardPostIdToOtherWorldTileList = new Dictionary<int, Dictionary<int, DesignOtherWorldTile>>();
        private Dictionary<int, DesignCity> _designCityList = new Dictionary<int, DesignCity>();
        private Dictionary<int, DesignLordLevel> _designLordLevelList = new Dictionary<int, DesignLordLevel>();
        private Dictionary<int, DesignGuardPost> _designGuardPostList = new Dictionary<int, DesignGuardPost>();
        /// <summary>
        /// Two-level map of DesignGuardPost, sharing objects with the by-id guard post map.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignGuardPost>> _designGuardPostListFromItemIdToGuardPostList = new Dictionary<int, Dictionary<int, DesignGuardPost>>();
        /// <summary>
        /// Inner keys are shorts, so each outer key can hold levels only within the short range.
        /// </summary>
        private Dictionary<int, Dictionary<short, DesignGuardPostLevel>> _designGuardPostLevelList = new Dictionary<int, Dictionary<short, DesignGuardPostLevel>>();
        private Dictionary<int, DesignGuardPostType> _designGuardPostTypeList = new Dictionary<int, DesignGuardPostType>();
        private Dictionary<int, DesignFort> _designFortList = new Dictionary<int, DesignFort>();
        /// <summary>
        /// The two fort indexes have the same shape but are separate; a fort under a key in one is
        /// not implied in the other.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignFort>> _designFortFromItemIdToFortList = new Dictionary<int, Dictionary<int, DesignFort>>();
        private Dictionary<int, Dictionary<int, DesignFort>> _designFortFromMonsterIdToFortList = new Dictionary<int, Dictionary<int, DesignFort>>();
        private Dictionary<int, DesignMonsterParty> _designMonsterPartyList = new Dictionary<int, DesignMonsterParty>();
        #endregion

        private Dictionary<int, DesignNewEssenceProduction> _dicNewEssenceProduction = new Dictionary<int, DesignNewEssenceProduction>();
        /// <summary>
        /// Two-level index over DesignNewEssenceProduction, apart from the older essence production
        /// maps of a different record type.
        /// </summary>
        private Dictionary<int, Dictionary<int, DesignNewEssenceProduction>> _dicNewEssenceProductionFromItemIdToNewEssenceProductionList = new Dictionary<int, Dictionary<int, DesignNewEssenceProduction>>();

        #region-------원소 이벤트 ------
        private Dictionary<int, DesignEventEssenceProduction> _dicEventEssenceProduction = new Dictionary<int, DesignEventEssenceProduction>();
        #endregion

        #region-------원소 초대장 이벤트 ------
        private Dictionary<int, DesignEventEssenceInvite> _dicEventEssenceInvite = new Dictionary<int, DesignEventEssenceInvite>();
        #endregion

        #region-------위업장착효과 ------
        /// <summary>
        /// Three levels: a DesignOtherWorld.WorldID key, then two byte keys, so each outer key can
        /// reach at most 256 × 256 = 65536 records.
        /// </summary>
        private Dictionary<DesignOtherWorld.WorldID, System.Collections.Generic.Dictionary<byte, System.Collections.Generic.Dictionary<byte, DesignHonorVestiture>>> _dicDesignHonorVestiture = new Dictionary<DesignOtherWorld.WorldID, System.Collections.Generic.Dictionary<byte, System.Collections.Generic.Dictionary<byte, DesignHonorVestiture>>>();
        #endregion

        #region-------속성 상성표 ------
        /// <summary>
        /// Four int keys, one per level, reach a single DesignAdvantage. A full read needs every
        /// level present, checked from the outside in.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<int, Dictionary<int, DesignAdvantage>>>> _dicAdvantage = new Dictionary<int, Dictionary<int, Dictionary<int, Dictionary<int, DesignAdvantage>>>>();
        #endregion

        #region-------다른 월드 나라 OLD------

        /// <summary>
        /// Same type as _dicDesignWorldCampLevel but a separate object, so entries in one do not
        /// appear in the other.
        /// </summary>
        private Dictionary<int, DesignWorldCampLevel> _dicDesignWorldCampLevel_old = new Dictionary<int, DesignWorldCampLevel>();

        #endregion


        #region-------아지트 빌드 색상 ------

        private Dictionary<int, DesignAgitColors> _designAgitColors = new Dictionary<int, DesignAgitColors>();
        /// <summary>
        /// Three separate ints with one shared starting value; each can be changed without
        /// affecting the others.
        /// </summary>
        private int _firstAgitColorLook = 99999999;
        private int _firstAgitColorPattern = 99999999;
        private int _firstAgitColorCOA = 99999999;
        #endregion

        #region-------아지트 시설물 ------

        private Dictionary<int, DesignAgitFacility> _designAgitFacility = new Dictionary<int, DesignAgitFacility>();
        #endregion

        #region-------Adjust ------
        /// <summary>
        /// Public string-to-string maps: keys compare ordinally and case-sensitively, and values
        /// are plain strings, so a number or flag kept in them must be converted where it is read.
        /// </summary>
        public Dictionary<string, string> _designAdjustFirstTimeExperience = new Dictionary<string, string>();
        public Dictionary<string, string> _designAdjustRetention = new Dictionary<string, string>();
        #endregion

		#region-------길드 거점전------
		
		/// <summary>
		/// Public fields, so code outside this class can replace or change these maps directly.
		/// </summary>
		public Dictionary<int, DesignGuildBossSchedule> _guildBossSchedule = new Dictionary<int, DesignGuildBossSchedule>();
        public Dictionary<int, DesignGuildBossReward> _guildBossReward = new Dictionary<int, DesignGuildBossReward>();
        #endregion

        #region-------국가 ------
        public Dictionary<int, DesignCountry> _country = new Dictionary<int, DesignCountry>();
        #endregion

        #region-------원소 타입------
        public Dictionary<int, DesignEssenceProductionType> _designEssenceProductionType = new Dictionary<int, DesignEssenceProductionType>();
        #endregion

        #region-------샵 이벤트------
        private Dictionary<int, DesignShopEventList> _designShopEventList = new Dictionary<int, DesignShopEventList>();
        #endregion

        # region-------전투 타입------
        private Dictionary<byte, DesignFightType> _designFightType = new Dictionary<byte, DesignFightType>();
        #endregion

        #region-------AI 테이블 타입------
        private Dictionary<int, DesignMatchAi> _dicDesignMatchAi = new Dictionary<int, DesignMatchAi>() ;
        /// <summary>
        /// Groups DesignMatchAi records into lists by an int key, beside the by-id map of the same
        /// type.
        /// </summary>
        private Dictionary<int, List<DesignMatchAi>> _dicDesignMatchAiTypeList = new Dictionary<int, List<DesignMatchAi>>();
        #endregion

        #region-------도감------
        private Dictionary<int, DesignCollection> _collection = new Dictionary<int, DesignCollection>();
        #endregion

        #region-------칭호------
        private Dictionary<int, DesignTitle> _dicDesignTitle = new Dictionary<int, DesignTitle>();
        /// <summary>
        /// Keyed by DesignTitle.GetType, each key holding a list of titles in insertion order.
        /// Titles can also sit in the by-id map above.
        /// </summary>
        private Dictionary<DesignTitle.GetType, List<DesignTitle>> _dicDesignTitleList = new Dictionary<DesignTitle.GetType, List<DesignTitle>>();
        #endregion

	}
