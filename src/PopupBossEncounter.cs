/*
 * Plays a boss-encounter animation for the monster found in a world, then closes itself and moves
 * to the next step. InitPopup reads the world's _findMonsterId, gives the name label and its
 * shadow the same formatted text, spawns the boss Spine, and starts the Ani_BossEncounter sequence
 * with EndAni as its completion callback. EndAni uses the stored flag either to notify the open
 * search report popup or to open the find-monster popup for the same world.
 */
using UnityEngine;

public class PopupBossEncounter : PopupBase {

	/// <summary>
	/// Kept for EndAni, which runs after the animation and looks the world up again.
	/// </summary>
	private int _worldID = 1;
	private bool _isSearchReport = false;

	public PopupBossEncounter() {
	}

	// 팝업 초기화.
	public void InitPopup( int worldID, bool isSearchReport) {
		_worldID = worldID;
        _isSearchReport = isSearchReport;
		// The world must be in the inventory; it is used without a null check.
		World world = Global.Instance.GetInventory().GetWorld( _worldID );
		DesignMonster designData = TableManager.Instance.GetMonster( world._findMonsterId );

		UILabel nameLb = transform.Find( "NameLabel" ).GetComponent<UILabel>();
        UILabel nameShadow = nameLb.transform.Find("NameLabel_1").GetComponent<UILabel>();
        
        nameLb.text = System.String.Format(TableManager.String(53760), TableManager.String(designData._name));
        // The shadow label gets the same text so the two labels line up.
        nameShadow.text = System.String.Format(TableManager.String(53760), TableManager.String(designData._name));

		GameObject originSpine = ResManager.GetObject( "SpineData/", "Prefab_ObjectSpine" );
		GameObject bossSpine = NGUITools.AddChild( transform.Find("camera_axis").Find( "BossPosition" ).gameObject, originSpine );
		ObjectSpine objectSpine = bossSpine.GetComponent<ObjectSpine>();
		objectSpine.Init( designData._spineFolder, designData._spineData, ObjectSpine.Animation.victory, nameLb );
		objectSpine.SetRenderQValue(-1);
		
		AnimationSequence seq = gameObject.AddComponent<AnimationSequence>();
        seq.PlaySequence("Ani_BossEncounter", EndAni);
	}

    void EndAni(GameObject obj)
    {
        // This popup closes before the follow-up opens.
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

        if (_isSearchReport)
        {
            // The store-appear step runs only if a search report popup is found; otherwise nothing
            // follows.
            PopupSearchReport popup = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
            if(popup != null)
                popup.ShowGeneralStoreAppear();
        }
        else
        {
            World world = Global.Instance.GetInventory().GetWorld(_worldID);
            PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
            popup.InitPopup(world);
        }
    }

	public override void Message( UIButton btn ) {
		if( btn.gameObject.name.Equals( "Close" ) ) {
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
	}
}
