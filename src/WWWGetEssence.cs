/*
 * Fetches essence site data, stores it in the inventory and, when called to open a site popup,
 * decides what happens next for that one site. Req fills in the user id and queues the call with
 * Ack as its callback. Without the popup flag, Ack stores the list and refreshes world states.
 * With the flag and exactly one essence, Ack captures the local copy before storing. It then
 * starts the collect-and-close chain when the site is full, expired or unowned; otherwise it
 * refreshes open popups and shows the supplier or occupy popup. Finally it requests an update when
 * the server's update time differs from the one the world recorded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WWWGetEssence : WWWData
{
	/// <summary>
	/// Off by default. Set it before Req so that isIndicator reports true.
	/// </summary>
	public bool isCreateIndicator = false;

	string _baseURL = "content/essence/getEssence/";
	public GetEssenceParamInput _inputParam = new GetEssenceParamInput();
	public GetEssenceParamOutput _outputParam = new GetEssenceParamOutput();
	public WWWGetEssence()
	{
	}

	override public void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack), false, 3, false, string.Empty);
		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetEssenceParamOutput>(response);
		// Check Response Result
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Set once an update request is queued, so the popup path and the update-time check never
		// both queue one.
		bool isUpdateEssence = false;

		// Local copies looked up before the server list is stored. They are compared with the
		// fresh data later and passed to the popups.
		Essence findEssence = null;
		World findEssenceWorld = null;

		if (true == _inputParam._openPopup)
		{
			// The popup path handles only a single returned essence. For any other count nothing
			// is stored; the world is still refreshed and _occupyEssenceIdx is still reset.
			if (1 == _outputParam._essenceList.Count)
			{
                long findEssenceIdx = _outputParam._essenceList[0]._idx;
				findEssence = Global.Instance.GetInventory().GetEssence(findEssenceIdx);
				findEssenceWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(findEssenceIdx);

                Global.Instance.GetInventory().SetEssence(_outputParam._essenceList);
            }
		}
		else
		{
			// When the returned count differs from the requested indices, the list goes through
			// SetEssenceNotMatch instead of SetEssence.
			if (_outputParam._idxList.Count != _outputParam._essenceList.Count)
			{
				Global.Instance.GetInventory().SetEssenceNotMatch(_outputParam._essenceList);
			}
			else
			{
				Global.Instance.GetInventory().SetEssence(_outputParam._essenceList);
			}
		}

		// Now Update
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			WorldManager worldManager = worldScene.GetWorldManager();
			if (null != worldManager)
			{
				foreach (Essence essence in _outputParam._essenceList)
				{
                    World essenceWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(essence._idx);
                    if (null == essenceWorld) continue;
                    worldManager.UpdateWorldEssenceState(essenceWorld._worldId);
				}
			}
            // The essence count is refreshed whenever the scene is a world scene, even without a
            // manager.
            worldScene.UpdateEssenceCount();
        }

		if (true == _inputParam._openPopup)
		{
            if (1 == _outputParam._essenceList.Count)
            {
                Essence findAfterEssence = _outputParam._essenceList[0];

                // Everything below needs the world captured before storing. Without it, only
                // _occupyEssenceIdx is reset.
                if (null != findEssenceWorld)
                {
                    World findAfterEssenceWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(findAfterEssence._idx);
				
                    // The current time as UTC plus nine hours. This is the clock that _limitTime,
                    // _lastProduceTime and _defUpdateTime are compared against in this method.
                    DateTime PSTjudgeTime = DateTime.UtcNow.AddHours(9);
                    TimeSpan time = findAfterEssence._limitTime - PSTjudgeTime;
                    // Close case: the site is full, less than one second remains before
                    // _limitTime, or the owner id is below 1. The site is then collected and
                    // closed instead of a popup opening.
                    if (findAfterEssence._essence >= findAfterEssence._maxEssence || 1 > time.TotalSeconds || 1 > findAfterEssence._owner._userId)
                    {
                        // Becomes true once a collect request is queued. That request carries the
                        // close flag and its reply queues the close, so no close is sent from
                        // here.
                        bool bWwwProduction = false;

                        // Essence
                        long getEssence = 0;

                        // Only the owner can collect. For anyone else, getEssence stays 0 and
                        // bWwwProduction stays false, so the close is requested at once.
                        if(findAfterEssence._owner._userId == Global.Instance._GameData._userId)
                        {
                            Character nowChar = Global.Instance.GetInventory().GetCharacterData(findAfterEssence._owner._manager._mngSlot1);
                            // The estimate needs the character in the first manager slot. With
                            // none, getEssence stays 0 and only a pending defence or offense can
                            // start the chain.
                            if (null != nowChar)
                            {
                                // Elapsed production time, counted from ten seconds after the last
                                // production.
                                time = PSTjudgeTime - findAfterEssence._owner._manager._lastProduceTime.AddSeconds(10);
                                double time_value = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMEVALUE"));
                                double time_value_extracoef = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMESTATBALANCE"));
                                double truncate = time_value - nowChar.getProduce() / time_value_extracoef;
                                // Production interval in seconds: the config base minus the
                                // produce stat divided by a config coefficient, truncated and
                                // raised to at least 10. Example: base 100, coefficient 10 and
                                // produce 200 give 100 - 20 = 80.
                                long basetime = (long)Math.Truncate(truncate);
                                basetime = Math.Max(10, basetime);
                                long baseTime = basetime;
                                List<DesignSkillFunction> funcList = Character.GetSkill(nowChar, DesignSkill.eSkill.deploy_essence_production_time_condition, findAfterEssence.GetDesignEssenceProduction()._type);
                                foreach (DesignSkillFunction design in funcList)
                                {
                                    // Each time skill cuts the interval by the share its value
                                    // lies below 1, always taken from the unmodified base. A value
                                    // of 0.9 on 80 subtracts 8, leaving 72.
                                    basetime -= (long)Math.Truncate(baseTime * (1.0f - design.getValue()));
                                }
                                long baseTimeSkill = baseTime;
                                baseTimeSkill = nowChar.CalcIndustryValue((int)baseTimeSkill, DesignIndustry.FunctionType.Essence_Production_Time, 0);
                                // The industry bonus subtracts the difference it makes to the
                                // base. If it turns 80 into 76, then 72 becomes 68.
                                basetime -= (baseTime - baseTimeSkill);
                                // Whole production cycles elapsed, by integer division. For
                                // example, 700 seconds over 68 gives 10.
                                long timeValue = (long)Math.Truncate(time.TotalSeconds) / basetime;

                                // Accumulate
                                double max_value = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXSTATBALANCE"));
                                // Storage cap from the transport stat: (1000 + transport) divided
                                // by a config balance, raised to a config power, then truncated.
                                double max = Math.Pow((1000 + nowChar.getTransport()) / max_value, double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXCHARACTERBALANCE")));
                                long maxValue = (long)Math.Truncate(max);
                                baseTime = maxValue;
                                funcList = Character.GetSkill(nowChar, DesignSkill.eSkill.deploy_essence_production_accum_condition, findAfterEssence.GetDesignEssenceProduction()._type);
                                foreach (DesignSkillFunction design in funcList)
                                {
                                    // Skill values above 1 raise the cap by that share of the
                                    // base. A value of 1.2 on a base of 50 adds 10.
                                    maxValue += (long)Math.Truncate(baseTime * (design.getValue() - 1.0f));
                                }
                                baseTimeSkill = baseTime;
                                baseTimeSkill = nowChar.CalcIndustryValue((int)baseTimeSkill, DesignIndustry.FunctionType.Essence_Production_Accum, 0);
                                maxValue += baseTimeSkill - baseTime;
                                if (0 < findAfterEssence.GetDesignEssenceProduction()._productionPenalty)
                                {
                                    // A positive production penalty divides the cap. Zero or below
                                    // leaves it unchanged.
                                    maxValue = (long)Math.Truncate(maxValue / (double)findAfterEssence.GetDesignEssenceProduction()._productionPenalty);
                                }

                                // Essence
                                double produce_value = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKESTATBALANCE"));
                                // The amount per cycle is built like the cap, from the excavate
                                // stat, its count skills, the industry bonus and the penalty.
                                double produce = Math.Pow((1000 + nowChar.getExcavate()) / produce_value, double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKECHARACTERBALANCE")));
                                long produceValue = (long)Math.Truncate(produce);
                                baseTime = produceValue;
                                funcList = Character.GetSkill(nowChar, DesignSkill.eSkill.deploy_essence_production_count_condition, findAfterEssence.GetDesignEssenceProduction()._type);
                                foreach (DesignSkillFunction design in funcList)
                                {
                                    produceValue += (long)Math.Truncate(baseTime * (design.getValue() - 1.0f));
                                }
                                baseTimeSkill = baseTime;
                                baseTimeSkill = nowChar.CalcIndustryValue((int)baseTimeSkill, DesignIndustry.FunctionType.Essence_Production_Count, 0);
                                produceValue += baseTimeSkill - baseTime;
                                if (0 < findAfterEssence.GetDesignEssenceProduction()._productionPenalty)
                                {
                                    produceValue = (long)Math.Truncate(produceValue / (double)findAfterEssence.GetDesignEssenceProduction()._productionPenalty);
                                }

                                // Produced amount is the amount per cycle times the cycles, capped
                                // by the manager's _setMaterial. Example: 5 per cycle over 10
                                // cycles gives 50, or 30 if _setMaterial is 30.
                                long SetEssence = produceValue * timeValue;
                                SetEssence = Math.Min(findAfterEssence._owner._manager._setMaterial, SetEssence);
                            
                                getEssence = findAfterEssence._owner._manager._getEssence;
                                // Only what still fits in the site is added to the amount already
                                // collected. With _essence 90, _maxEssence 100 and 50 produced, 10
                                // is added. The total is then capped at maxValue.
                                if (findAfterEssence._essence + SetEssence > findAfterEssence._maxEssence)
                                {
                                    getEssence += findAfterEssence._maxEssence - findAfterEssence._essence;
                                }
                                else
                                {
                                    getEssence += SetEssence;
                                }
                                if (getEssence > maxValue)
                                {
                                    getEssence = maxValue;
                                }
                            }

                            // Collection comes first in the chain. Only when nothing is to be
                            // collected does a pending defence, then a pending offense, start the
                            // chain instead.
                            if (0 < getEssence)
                            {
                                WWWGetEssenceProduction www = WebConnector.Instance.Add<WWWGetEssenceProduction>();
                                www._inputParam._essenceIdx = findAfterEssence._idx;
                                www._inputParam._isClose = true;
                                www.Req();

                                bWwwProduction = true;
                            }
                            else
                            {
                                if (0 < findAfterEssence._owner._getDefence)
                                {
                                    WWWGetEssenceDefence www = WebConnector.Instance.Add<WWWGetEssenceDefence>();
                                    www._inputParam._essenceIdx = findAfterEssence._idx;
                                    www._inputParam._isClose = true;
                                    www.Req();

                                    bWwwProduction = true;
                                }
                                else if (0 < findAfterEssence._owner._getOffense)
                                {
                                    WWWGetEssenceOffense www = WebConnector.Instance.Add<WWWGetEssenceOffense>();
                                    www._inputParam._essenceIdx = findAfterEssence._idx;
                                    www._inputParam._isClose = true;
                                    www.Req();

                                    bWwwProduction = true;
                                }
                            }
						}

                        // If no world is found after storing, no close request is sent at all.
                        if (false == bWwwProduction && null != findAfterEssenceWorld)
                        {
                            WWWCloseEssence www = WebConnector.Instance.Add<WWWCloseEssence>();
                            www._inputParam._worldIdx = findAfterEssenceWorld._idx;
                            www._inputParam._worldId = findAfterEssenceWorld._worldId;
                            www.Req();
                        }

                        // Reported as success and returned early, which skips the popup refresh,
                        // the update-time check and the reset of _occupyEssenceIdx below.
                        _outputParam._result = STATE.STATE_SUCCESS;
                        return _outputParam;
                    }

                    // Open character, monster and supplier-manage popups are refreshed from the
                    // stored data before a new popup is chosen.
                    PopupCharacterInfo popupCharacter = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
                    if (null != popupCharacter)
                    {
                        popupCharacter.getCharacterList().initList();
                        popupCharacter.UpdateCharacterInfo(0);
                    }

                    PopupMonster popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
                    if (null != popupMonster)
                    {
                        popupMonster.getMonsterList().initList();
                        popupMonster.UpdateSelectMonster();
                    }

					PopupSupplierManage popupSupplierManage = PopupManager.Instance.GetPopupScript<PopupSupplierManage>(PopupManager.PopupType.SupplierManage);
					if(null != popupSupplierManage)
					{
						popupSupplierManage.UpdateInformation();
					}

                    // When a popup has flagged an essence change, its flag is cleared and no
                    // supplier popup opens for this reply.
                    if (null != popupCharacter && true == popupCharacter._isEssenceChange)
                    {
                        popupCharacter._isEssenceChange = false;
                    }
                    else if (null != popupMonster && true == popupMonster._isEssenceChange)
                    {
                        popupMonster._isEssenceChange = false;
                    }
					else
					{
						// The popup depends on ownership and _essenceProductionType. Types 1 and 2
						// open different popups; 3 and any other value open nothing.
						DesignEssenceProduction productionType = findAfterEssence.GetDesignEssenceProduction();

						if(findAfterEssence._owner._userId == Global.Instance._GameData._userId)
						{
							if(1 == productionType._essenceProductionType)
							{
								PopupSupplier popupSupplier = PopupManager.Instance.Show<PopupSupplier>(PopupManager.PopupType.Supplier, Define.PopupAnimation.Open, true);
								popupSupplier.InitPopup(findAfterEssence, findEssence, findEssenceWorld);
							}
							else if(2 == productionType._essenceProductionType)
							{
								PopupSupplierOld popupSupplier = PopupManager.Instance.Show<PopupSupplierOld>(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Open, true);
								popupSupplier.InitPopup(PopupSupplierOld.Type.Supplier, findAfterEssence, findEssence, findEssenceWorld);
							}
							else if(3 == productionType._essenceProductionType)
							{
							}
						}
						else
						{
							// For another owner, a defence update less than three minutes ago
							// shows the message and requests an update instead of opening the
							// occupy popup.
							TimeSpan enableTime = PSTjudgeTime - findAfterEssence._owner._defUpdateTime;
							if(3 > enableTime.TotalMinutes)
							{
								MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307);

								if(false == isUpdateEssence)
								{
									isUpdateEssence = true;

									WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
		  
									www._inputParam._worldIdx = findEssenceWorld._idx;
									www._inputParam._worldId = findEssenceWorld._worldId;
									www.Req();
								}
							}
							else
							{
								if(1 == productionType._essenceProductionType)
								{
									PopupSupplierOccupy popupSupplier = PopupManager.Instance.Show<PopupSupplierOccupy>(PopupManager.PopupType.SupplierOccupy, Define.PopupAnimation.Open, true);
									popupSupplier.InitPopup(findAfterEssence, findEssence, findEssenceWorld);
								}
								else if(2 == productionType._essenceProductionType)
								{
									PopupSupplierOld popupSupplier = PopupManager.Instance.Show<PopupSupplierOld>(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Open, true);
									popupSupplier.InitPopup(PopupSupplierOld.Type.Occupy, findAfterEssence, findEssence, findEssenceWorld);
								}
								else if(3 == productionType._essenceProductionType)
								{
								}
							}
						}
					}

                    // The essence and world are looked up again after storing, so the comparison
                    // below uses the stored values.
                    long essenceIdx = _outputParam._essenceList[0]._idx;
                    findAfterEssence = Global.Instance.GetInventory().GetEssence(essenceIdx);
                    findAfterEssenceWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(essenceIdx);
                    if (null != findAfterEssence && null != findAfterEssenceWorld)
                    {
                        // The server's last update time differs from the one the world recorded,
                        // so an update is queued unless one already was.
                        if (findEssenceWorld._findEssenceUpdateDouble != findAfterEssence._lastUpdateTimeDouble && false == isUpdateEssence)
                        {
                            isUpdateEssence = true;

                            WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();

                            www._inputParam._worldIdx = findEssenceWorld._idx;
                            www._inputParam._worldId = findEssenceWorld._worldId;
                            www.Req();
                        }

                        if (findEssenceWorld._findEssenceUpdateDouble != findAfterEssence._lastUpdateTimeDouble)
                        {
                            // The world records the new update time and last owner, so a later
                            // call with the same data does not request another update.
                            findAfterEssenceWorld._findEssenceUpdate = findAfterEssence._lastUpdateTime;
                            findAfterEssenceWorld._findEssenceUpdateDouble = findAfterEssence._lastUpdateTimeDouble;
                            findAfterEssenceWorld._findEssenceLastOwner = findAfterEssence._owner._userId;
                            Global.Instance.GetInventory().SetWorld(findAfterEssenceWorld);

                            // Now Update
                            if (null != worldScene)
                            {
                                WorldManager worldManager = worldScene.GetWorldManager();
                                if (null != worldManager)
                                {
                                    worldManager.UpdateWorldEssenceState(findAfterEssenceWorld._worldId);
                                }
                            }
                        }
                    }
                }
            }
            // Cleared on every popup-flagged reply that does not return early, whatever the
            // essence count.
            Global.Instance._GameData._occupyEssenceIdx = 0;
        }

		return _outputParam;
	}

	/// <summary>
	/// Reports the caller-set isCreateIndicator flag.
	/// </summary>
	override public bool isIndicator()
	{
		return isCreateIndicator;
	}
}
