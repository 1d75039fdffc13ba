/*
 * Drives a two-tab item popup: the Upgrade tab raises an item's enchant level by consuming a
 * material item, and the Enchant tab sends a magic request for one item. The target is either an
 * inventory item (_baseItemIdx) or, when that index is 0, an item equipped on a character
 * (_equipCharacterIdx, slot and Item). PopupItemUpgradeSelect reports each pick through
 * SelectUpgradeItem, which stores it and redraws the active tab. Message validates button presses
 * and sends WWWEnchantItem (Upgrade) or WWWMagicItem (Enchant). _isWaitingServer then blocks input
 * until EndUpgrade or EndEnchant clears it. InitPopup must run first, because every other method
 * uses the UI references it resolves.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupItemUpgrade : PopupBase {
	public enum Tab {
		None = 0,
		Upgrade,
		Enchant,
		Max
	}

	/// <summary>
	/// Starts as None so that the first ChangeTab(Tab.Upgrade) from InitPopup is not skipped by the
	/// same-tab early return.
	/// </summary>
	Tab _curTab 					= Tab.None;
	bool isSelectFirst				= true;		//최초 진입시 값 init 진행처리

	GameObject _prefabItemCard 		= null;
	GameObject _upgradeRoot 		= null;
	GameObject _enchantRoot 		= null;
    CheckConsumeItemUpgrade _checkConsumeItemUpgrade 	= null;
    CheckConsumeItemEnchant _checkConsumeItemEnchant 	= null;

    /// <summary>
    /// Inventory index of the target item; 0 means no inventory item, and the equipped-item fields
    /// below are used instead.
    /// </summary>
    long _baseItemIdx       	    = 0;
    long _materialItemIdx       	= 0;

    /// <summary>
    /// Used only while _baseItemIdx is 0; a value above 0 means the target is the item in slot
    /// _equipCharacterItemSlot of this character.
    /// </summary>
    long _equipCharacterIdx             = 0;
    byte _equipCharacterItemSlot        = 0;
    Item _equipCharacterItem            = null;

    /// <summary>
    /// Set by EndUpgrade and EndEnchant; on Close it makes the item info, character info and item
    /// equip popups refresh their data.
    /// </summary>
    bool _changeInventory				= false;

	/// <summary>
	/// Effect object spawned by EndEnchant; while it exists, Message ignores every button press.
	/// </summary>
	GameObject _enchantEffect 			= null;
	/// <summary>
	/// Set before each server request and cleared only in EndUpgrade or EndEnchant, so any button
	/// press in between is ignored.
	/// </summary>
	bool _isWaitingServer 				= false;

	UILabel _moneyLabel 				= null;

	/// <summary>
	/// Resolves UI children by hierarchy name, so renaming any of these objects breaks the popup
	/// with a null reference. The Find calls must come before ChangeTab, because the tab redraw
	/// reads _upgradeRoot, _enchantRoot and both consume checkers.
	/// </summary>
	public void InitPopup(long baseItemIdx = 0) {
		_baseItemIdx	= baseItemIdx;

		_prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

		_upgradeRoot = transform.Find("UpgradeRoot").gameObject;
		_enchantRoot = transform.Find("EnchantRoot").gameObject;

		_checkConsumeItemUpgrade = _upgradeRoot.transform.Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeItemUpgrade>();
		_checkConsumeItemEnchant = _enchantRoot.transform.Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeItemEnchant>();

		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		UpdateMoneyInfo();

		ChangeTab(Tab.Upgrade);
	}

	void ChangeTab(Tab tab) {
		if (_curTab == tab) {
			return;
		}
		_curTab = tab;

		Transform tabTran = transform.Find("Tab");
		Transform child = null;
		// Walks every real tab (Upgrade through Enchant, excluding None and Max) and finds its
		// button under "Tab" by the enum's name. Renaming an enum value therefore also requires
		// renaming the matching hierarchy object.
		for (Tab i = Tab.Upgrade; i < Tab.Max; ++i) {
			child = tabTran.Find(i.ToString());
			child.Find("On").gameObject.SetActive(i == _curTab);
			child.Find("Off").gameObject.SetActive(i != _curTab);
		}

		_upgradeRoot.SetActive(_curTab == Tab.Upgrade ? true : false);
		_enchantRoot.SetActive(_curTab == Tab.Enchant ? true : false);

        // The call from InitPopup keeps the initial selection. Every later tab switch clears the
        // material and the equipped-item target but keeps _baseItemIdx, so an equipped-item
        // selection does not survive a tab change.
        if (isSelectFirst == false) {
    		_materialItemIdx			= 0L;
    		_equipCharacterIdx			= 0L;
    		_equipCharacterItemSlot 	= 0;
    		_equipCharacterItem 		= null;
        }
        isSelectFirst = false;

		if (_curTab == Tab.Upgrade) {
			UpdateUpgradeInfo();
		} else if (_curTab == Tab.Enchant) {
			UpdateEnchantInfo();
		}
	}

	public void UpdateMoneyInfo() {
		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}

	/// <summary>
	/// Rebuilds the whole Upgrade tab from the current selection. The base item comes from the
	/// inventory when _baseItemIdx is set, otherwise from the equipped item. Both card slots are
	/// cleared and re-instantiated on every call, and their click handlers are rebound.
	/// </summary>
	public void UpdateUpgradeInfo() {
        Item baseItem = null;
        if (_baseItemIdx > 0) {
            baseItem = Global.Instance.GetInventory().GetItemData(_baseItemIdx);
        } else if (_equipCharacterIdx > 0) {
			baseItem = _equipCharacterItem;
        }
        Item materialItem = Global.Instance.GetInventory().GetItemData(_materialItemIdx);

        UILabel _nameLabel = _upgradeRoot.transform.Find("ItemName").GetComponent<UILabel>();
        if (baseItem != null) {
            _nameLabel.text = baseItem.getName();
        } else {
            _nameLabel.text = "";
        }

        GameObject mainItemRoot = _upgradeRoot.transform.Find("MainItem").Find("ItemCard").gameObject;
        Util.RemoveChild(mainItemRoot.transform);
		ItemCard baseCard = NGUITools.AddChild(mainItemRoot, _prefabItemCard).GetComponent<ItemCard>();
        baseCard.setCard(baseItem, BaseCard.CardType.Item_Upgrade, false);
        SceneDirector.BuildButtonMessage(mainItemRoot.gameObject, this, "ChangeUpgradeBaseItem");

        GameObject subItemRoot = _upgradeRoot.transform.Find("SubItem").Find("ItemCard").gameObject;
        Util.RemoveChild(subItemRoot.transform);
		ItemCard materialCard = NGUITools.AddChild(subItemRoot, _prefabItemCard).GetComponent<ItemCard>();
        materialCard.setCard(materialItem, BaseCard.CardType.Item_Upgrade, false);

		// _maxTran is shown only when the base item has already reached its maximum enchant level.
		Transform _maxTran = _upgradeRoot.transform.Find("Max");
        SceneDirector.BuildButtonMessage(subItemRoot.gameObject, this, "ChangeSelectUpgradeMaterialItem");

		Transform statRoot = _upgradeRoot.transform.Find("Stat");
		UILabel statLabel = null;
		UIScrollView scrollView = statRoot.Find("Before").GetComponent<UIScrollView>();
		statLabel = scrollView.transform.Find("Label").GetComponent<UILabel>();
		if (baseItem != null) {
			statLabel.text = TableManager.Instance.GetEquipAbilityLanguage(baseItem, false);
		} else {
			statLabel.text = "";
		}
		scrollView.ResetPosition();
		scrollView = statRoot.Find("After").GetComponent<UIScrollView>();
		statLabel = scrollView.transform.Find("Label").GetComponent<UILabel>();
		if (baseItem != null) {
			// The preview raises the level on the object returned by Copy rather than on baseItem.
			// The "After" text therefore shows the stats for one level higher while the real
			// item's level stays unchanged.
			Item afterItem = baseItem.Copy();
			afterItem._enchantLevel++;
			statLabel.text = TableManager.Instance.GetEquipAbilityLanguage(afterItem, false);
		} else {
			statLabel.text = "";
		}

		Transform _chooseTran = _upgradeRoot.transform.Find("ChooseMainItem");
		if (baseItem != null) {
            byte maxLevel = TableManager.Instance.GetMaxItemEnchantLevel(baseItem._designId);
            // From here on, statLabel refers to the "After" label. At max level, the preview, the
            // material card button and the consume check are hidden, so no material can be chosen.
            if (baseItem._enchantLevel >= maxLevel) {
                _maxTran.gameObject.SetActive(true);
                UILabel txtLabel = _maxTran.Find("Label").GetComponent<UILabel>();
                txtLabel.text = TableManager.String(103409);
                UILabel txtLabel1 = _maxTran.Find("StaticLabel2").GetComponent<UILabel>();
                txtLabel1.text = TableManager.String(103409);
                materialCard.GetComponent<UIButton>().enabled = false;
    			statLabel.gameObject.SetActive(false);
                _checkConsumeItemUpgrade.gameObject.SetActive(false);
            } else {
                _maxTran.gameObject.SetActive(false);
                materialCard.GetComponent<UIButton>().enabled = true;
    			statLabel.gameObject.SetActive(true);
                _checkConsumeItemUpgrade.gameObject.SetActive(true);
            }
			_chooseTran.gameObject.SetActive(false);
		} else {
            _maxTran.gameObject.SetActive(false);
            materialCard.GetComponent<UIButton>().enabled = false;
			statLabel.gameObject.SetActive(false);
			_chooseTran.gameObject.SetActive(true);
			UILabel txtLabel = _chooseTran.Find("Label").GetComponent<UILabel>();
			txtLabel.text = TableManager.String(56519);
		}
		// Resets the "After" scroll view only after its text and visibility are final, so it
		// starts at the top.
		scrollView.ResetPosition();

        UILabel successLabel = statRoot.Find("Percent").GetComponent<UILabel>();
        UILabel detaiSuccesLabel = statRoot.Find("PercentDetail").GetComponent<UILabel>();
        if (baseItem != null)
        {
            // Counts earlier failed upgrades of this exact item, keyed by its _idx; an item with
            // no entry counts as 0 failures.
            short enchantFailCount = 0;
            if (Global.Instance._GameData._enchantItemFailList.ContainsKey(baseItem._idx)) {
                EnchantItemFailListPramOutPutData enchantItemData = new EnchantItemFailListPramOutPutData();
                Global.Instance._GameData._enchantItemFailList.TryGetValue(baseItem._idx, out enchantItemData);
                enchantFailCount = enchantItemData._fail;
            }
            
            // Looks up the rate for the next level (current + 1); a null result means no data for
            // that level, and 0% is shown.
            DesignItemEnchant enchpitData = TableManager.Instance.GetItemEnchant(baseItem._designId, (byte)(baseItem._enchantLevel + 1));
            if (enchpitData != null) {
                // Rates are in hundredths of a percent (10000 = 100%). The bonus per failure is
                // (10000 - rate) / (20000 / rate), truncated. Example: a rate of 2000 gives 8000 /
                // 10 = 800 per failure. With 3 failures, total = 2000 + 2400 = 4400, shown as "44"
                // and "(20% + 24%)".
                int result = (int)System.Math.Truncate(((10000 - enchpitData._successRate) / ((double)(20000d / enchpitData._successRate))));
                int failResult = enchantFailCount * result;
                int totalResult = enchpitData._successRate + failResult;

                // Caps the combined rate at 100%, however many failures have built up.
                if (totalResult >= 10000) {
                    totalResult = 10000;
                }
                successLabel.text = string.Format("{0}", (int)(totalResult / 100d));
                // The base rate is truncated to a whole percent, and the bonus is shown with up to
                // two decimals, computed from the already capped total.
                detaiSuccesLabel.text = string.Format("({0}% + {1:0.##}%)", (int)(enchpitData._successRate / 100d), (totalResult - enchpitData._successRate) / 100d);
            }
            else {
                successLabel.text = "0";
                detaiSuccesLabel.text = "(0% + 0%)";
            }

            successLabel.gameObject.SetActive(true);
            detaiSuccesLabel.gameObject.SetActive(true);
        }
        else
        {
            successLabel.gameObject.SetActive(false);
            detaiSuccesLabel.gameObject.SetActive(false);
        }

        // Passes the base item, which may be null, to the consume checker; the "UpgradeGo" handler
        // later reads its result through check().
        _checkConsumeItemUpgrade.init(baseItem, this);
	}

	/// <summary>
	/// Rebuilds the Enchant tab. It uses the same base-item rules as UpdateUpgradeInfo but shows no
	/// material slot: only the current stats and the item's magic stats.
	/// </summary>
	public void UpdateEnchantInfo() {
        Item baseItem = null;
        if (_baseItemIdx > 0) {
			baseItem = Global.Instance.GetInventory().GetItemData(_baseItemIdx);
        } else if (_equipCharacterIdx > 0) {
			baseItem = _equipCharacterItem;
        }

        UILabel _nameLabel = _enchantRoot.transform.Find("ItemName").GetComponent<UILabel>();
        if (baseItem != null) {
            _nameLabel.text = baseItem.getName();
        } else {
            _nameLabel.text = "";
        }

        GameObject mainItemRoot = _enchantRoot.transform.Find("MainItem").Find("ItemCard").gameObject;
        Util.RemoveChild(mainItemRoot.transform);
		ItemCard baseCard = NGUITools.AddChild(mainItemRoot, _prefabItemCard).GetComponent<ItemCard>();
        baseCard.setCard(baseItem, BaseCard.CardType.Item_Enchant, false);
        SceneDirector.BuildButtonMessage(mainItemRoot.gameObject, this, "ChangeSelectEnchantBaseItem");

		Transform statRoot = _enchantRoot.transform.Find("Stat");
		UILabel statLabel = null;
		UIScrollView scrollView = statRoot.Find("ItemStat").GetComponent<UIScrollView>();
		statLabel = scrollView.transform.Find("Label").GetComponent<UILabel>();
		if (baseItem != null) {
			statLabel.text = TableManager.Instance.GetEquipAbilityLanguage(baseItem, true);
		} else {
			statLabel.text = "";
		}
		scrollView.ResetPosition();

		Transform _chooseTran = _enchantRoot.transform.Find("ChooseMainItem");

		GameObject notEnchantStatObj = statRoot.Find("NoEnchantStat").gameObject;
		scrollView = statRoot.Find("EnchantStat").GetComponent<UIScrollView>();
		statLabel = scrollView.transform.Find("Label").GetComponent<UILabel>();
		// An item with a _magicId above 0 shows the stats of its magic entry, looked up by
		// _magicClientId. An item with no magic shows the "NoEnchantStat" placeholder instead.
		if (baseItem != null) {
			if (baseItem._magicId > 0) {
				DesignItemMagic magicData = TableManager.Instance.GetItemMagic(baseItem._magicClientId);
				if (magicData != null) {
                    statLabel.text = TableManager.Instance.ToAbilityLanguageColorMagic(TableManager.Instance.GetEquipAbilityLanguage(magicData._functionList, new List<int>()));
				}
				notEnchantStatObj.SetActive(false);
			} else {
				statLabel.text = "";
				notEnchantStatObj.SetActive(true);
			}
			// With a base item chosen, the choose prompt is hidden; without one, the prompt is
			// shown and the magic area is cleared.
			_chooseTran.gameObject.SetActive(false);
		} else {
			statLabel.text = "";
			notEnchantStatObj.SetActive(false);
			_chooseTran.gameObject.SetActive(true);
			UILabel txtLabel = _chooseTran.Find("Label").GetComponent<UILabel>();
			txtLabel.text = TableManager.String(56520);
		}
		scrollView.ResetPosition();

        _checkConsumeItemEnchant.init(baseItem, this);
	}

	/// <summary>
	/// Opens the selection popup in base-item mode; the chosen item comes back through
	/// SelectUpgradeItem.
	/// </summary>
	public void ChangeUpgradeBaseItem(UIButton btn) {
        PopupItemUpgradeSelect popup = PopupManager.Instance.Show<PopupItemUpgradeSelect>(PopupManager.PopupType.ItemUpgrade_Select, Define.PopupAnimation.Open, true);
        popup.InitPopup(PopupItemUpgradeSelect.SelectType.BaseSelect, SelectUpgradeItem);
	}

    /// <summary>
    /// A material can only be picked after a base item. The base index is excluded from the list,
    /// so an inventory base cannot be chosen as its own material. The base's design id is passed to
    /// the selection popup.
    /// </summary>
    public void ChangeSelectUpgradeMaterialItem(UIButton btn) {
        if (_baseItemIdx == 0 && _equipCharacterIdx == 0) {
            InstanceMsg.Instance.AddMsg(53636, InstanceMsg.Position.Top);
            return;
        }

        Item baseItem = null;
        if (_baseItemIdx > 0) {
            baseItem = Global.Instance.GetInventory().GetItemData(_baseItemIdx);
        } else {
            baseItem = _equipCharacterItem;
        }

		// When the target is an equipped item, _baseItemIdx is 0, so the list only excludes index
		// 0.
		List<long> excludeList = new List<long>();
		excludeList.Add(_baseItemIdx);

        PopupItemUpgradeSelect popup = PopupManager.Instance.Show<PopupItemUpgradeSelect>(PopupManager.PopupType.ItemUpgrade_Select, Define.PopupAnimation.Open, true);
        popup.InitPopup(PopupItemUpgradeSelect.SelectType.MaterialSelect, SelectUpgradeItem, excludeList, baseItem._designId);
	}

	/// <summary>
	/// Opens the selection popup in MagicSelect mode for the Enchant tab's target; the result also
	/// arrives through SelectUpgradeItem.
	/// </summary>
	public void ChangeSelectEnchantBaseItem(UIButton btn) {
        PopupItemUpgradeSelect popup = PopupManager.Instance.Show<PopupItemUpgradeSelect>(PopupManager.PopupType.ItemUpgrade_Select, Define.PopupAnimation.Open, true);     
        popup.InitPopup(PopupItemUpgradeSelect.SelectType.MagicSelect, SelectUpgradeItem);
	}

    /// <summary>
    /// Callback for all three selection modes. BaseSelect and MagicSelect replace the whole target,
    /// inventory or equipped, and drop the material, which may not fit the new base. MaterialSelect
    /// changes only the material. The active tab is then redrawn.
    /// </summary>
    public void SelectUpgradeItem(PopupItemUpgradeSelect.SelectType selectType, long selectItemIdx, long equipCharacterIdx, byte equipCharacterItemSlot, Item equipItem) {
        if (selectType == PopupItemUpgradeSelect.SelectType.BaseSelect) {
            _baseItemIdx = selectItemIdx;
            _materialItemIdx = 0;
            _equipCharacterIdx = equipCharacterIdx;
            _equipCharacterItemSlot = equipCharacterItemSlot;
            _equipCharacterItem = equipItem;
        } else if (selectType == PopupItemUpgradeSelect.SelectType.MaterialSelect) {
            _materialItemIdx = selectItemIdx;
        } else if (selectType == PopupItemUpgradeSelect.SelectType.MagicSelect) {
            _baseItemIdx = selectItemIdx;
			_materialItemIdx = 0;
            _equipCharacterIdx = equipCharacterIdx;
            _equipCharacterItemSlot = equipCharacterItemSlot;
            _equipCharacterItem = equipItem;
        }

        if (_curTab == Tab.Upgrade) {
            UpdateUpgradeInfo();
        } else if (_curTab == Tab.Enchant) {
            UpdateEnchantInfo();
        }
	}

    /// <summary>
    /// Forwards directly to GotoEnchant.
    /// </summary>
    public void CheckExistEnchant() {
        GotoEnchant();
	}

    /// <summary>
    /// Sends the magic request for the current target. If the inventory item can no longer be
    /// found, nothing is sent and input stays unlocked.
    /// </summary>
    public void GotoEnchant() {
        if (_baseItemIdx > 0 && Global.Instance.GetInventory().GetItemData(_baseItemIdx) == null) {
            return;
        }

    	_isWaitingServer = true;

		WWWMagicItem www = WebConnector.Instance.Add<WWWMagicItem>();
        // Inventory targets send their own index with the character fields zeroed. Equipped
        // targets send item index 0 plus the owner character and slot.
        if (_baseItemIdx > 0) {
            Item baseItem = Global.Instance.GetInventory().GetItemData(_baseItemIdx);
            DesignItem itemData = baseItem.getDesignData();

            www._inputParam._targetItemIdx = _baseItemIdx;
            www._inputParam._targetItemId = itemData._index;
            www._inputParam._targetItemEnchantLevel = baseItem._enchantLevel;
            www._inputParam._targetItemMagicId = baseItem._magicId;
            www._inputParam._targetItemMagicClientId = baseItem._magicClientId;

            www._inputParam._targetCharacterIdx = 0;
            www._inputParam._targetCharacterId = 0;
            www._inputParam._targetCharacterEquipSlot = 0;
        } else {
            Character equipCharacter = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_equipCharacterIdx);

            www._inputParam._targetItemIdx = 0;
            www._inputParam._targetItemId = _equipCharacterItem._designId;
            www._inputParam._targetItemEnchantLevel = _equipCharacterItem._enchantLevel;
            www._inputParam._targetItemMagicId = _equipCharacterItem._magicId;
            www._inputParam._targetItemMagicClientId = _equipCharacterItem._magicClientId;

            www._inputParam._targetCharacterIdx = _equipCharacterIdx;
            www._inputParam._targetCharacterId = equipCharacter._designId;
            www._inputParam._targetCharacterEquipSlot = _equipCharacterItemSlot;
        }
        www.Req();
    }
    
	/// <summary>
	/// The material was used up by the upgrade, so it is cleared before the redraw. Gold is
	/// refreshed, and input is unlocked last.
	/// </summary>
	public void EndUpgrade() {
		_changeInventory = true;
		_materialItemIdx = 0;
		UpdateUpgradeInfo();
		UpdateMoneyInfo();
		_isWaitingServer = false;
	}

	/// <summary>
	/// Any effect still playing is destroyed before a new one starts, so only one effect object is
	/// ever tracked. The new effect is parented under MainItem/BG and removed by EndEnchantEffect1
	/// when its sequence ends. Until then, Message keeps ignoring input.
	/// </summary>
	public void EndEnchant() {
		_changeInventory = true;
		if (_enchantEffect != null) {
			Destroy(_enchantEffect);
			_enchantEffect = null;
		}

		GameObject obj = ResManager.GetObject("FxData/", "Prefab_FxCharacter_Levelup3");
		_enchantEffect = NGUITools.AddChild(_enchantRoot.transform.Find("MainItem").Find("BG").gameObject, obj);
		AnimationSequence anim = _enchantEffect.AddComponent<AnimationSequence>();
		anim.PlaySequence("FxDestroy_1.3sec", EndEnchantEffect1);

		UpdateEnchantInfo();
		UpdateMoneyInfo();
		_isWaitingServer = false;
	}

	/// <summary>
	/// Completion callback of the effect's AnimationSequence. Clearing _enchantEffect here is what
	/// lets Message accept buttons again.
	/// </summary>
	void EndEnchantEffect1(GameObject obj) {
		if (_enchantEffect != null) {
			Destroy(_enchantEffect);
			_enchantEffect = null;
		}
	}

	/// <summary>
	/// Routes every button in the popup by object name. Nothing is accepted while a request is
	/// pending or the enchant effect is playing.
	/// </summary>
	public override void Message(UIButton btn) {
		if (_isWaitingServer == true) {
			return;
		}
		if (_enchantEffect != null) {
			return;
		}

		// The popup is closed first. If an upgrade or enchant finished during its lifetime, the
		// other open popups that show items or characters are then told to reload.
		if (btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			if (_changeInventory == true) {
                PopupItemInfo popup = PopupManager.Instance.GetPopupScript<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
                if (null != popup) {
                    popup.OnSellBack();
                }
                PopupCharacterInfo popup1 = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
                if (popup1 != null) {
                    popup1.getCharacterList().initList(false, false);
                    popup1.UpdateCharacterInfo(0);
                }
                PopupItemEquip popup2 = PopupManager.Instance.GetPopupScript<PopupItemEquip>(PopupManager.PopupType.ItemEquip);
                if (popup2 != null) {
                    popup2.RefeshItemEquip();
                }
			}
		} else if (btn.gameObject.name.Equals("UpgradeGo")) {
            if (_baseItemIdx == 0 && _equipCharacterIdx == 0) {
                InstanceMsg.Instance.AddMsg(53637, InstanceMsg.Position.Top);
                return;
            }

            Item baseItem = null;
            if (_baseItemIdx > 0) {
                baseItem = Global.Instance.GetInventory().GetItemData(_baseItemIdx);
            } else {
                baseItem = _equipCharacterItem;
            }

            if (baseItem == null) {
                return;
            }

            byte maxLevel = TableManager.Instance.GetMaxItemEnchantLevel(baseItem._designId);
            if (baseItem._enchantLevel >= maxLevel) {
                InstanceMsg.Instance.AddMsg(53640, InstanceMsg.Position.Top);        //최대 레벨입니다.
                return;
            }

			if (_materialItemIdx == 0) {
				InstanceMsg.Instance.AddMsg(53639, InstanceMsg.Position.Top);		//재료 아이템이 없습니다.
				return;
			}

			CheckConsume.eResult cResult = _checkConsumeItemUpgrade.check();
			if (cResult != CheckConsume.eResult.result_Completed) {
				InstanceMsg.Instance.AddMsg(53638, InstanceMsg.Position.Top);		//재료 아이템과 소모값이 부족합니다.
				return;
			}

            // A material that carries enchant levels or magic gets a confirmation box first, and
            // only the first matching warning is shown. A plain material is sent at once.
            Item materialItem = Global.Instance.GetInventory().GetItemData(_materialItemIdx);
            if (baseItem._enchantLevel < materialItem._enchantLevel) {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53653, OnUpgrade);     //재료아이템 강화수치가 높습니다. 이용하시겠습니까?
            } else if (materialItem._enchantLevel > 0) {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53654, OnUpgrade);     //재료아이템 강화수치가 존재합니다. 이용하시겠습니까?
            } else if (materialItem._magicId > 0) {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53655, OnUpgrade);     //재료아이템 각성수치가 존재합니다. 이용하시겠습니까?
			} else {
                SendUpgrade();
			}
		} else if (btn.gameObject.name.Equals("EnchantGo")) {
            // The Enchant tab needs no material: it only requires a target and a passing consume
            // check.
            if (_baseItemIdx == 0 && _equipCharacterIdx == 0) {
				InstanceMsg.Instance.AddMsg(53644, InstanceMsg.Position.Top);		//강화하고자 하는 아이템을 선택하세요.
				return;
			}

			CheckConsume.eResult cResult = _checkConsumeItemEnchant.check();
			if (cResult != CheckConsume.eResult.result_Completed) {
				InstanceMsg.Instance.AddMsg(53645, InstanceMsg.Position.Top);		//재료 아이템과 소모값이 부족합니다.
				return;
			}

            CheckExistEnchant();
        } else if (btn.transform.parent != null) {
			if (btn.transform.parent.name.Equals("Upgrade")) {
				// ChangeTab returns early when this tab is already active and then clears nothing.
				// Without this check, a material equal to the base item would stay selected.
				if (_baseItemIdx == _materialItemIdx) {
					_materialItemIdx = 0;
				}
				ChangeTab(Tab.Upgrade);
			} else if (btn.transform.parent.name.Equals("Enchant")) {
				if (_enchantEffect != null) {
					Destroy(_enchantEffect);
					_enchantEffect = null;
				}
				ChangeTab(Tab.Enchant);
			}
		}
	}

	/// <summary>
	/// Callback for the confirmation boxes: the upgrade is sent only on "Yes", and the box is
	/// closed for either answer.
	/// </summary>
	public void OnUpgrade(GameObject popupObj, UIButton btn) {
        if (btn.gameObject.name.Equals("Yes")) {
            SendUpgrade();
        }
		MsgBox.Instance.Close(popupObj);
	}

    /// <summary>
    /// Builds the upgrade request from the target and the material. The base item is checked again
    /// because the inventory may have changed while the confirmation box was open. _materialItemIdx
    /// is expected to be non-zero here, as Message checks that before calling.
    /// </summary>
    private void SendUpgrade() {
        Item baseItem = null;
        if (_baseItemIdx > 0) {
            baseItem = Global.Instance.GetInventory().GetItemData(_baseItemIdx);
        } else {
            baseItem = _equipCharacterItem;
        }
        if (baseItem == null) {
            return;
        }

		_isWaitingServer = true;

		WWWEnchantItem www = WebConnector.Instance.Add<WWWEnchantItem>();
        // As in GotoEnchant, inventory targets send their own index with zeroed character fields,
        // and equipped targets send index 0 plus owner and slot.
        if (_baseItemIdx > 0) {
            DesignItem itemData = baseItem.getDesignData();

            www._inputParam._targetItemIdx = _baseItemIdx;
            www._inputParam._targetItemId = itemData._index;
            www._inputParam._targetItemEnchantLevel = baseItem._enchantLevel;
            www._inputParam._targetItemMagicId = baseItem._magicId;
            www._inputParam._targetItemMagicClientId = baseItem._magicClientId;

            www._inputParam._targetCharacterIdx = 0;
            www._inputParam._targetCharacterId = 0;
            www._inputParam._targetCharacterEquipSlot = 0;
        } else {
            www._inputParam._targetItemIdx = 0;
            www._inputParam._targetItemId = _equipCharacterItem._designId;
            www._inputParam._targetItemEnchantLevel = _equipCharacterItem._enchantLevel;
            www._inputParam._targetItemMagicId = _equipCharacterItem._magicId;
            www._inputParam._targetItemMagicClientId = _equipCharacterItem._magicClientId;

            Character equipCharacter = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_equipCharacterIdx);

            www._inputParam._targetCharacterIdx = _equipCharacterIdx;
            www._inputParam._targetCharacterId = equipCharacter._designId;
            www._inputParam._targetCharacterEquipSlot = _equipCharacterItemSlot;
        }

        Item materialItem = Global.Instance.GetInventory().GetItemData(_materialItemIdx);
        DesignItem materialitemData = materialItem.getDesignData();

        www._inputParam._materialItemIdx = _materialItemIdx;
        www._inputParam._materialItemId = materialitemData._index;
        www._inputParam._materialItemEnchantLevel = materialItem._enchantLevel;
        www._inputParam._materialItemMagicId = materialItem._magicId;
        www._inputParam._materialItemMagicClientId = materialItem._magicClientId;

		www.Req();
	}
}
