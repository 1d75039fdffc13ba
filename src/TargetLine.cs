using UnityEngine;

/// <summary>
/// Graph line (a widget) drawn from the point _form to the point _target; _formRoot and
/// _targetRoot are the graph entries holding those points, and the line shows only while both are
/// shown.
/// </summary>
public class TargetLine : MonoBehaviour
{
	public Transform _formRoot;
	public Transform _form;
	public Transform _targetRoot;
	public Transform _target;

	void LateUpdate()
	{
		if (_form == null || _target == null || _formRoot == null || _targetRoot == null)
			return;

		UIWidget widget = GetComponent<UIWidget>();
		bool isShow = _formRoot.gameObject.activeInHierarchy && _targetRoot.gameObject.activeInHierarchy;
		if (widget != null)
		{
			widget.enabled = isShow;
		}
		if (!isShow)
			return;

		Vector3 from = _form.position;
		Vector3 dir = _target.position - from;

		transform.position = from;
		transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
		if (widget != null)
		{
			widget.width = Mathf.RoundToInt(Vector3.Distance(_form.position, _target.position));
		}
	}
}
