/*
 * Drives one facility slot's button in either the town or the guild agit scene. Init reads the
 * slot number from the object's name, adds a hidden indicator menu as a child, and routes this
 * object's button clicks to Message. Message picks OnInfo, OnMove, OnRotate or reward collection
 * from the clicked button's name, or toggles the indicator when the scene's editor mode is on.
 * ChangeMenuAnimation shows and hides the indicator, and its callback deactivates the menu once
 * any non-opening animation ends. Update closes the menu when a touch ends outside this facility,
 * and does nothing until Init has created _menu.
 */
using System;
using UnityEngine;

public class FacilityMenu : MonoBehaviour
{
	/// <summary>
	/// Chooses which scene class (TownScene or GuildAgitScene) and which data store the handlers
	/// use; with None, most handlers do nothing.
	/// </summary>
	private FacilityMenu.Type _type = FacilityMenu.Type.None;

	/// <summary>
	/// Set in Init from the GameObject name, so an object named "12" handles slot 12; a non-numeric
	/// name makes short.Parse throw.
	/// </summary>
	public short _slot;

	private GameObject _menu;

	/// <summary>
	/// Blocks repeated reward collection while the collect effect plays; set when the profit
	/// request is sent and cleared in EndEffect.
	/// </summary>
	private bool _isReward;

	/// <summary>
	/// Looked up only for Town, so it stays null for Agit, which EndEffect checks before use.
	/// </summary>
	private GameObject _reward;

	private void Update()
	{
		// Before Init runs, _menu is null and touches are ignored.
		if (this._menu == null)
		{
			return;
		}
		// Only the first touch is checked, and only on release.
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
		{
			this.CheckMenu();
		}
	}

	public void Init(FacilityMenu.Type type)
	{
		this._type = type;
		this._slot = short.Parse(base.gameObject.name);
		this._isReward = false;
		if (this._type == FacilityMenu.Type.Town)
		{
			this._reward = base.transform.Find("Reward").gameObject;
		}
		// The indicator prefab becomes a child named "Menu" and starts inactive until
		// ShowMenu(true); BuildButtonMessage routes this object's button presses to Message.
		GameObject obj = ResManager.GetObject("Town/", "Prefab_Town_Indicator");
		this._menu = NGUITools.AddChild(base.gameObject, obj);
		this._menu.name = "Menu";
		this._menu.SetActive(false);
		SceneDirector.BuildButtonMessage(base.gameObject, this, "Message");
	}

	private void CheckMenu()
	{
		// An already hidden indicator has nothing to close.
		if (!this._menu.activeInHierarchy)
		{
			return;
		}
		if (UICamera.lastHit.collider == null)
		{
			this.ShowMenu(false);
			return;
		}
		// A touch on this facility or anything under it, including the indicator's own buttons,
		// keeps the menu open; a touch on another object closes it.
		FacilityMenu componentInParent = UICamera.lastHit.collider.transform.GetComponentInParent<FacilityMenu>();
		if (componentInParent != null && componentInParent.gameObject == base.gameObject)
		{
			return;
		}
		this.ShowMenu(false);
	}

	public void ShowMenu(bool isShow)
	{
		// Opening is refused with a message while the scene is in build-select mode. In
		// move-select mode the tap chooses this slot as the target and the indicator stays hidden.
		if (isShow)
		{
			if (this._type == FacilityMenu.Type.Town)
			{
				TownScene townScene = SceneDirector.GetCurScene() as TownScene;
				if (townScene.GetSelectMode() == TownScene.SelectMode.BuildSelect)
				{
					InstanceMsg.Instance.AddMsg(65514, InstanceMsg.Position.Top, 1f);
					return;
				}
				if (townScene.GetSelectMode() == TownScene.SelectMode.MoveSelect)
				{
					townScene.SelectPosition(this._slot);
					return;
				}
			}
			else if (this._type == FacilityMenu.Type.Agit)
			{
				GuildAgitScene guildAgitScene = SceneDirector.GetCurScene() as GuildAgitScene;
				if (guildAgitScene.GetSelectMode() == GuildAgitScene.SelectMode.BuildSelect)
				{
					InstanceMsg.Instance.AddMsg(65514, InstanceMsg.Position.Top, 1f);
					return;
				}
				if (guildAgitScene.GetSelectMode() == GuildAgitScene.SelectMode.MoveSelect)
				{
					guildAgitScene.SelectPosition(this._slot);
					return;
				}
			}
		}
		// Showing activates the menu before the in-animation starts; hiding leaves it active until
		// EndIndicator runs after the out-animation.
		if (isShow)
		{
			this._menu.SetActive(true);
			this.ChangeMenuAnimation(FacilityMenu.MenuAnimation.Ani_Town_Indicator_In);
		}
		else
		{
			this.ChangeMenuAnimation(FacilityMenu.MenuAnimation.Ani_Town_Indicator_Out);
		}
	}

	/// <summary>
	/// Returns early if the requested clip is already playing. Otherwise it removes any previous
	/// AnimationSequence and stops the Animation, so only one sequence drives the menu. Clip names
	/// come from the enum through ToString.
	/// </summary>
	private void ChangeMenuAnimation(FacilityMenu.MenuAnimation ani)
	{
		if (this._menu == null)
		{
			return;
		}
		Animation component = this._menu.GetComponent<Animation>();
		if (component.IsPlaying(ani.ToString()))
		{
			return;
		}
		AnimationSequence animationSequence = this._menu.GetComponent<AnimationSequence>();
		if (animationSequence != null)
		{
			UnityEngine.Object.Destroy(animationSequence);
		}
		if (component.isPlaying)
		{
			component.Stop();
		}
		animationSequence = this._menu.AddComponent<AnimationSequence>();
		// Only the In animation keeps the menu visible; Info, Move, Filp and Out all end in
		// EndIndicator, which hides it.
		if (ani == FacilityMenu.MenuAnimation.Ani_Town_Indicator_In)
		{
			animationSequence.PlaySequence(ani.ToString(), new AnimationSequence.AnimationSequenceDelegate(this.EndIndicatorIn));
		}
		else
		{
			animationSequence.PlaySequence(ani.ToString(), new AnimationSequence.AnimationSequenceDelegate(this.EndIndicator));
		}
	}

	private void EndIndicatorIn(GameObject obj)
	{
	}

	/// <summary>
	/// Deactivates the indicator once any non-In sequence finishes.
	/// </summary>
	private void EndIndicator(GameObject obj)
	{
		this._menu.SetActive(false);
	}

	private void OnInfo()
	{
		// For Town, a slot record whose _idx is 0 is empty and opens nothing.
		if (this._type == FacilityMenu.Type.Town)
		{
			TownScene townScene = SceneDirector.GetCurScene() as TownScene;
			if (townScene != null)
			{
				Town town = Global.Instance.GetInventory().GetTownFacility(this._slot);
				if (town._idx == 0L)
				{
					return;
				}
				DesignFacility facility = TableManager.Instance.GetFacility(town._facilityId);
				DesignFacility facilityPub = TableManager.Instance.GetFacilityPub();
				// The pub has its own popup. Types 3 and 11 with a positive production type get
				// production popups, types 6 and 7 a special info popup that also takes the slot,
				// type 8 the alchemy popup, and all others the generic info popup.
				if (town._facilityId == facilityPub._index)
				{
					PopupPub popupPub = PopupManager.Instance.Show<PopupPub>(PopupManager.PopupType.Pub, Define.PopupAnimation.Open, true);
					popupPub.InitPopup();
				}
				else
				{
					if ((facility._type == 3 || facility._type == 11) && 0 < facility._productionType)
					{
						if (facility._type == 11)
						{
							PopupFacility2 popupFacility = PopupManager.Instance.Show<PopupFacility2>(PopupManager.PopupType.Facility2, Define.PopupAnimation.Open, true);
							popupFacility.InitPopup(town._facilityId, 0);
						}
						else if (facility._type == 8)
						{
							PopupAlchemy popupAlchemy = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
							popupAlchemy.InitPopup(town._facilityId);
						}
						else
						{
							PopupFacility popupFacility2 = PopupManager.Instance.Show<PopupFacility>(PopupManager.PopupType.Facility, Define.PopupAnimation.Open, true);
							popupFacility2.InitPopup(town._facilityId, 0);
						}
					}
					else if (facility._type == 6 || facility._type == 7)
					{
						PopupFacilityInfoSpecial popupFacilityInfoSpecial = PopupManager.Instance.Show<PopupFacilityInfoSpecial>(PopupManager.PopupType.FacilityInfo_Special, Define.PopupAnimation.Open, true);
						popupFacilityInfoSpecial.InitPopup(town._facilityId, this._slot);
					}
					else if (facility._type == 8)
					{
						PopupAlchemy popupAlchemy2 = PopupManager.Instance.Show<PopupAlchemy>(PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open, true);
						popupAlchemy2.InitPopup(town._facilityId);
					}
					else
					{
						PopupFacilityInfo popupFacilityInfo = PopupManager.Instance.Show<PopupFacilityInfo>(PopupManager.PopupType.FacilityInfo, Define.PopupAnimation.Open, true);
						popupFacilityInfo.InitPopup(town._facilityId, this._slot);
					}
				}
				// In editor mode the Info animation plays, and it ends by hiding the indicator.
				if (TownScene._editorMode == TownScene.EditorMode.On)
				{
					this.ChangeMenuAnimation(FacilityMenu.MenuAnimation.Ani_Town_Indicator_Info);
				}
			}
		}
		else if (this._type == FacilityMenu.Type.Agit)
		{
			GuildAgitScene guildAgitScene = SceneDirector.GetCurScene() as GuildAgitScene;
			if (guildAgitScene != null)
			{
				AgitFacilityPramOutPutData facility2 = Global.Instance._GameData._agit.GetFacility(this._slot);
				if (facility2._idx == 0L)
				{
					return;
				}
				// The expiry times are compared with UTC shifted nine hours ahead.
				DateTime d = DateTime.UtcNow.AddHours(9.0);
				// An active facility past _timeActive, or an inactive one past _timeLimit, counts
				// as expired. The guild owner then sends a destroy request and other members get a
				// message. In both cases the details request is skipped.
				if (facility2._isActive)
				{
					if ((facility2._timeActive - d).TotalMilliseconds <= 0.0)
					{
						if (Global.Instance._GameData._agit._position == PopupGuildDetail.ePosition.owner)
						{
							WWWAgitFacilityDestroy wwwagitFacilityDestroy = WebConnector.Instance.Add<WWWAgitFacilityDestroy>();
							wwwagitFacilityDestroy._inputParam._idx = facility2._idx;
							wwwagitFacilityDestroy._inputParam._guildId = facility2._guildId;
							wwwagitFacilityDestroy._inputParam._facilityId = facility2._facilityId;
							wwwagitFacilityDestroy.Req();
						}
						else
						{
							InstanceMsg.Instance.AddMsg(53733, InstanceMsg.Position.Top, 1f);
						}
						return;
					}
				}
				else if ((facility2._timeLimit - d).TotalMilliseconds <= 0.0)
				{
					if (Global.Instance._GameData._agit._position == PopupGuildDetail.ePosition.owner)
					{
						WWWAgitFacilityDestroy wwwagitFacilityDestroy2 = WebConnector.Instance.Add<WWWAgitFacilityDestroy>();
						wwwagitFacilityDestroy2._inputParam._idx = facility2._idx;
						wwwagitFacilityDestroy2._inputParam._guildId = facility2._guildId;
						wwwagitFacilityDestroy2._inputParam._facilityId = facility2._facilityId;
						wwwagitFacilityDestroy2.Req();
					}
					else
					{
						InstanceMsg.Instance.AddMsg(53733, InstanceMsg.Position.Top, 1f);
					}
					return;
				}
				// For a facility that has not expired, its details are requested from the server.
				WWWAgitFacilityGet wwwagitFacilityGet = WebConnector.Instance.Add<WWWAgitFacilityGet>();
				wwwagitFacilityGet._inputParam._idx = facility2._idx;
				wwwagitFacilityGet._inputParam._guildId = facility2._guildId;
				wwwagitFacilityGet._inputParam._slot = facility2._slot;
				wwwagitFacilityGet._inputParam._facilityId = facility2._facilityId;
				wwwagitFacilityGet.Req();
				if (GuildAgitScene._editorMode == GuildAgitScene.EditorMode.On)
				{
					this.ChangeMenuAnimation(FacilityMenu.MenuAnimation.Ani_Town_Indicator_Info);
				}
			}
		}
	}

	/// <summary>
	/// Puts the scene into move-select mode with this slot as the source, so the next tapped slot
	/// reaches SelectPosition through ShowMenu; the Move animation then hides the indicator.
	/// </summary>
	private void OnMove()
	{
		if (this._type == FacilityMenu.Type.Town)
		{
			TownScene townScene = SceneDirector.GetCurScene() as TownScene;
			if (townScene != null)
			{
				townScene.SetSelectMode(TownScene.SelectMode.MoveSelect, this._slot);
			}
		}
		else if (this._type == FacilityMenu.Type.Agit)
		{
			GuildAgitScene guildAgitScene = SceneDirector.GetCurScene() as GuildAgitScene;
			if (guildAgitScene != null)
			{
				guildAgitScene.SetSelectMode(GuildAgitScene.SelectMode.MoveSelect, this._slot);
			}
		}
		this.ChangeMenuAnimation(FacilityMenu.MenuAnimation.Ani_Town_Indicator_Move);
	}

	/// <summary>
	/// Town sends a rotate request for this slot's facility. Agit reuses the move request with
	/// _afterSlot 0 and a toggled direction.
	/// </summary>
	private void OnRotate()
	{
		if (this._type == FacilityMenu.Type.Town)
		{
			TownScene townScene = SceneDirector.GetCurScene() as TownScene;
			if (townScene != null)
			{
				Town currentTown = Global.Instance.GetInventory().GetTownFacility(this._slot);
				WWWFacilityRotate wwwfacilityRotate = WebConnector.Instance.Add<WWWFacilityRotate>();
				wwwfacilityRotate._inputParam._facilityId = currentTown._facilityId;
				wwwfacilityRotate._inputParam._slot = this._slot;
				wwwfacilityRotate.Req();
			}
		}
		else if (this._type == FacilityMenu.Type.Agit)
		{
			GuildAgitScene guildAgitScene = SceneDirector.GetCurScene() as GuildAgitScene;
			if (guildAgitScene != null)
			{
				AgitFacilityPramOutPutData facility = Global.Instance._GameData._agit.GetFacility(this._slot);
				WWWAgitFacilityMove wwwagitFacilityMove = WebConnector.Instance.Add<WWWAgitFacilityMove>();
				wwwagitFacilityMove._inputParam._guildId = facility._guildId;
				wwwagitFacilityMove._inputParam._beforeSlot = facility._slot;
				wwwagitFacilityMove._inputParam._afterSlot = 0;
				// A direction of 0 becomes 1, and any nonzero value becomes 0.
				wwwagitFacilityMove._inputParam._direction = (byte)((facility._direction != 0) ? 0 : 1);
				wwwagitFacilityMove.Req();
			}
		}
		this.ChangeMenuAnimation(FacilityMenu.MenuAnimation.Ani_Town_Indicator_Filp);
	}

	/// <summary>
	/// Town clicks are refused during an expedition, and Agit clicks unless CheckMyAgit passes. The
	/// clicked button's name then picks the action.
	/// </summary>
	private void Message(UIButton btn)
	{
		if (this._type == FacilityMenu.Type.Town)
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top, 1f);
				return;
			}
		}
		else if (this._type == FacilityMenu.Type.Agit && !Global.Instance._GameData._agit.CheckMyAgit())
		{
			InstanceMsg.Instance.AddMsg(53736, InstanceMsg.Position.Top, 1f);
			return;
		}
		if (btn.gameObject.name.Equals("info_circle"))
		{
			this.OnInfo();
		}
		else if (btn.gameObject.name.Equals("move_circle"))
		{
			this.OnMove();
		}
		else if (btn.gameObject.name.Equals("flip_circle"))
		{
			this.OnRotate();
		}
		else if (btn.gameObject.name.Equals("Reward"))
		{
			if (this._isReward)
				return;

			if (this._type == FacilityMenu.Type.Town)
			{
				TownScene townScene = SceneDirector.GetCurScene() as TownScene;

				if (townScene != null)
				{
					Town currentTown = Global.Instance.GetInventory().GetTownFacility(this._slot);

					if (currentTown._idx == 0L)
					{
						return;
					}

					// Collection is refused when the equipment inventory is full.
					if (Global.Instance._GameData.isItemFull(ITEM_MULTI_TYPE.EQUIP))
					{
						InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1f);
						return;
					}

					// Set before the request is sent, so taps during the request and effect return
					// at the guard above.
					this._isReward = true;
					WWWProfitFacility wwwprofitFacility = WebConnector.Instance.Add<WWWProfitFacility>();
					currentTown.Copy(ref wwwprofitFacility._inputParam._data);
					wwwprofitFacility._reqButton = btn;
					wwwprofitFacility.Req();
					// The button's "effect" child plays "FxDestroy_1.3sec", and EndEffect runs
					// when it ends.
					GameObject gameObject = btn.transform.Find("effect").gameObject;
					gameObject.SetActive(true);
					AnimationSequence animationSequence = gameObject.AddComponent<AnimationSequence>();
					animationSequence.PlaySequence("FxDestroy_1.3sec", new AnimationSequence.AnimationSequenceDelegate(this.EndEffect));
				}
			}
		}
		else if (this._type == FacilityMenu.Type.Town)
		{
			// A tap on the facility itself opens info directly when editor mode is off, and
			// toggles the indicator when it is on.
			TownScene townScene2 = SceneDirector.GetCurScene() as TownScene;
			if (townScene2 != null)
			{
				if (TownScene._editorMode == TownScene.EditorMode.Off)
				{
					this.OnInfo();
				}
				else if (this._menu.activeInHierarchy)
				{
					this.ShowMenu(false);
				}
				else
				{
					this.ShowMenu(true);
				}
			}
		}
		else if (this._type == FacilityMenu.Type.Agit)
		{
			GuildAgitScene guildAgitScene = SceneDirector.GetCurScene() as GuildAgitScene;
			if (guildAgitScene != null)
			{
				// In the agit only the owner gets the editor toggle; other members always get
				// info.
				if (Global.Instance._GameData._agit._position == PopupGuildDetail.ePosition.owner)
				{
					if (GuildAgitScene._editorMode == GuildAgitScene.EditorMode.Off)
					{
						this.OnInfo();
					}
					else if (this._menu.activeInHierarchy)
					{
						this.ShowMenu(false);
					}
					else
					{
						this.ShowMenu(true);
					}
				}
				else
				{
					this.OnInfo();
				}
			}
		}
	}

	/// <summary>
	/// Clears the reward lock, hides the town reward marker if there is one, and deactivates the
	/// object passed to the callback.
	/// </summary>
	private void EndEffect(GameObject obj)
	{
		this._isReward = false;
		if (this._type == FacilityMenu.Type.Town)
		{
			if (this._reward != null)
			{
				this._reward.SetActive(false);
			}
		}
		obj.SetActive(false);
	}

	public enum Type
	{
		None,
		Town,
		Agit
	}

	/// <summary>
	/// Each member name is used verbatim as an animation clip name, so renaming one, Filp included,
	/// changes which clip is looked up.
	/// </summary>
	public enum MenuAnimation
	{
		Ani_Town_Indicator_In,
		Ani_Town_Indicator_Info,
		Ani_Town_Indicator_Move,
		Ani_Town_Indicator_Filp,
		Ani_Town_Indicator_Out
	}
}
