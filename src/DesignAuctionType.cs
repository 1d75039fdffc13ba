/*
 * Plain data row holding an index, a type and a language id, with no behavior.
 */
using UnityEngine;

public class DesignAuctionType
{
	public int _index;
	public int _type;
	public int _languageId;
}
