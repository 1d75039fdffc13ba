/*
 * Works out the state of collection sets against the player's stored collection records. The
 * current time is taken as UTC shifted by nine hours. Active event collections are those whose
 * start and end times enclose that time, and they are added to the table collections.
 * CalcCollection marks each set's entries, completion and reward flags and counts claimable
 * rewards. UpdateCollection raises a stored record and shows a notice when the claimable count
 * grows.
 */
using UnityEngine;
using System.Collections.Generic;


public class CollectionFunc {

	public static bool isEventExists() {
		// Both bounds are inclusive, so a set is active at exactly its start or end time.
		System.DateTime curTime = System.DateTime.UtcNow.AddHours(9);
		bool isExists = false;
		foreach (DesignCollection design in Global.Instance._GameData._eventCollections.Values) {
			if (curTime < design._startTime) {
				continue;
			}

			if (curTime > design._endTime) {
				continue;
			}

			isExists = true;
			break;
		}

		return isExists;
	}


	/// <summary>
	/// Writes _isReward, _isComplete and each entry's _isMatch onto the passed designs. It resets
	/// all three out values first. rewardCount counts sets already claimed, and rewardAbleCount
	/// counts complete sets not yet claimed.
	/// </summary>
	public static void CalcCollection(List<DesignCollection> list, ref bool isReward, ref int rewardCount, ref int rewardAbleCount) {

		isReward = false;
		rewardCount = 0;
		rewardAbleCount = 0;

		foreach (DesignCollection design in list) {
			design._isReward = Global.Instance._GameData._collectionRewards.Contains(design._id);
			if (design._isReward) {
				rewardCount++;
			}

			design._isComplete = true;

			int matchCount = 0;
			foreach (DesignCollection.DataCollection data in design._collects) {

				data._isMatch = true;

				DesignCollection.DataCollection homeData = Global.Instance._GameData.getCollection(data._type, data._value);
				if (homeData != null) {

					// Grade and level requirements apply only to character entries. A value of 0
					// means no requirement.
					if (0 < data._grade && data._type == (byte)DesignCollection.eCollectType.eCharacter && data._grade > homeData._grade) {
						data._isMatch = false;
					}

					if (0 < data._level && data._type == (byte)DesignCollection.eCollectType.eCharacter && data._level > homeData._level) {
						data._isMatch = false;
					}

					// The enchant requirement applies to entries of any type.
					if (0 < data._enchant && data._enchant > homeData._enchant) {
						data._isMatch = false;
					}
				}
				else {
					// An entry with no stored record never matches.
					data._isMatch = false;
				}

				// Only character and monster entries add to matchCount. Other types still get
				// their _isMatch flag set.
				if (data._type != (byte)DesignCollection.eCollectType.eCharacter &&
				data._type != (byte)DesignCollection.eCollectType.eMonster) {
					continue;
				}

				if (data._isMatch) {
					matchCount++;
				}
			}

			// For example, a set with 3 entries and 3 counted matches is complete. If it is also
			// unclaimed, it adds 1 to rewardAbleCount.
			if (design._collects.Count != matchCount) {
				design._isComplete = false;
			}
			else {
				if (design._isReward == false) {
					rewardAbleCount++;
				}
			}
		}

		if (0 < rewardAbleCount) {
			isReward = true;
		}
	}


	/// <summary>
	/// Builds the same list as getRewardCount and reports whether any complete, unclaimed set
	/// exists.
	/// </summary>
	public static bool isRewardExists() {
		List<DesignCollection> list = new List<DesignCollection>();
		list.AddRange(TableManager.Instance.GetCollections());

		System.DateTime curTime = System.DateTime.UtcNow.AddHours(9);
		foreach (DesignCollection design in Global.Instance._GameData._eventCollections.Values) {
			if (curTime < design._startTime) {
				continue;
			}

			if (curTime > design._endTime) {
				continue;
			}

			list.Add(design);
		}

		bool isReward = false;
		int rewardCount = 0;
		int rewardAbleCount = 0;
		CollectionFunc.CalcCollection(list, ref isReward, ref rewardCount, ref rewardAbleCount);

		return isReward;
	}


	/// <summary>
	/// Returns the number of complete, unclaimed sets among table and active event collections.
	/// </summary>
	public static int getRewardCount() {
		List<DesignCollection> list = new List<DesignCollection>();
		list.AddRange(TableManager.Instance.GetCollections());

		System.DateTime curTime = System.DateTime.UtcNow.AddHours(9);
		foreach (DesignCollection design in Global.Instance._GameData._eventCollections.Values) {
			if (curTime < design._startTime) {
				continue;
			}

			if (curTime > design._endTime) {
				continue;
			}

			list.Add(design);
		}

		bool isReward = false;
		int rewardCount = 0;
		int rewardAbleCount = 0;
		CollectionFunc.CalcCollection(list, ref isReward, ref rewardCount, ref rewardAbleCount);
		return rewardAbleCount;
	}


	public static void UpdateCollection(DesignCollection.eCollectType type, int designId, int grade, int level, byte enchantLevel) {
		// The count taken before the change is compared after saving to spot newly claimable sets.
		int beforeRewardAbleCount = getRewardCount();


		DesignCollection.DataCollection target = Global.Instance._GameData.getCollection((byte)type, designId);
		if (target == null) {
			// A new record starts with the given values, so the checks below leave it unchanged.
			target = DesignCollection.DataCollection.getNewObject();
			target._type = (byte)type;
			target._value = designId;
			target._grade = grade;
			target._level = level;
			target._enchant = enchantLevel;
		}

		// Each stat only ever rises. For example, stored grade 3 and level 10 updated with grade 2
		// and level 12 become grade 3 and level 12.
		if (grade > target._grade) {
			target._grade = grade;
		}

		if (level > target._level) {
			target._level = level;
		}

		if (enchantLevel > target._enchant) {
			target._enchant = enchantLevel;
		}
		Global.Instance._GameData.setCollection(target);


		int afterRewardAbleCount = getRewardCount();
		if (beforeRewardAbleCount < afterRewardAbleCount) {
			// A notice is shown only when the claimable count grows.
			QuickNotice.AddCollection();
		}
	}
}
