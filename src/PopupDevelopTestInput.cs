/*
 * Developer popup that collects numbers or text for one chosen test action and, on OK, turns them
 * into a server test request, a local tutorial reset or a guest login. InitPopup must run first:
 * it stores the action type, caches the single Input field and the sixteen fields under InputSet,
 * and shows only the fields that action reads. Message then branches on the clicked button's name
 * and, for OK, on the stored type. Each branch parses the fields, checks their ranges and fills
 * the request's _inputParam before calling Req. After the OK branch the popup closes itself,
 * unless parsing throws or the OpenTile lookup returns early.
 */
using UnityEngine;

public class PopupDevelopTestInput : PopupBase
{
	/// <summary>
	/// Chooses both which fields InitPopup shows and which branch of Message runs on OK; None has
	/// no branch in Message, so OK with it only closes the popup.
	/// </summary>
	public enum InputType	{	
		None,
		HonorChange,			// 명예의 지표 변화
		TutorialReset,
		MissionReset,
		WorldClose,
		AddItem,
		AddCharacter,
		SetUnion,				// 연합원 강제 설정
		UnionReset,
		AddAllCharacter,
		AddMonster,
		AddAllMonster,
		GuestLogin,
		GuestLoginLocal,
		TestTurn,
		OpenTile,				// 전체지도 원하는 타일 클리어
		ScenarioReset,			// 전체지도 원하는 그룹 클리어
		AttachSanctum,			// 성소 강제 점령
		MissionComplete,
		DimensionSeason,
		AddStorage,
		Suppressor,				// 차원의 억제 장치 강제 패치
		GuildMedal,				// 길드 메달 수령 초기화
		AddDungeon,				// 자원수급 현황 강제추가
		ResetFragment,			// 차원 기억 강제 클리어
		ClearFragment,			// 차원 기억 강제 성공
		GuildBossLevel,			// 연합원 보스 레이드 강제 셋팅	
		TestPvpPoint,			// 챔피언 쟁탈전 포인트 조정
		MissionCompleteNoReward, // 보상 제외 미션 달성
	};
	
	/// <summary>
	/// Set once in InitPopup and read on every OK click; until InitPopup runs it holds None.
	/// </summary>
	InputType _inputType;

	/// <summary>
	/// Single text field used by the one-value actions; InitPopup hides it for every action that
	/// reads the InputSet fields instead.
	/// </summary>
	UIInput _input;
	/// <summary>
	/// Parent object of _input1 to _input16; it stays hidden unless the chosen action reads several
	/// values.
	/// </summary>
	GameObject _inputSet;
	/// <summary>
	/// Named after their child objects Input1 to Input16. Each action reads a leading run of them
	/// in order, except AddMonster, which reads Input16 as its count and leaves 10 to 15 hidden.
	/// </summary>
	UIInput _input1, _input2, _input3, _input4, _input5, _input6, _input7, _input8, _input9, _input10, _input11, _input12, _input13, _input14, _input15, _input16;

	public void InitPopup(InputType type)
	{
		_inputType = type;

		// Each lookup needs a child named exactly as written: a missing child makes Find return
		// null and the chained call throw, so renaming a prefab object breaks this method.
		_input = transform.Find("Input").GetComponent<UIInput>();
		_inputSet = transform.Find("InputSet").gameObject;
		_input1 = transform.Find("InputSet").Find("Input1").GetComponent<UIInput>();
		_input2 = transform.Find("InputSet").Find("Input2").GetComponent<UIInput>();
		_input3 = transform.Find("InputSet").Find("Input3").GetComponent<UIInput>();
		_input4 = transform.Find("InputSet").Find("Input4").GetComponent<UIInput>();
		_input5 = transform.Find("InputSet").Find("Input5").GetComponent<UIInput>();
		_input6 = transform.Find("InputSet").Find("Input6").GetComponent<UIInput>();
		_input7 = transform.Find("InputSet").Find("Input7").GetComponent<UIInput>();
		_input8 = transform.Find("InputSet").Find("Input8").GetComponent<UIInput>();
		_input9 = transform.Find("InputSet").Find("Input9").GetComponent<UIInput>();
		_input10 = transform.Find("InputSet").Find("Input10").GetComponent<UIInput>();
		_input11 = transform.Find("InputSet").Find("Input11").GetComponent<UIInput>();
		_input12 = transform.Find("InputSet").Find("Input12").GetComponent<UIInput>();
		_input13 = transform.Find("InputSet").Find("Input13").GetComponent<UIInput>();
		_input14 = transform.Find("InputSet").Find("Input14").GetComponent<UIInput>();
		_input15 = transform.Find("InputSet").Find("Input15").GetComponent<UIInput>();
		_input16 = transform.Find("InputSet").Find("Input16").GetComponent<UIInput>();
		
		// Util.ActiveChild is called with false on the set, and the set itself is hidden, before
		// any field is switched on, so each branch below only turns on what its action reads.
		// Types with no branch here leave the single _input in whatever state the prefab gave it.
		Util.ActiveChild(_inputSet, false);
		_inputSet.gameObject.SetActive(false);
		// AddItem reads item ID, count, enchant and magic from fields 1 to 4.
		if (_inputType == InputType.AddItem)
		{
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
			_input3.gameObject.SetActive(true);
			_input4.gameObject.SetActive(true);
		}
		else if (_inputType == InputType.AddCharacter)
		{
			// AddCharacter reads all sixteen fields: ID, grade, level, enchant, five skills, six
			// vestiture values and a count.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
			_input3.gameObject.SetActive(true);
			_input4.gameObject.SetActive(true);
			_input5.gameObject.SetActive(true);
			_input6.gameObject.SetActive(true);
			_input7.gameObject.SetActive(true);
			_input8.gameObject.SetActive(true);
			_input9.gameObject.SetActive(true);
			_input10.gameObject.SetActive(true);
			_input11.gameObject.SetActive(true);
			_input12.gameObject.SetActive(true);
			_input13.gameObject.SetActive(true);
			_input14.gameObject.SetActive(true);
			_input15.gameObject.SetActive(true);
			_input16.gameObject.SetActive(true);
		}
		else if (_inputType == InputType.AddAllCharacter)
		{
			// AddAllCharacter uses the same first nine fields as AddCharacter, without the
			// vestitures or the count.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
			_input3.gameObject.SetActive(true);
			_input4.gameObject.SetActive(true);
			_input5.gameObject.SetActive(true);
			_input6.gameObject.SetActive(true);
			_input7.gameObject.SetActive(true);
			_input8.gameObject.SetActive(true);
			_input9.gameObject.SetActive(true);
		}
		else if (_inputType == InputType.AddMonster)
		{
			// AddMonster shows fields 1 to 9 plus field 16, which Message reads as the count;
			// fields 10 to 15 stay hidden.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
			_input3.gameObject.SetActive(true);
			_input4.gameObject.SetActive(true);
			_input5.gameObject.SetActive(true);
			_input6.gameObject.SetActive(true);
			_input7.gameObject.SetActive(true);
			_input8.gameObject.SetActive(true);
			_input9.gameObject.SetActive(true);
			_input16.gameObject.SetActive(true);
		}
		else if (_inputType == InputType.AddAllMonster)
		{
			// Same nine fields as AddAllCharacter.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
			_input3.gameObject.SetActive(true);
			_input4.gameObject.SetActive(true);
			_input5.gameObject.SetActive(true);
			_input6.gameObject.SetActive(true);
			_input7.gameObject.SetActive(true);
			_input8.gameObject.SetActive(true);
			_input9.gameObject.SetActive(true);
		}
		else if (_inputType == InputType.SetUnion)
		{
			// SetUnion reads a target ID and a current value; Message accepts either one left
			// blank.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
		}
		else if (_inputType == InputType.AttachSanctum)
		{
			// AttachSanctum reads a user key as raw text and a world ID as a number.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
		}
		else if( _inputType == InputType.AddStorage )
		{
			// AddStorage reads item ID, count, remaining hours and mailbox ID.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
			_input3.gameObject.SetActive(true);
			_input4.gameObject.SetActive(true);
		}
		else if( _inputType == InputType.Suppressor )
		{
			// Suppressor reads world ID, stability level, stability point and a material value.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
			_input3.gameObject.SetActive(true);
			_input4.gameObject.SetActive(true);
		}
		else if( _inputType == InputType.DimensionSeason )
		{
			// DimensionSeason reads dimension ID, level and floor.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
			_input3.gameObject.SetActive(true);
		}
		else if (_inputType == InputType.AddDungeon)
		{
			// AddDungeon reads a world ID and a dungeon ID.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);
		}
		else if( _inputType == InputType.ResetFragment || _inputType == InputType.ClearFragment )
		{
			// Both fragment actions read a fragment event ID and a stage; only the _isClear flag
			// sent in Message tells them apart.
			_inputSet.gameObject.SetActive(true);
			_input.gameObject.SetActive(false);
			_input1.gameObject.SetActive(true);
			_input2.gameObject.SetActive(true);		
		}
	}

	/// <summary>
	/// Handles two buttons: Close closes at once, and OK runs the branch for _inputType and then
	/// closes. Any other button name does nothing. Numeric fields go through int, byte or short
	/// Parse, which throws FormatException on non-digit text and OverflowException out of range,
	/// leaving the popup open; the length checks only skip fields that are completely blank.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		else if (btn.gameObject.name.Equals("OK"))
		{
			if (_inputType == InputType.HonorChange)
			{
				// An empty field sends nothing, but the popup still closes at the end of the OK
				// branch.
				if (_input.value.Length > 0)
				{
					int point = int.Parse(_input.value);
					if (point >= 0)
					{
						// The point must map to a DesignHonor row in the table, otherwise no
						// request is sent.
						DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(point);
						if (honor != null)
						{
														WWWTestHonorChange req = WebConnector.Instance.Add<WWWTestHonorChange>();
														req._inputParam._honorPoint = point;
														req.Req();
						}
					}
				}
			}
			else if( _inputType == InputType.TutorialReset)
			{
				// Runs locally with no server request. The number is cast straight to
				// DesignTutorial.Group, so any value from 0 upward is accepted.
				if (_input.value.Length > 0)
				{
					int groupID = int.Parse(_input.value);
					if (groupID >= 0)
						Tutorial.ResetTutorial((DesignTutorial.Group)groupID);
				}
			}
			else if (_inputType == InputType.MissionReset)
			{
				if (_input.value.Length > 0)
				{
					int missionID = int.Parse(_input.value);
					if (missionID >= 0)
					{
						// Uses the same request type as MissionComplete, told apart by
						// _isTestComplete set to false; _isNoReward is not assigned on this path.
						WWWMissionReset req = WebConnector.Instance.Add<WWWMissionReset>();
						req._inputParam._isTestComplete = false;
						req._inputParam._missionID = missionID;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.WorldClose)
			{
				if (_input.value.Length > 0)
				{
					int worldID = int.Parse(_input.value);
					if (worldID >= 0)
					{
						// Sends the world ID as typed; any value from 0 upward passes.
						WWWTestCloseWorld req = WebConnector.Instance.Add<WWWTestCloseWorld>();
						req._inputParam._worldId = worldID;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.AddItem)
			{
				// Only the ID and count are checked for text, but enchant and magic are parsed
				// too, so all four fields need numbers or Parse throws.
				if (_input1.value.Length > 0 && _input2.value.Length > 0)
				{
					int itemID = int.Parse(_input1.value);
					int itemCount = int.Parse(_input2.value);
					int enchant = int.Parse(_input3.value);
					int magic = int.Parse(_input4.value);

					// ID and count must be at least 1; enchant and magic are passed on with no
					// range check, negatives included.
					if (itemID > 0 && itemCount > 0)
					{
						WWWTestAddItem req = WebConnector.Instance.Add<WWWTestAddItem>();
						req._inputParam._designItemId = itemID;
						req._inputParam._count = itemCount;
						req._inputParam._enchant = enchant;
						req._inputParam._magic = magic;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.AddCharacter)
			{
				// All sixteen fields must hold text; a single blank one sends nothing.
				if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 && _input4.value.Length > 0
					&& _input5.value.Length > 0 && _input6.value.Length > 0 && _input7.value.Length > 0 && _input8.value.Length > 0 && _input9.value.Length > 0
					&& _input10.value.Length > 0 && _input11.value.Length > 0 && _input12.value.Length > 0 && _input13.value.Length > 0 && _input14.value.Length > 0
					&& _input15.value.Length > 0 && _input16.value.Length > 0)
				{
					int designID = int.Parse(_input1.value);
					int grade = int.Parse(_input2.value);
					int level = int.Parse(_input3.value);
					// byte.Parse limits these values to 0 through 255; for example, a skill of 300
					// or -1 throws OverflowException instead of being sent.
					byte enchant = byte.Parse(_input4.value);
					byte skill1 = byte.Parse(_input5.value);
					byte skill2 = byte.Parse(_input6.value);
					byte skill3 = byte.Parse(_input7.value);
					byte skill4 = byte.Parse(_input8.value);
					byte skill5 = byte.Parse(_input9.value);
					byte vestiture0 = byte.Parse(_input10.value);
					byte vestiture1 = byte.Parse(_input11.value);
					byte vestiture2 = byte.Parse(_input12.value);
					byte vestiture3 = byte.Parse(_input13.value);
					byte vestiture4 = byte.Parse(_input14.value);
					byte vestiture5 = byte.Parse(_input15.value);
					byte count = byte.Parse(_input16.value);

					// With the byte ranges already enforced by parsing, a request needs ID, grade
					// and level of at least 1 and a count from 1 to 255.
					if (designID > 0 && grade > 0 && level > 0 && enchant >= 0
						&& skill1 >= 0 && skill2 >= 0 && skill3 >= 0 && skill4 >= 0 && skill5 >= 0
						&& vestiture0 >= 0 && vestiture1 >= 0 && vestiture2 >= 0 && vestiture3 >= 0
						&& vestiture4 >= 0 && vestiture5 >= 0 && count > 0
						)
					{
						// Each parsed value goes into the matching _inputParam field before Req
						// sends the request.
						WWWTestAddCharacter req = WebConnector.Instance.Add<WWWTestAddCharacter>();
						req._inputParam._designCharacterId = designID;
						req._inputParam._grade = grade;
						req._inputParam._level = level;
						req._inputParam._enchant = enchant;
						req._inputParam._skill1 = skill1;
						req._inputParam._skill2 = skill2;
						req._inputParam._skill3 = skill3;
						req._inputParam._skill4 = skill4;
						req._inputParam._skill5 = skill5;
						req._inputParam._honorVestiture0 = vestiture0;
						req._inputParam._honorVestiture1 = vestiture1;
						req._inputParam._honorVestiture2 = vestiture2;
						req._inputParam._honorVestiture3 = vestiture3;
						req._inputParam._honorVestiture4 = vestiture4;
						req._inputParam._honorVestiture5 = vestiture5;
						req._inputParam._count = count;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.AddAllCharacter)
			{
				// Needs fields 1 to 9 only; unlike AddCharacter, no count or vestiture fields are
				// read.
				if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 && _input4.value.Length > 0
					&& _input5.value.Length > 0 && _input6.value.Length > 0 && _input7.value.Length > 0 && _input8.value.Length > 0 && _input9.value.Length > 0)
				{
					int designID = int.Parse(_input1.value);
					int grade = int.Parse(_input2.value);
					int level = int.Parse(_input3.value);
					byte enchant = byte.Parse(_input4.value);
					byte skill1 = byte.Parse(_input5.value);
					byte skill2 = byte.Parse(_input6.value);
					byte skill3 = byte.Parse(_input7.value);
					byte skill4 = byte.Parse(_input8.value);
					byte skill5 = byte.Parse(_input9.value);

					if (designID > 0 && grade > 0 && level > 0 && enchant >= 0
						&& skill1 >= 0 && skill2 >= 0 && skill3 >= 0 && skill4 >= 0 && skill5 >= 0
						)
					{
						// Sent as WWWTestChar rather than WWWTestAddCharacter, with the same first
						// nine parameters.
						WWWTestChar req = WebConnector.Instance.Add<WWWTestChar>();
						req._inputParam._designCharacterId = designID;
						req._inputParam._grade = grade;
						req._inputParam._level = level;
						req._inputParam._enchant = enchant;
						req._inputParam._skill1 = skill1;
						req._inputParam._skill2 = skill2;
						req._inputParam._skill3 = skill3;
						req._inputParam._skill4 = skill4;
						req._inputParam._skill5 = skill5;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.AddMonster)
			{
				// Field 16 is required alongside the nine character-style fields, matching the
				// layout InitPopup shows for this type.
				if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 && _input4.value.Length > 0
					&& _input5.value.Length > 0 && _input6.value.Length > 0 && _input7.value.Length > 0 && _input8.value.Length > 0
					&& _input9.value.Length > 0 && _input16.value.Length > 0)
				{
					int designID = int.Parse(_input1.value);
					int grade = int.Parse(_input2.value);
					int level = int.Parse(_input3.value);
					byte enchant = byte.Parse(_input4.value);
					byte skill1 = byte.Parse(_input5.value);
					byte skill2 = byte.Parse(_input6.value);
					byte skill3 = byte.Parse(_input7.value);
					byte skill4 = byte.Parse(_input8.value);
					byte skill5 = byte.Parse(_input9.value);
					// A count of 0 fails the check below, and 256 or more throws while parsing.
					byte count = byte.Parse(_input16.value);

					if (designID > 0 && grade > 0 && level > 0 && enchant >= 0
						&& skill1 >= 0 && skill2 >= 0 && skill3 >= 0 && skill4 >= 0 && skill5 >= 0 && count > 0
						)
					{
						// Same parameter set as the character request, sent through
						// WWWTestAddMonster.
						WWWTestAddMonster req = WebConnector.Instance.Add<WWWTestAddMonster>();
						req._inputParam._designCharacterId = designID;
						req._inputParam._grade = grade;
						req._inputParam._level = level;
						req._inputParam._enchant = enchant;
						req._inputParam._skill1 = skill1;
						req._inputParam._skill2 = skill2;
						req._inputParam._skill3 = skill3;
						req._inputParam._skill4 = skill4;
						req._inputParam._skill5 = skill5;
						req._inputParam._count = count;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.AddAllMonster)
			{
				// Same nine fields and checks as AddAllCharacter, sent as WWWTestMon.
				if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 && _input4.value.Length > 0
					&& _input5.value.Length > 0 && _input6.value.Length > 0 && _input7.value.Length > 0 && _input8.value.Length > 0
					&& _input9.value.Length > 0)
				{
					int designID = int.Parse(_input1.value);
					int grade = int.Parse(_input2.value);
					int level = int.Parse(_input3.value);
					byte enchant = byte.Parse(_input4.value);
					byte skill1 = byte.Parse(_input5.value);
					byte skill2 = byte.Parse(_input6.value);
					byte skill3 = byte.Parse(_input7.value);
					byte skill4 = byte.Parse(_input8.value);
					byte skill5 = byte.Parse(_input9.value);

					if (designID > 0 && grade > 0 && level > 0 && enchant >= 0
						&& skill1 >= 0 && skill2 >= 0 && skill3 >= 0 && skill4 >= 0 && skill5 >= 0
						)
					{
						WWWTestMon req = WebConnector.Instance.Add<WWWTestMon>();
						req._inputParam._designCharacterId = designID;
						req._inputParam._grade = grade;
						req._inputParam._level = level;
						req._inputParam._enchant = enchant;
						req._inputParam._skill1 = skill1;
						req._inputParam._skill2 = skill2;
						req._inputParam._skill3 = skill3;
						req._inputParam._skill4 = skill4;
						req._inputParam._skill5 = skill5;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.SetUnion)
			{
				// Blank fields fall back to target 0 and current value -1. The request is sent
				// either way, so OK on an empty popup still sends target 0 with -1.
				int id = 0;
				int curValue = -1;
				if (_input1.value.Length > 0)
				{
					id = int.Parse(_input1.value);
				}
				if (_input2.value.Length > 0)
				{
					curValue = int.Parse(_input2.value);
				}
				WWWTestUnion req = WebConnector.Instance.Add<WWWTestUnion>();
				req._inputParam._targetId = id;
				req._inputParam._curValue = curValue;
				req.Req();
			}
			else if (_inputType == InputType.UnionReset)
			{
				// Shares WWWTestUnion with SetUnion: here _isReset is set and _curValue is left
				// unassigned, and a blank field sends target 0.
				int id = 0;
				if (_input.value.Length > 0)
				{
					id = int.Parse(_input.value);
				}
				WWWTestUnion req = WebConnector.Instance.Add<WWWTestUnion>();
				req._inputParam._targetId = id;
				req._inputParam._isReset = true;
				req.Req();
			}
			else if (_inputType == InputType.GuestLogin)
			{
				if (_input.value.Length > 0)
				{
					// Acts only while the current scene is a LoginScene; in any other scene OK
					// just closes the popup.
					if (SceneDirector.GetCurScene() as LoginScene)
					{
						// The raw text is stored as the guest ID with no parsing or trimming.
						Global.GuestID = (_input.value);
						LoginManager.Instance.Login(ConnectParamInput.LoginType.Guest);
					}
				}
			}
			else if (_inputType == InputType.GuestLoginLocal)
			{
				if (_input.value.Length > 0)
				{
					if (SceneDirector.GetCurScene() as LoginScene)
					{
						Global.GuestID = (_input.value);
						// Differs from GuestLogin only by this connection change, which is made
						// before Login is called.
						WebConnector.Instance.setConnectInfo(false, "localhost:{0}/", 47598);
						LoginManager.Instance.Login(ConnectParamInput.LoginType.Guest);
					}
				}
			}
			else if (_inputType == InputType.TestTurn)
			{
				if (_input.value.Length > 0)
				{
					// Any turn from 0 upward is sent as typed.
					int _turn = int.Parse(_input.value);
					if ( _turn >= 0)
					{
						WWWTestTurn req = WebConnector.Instance.Add<WWWTestTurn>();
						req._inputParam._turn = _turn;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.OpenTile)
			{
				if (_input.value.Length > 0)
				{
					int _worldId = int.Parse( _input.value );
					if ( _worldId >= 0)
					{
						// The request is created before the world lookup. When getOtherWorld
						// returns null, the method returns early, Req is never called, and the
						// popup stays open because the closing call at the end is skipped.
						WWWTestTile req = WebConnector.Instance.Add<WWWTestTile>();

						DesignOtherWorld world = TableManager.Instance.getOtherWorld( _worldId );
						if ( world == null )
						{
							return;
						}

						req._inputParam._worldId = _worldId;
						// The city ID comes from the world's table row, so only worlds present in
						// the table can be sent.
						req._inputParam._cityId	= world._cityID;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.ScenarioReset)
			{
				if (_input.value.Length > 0)
				{
					int _group = int.Parse( _input.value );
					if ( _group >= 0)
					{
						// Sends the group number; values from 0 upward are accepted.
						WWWScenarioReset req = WebConnector.Instance.Add<WWWScenarioReset>();
						req._inputParam._group = _group;
						req.Req();
					}
				}
			}
			else if( _inputType == InputType.AttachSanctum )
			{
				// Blank fields default to an empty user key and world 0, and the request is sent
				// regardless.
				string userkey = string.Empty;
				int _worldId = 0;
				if (_input1.value.Length > 0)
				{
					userkey = _input1.value;
				}
				if ( _input2.value.Length > 0 )
				{
					_worldId = int.Parse( _input2.value );
				}
				
				WWWTestAttachSanctum req = WebConnector.Instance.Add<WWWTestAttachSanctum>();
				req._inputParam._userkey = userkey;
				req._inputParam._worldId = _worldId;
				req.Req();
			}
			else if (_inputType == InputType.MissionComplete || _inputType == InputType.MissionCompleteNoReward )
			{
				if (_input.value.Length > 0)
				{
					int missionID = int.Parse(_input.value);
					if (missionID >= 0)
					{
						// Both mission-complete types share this request; _isNoReward is true only
						// for MissionCompleteNoReward.
						WWWMissionReset req = WebConnector.Instance.Add<WWWMissionReset>();
						req._inputParam._isTestComplete = true;
						req._inputParam._missionID = missionID;
						req._inputParam._isNoReward = _inputType == InputType.MissionCompleteNoReward;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.DimensionSeason)
			{
				if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 )
				{
					int dimensionID = int.Parse(_input1.value);
					// Level is a byte that must be above 0, so 1 to 255. Floor is a short from 0
					// to 32767; for example, 40000 throws while parsing.
					byte level = byte.Parse(_input2.value);
					short floor = short.Parse(_input3.value);
					
					if (dimensionID > 0 && level > 0 && floor >= 0)
					{
						WWWTestDimensionSeason req = WebConnector.Instance.Add<WWWTestDimensionSeason>();
						req._inputParam._dimensionId = dimensionID;
						req._inputParam._level = level;
						req._inputParam._floor = floor;
						req.Req();
					}
				}
			}
			else if( _inputType == InputType.AddStorage )
			{
				if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length > 0 && _input4.value.Length > 0 )
				{
					int _itemId= int.Parse(_input1.value);
					int _itemCount = int.Parse(_input2.value);
					int _remainHour = int.Parse(_input3.value);
					int _mailBoxId = int.Parse(_input4.value);

					// Both table lookups must succeed; a mailbox or item ID missing from the
					// tables fails the check below.
					DesignMailBox dmb = TableManager.Instance.getDesignMailBox(_mailBoxId);
					DesignItem di = TableManager.Instance.GetDesignItem(_itemId);

					// Zero remaining hours passes. Any failed check shows the Input Failed
					// message, and the popup then closes anyway.
					if (_itemId > 0 && _itemCount > 0 && _remainHour >= 0 && dmb != null && di != null)
					{
						WWWTestAddStorage req = WebConnector.Instance.Add<WWWTestAddStorage>();
						req._inputParam._itemId = _itemId;
						req._inputParam._itemCount = _itemCount;
						req._inputParam._remainHour = _remainHour;
						req._inputParam._mailBoxId = _mailBoxId;
						req.Req();								
					}
					else
					{
						InstanceMsg.Instance.AddMsg("Input Failed", InstanceMsg.Position.Center, 1.0f);
					}
				}
			}
			else if( _inputType == InputType.Suppressor )
			{
				if (_input1.value.Length > 0 && _input2.value.Length > 0 && _input3.value.Length  > 0 && _input4.value.Length > 0 )
				{
					int _worldId = int.Parse(_input1.value);
					int _stabilityLevel = int.Parse(_input2.value);
					int _stabilityPoint = int.Parse(_input3.value);
					int _setMaterial = int.Parse(_input4.value);
					
					// Zero is accepted for every value; any negative value shows Input Failed
					// instead of sending.
					if (_worldId >= 0 && _stabilityLevel >= 0 && _stabilityPoint >= 0 && _setMaterial >= 0)
					{
						WWWTestSuppressor req = WebConnector.Instance.Add<WWWTestSuppressor>();
						req._inputParam._worldId = _worldId;
						req._inputParam._stabilityLevel = _stabilityLevel;
						req._inputParam._stabilityPoint = _stabilityPoint;										
						req._inputParam._setMaterial = _setMaterial;															
						req.Req();								
					}
					else
					{
						InstanceMsg.Instance.AddMsg("Input Failed", InstanceMsg.Position.Center, 1.0f);
					}
				}
			}
			else if( _inputType == InputType.GuildMedal )
			{
				if (_input.value.Length > 0 )
				{
					// Any medal value from 0 upward is sent.
					int _medal = int.Parse(_input.value);
					if (_medal >= 0 )
					{
						WWWTestGuildMedal req = WebConnector.Instance.Add<WWWTestGuildMedal>();
						req._inputParam._medal = _medal;
						req.Req();								
					}
				}
			}
			else if (_inputType == InputType.AddDungeon)
			{
				if (_input1.value.Length > 0 && _input2.value.Length > 0)
				{
					int _worldId = int.Parse(_input1.value);
					int _dungeonId = int.Parse(_input2.value);
					
					// Both IDs may be 0; a negative one shows Input Failed.
					if (_worldId >= 0 && _dungeonId >= 0)
					{
						WWWTestAddDungeon req = WebConnector.Instance.Add<WWWTestAddDungeon>();
						req._inputParam._worldId = _worldId;
						req._inputParam._dungeonId = _dungeonId;
						req.Req();
					}
					else
					{
						InstanceMsg.Instance.AddMsg("Input Failed", InstanceMsg.Position.Center, 1.0f);
					}
				}
			}
			else if( _inputType == InputType.ResetFragment )
			{
				if ( _input1.value.Length > 0 && _input2.value.Length > 0 )
				{
					int fragmentID	= int.Parse( _input1.value );
					// Stage is a short, so values above 32767 throw while parsing.
					short stage		= short.Parse( _input2.value );

					if( fragmentID >= 0 && stage >= 0 )
					{
						// _isClear false marks a reset; the ClearFragment branch below sends the
						// same request with true.
						WWWTestResetFragment req	= WebConnector.Instance.Add<WWWTestResetFragment>();
						req._inputParam._isClear		= false;
						req._inputParam._fragmentEventID = fragmentID;
						req._inputParam._stage = stage;
						req.Req();
					}
				}
			}
			else if( _inputType == InputType.ClearFragment )
			{
				if ( _input1.value.Length > 0 && _input2.value.Length > 0 )
				{
					int fragmentID	= int.Parse( _input1.value );
					short stage		= short.Parse( _input2.value );
					
					if( fragmentID >= 0 && stage >= 0 )
					{
						WWWTestResetFragment req	= WebConnector.Instance.Add<WWWTestResetFragment>();
						req._inputParam._isClear		= true;
						req._inputParam._fragmentEventID = fragmentID;
						req._inputParam._stage = stage;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.GuildBossLevel)
			{
				if (_input.value.Length > 0)
				{
					// The raw number is sent as _input once it is at least 0; TestPvpPoint below
					// follows the same pattern.
					int input = int.Parse(_input.value);
					if (input >= 0)
					{
						WWWTestGuildBossLevel req = WebConnector.Instance.Add<WWWTestGuildBossLevel>();
						req._inputParam._input = input;
						req.Req();
					}
				}
			}
			else if (_inputType == InputType.TestPvpPoint)
			{
				if (_input.value.Length > 0)
				{
					// Same single-value pattern as GuildBossLevel, sent through WWWTestPvpPoint.
					int input = int.Parse(_input.value);
					if (input >= 0)
					{
						WWWTestPvpPoint req = WebConnector.Instance.Add<WWWTestPvpPoint>();
						req._inputParam._input = input;
						req.Req();
					}
				}

			}
			// Reached after every OK branch, even when validation sent nothing. One click
			// therefore ends the popup unless parsing threw or OpenTile returned early.
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
