/*
 * Changes the defence skill on an essence the user owns. Two result codes, ESSENCE_UPDATE and
 * ESSENCE_DEFENCE_NOT_YET, get the same handling. Each shows message 102307, queues a
 * WWWUpdateEssence for the same world and rewrites the result to success. On a plain success, Ack
 * writes the skill only if the local essence's owner is this user; otherwise it takes the same
 * message and update path. OnUpdateEssence is the message box callback that closes the supplier
 * popups.
 */
using LitJson;
using UnityEngine;

public class ChangeEssenceSkillParamInput : WWWParamInput
{
	public long _worldIdx = 0;
	public int _worldId = 0;
	public int _essenceId = 0;
	public int _defSkill = 0;
}


public class ChangeEssenceSkillParamOutput : WWWParamOutput
{
	public long _worldIdx = 0;
	public int _worldId = 0;
	public int _essenceId = 0;
	public int _defSkill = 0;
}

public class WWWChangeEssenceSkill : WWWData
{
	private string _baseURL = "content/essence/changeEssenceSkill/";
	
	public ChangeEssenceSkillParamInput _inputParam = new ChangeEssenceSkillParamInput();
	public ChangeEssenceSkillParamOutput _outputParam = new ChangeEssenceSkillParamOutput();
	
	public WWWChangeEssenceSkill()
       	{
       	}
	
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(_baseURL, 
		                                       _inputParam, new WebConnector.WebResult(Ack), false
		                                       );
		
		base.Req();
		
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeEssenceSkillParamOutput>(response);

		// The result is rewritten to success after the update request is queued, so the returned
		// output reads as success even though no skill was written.
		if( _outputParam._result == WWWData.STATE.STATE_ESSENCE_UPDATE )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
			
			// The update request is created through WebConnector.Instance.Add and sent
			// immediately, while the message box is still waiting for input.
			WWWUpdateEssence wwwUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
			wwwUpdateEssence._inputParam._worldIdx = _outputParam._worldIdx;
			wwwUpdateEssence._inputParam._worldId = _outputParam._worldId;
			
			wwwUpdateEssence.Req();
			
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if( _outputParam._result == WWWData.STATE.STATE_ESSENCE_DEFENCE_NOT_YET )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
			
			WWWUpdateEssence wwwUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
			wwwUpdateEssence._inputParam._worldIdx = _outputParam._worldIdx;
			wwwUpdateEssence._inputParam._worldId = _outputParam._worldId;
			
			wwwUpdateEssence.Req();
			
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if( _outputParam._result != WWWData.STATE.STATE_SUCCESS )
		{
			Log.Error("response content error");
			return _outputParam;
		}
		World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
		// The essence is reached through the world's _findEssenceIdx, so the world must already be
		// in the inventory.
		Essence essence = Global.Instance.GetInventory().GetEssence(world._findEssenceIdx);
		// A user id mismatch skips writing the skill and sends WWWUpdateEssence instead, leaving
		// the result as success.
		if( Global.Instance._GameData._userId == essence._owner._userId )
		{
			essence._owner._defSkill = _outputParam._defSkill;

			Global.Instance.GetInventory().SetEssence(essence);
			
			PopupSupplier popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
			if( null != popup )
			{
				popup.UpdateSkill();
			}
			
			PopupSupplierManage popup2 = PopupManager.Instance.GetPopupScript<PopupSupplierManage>(PopupManager.PopupType.SupplierManage);
			if( null != popup2 )
			{
				popup2.UpdateInformation();
			}
			
			// The buff popup is closed only after a successful local change.
			PopupManager.Instance.Close(PopupManager.PopupType.SupplierBuff);
		}
		else
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
			
			WWWUpdateEssence wwwUpdateEssence = WebConnector.Instance.Add<WWWUpdateEssence>();
			wwwUpdateEssence._inputParam._worldIdx = _outputParam._worldIdx;
			wwwUpdateEssence._inputParam._worldId = _outputParam._worldId;
			
			wwwUpdateEssence.Req();
		}

		return _outputParam;
	}

	/// <summary>
	/// Passed to the message box as the button callback; closes all three supplier popups, then the
	/// box itself.
	/// </summary>
	public void OnUpdateEssence(GameObject popupObj, UIButton btn)
	{
		PopupManager.Instance.Close(PopupManager.PopupType.Supplier);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierBuff);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierManage);
		
		MsgBox.Instance.Close(popupObj);
	}

}
