/*
 * Plain data row with an index, a format type and a description id.
 */
using UnityEngine;

public class DesignCharacterFunction
{
	public int _index;
	public byte _formatType;
	public int _description;
}
