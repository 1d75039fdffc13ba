/*
 * Plain data row pairing an id with a name id.
 */
using UnityEngine;

public class DesignIntimacy
{
	public int _id;
	public int _name;
}
