/*
 * Runs a collection quick-notice popup. InitInfo routes button messages and plays the show
 * animation. Three seconds after it ends, the popup closes itself, unless Close was pressed first.
 * When the close animation ends, the object is destroyed and removed from QuickNotice.
 */
using UnityEngine;

public class CollectionQuickNoticeInfo : MonoBehaviour
	{
		/// <summary>
		/// Stops a second close when both the timer and the button fire.
		/// </summary>
		private bool _isClose = false;

		public void InitInfo()
		{
			SceneDirector.BuildButtonMessage(base.gameObject, this, "Message");

			AnimationSequence anim = base.gameObject.AddComponent<AnimationSequence>();
			anim.PlaySequence("Ani_MissionQuickNotice_Show", new AnimationSequence.AnimationSequenceDelegate(EndShow));
		}

		private void EndShow(GameObject obj)
		{
			base.Invoke("ClosePopup", 3.0f);
		}

		private void ClosePopup()
		{
			if (_isClose)
			{
				return;
			}

			_isClose = true;


			AnimationSequence anim = base.gameObject.AddComponent<AnimationSequence>();
			anim.PlaySequence("Ani_MissionQuickNotice_Close", new AnimationSequence.AnimationSequenceDelegate(EndClose));
		}

		private void EndClose(GameObject obj)
		{
			GameObject.Destroy(base.gameObject);
			QuickNotice.Remove(base.gameObject);
		}

		private void Message(UIButton btn)
		{
			if (btn.gameObject.name.Equals("Close"))
			{
				ClosePopup();
			}
		}
	}
