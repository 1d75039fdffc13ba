/*
 * Reveals the results of a ten-character gacha draw as cards in the slots card_axis01 onward.
 * InitPopup puts a glow object in each slot for its character and hides the slots. LoopGachaScroll
 * then shows the slots one at a time and enables AllOpen at the end. A tap on a glow
 * (ShowGachaBtn) or the AllOpen chain (LoopOpenGachaScroll) replaces the glow with the character
 * card built by ShowGacha. When no glows remain, the Onemore/Close or Close1btn buttons appear,
 * depending on the buy limit. InitPopupPub builds every card at once instead, and sets _isPub so
 * the close buttons close the popup rather than loading the Shop scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupCharacter10GachaResult : PopupBase
{

	#region User Define Variable

	/// <summary>
	/// Set to true once a repeat request is sent, so later Onemore taps do nothing; this class
	/// never sets it back.
	/// </summary>
	private bool			_isOneMore;
	/// <summary>
	/// Assigned in InitPopup from the current gacha id and read by the price label, the buy-limit
	/// checks and the Onemore request.
	/// </summary>
	private GachaGroup		_gachaGroup;

	public PopupCharacter10GachaResult()
	{
	}
	
	#endregion

	#region User Define Method

	public void InitPopup(List<Character> resultList)
	{
		_gachaGroup = Global.Instance._gachaManager.GetGachaGroup(Global.Instance._GameData._gachaId);

		// Kept so that ShowGacha can find a character again by the _idx stored in a glow's name.
		_resultCharacterList.AddRange(resultList);

		_allOpen	= transform.Find ("AllOpen").gameObject;
		_Onemore	= transform.Find ("Onemore").gameObject;
		_Close		= transform.Find ("Close").gameObject;
		_Close1btn	= transform.Find ("Close1btn").gameObject;

		// All four end buttons stay hidden until the reveal sequence decides which ones apply.
		_allOpen.SetActive(false);
		_Onemore.SetActive (false);
		_Close.SetActive (false);
		_Close1btn.SetActive (false);

		UILabel label		= transform.Find ("Onemore").Find ("Cost").GetComponent<UILabel>();
		UISprite sprite		= transform.Find ("Onemore").Find("ButtonImg").Find("Icon").GetComponent<UISprite>();

		// Only the DIA and DIA_ADS sale types show the gem icon; every other sale type shows gold.
		if(_gachaGroup._saleType == (int)SaleType.DIA || _gachaGroup._saleType == (int)SaleType.DIA_ADS)
			sprite.spriteName	= "resourceicon-gem";
		else
			sprite.spriteName	= "resourceicon-gold";

		// The label's existing text works as the format template, and its {0} is replaced by the
		// price.
		label.text = string.Format (label.text, _gachaGroup._price);

		GameObject[] glow = new GameObject[3];
		// The format "{0:00}" yields Glow01, Glow02 and Glow03 for i = 0, 1 and 2.
		for (int i = 0; i < 3; i++)
		{
			string	path = string.Format("Prefab_Fx_Gatcha_Glow{0:00}", (i+1));
			glow[i] = ResManager.GetObject("FxData/", path);
		}

		byte o = 0;
		GameObject parent = null;
		GameObject obj = null;
		DesignCharacter data = null;
		DesignCharacterJob job = null;

		// o is incremented before use, so the first result goes to card_axis01 and the tenth to
		// card_axis10.
		foreach (Character c in resultList)
		{
			o ++;
			int i = 0;
			data = c.getDesignData();
			job = TableManager.Instance.GetDesignCharacterJob(data._job);
			
			parent = transform.Find(string.Format("card_axis{0:00}", o)).gameObject;
			GachaCharacterParamOutputData resultData = Global.Instance._GameData._gachaResultList[c._idx];
			
			
			
			// Job grade 4 uses glow[0] (Glow01), grade 3 uses glow[1], and any other grade uses
			// glow[2].
			if (job._jobGrade == 4) {
				i = 0;
			}
			else if (job._jobGrade == 3) {
				i = 1;
			}
			else {
				i = 2;
			}
			
			obj = NGUITools.AddChild(parent, glow[i]);
			// The name holds the character's _idx as text; LoopOpenGachaScroll and ShowGachaBtn
			// parse it back with long.Parse, so it must stay numeric.
			obj.name = c._idx + "";
			
			_gachaObjList.Add(obj);

			// The slot is hidden here so that LoopGachaScroll can reveal the slots in list order.
			parent.SetActive(false);

			// ShowGachaBtn treats the button's parent as the glow object, so the clickable button
			// is expected to be a direct child of obj.
			SceneDirector.BuildButtonMessage(obj, this, "ShowGachaBtn");
		}

		// The popup animation is stopped, and the staggered slot reveal begins 0.1 seconds later.
		Animation aniComponent = gameObject.GetComponent<Animation>();
		aniComponent.Stop();
		Invoke("LoopGachaScroll", 0.1f);
	}

	/// <summary>
	/// Re-invokes itself every 0.1 seconds and shows one slot per call; with ten cards, the
	/// eleventh call finds _index at 10 and enables AllOpen.
	/// </summary>
	private void LoopGachaScroll(){

		if(_index >= _gachaObjList.Count){

			_allOpen.SetActive(true);

			return;
		}

		GameObject gachaObj = _gachaObjList[_index++];

		GameObject parent = gachaObj.transform.parent.gameObject;
		parent.SetActive(true);

		Invoke("LoopGachaScroll", 0.1f);
	}

	/// <summary>
	/// Opens the first remaining glow, then schedules itself again 0.15 seconds later, but only
	/// when the opened character is not new. A new character opens PopupCharacterGet, and the chain
	/// halts until this method is called again.
	/// </summary>
	public void LoopOpenGachaScroll(){

		// Shows the same end state as the tail of ShowGacha, for a call made after the last card
		// is already open.
		if(_gachaObjList.Count == 0){

			GetGatchaBuyCountData check = Global.Instance.GetInventory().GetGatchaBuyCount(_gachaGroup._idx);
			
			_allOpen.SetActive(false);
			// A _limitCount of 0 means no limit; for example, with a limit of 3 and 3 purchases,
			// only Close1btn is offered.
			if (check != null && _gachaGroup._limitCount > 0 && check._buyCount >= _gachaGroup._limitCount)
				_Close1btn.SetActive(true);
			else{
				_Onemore.SetActive (true);
				_Close.SetActive (true);
			}
			_isLoopingOpen = false;
			return;
		}

		// After the end state clears _isLoopingOpen, any pending call stops here.
		if(!_isLoopingOpen)
			return;

		GameObject gachaObj		= _gachaObjList[0];
		GameObject parent		= gachaObj.transform.parent.gameObject;
		long characterIdx		= long.Parse(gachaObj.name);

		// The glow is destroyed before ShowGacha puts the character card into the same slot.
		Util.RemoveChild(parent.transform, true);
		_gachaObjList.RemoveAt(0);
		
		ShowGacha(parent, characterIdx);

		GachaCharacterParamOutputData resultData = Global.Instance._GameData._gachaResultList[characterIdx];
		if (resultData._isNew == false) {
			Invoke("LoopOpenGachaScroll", 0.15f);
		}
	}
	
	/// <summary>
	/// Taps are ignored until LoopGachaScroll has shown every slot, that is, until _index reaches
	/// the list count.
	/// </summary>
	void ShowGachaBtn(UIButton button)
	{
		if(_index < _gachaObjList.Count)
			return;

		GameObject gachaObj		= button.transform.parent.gameObject;
		GameObject parent		= gachaObj.transform.parent.gameObject;
		long characterIdx		= long.Parse(gachaObj.name);

		_gachaObjList.Remove (gachaObj);
		Util.RemoveChild(parent.transform, true);
		
		ShowGacha(parent, characterIdx);
	}

	/// <summary>
	/// Looks up the character by _idx in _resultCharacterList and returns without doing anything if
	/// it is not there.
	/// </summary>
	void ShowGacha(GameObject root, long characterIdx)
	{
		Character c = null;
		foreach (Character cc in _resultCharacterList)
		{
			if(cc._idx == characterIdx)
			{
				c = cc;
				break;
			}
		}

		if(c == null)
			return;

		GameObject    prefabSpine		= ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		GameObject	parent			= null;
		ObjectSpine	spineObj		= null;
		UISprite		sprite			= null;
		UILabel		label			= null;
		Transform      findObj			= null;
		DesignCharacter				cData		= null;
		DesignCharacterGrade		gradeData	= null;
		DesignCharacterJob			jobData		= null;

		UISprite BGSprite = base.transform.Find("BG").GetComponent<UISprite>();

		float scale = 1.0f;
		cData		= c.getDesignData();
		gradeData	= TableManager.Instance.GetDesignCharacterGrade(c._grade);
		jobData		= TableManager.Instance.GetDesignCharacterJob(cData._job); 
		
		int glowIdx		= 0;
		GachaCharacterParamOutputData resultData = Global.Instance._GameData._gachaResultList[c._idx];
		// A chance-up state above 2 or job grade 4 uses touch glow 01, grade 3 uses 02, and any
		// other grade uses 03.
		if (resultData._chanceUpState > 2 || jobData._jobGrade == 4){
			glowIdx = 1;
		}
		else if (jobData._jobGrade == 3) {
			glowIdx = 2;
		}
		else {
			glowIdx = 3;
		}
		
		// Only characters that are not new get the touch glow; new ones play the _mtue animation
		// variant instead.
		if (!resultData._isNew) {
			GameObject glow = ResManager.GetObject("FxData/", string.Format("Prefab_Fx_Gatcha_Glow{0:00}_touch", glowIdx));
			NGUITools.AddChild(root, glow);
		}
		
		// The card prefab depends on the job grade; for example, grade 3 loads
		// Prefab_Fx_10gotcha_3.
		GameObject p = ResManager.GetObject ("Prefab/Object/", "Prefab_Fx_10gotcha_" + jobData._jobGrade);
		parent = NGUITools.AddChild(root, p);
		
		spineObj = NGUITools.AddChild(parent.transform.Find("center_axis").gameObject, prefabSpine).GetComponent<ObjectSpine>();
		spineObj.Init(cData._spineFolder, cData._spineData, ObjectSpine.Animation.idle, BGSprite);
		spineObj.SetRenderQValue(1);
		// Characters of job grade 3 and above also get the shaking component.
		if (jobData._jobGrade >= 3) {
			spineObj.gameObject.AddComponent<CompCharacterGachaShaking>();
		}

		findObj		= parent.transform.Find("Info");
			
		label		= findObj.Find("CharacterName").GetComponent<UILabel>();
		// The grade's _nameLabel comes before the name, and the closing "[-]" is NGUI's tag for
		// ending a colour.
		label.text	= string.Format("{1}{0}[-]", TableManager.String(cData._name), gradeData._nameLabel);
			
		sprite		= findObj.Find("ClassIcon").GetComponent<UISprite>();
		sprite.spriteName = jobData._image;
			
		label		= findObj.Find("ClassName").GetComponent<UILabel>();
		label.text	= TableManager.String(jobData._name);
			
			
		findObj = parent.transform.Find("effect2");
		if(findObj != null)
		{
			scale = cData._effectSize;
			// The scale is the popup's own localScale times _effectSize; for example, a popup
			// scale of 1 and an effect size of 1.5 give 1.5 on each axis.
			findObj.localScale = new Vector3(transform.localScale.x * scale, transform.localScale.y * scale, transform.localScale.z * scale);
				
			ParticleScaling particleScale = findObj.gameObject.AddComponent<ParticleScaling>();
			particleScale.SetScale(scale);
		}

		Animation animComponent = parent.GetComponent<Animation>();
		// For a new character, the _idx is stored in the static _resultIdx, and ShowNewCharacter
		// reads it straight away.
		if (resultData._isNew == true) {	

			animComponent.Play ("Ani_CharacterGachaResult_" + jobData._jobGrade + "_mtue");
			_resultIdx = resultData._idx;
			ShowNewCharacter();
		}
		else{

			animComponent.Play ("Ani_CharacterGachaResult_" + jobData._jobGrade);
		}

		// Opening the last glow, by a tap or by the chain, shows the end buttons and stops the
		// AllOpen chain.
		if(_gachaObjList.Count == 0){
			
			GetGatchaBuyCountData check = Global.Instance.GetInventory().GetGatchaBuyCount(_gachaGroup._idx);
			
			_allOpen.SetActive(false);
			if (check != null && _gachaGroup._limitCount > 0 && check._buyCount >= _gachaGroup._limitCount)
				_Close1btn.SetActive(true);
			else{
				_Onemore.SetActive (true);
				_Close.SetActive (true);
			}
			_isLoopingOpen = false;
		}

	}

	/// <summary>
	/// Reads _resultIdx and resets it to 0, then shows PopupCharacterGet for that character, or
	/// logs an error if the inventory has no such character.
	/// </summary>
	private void ShowNewCharacter() {

		Character character = Global.Instance.GetInventory().GetCharacterData(_resultIdx);
		_resultIdx = 0;
		
		if (character == null)
		{
			Log.Error("Error ShowNewCharacter(GachaCharacterParamOutputData resultData)");
			return;
		}
		
		List<BaseObject> arrayList = new List<BaseObject>();
		arrayList.Add(character);
		
		PopupCharacterGet popup = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet ,Define.PopupAnimation.Open, true);
		popup.InitPopup(arrayList);
	}

	#endregion

	#region UI Define Method

	/// <summary>
	/// True while the AllOpen chain is running; the end state clears it.
	/// </summary>
	private bool		_isLoopingOpen;
	/// <summary>
	/// Counts the slots LoopGachaScroll has shown so far; it also gates ShowGachaBtn.
	/// </summary>
	private int			_index;
	/// <summary>
	/// Holds the glow objects not yet opened, in slot order; each one is removed as its card is
	/// revealed.
	/// </summary>
	private List<GameObject>	_gachaObjList		= new List<GameObject>();
	private List<Character>		_resultCharacterList		= new List<Character>();
	private	GameObject	_allOpen;
	private	GameObject	_Onemore;
	private	GameObject	_Close;
	private	GameObject	_Close1btn;
	private bool		_isPub;
	
	/// <summary>
	/// Builds every character card right away, without the glow stage, and marks the popup as pub
	/// so the close buttons close it in place.
	/// </summary>
	public void InitPopupPub(List<Character> resultList)
	{
		_isPub = true;

		UISprite BGSprite = base.transform.Find("BG").GetComponent<UISprite>();

		GameObject		prefabSpine		= ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		Dictionary<int, Dictionary<int, DesignCharacterJobGrade> >  jobGradeDatas = TableManager.Instance.GetDesignCharacterJobGrade();

		// The array is indexed by job-grade key directly, so every key must lie between 0 and the
		// table count; a larger key would throw.
		GameObject[]	bg10gotcha = new GameObject[jobGradeDatas.Count+1];
		
		foreach (KeyValuePair<int, Dictionary<int, DesignCharacterJobGrade>> jobGrade in jobGradeDatas)
			bg10gotcha[jobGrade.Key] = ResManager.GetObject("Prefab/Object/", "Prefab_Fx_10gotcha_" + jobGrade.Key);

		byte		o		= 0;
		UISprite		sprite	= null;
		UILabel		label	= null;
		
		GameObject	parent	= null;
		GameObject	obj		= null;
		ObjectSpine	spineObj	= null;
		Transform    findObj	= null;

		DesignCharacter				cData		= null;
		DesignCharacterGrade		gradeData	= null;
		DesignCharacterJob			jobData		= null;
		
		float scale = 1.0f;
		foreach (Character c in resultList)
		{
			o ++;
			cData		= c.getDesignData();
			gradeData	= TableManager.Instance.GetDesignCharacterGrade(c._grade);
			jobData		= TableManager.Instance.GetDesignCharacterJob(cData._job); 

			parent	= transform.Find(string.Format("card_axis{0:00}", o)).gameObject;

			obj		= NGUITools.AddChild(parent, bg10gotcha[jobData._jobGrade]);

			spineObj = NGUITools.AddChild(obj.transform.Find("center_axis").gameObject, prefabSpine).GetComponent<ObjectSpine>();
			spineObj.Init(cData._spineFolder, cData._spineData, ObjectSpine.Animation.idle, BGSprite);
			// Here the render-queue value is 8, while ShowGacha uses 1.
			spineObj.SetRenderQValue(8);
			if (jobData._jobGrade >= 3) {
				spineObj.gameObject.AddComponent<CompCharacterGachaShaking>();
			}
			findObj		= obj.transform.Find("Info");
			
			label		= findObj.Find("CharacterName").GetComponent<UILabel>();
			label.text	= string.Format("{1}{0}[-]", TableManager.String(cData._name), gradeData._nameLabel);
			
			sprite		= findObj.Find("ClassIcon").GetComponent<UISprite>();
			sprite.spriteName = jobData._image;
			
			label		= findObj.Find("ClassName").GetComponent<UILabel>();
			label.text	= TableManager.String(jobData._name);
			
			findObj = obj.transform.Find("effect2");
			if(findObj != null)
			{
				scale = cData._effectSize;
				findObj.localScale = new Vector3(transform.localScale.x * scale, transform.localScale.y * scale, transform.localScale.z * scale);
				
				ParticleScaling particleScale = findObj.gameObject.AddComponent<ParticleScaling>();
				particleScale.SetScale(scale);
			}
		}

		// The Init animation plays first, and PlayResult2 switches to Ani_Character10Gotcha1 0.4
		// seconds later.
		Animation aniComponent = gameObject.GetComponent<Animation>();
		aniComponent.Play ("Ani_Character10Gotcha_Init");
		Invoke ("PlayResult2", 0.4f);

	}

	private void PlayResult() {
		Animation aniComponent = gameObject.GetComponent<Animation>();
		aniComponent.Play ("Ani_Character10Gotcha");
	}	
	private void PlayResult2() {
		Animation aniComponent = gameObject.GetComponent<Animation>();
		aniComponent.Play ("Ani_Character10Gotcha1");
	}	

	/// <summary>
	/// Chooses the action by the tapped button's GameObject name.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			if(_isPub)
			{
				PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			}
			else
			{
				SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.FadeEffect);
			}
		}
		else if (btn.gameObject.name.Equals("Onemore"))
		{
			if (_isOneMore == true)
				return;
			// When the character roster is full, a message is shown and no request is sent.
			if (Global.Instance._GameData.isCharacterFull() == true)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(52740), InstanceMsg.Position.Center, 1.0f);
				return;
			}
			if (gachaCheck(_gachaGroup) == false)
				return;

			// Set before the request is sent, so repeated taps during the request cannot send it
			// twice.
			_isOneMore = true;

			WWWGachaCharacter wwwData = WebConnector.Instance.Add<WWWGachaCharacter>();
			wwwData._inputParam._gachaId		= _gachaGroup._idx;
			wwwData._inputParam._gachaChangeId	= _gachaGroup._changeId;
			wwwData._inputParam._isFree			= false;
			wwwData._reqButton = btn;
			wwwData.Req();
		}
		else if (btn.gameObject.name.Equals("AllOpen"))
		{
			_isLoopingOpen = true;
			btn.gameObject.SetActive(false);
			Invoke("LoopOpenGachaScroll", 0.15f);
		}
		else if (btn.gameObject.name.Equals("Close1btn"))
		{
			if(_isPub)
			{
				PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			}
			else
			{
				SceneDirector.ChangeScene("Shop", SceneDirector.LoadingType.FadeEffect);
			}
		}
	}

	/// <summary>
	/// Returns true only when the buy limit is not reached and the player can pay the price;
	/// otherwise it shows a message and returns false.
	/// </summary>
	private bool gachaCheck(GachaGroup data)
	{
		GetGatchaBuyCountData check = Global.Instance.GetInventory().GetGatchaBuyCount(_gachaGroup._idx);
		
		if (check != null && _gachaGroup._limitCount > 0 && check._buyCount >= _gachaGroup._limitCount)
		{
			InstanceMsg.Instance.AddMsg(60945, InstanceMsg.Position.Top, 1.0F);
			return false;
		}
		
		string str = string.Empty;
		int		price	= _gachaGroup._price;
		long	nPoint	= 0;
		
		if (_gachaGroup._saleType == (int)GachaGroup.SaleType.Gold)
		{
			nPoint = Global.Instance._GameData._gold;
		}
		else
		{
			// Any sale type other than Gold is paid from cash plus event cash; for example, 80
			// plus 30 covers a price of 100.
			nPoint = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		}
		
		if (nPoint < price)
		{
			if (_gachaGroup._saleType == (int)GachaGroup.SaleType.Gold)
			{
				str = TableManager.String(53503);
			}
			else
			{
				str = TableManager.String(60010);
			}
		}
		
		// A non-empty string means the player cannot pay. Gold shows a one-button box, and other
		// types show a two-button box that can lead to the cash shop.
		if (str.Length > 0)
		{
			if (_gachaGroup._saleType == (int)GachaGroup.SaleType.Gold)
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, str);
			else
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, str, callbackCashShop);
		} 
		
		return (str.Length < 1);
	}
	
	/// <summary>
	/// Yes opens the quick shop for the cash item type; the message box is closed in either case.
	/// </summary>
	private void callbackCashShop(GameObject obj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			PopupQuickShopList.QuickShop((int)Item.Type.CASH);
		}
		
		MsgBox.Instance.Close(obj);
	}

	/// <summary>
	/// Static, so it is shared by every instance; ShowGacha sets it and ShowNewCharacter clears it.
	/// </summary>
	private static long _resultIdx = 0;
	
	#endregion
}
