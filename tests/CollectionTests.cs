using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Collections: the collection popup, its reward, and the completion rules.</summary>
public class CollectionTests
{
	static void Click(string name)
	{
		Play.Click(name, 0.5f);
	}

	/// <summary>
	/// The menu marks a claimable collection; the collection popup (character tab) shows the
	/// completed one claimable, the claim stamps it and grants the item, and the monster tab shows
	/// the other one still short.
	/// </summary>
	[Fact]
	public void CompletedCollectionIsClaimedFromTheMenu()
	{
		Play.Serve(("content/Collection/CollectionList.json", "{\"_result\":0,\"_list\":[{\"_type\":1,\"_value\":1,\"_grade\":3},{\"_type\":2,\"_value\":1}]}"),
			("content/Collection/CollectionReward.json", "{\"_result\":0,\"_itemList\":[{\"_idx\":77,\"_designId\":1,\"_count\":500}]}"));
		Play.StartGame();
		Click("Menus/Menu");
		Assert.True(GameObject.Find("Root").transform.Find("PopupRoot/Menu/Grid_Bottom2/Collection/New").gameObject.activeSelf);
		Click("Grid_Bottom2/Collection");
		Transform row = GameObject.Find("Root").transform.Find("PopupRoot/Popup_Collection_Parent/Collection/List/ScrollView/Wrap/1/Root");
		Assert.Equal("Collection 1", row.Find("NameLabel").GetComponent<UILabel>().text);
		Assert.True(row.Find("FinalReward/GetRewardBtn").gameObject.activeSelf);

		Click("1/Root/FinalReward/GetRewardBtn");
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupCollectionGetReward>(PopupManager.PopupType.CollectionGetReward));
		Click("CollectionGetReward/Close");
		Assert.True(row.Find("FinalReward/CompleteMark").gameObject.activeSelf);
		Assert.False(row.Find("FinalReward/GetRewardBtn").gameObject.activeSelf);
		Assert.Contains(1, Global.Instance._GameData._collectionRewards);
		Assert.Equal("Completed 1", GameObject.Find("Root").transform.Find("PopupRoot/Popup_Collection_Parent/Collection/CountLabel/NowCountLabel").GetComponent<UILabel>().text);
		Assert.Equal(500, Global.Instance.GetInventory().GetItemData(77)._count);

		Click("Filter/Monster");
		Transform monster = GameObject.Find("Root").transform.Find("PopupRoot/Popup_Collection_Parent/Collection/List/ScrollView/Wrap/2/Root");
		Assert.Equal("0/1 collected", monster.Find("FinalReward/BeforeReward/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The Special tab lists the table's special collections: one met (monster 1 at enchant 3) is
	/// claimed there.
	/// </summary>
	[Fact]
	public void SpecialCollectionIsClaimedFromItsTab()
	{
		Play.Serve(("content/Collection/CollectionList.json", "{\"_result\":0,\"_list\":[{\"_type\":2,\"_value\":1,\"_enchant\":3}]}"),
			("content/Collection/CollectionReward.json", "{\"_result\":0,\"_itemList\":[]}"));
		Play.StartGame();
		Click("Menus/Menu");
		Click("Grid_Bottom2/Collection");
		Click("Filter/Special");
		Transform row = GameObject.Find("Root").transform.Find("PopupRoot/Popup_Collection_Parent/Collection/List/ScrollView/Wrap/3/Root");
		Assert.True(row.Find("FinalReward/GetRewardBtn").gameObject.activeSelf);

		Click("3/Root/FinalReward/GetRewardBtn");
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupCollectionGetReward>(PopupManager.PopupType.CollectionGetReward));
		Assert.Contains(3, Global.Instance._GameData._collectionRewards);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// The claimed rewards and the event collections come at login: a claimed collection shows its mark and leaves
	/// nothing to claim, and the Event tab lists the running event collection with its time left.
	/// </summary>
	[Fact]
	public void ClaimedRewardsAndEventCollectionsComeAtLogin()
	{
		Play.Serve(("content/Collection/CollectionList.json", "{\"_result\":0,\"_list\":[{\"_type\":1,\"_value\":1,\"_grade\":3}]}"),
			("content/Collection/CollectionRewardList.json", "{\"_result\":0,\"_list\":[1]}"),
			("content/Event/EventCollectionList.json", "{\"_result\":0,\"_list\":[{\"_id\":900,\"_name\":300013,\"_startTimeDouble\":1,\"_endTimeDouble\":"
				+ Util.gettimeof64bit(DateTime.UtcNow.AddHours(9).AddDays(2.5)) + ",\"_collects\":[{\"_type\":2,\"_value\":1}],\"_rewards\":[{\"_type\":1,\"_value\":10}]}]}"));
		Play.StartGame();
		Click("Menus/Menu");
		Assert.False(GameObject.Find("Root").transform.Find("PopupRoot/Menu/Grid_Bottom2/Collection/New").gameObject.activeSelf);
		Click("Grid_Bottom2/Collection");
		const string list = "PopupRoot/Popup_Collection_Parent/Collection/List/ScrollView/Wrap/";
		Transform row = GameObject.Find("Root").transform.Find(list + "1/Root");
		Assert.True(row.Find("FinalReward/CompleteMark").gameObject.activeSelf);
		Assert.False(row.Find("FinalReward/GetRewardBtn").gameObject.activeSelf);

		Click("Filter/Event");
		row = GameObject.Find("Root").transform.Find(list + "900/Root");
		Assert.Equal("Collection 1", row.Find("NameLabel").GetComponent<UILabel>().text);
		Assert.Equal("2 days left", row.Find("EventPeriodLabel").GetComponent<UILabel>().text);
		Assert.Equal("0/1 collected", row.Find("FinalReward/BeforeReward/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	static DesignCollection.DataCollection Collect(int type, int value, int grade, int level, int enchant)
	{
		return new DesignCollection.DataCollection { _type = (byte)type, _value = value, _grade = grade, _level = level, _enchant = (byte)enchant };
	}

	/// <summary>
	/// A collection is complete when the player's best of each unit meets its targets: grade and
	/// level count for characters only, enchant for both; a unit never owned fails. A claimed one
	/// counts as rewarded, not as claimable.
	/// </summary>
	[Theory]
	[InlineData(1, 2, 0, 0, 3, 1, 0, false, true, 1, 0)]
	[InlineData(1, 3, 0, 0, 2, 9, 0, false, false, 0, 0)]
	[InlineData(1, 0, 10, 0, 1, 5, 0, false, false, 0, 0)]
	[InlineData(2, 5, 10, 0, 1, 1, 0, false, true, 1, 0)]
	[InlineData(2, 0, 0, 2, 0, 0, 1, false, false, 0, 0)]
	[InlineData(1, 0, 0, 0, -1, 0, 0, false, false, 0, 0)]
	[InlineData(1, 2, 0, 0, 3, 1, 0, true, true, 0, 1)]
	public void CollectionCompletesWhenEveryTargetIsMet(int type, int grade, int level, int enchant, int haveGrade, int haveLevel, int haveEnchant,
		bool claimed, bool complete, int claimable, int rewarded)
	{
		GameData data = Global.Instance._GameData;
		data._collections.Clear();
		data._collectionRewards.Clear();
		if (haveGrade >= 0) data.setCollection(Collect(type, 5, haveGrade, haveLevel, haveEnchant));
		if (claimed) data._collectionRewards.Add(901);
		DesignCollection design = new DesignCollection { _id = 901 };
		design._collects.Add(Collect(type, 5, grade, level, enchant));
		bool isReward = false;
		int rewardCount = 0, rewardAbleCount = 0;
		CollectionFunc.CalcCollection(new List<DesignCollection> { design }, ref isReward, ref rewardCount, ref rewardAbleCount);
		Assert.Equal(complete, design._isComplete);
		Assert.Equal(claimable, rewardAbleCount);
		Assert.Equal(claimable > 0, isReward);
		Assert.Equal(rewarded, rewardCount);
	}

	/// <summary>
	/// UpdateCollection keeps the best grade, level and enchant seen for a unit; the claimable
	/// count (table collections plus event collections in their time) follows it, and a claimed
	/// collection leaves the count.
	/// </summary>
	[Fact]
	public void UpdateCollectionKeepsTheBestAndCountsClaimableCollections()
	{
		Play.Serve();
		Play.StartGame();
		GameData data = Global.Instance._GameData;
		data._collections.Clear();
		data._collectionRewards.Clear();
		DesignCollection expired = new DesignCollection { _id = 950, _startTime = new DateTime(2020, 1, 1), _endTime = new DateTime(2021, 1, 1) };
		expired._collects.Add(Collect(2, 1, 0, 0, 0));
		data._eventCollections[950] = expired;

		CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, 1, 1, 5, 0);
		Assert.False(CollectionFunc.isRewardExists());
		CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, 1, 2, 3, 0);
		Assert.Equal(2, data.getCollection(1, 1)._grade);
		Assert.Equal(5, data.getCollection(1, 1)._level);
		Assert.Equal(1, CollectionFunc.getRewardCount());
		Assert.True(CollectionFunc.isRewardExists());

		CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eMonster, 1, 0, 0, 1);
		CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, 1, 1, 1, 0);
		Assert.Equal(2, data.getCollection(1, 1)._grade);
		Assert.Equal(2, CollectionFunc.getRewardCount());
		data._collectionRewards.Add(1);
		Assert.Equal(1, CollectionFunc.getRewardCount());
		data._eventCollections.Clear();
		Assert.Empty(EngineLoop.Errors);
	}
}
