/*
 * Shows a network-failure popup whose visible child object is chosen by its state: CheckNet, Retry
 * or ChangeScene. InitPopup, InitPopupBlock or InitPopupTime must set the state first; until then
 * it is Size and nothing shows. In the CheckNet state, pressing the button or the 2-second Update
 * timer runs a connectivity check, and EndCheckNet handles the result. On success it invokes the
 * callback or changes scene, then closes. Once the manual check count reaches the retry limit, a
 * failure switches the popup to ChangeScene, which sends the player to _sceneName.
 */
using UnityEngine;

public class PopupCheckNet : PopupBase
{
	public delegate void PopupCheckNetCallBack( bool isResult );
	private PopupCheckNetCallBack _callBack;
	private UIButton _checkNetBtn;
	/// <summary>
	/// Counts only manual CheckNet presses; the automatic checks in Update do not increase it.
	/// </summary>
	private sbyte _checkCount = 0;
	private float _curTime = 0.0f;
	private float _autoRetryTime = 2.0f;
	private sbyte _retryCheckNetMaxCount;

	public string _sceneName = string.Empty;
	public WWWErrorCode.CODE _ERROR_CODE = WWWErrorCode.CODE.NONE;
	
	/// <summary>
	/// Size marks that no state has been set yet.
	/// </summary>
	private eState _state = eState.Size;
	private string _strWWWName = string.Empty;
	
	string _strMessage = string.Empty;
	/// <summary>
	/// Lets the ChangeScene button act only once.
	/// </summary>
	bool isFirst = true;
	public enum eState
	{
		CheckNet,
		Retry,
		ChangeScene,
		ChangeScene_Block,	//강제네트웍블럭 추가.
		ChangeScene_Time,
		Size
	}
	
	/// <summary>
	/// While in CheckNet, a check starts roughly every 2 seconds. It starts only if the button is
	/// enabled, so a check still in progress (button disabled) is never overlapped.
	/// </summary>
	void Update () {
		_curTime += Time.deltaTime;
		if( _curTime > _autoRetryTime )
		{
			if( _state == eState.CheckNet )
			{
				_checkNetBtn = transform.Find( _state.ToString() ).gameObject.GetComponent<UIButton>();
				if( _checkNetBtn.isEnabled )
				{
					_checkNetBtn.isEnabled = false;
					WWWData.createStaticIndicator();
					WebConnector.Instance.Check( new CheckNet.AvailableCallBack( EndCheckNet ), 5 );
				}
			}
			_curTime = 0.0f;
			
		}
	}
	
	public void InitPopup( eState state, PopupCheckNetCallBack callBack = null, string sceneName = "", sbyte checkCount = 0, sbyte retryCheckNetMaxCount = 3, string strWWWName = "", WWWErrorCode.CODE ERROR_CODE = WWWErrorCode.CODE.NONE )
	{
		// An empty scene name falls back to "Login".
		if( sceneName.Length < 1 )
		{
			sceneName = "Login";
		}
		_callBack = callBack;
		_state = state;
		_sceneName = sceneName;
		_checkCount = checkCount;
		_retryCheckNetMaxCount = retryCheckNetMaxCount;
		_strWWWName = strWWWName;
		_ERROR_CODE = ERROR_CODE;
		
		UpdateButtonState( _state );
	}
	
	public eState getState()
	{
		return _state;
	}

	public void InitPopupBlock( string strMsg ) //강제네트웍
	{
		_sceneName = "Login";
		_state = eState.ChangeScene_Block;
		_strMessage = strMsg;
		UpdateButtonState( _state );
	}
	
	public void InitPopupTime( ) //서버시간
	{
		_sceneName = "Login";
		_state = eState.ChangeScene_Time;
		UpdateButtonState( _state );
	}
	
	/// <summary>
	/// Activates only the child named after the state. The Block and Time states have no child of
	/// their own and reuse the ChangeScene child and its Desc label.
	/// </summary>
	void UpdateButtonState( eState state )
	{
		WWWData.removeStaticIndicator();
		for( eState i = eState.CheckNet; i < eState.Size; i++ )
		{
			Transform find = transform.Find( i.ToString() );
			if( null != find )
			{
				find.gameObject.SetActive( i == state);
			}
		}
		if (state == eState.ChangeScene_Block)
		{
			transform.Find( eState.ChangeScene.ToString() ).gameObject.SetActive( true );
		}
		
		if (state == eState.ChangeScene_Time)
		{
			transform.Find( eState.ChangeScene.ToString() ).gameObject.SetActive( true );
		}
		
		UILabel desc = null;
		if( state == eState.CheckNet || state == eState.Retry )
		{
			desc = transform.Find(state.ToString()).Find( "Desc" ).GetComponent<UILabel>();
			if( _retryCheckNetMaxCount > 1 )
			{
				// Shows the remaining attempts over the maximum. For example, a maximum of 3 with
				// 1 press shows "2/3".
				desc.text = string.Format( TableManager.String(53590)+ " {0}/{1}", _retryCheckNetMaxCount - _checkCount, _retryCheckNetMaxCount);
			}
			else
			{
				desc.text = TableManager.String(53590);
			}
		}
		else if( state == eState.ChangeScene )
		{
			desc = transform.Find(state.ToString()).Find( "Desc" ).GetComponent<UILabel>();
			desc.text = TableManager.String(53591);
			Global.Instance._is53591 = true;
			Debug.Log("PopupCheckNet UpdateButtonState() 1 : Global.Instance._is53591 = true;");
		}
		else if( state == eState.ChangeScene_Block )
		{
			desc = transform.Find(eState.ChangeScene.ToString()).Find( "Desc" ).GetComponent<UILabel>();
			if( _strMessage.Length > 0)
			{
				desc.text = _strMessage;
			}
			else
			{		
				desc.text = TableManager.String(53591);
			}
			Global.Instance._is53591 = true;
			Debug.Log("PopupCheckNet UpdateButtonState() 2 : Global.Instance._is53591 = true;");
		}
		else if( state == eState.ChangeScene_Time )
		{
			desc = transform.Find(eState.ChangeScene.ToString()).Find( "Desc" ).GetComponent<UILabel>();
			desc.text = TableManager.String(53606);
			Global.Instance._is53591 = true;
			Debug.Log("PopupCheckNet UpdateButtonState() 3 : Global.Instance._is53591 = true;");
		}
		
		if( null != desc )
		{
			// The error code is appended only when it is positive.
			int errCode = WWWErrorCode.GetErrorCode( _strWWWName, _ERROR_CODE );
			if( errCode > 0 )
			{
				desc.text += string.Format( "\n ErrorCode : {0}", errCode );
			}
		}
	}
	
	/// <summary>
	/// The button is re-enabled first. A failure moves to ChangeScene only once the press count has
	/// reached the maximum. UpdateButtonState runs on both paths, including after a success has
	/// closed the popup.
	/// </summary>
	void EndCheckNet( bool isResult )
	{
		if( null != _checkNetBtn )
		{
			_checkNetBtn.isEnabled = true;
		}
		if( isResult == false )
		{
			if( _checkCount >= _retryCheckNetMaxCount )
			{
				_state = eState.ChangeScene;
			}
		}
		else
		{
			if( _callBack != null )
			{
				_callBack.Invoke( true );
			}
			else
			{
				SceneDirector.ChangeScene( _sceneName, SceneDirector.LoadingType.Normal );
			}
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		UpdateButtonState( _state );
	}

	public override void Message( UIButton btn )
	{
		// Closes the popup and forces a scene change to _sceneName on the first press only.
		if( btn.gameObject.name.Equals( eState.ChangeScene.ToString()) )
		{
			if ( !isFirst )
				return;	
			
			isFirst = false;
			
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
			
			Log.Normal("PopupCheckNet.Message - 1");
			SceneDirector.Instance.ForceChangeScene( _sceneName, SceneDirector.LoadingType.Normal );
			Log.Normal("PopupCheckNet.Message - 2");
		}
		else if( btn.gameObject.name.Equals( eState.Retry.ToString()) )
		{
			if( _callBack != null )
			{
				_callBack.Invoke( true );
			}
			else
			{
				SceneDirector.ChangeScene( _sceneName, SceneDirector.LoadingType.Normal );
			}
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals( eState.CheckNet.ToString()) )
		{
			// Manual checks add to the count that EndCheckNet compares with the retry limit.
			_checkCount++;
			_checkNetBtn = btn;
			_checkNetBtn.isEnabled = false;
			_curTime = 0.0f;
			WWWData.createStaticIndicator();
			WebConnector.Instance.Check( new CheckNet.AvailableCallBack( EndCheckNet ), 5 );
		}
	}
}
