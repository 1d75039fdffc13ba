using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Battle log on the battle screen: the latest lines of each side in its label (children "P1" and
/// "P2").
/// </summary>
public class BattleLog : MonoBehaviour
{
	private const int MAX_LINE = 20;

	private List<string> _player1Lines = new List<string>();
	private List<string> _player2Lines = new List<string>();

	public void setString(bool isPlayer1, string text)
	{
		List<string> lines = isPlayer1 ? _player1Lines : _player2Lines;
		lines.Add(text);
		if (lines.Count > MAX_LINE)
		{
			lines.RemoveAt(0);
		}
		UpdateLabel(isPlayer1 ? "P1" : "P2", lines);
	}

	public void clear()
	{
		_player1Lines.Clear();
		_player2Lines.Clear();
		UpdateLabel("P1", _player1Lines);
		UpdateLabel("P2", _player2Lines);
	}

	private void UpdateLabel(string name, List<string> lines)
	{
		Transform child = transform.Find(name);
		if (child == null)
			return;

		UILabel label = child.GetComponent<UILabel>();
		if (label != null)
		{
			label.text = string.Join("\n", lines.ToArray());
		}
	}
}
