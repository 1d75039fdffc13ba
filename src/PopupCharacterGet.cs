using UnityEngine;
using System.Collections.Generic;

public class PopupCharacterGet : PopupBase {
	/// <summary>
	/// Static so the queue persists across popup instances; each new popup shows item 0 and closing
	/// removes it.
	/// </summary>
	static private List<BaseObject> _resultList = new List<BaseObject>();		// 결과값을 담을 객체 리스트.

	BaseObject _curBaseObject = null;		// 현재 부른 베이스 오브젝트 리스트.
	int _jobGrade = -1;

	/// <summary>
	///  다중 캐릭터 획득시 호출됨.
	/// </summary>
	public void InitPopup(List<BaseObject> resultList, bool isEffectShow = true) {
		// AddRange appends, so results from a call made while a queue remains are shown after
		// those already waiting. A remaining queue starts with the entry that the closed popup
		// (Show closes an open one) already showed, so that entry is not shown again.
		if (0 < _resultList.Count)
			_resultList.RemoveAt(0);
		_resultList.AddRange(resultList);
		if (0 < _resultList.Count)
		{
			InitPopup(_resultList[0], isEffectShow);
		}
	}

	/// <summary>
	/// 획득한 오브젝트 인자값이 있는 InitPopup()
	/// </summary>
	void InitPopup(BaseObject data, bool isEffectShow = true) {
		_curBaseObject = data;

		// 캐릭터.
		if (_curBaseObject is Character) {
			DesignCharacter designData = (_curBaseObject as Character).getDesignData();
			UILabel nameLabel = transform.Find("Label").GetComponent<UILabel>();
			// 스파인 생성기.
			GameObject spine = NGUITools.AddChild(transform.Find("PositionResult").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
			spine.name = "CharacterSpine";
			ObjectSpine spineScript = spine.GetComponent<ObjectSpine>();

			DesignCharacterGrade grade = TableManager.Instance.GetDesignCharacterGrade((_curBaseObject as Character)._grade);
			if (grade != null)
				nameLabel.text = string.Format("{1}{0}[-]", TableManager.String(designData._name), grade._nameLabel);
			
			// 스파인을 초기화.
			spineScript.Init(designData._spineFolder, designData._spineData, ObjectSpine.Animation.idle, nameLabel);
			// 일러스트 캐릭터는 15 프레임으로 이동되게할것.
			spineScript.SetRenderQValue(3);
			
			// 지터링 처리.
			DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(designData._job);
			// Stored for playAni, which picks the animation by job grade.
			_jobGrade = designJob._jobGrade;
		}
		// 몬스터
		else {
			DesignMonster designData = (_curBaseObject as Monster).getDesignData();
			UILabel nameLabel = transform.Find("Label").GetComponent<UILabel>();
			// 스파인 생성기.
			GameObject spine = NGUITools.AddChild(transform.Find("PositionResult").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
			spine.name = "CharacterSpine";
			ObjectSpine spineScript = spine.GetComponent<ObjectSpine>();

			DesignMonsterGrade grade = TableManager.Instance.GetMonsterGrade(designData._grade);
			if (grade != null)
				nameLabel.text = string.Format("{1}{0}[-]", TableManager.String(designData._name),grade._nameLabel);
			
			// 스파인을 초기화.
			spineScript.Init(designData._spineFolder, designData._spineData, ObjectSpine.Animation.idle, nameLabel);
			// 일러스트 캐릭터는 15 프레임으로 이동되게할것.
			spineScript.SetRenderQValue(3);
		}

		// 연출 이펙트가 필요없으면 연출하지 않는다.
		if (isEffectShow) {
			// With the effect on, the Fx popup is expected to call ShowResult when it finishes.
			PopupCharacterGetFx popup = PopupManager.Instance.Show<PopupCharacterGetFx>(PopupManager.PopupType.CharacterGetFx, Define.PopupAnimation.None, false);
			popup.InitPopup(this);
		}
		else {
			ShowResult();
		}
	}
	
	void playAni() {
		// 모션 설정.
		AnimationSequence animSeqScript = gameObject.AddComponent<AnimationSequence>();
		animSeqScript.PlaySequence("Ani_CharacterGachaResult_" + _jobGrade, AnimationEnd);
	}
	/// <summary>
	/// 연출효과 끝.
	/// </summary>
	void AnimationEnd(GameObject obj) {	}
	void playAniMonster() {
		// 모션 설정.
		AnimationSequence animSeqScript = gameObject.AddComponent<AnimationSequence>();
		animSeqScript.PlaySequence("Ani_MonsterGachaResult", AnimationEnd);
	}
	
	/// <summary>
	/// 기다림 처리 끝낸뒤 결과 처리.
	/// </summary>
	public void ShowResult() {
		// 캐릭터.
		if (_curBaseObject is Character) {
			// Delay before the result animation starts.
			Invoke("playAni", 0.3f);
		}
		// 몬스터.
		else {
			Invoke("playAniMonster", 0.3f);
		}
	}

	/// <summary>
	/// 메세지 처리.
	/// </summary>
	public override void Message(UIButton btn) {
		// 닫기버튼 처리.
		if(btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			// Removes the shown entry only after closing, then opens the next one in a fresh
			// popup.
			_resultList.RemoveAt(0);
			if(_resultList.Count> 0) {
				PopupCharacterGet popup = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None, false);
				popup.InitPopup(_resultList[0]);
			}
			
			// Lets the 10-draw result popup continue its scroll after each close.
			PopupCharacter10GachaResult script = PopupManager.Instance.GetPopupScript<PopupCharacter10GachaResult>(PopupManager.PopupType.Character10GachaResult);
			if(null != script)
				script.LoopOpenGachaScroll();

		}
	}
}
