/*
 * Plain data row pairing a world group id with a name id.
 */
using UnityEngine;

public class DesignWorldGroup
{
	public short _group;
	public int _name;
}
