/*
 * Draws a short-lived chain sprite between two transforms. Each frame, Update stretches and turns
 * the child "Chain" texture toward the target, then counts down the lifetime and destroys the
 * object when it runs out. SetChain sets both ends and the lifetime. Until both ends are set, the
 * line stays as it is but the countdown still runs.
 */
using UnityEngine;

public class BattleChain : MonoBehaviour
	{
		public Transform _form = null;
		public Transform _target = null;

		private UITexture _line = null;

		/// <summary>
		/// Default lifetime in seconds, used only if SetChain is never called.
		/// </summary>
		private float _chainTime = 0.4f;

		private void Awake()
		{
			_line = base.transform.Find("Chain").GetComponent<UITexture>();
		}

		private void Update()
		{
			UpdateLine();
			_chainTime -= Time.deltaTime;
			if (_chainTime <= 0.0f)
			{
				GameObject.Destroy(base.gameObject);
			}
		}
		
		/// <summary>
		/// Stretches and rotates the chain between the two transforms.
		/// </summary>
		private void UpdateLine()
		{
			// NullCheck.
			if (_form == null ||
			    _target == null)
			{
				return;
			}

			Vector3 formPos = new Vector3(_form.localPosition.x, _form.localPosition.y, 0);
			Vector3 targetPos = new Vector3(_target.localPosition.x, _target.localPosition.y, 0);
			float value = Vector3.Distance(new Vector3(formPos.x, formPos.y), new Vector3(targetPos.x, targetPos.y));
			// Width is the whole-number truncated planar distance. For example, ends at (0,0) and
			// (30,40) give a width of 50. The height stays as authored.
			_line.SetDimensions((int)value, _line.height);

			float angle = Util.GetAngleVector2(new Vector2(formPos.x, formPos.y), new Vector2(targetPos.x, targetPos.y));
			// The angle is negated before use as the Z rotation.
			_line.transform.localRotation = Quaternion.Euler(0, 0, -angle);
		}


		public void SetChain(Transform form, Transform target, float chainTime)
		{
			_form = form;
			_target = target;
			_chainTime = chainTime;
		}
	}
