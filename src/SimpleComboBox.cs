using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small combo box: the "Label" child shows the chosen entry and each tap on the "DropDown" button
/// chooses the next entry (after the last comes the first) and reports its index.
/// </summary>
public class SimpleComboBox : MonoBehaviour
{
	public delegate void SelectDelegate(int select);

	private List<string> _list = new List<string>();
	private SelectDelegate _selectDelegate;
	private int _select;

	public void InitComboBox(List<string> list, SelectDelegate selectDelegate, int select)
	{
		_list = list;
		_selectDelegate = selectDelegate;
		_select = select;

		UIButton dropDown = transform.Find("DropDown").GetComponent<UIButton>();
		EventDelegate.Add(dropDown.onClick, new EventDelegate(OnDropDown));

		UpdateLabel();
	}

	void OnDropDown()
	{
		if (_list.Count < 1)
			return;

		_select = (_select + 1) % _list.Count;
		UpdateLabel();

		if (_selectDelegate != null)
			_selectDelegate(_select);
	}

	void UpdateLabel()
	{
		Transform label = transform.Find("Label");
		if (label != null && 0 <= _select && _select < _list.Count)
		{
			label.GetComponent<UILabel>().text = _list[_select];
		}
	}
}
