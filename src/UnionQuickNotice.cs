/*
 * Keeps a single vertical stack of union notices under the current scene's root, created on first
 * use through Instance. Add puts a notice in the stack only when the last scene was World, Town or
 * Shop; Remove schedules a regrid 0.1 s later; RemoveALL clears all children.
 */
using UnityEngine;

public class UnionQuickNotice : MonoBehaviour {
	private static UnionQuickNotice _instance = null;
	private GameObject _prefab;
	private UIGrid _grid;

	public static UnionQuickNotice Instance
	{
		get
		{
			// The first access creates the holder object and its grid; any static call, including
			// Remove and RemoveALL, does so when none exists yet.
			if( _instance == null )
			{
				SceneBase SB = SceneDirector.GetCurScene();
				GameObject go = NGUITools.AddChild( SB._root );
				go.name = "UnionQuickNotice";

				_instance = go.AddComponent<UnionQuickNotice>();
				_instance.Init();
			}

			return _instance;
		}
	}
	
	public void Init()
	{
		_prefab = ResManager.GetObject( "Prefab/Object/", "Prefab_UnionQuickNotice" );

		_grid = gameObject.AddComponent<UIGrid>();
		_grid.arrangement = UIGrid.Arrangement.Vertical; 
		// Each notice takes 78 units of height in the vertical stack.
		_grid.cellHeight = 78;
		_grid.animateSmoothly = true;
	}

	public void AddNotice( int unionId )
	{
		string prevSceneName = SceneDirector.GetLastScene();
		if( prevSceneName.Equals("World") || prevSceneName.Equals("Town")
		   || prevSceneName.Equals("Shop") )
		{
			GameObject go = NGUITools.AddChild( gameObject, _prefab );
			UnionQuickNoticeInfo com = go.AddComponent<UnionQuickNoticeInfo>();
			// The new notice gets the union id; its own component handles the rest.
			com.InitInfo(0, unionId);
		}
	}

	public void RefreshPosition()
	{
		_grid.Reposition();
	}

	public void RemoveNotice()
	{
		if( transform.childCount == 0 )
			return;
		
		Util.RemoveChild( transform, true );
	}

	public static void Add( int unionId )
	{
		Instance.AddNotice( unionId );
	}

	/// <summary>
	/// The obj argument is not read; Invoke calls RefreshPosition by name after 0.1 s, so renaming
	/// that method breaks the call.
	/// </summary>
	public static void Remove( GameObject obj )
	{
		Instance.Invoke( "RefreshPosition", 0.1f );
	}

	public static void RemoveALL( )
	{
		Instance.RemoveNotice();
	}
}
