/*
 * Plain data row pairing an id with a list of skill functions.
 */
using UnityEngine;
using System.Collections.Generic;

public class DesignItemMagic
{
	public int _id;
	public List<DesignSkillFunction> _functionList = new List<DesignSkillFunction>();
}
