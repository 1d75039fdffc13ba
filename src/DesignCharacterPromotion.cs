/*
 * Plain data row for one promotion step. It holds a price, six item id and count pairs matched by
 * suffix number, and flat stat bonuses.
 */
using UnityEngine;

public class DesignCharacterPromotion
{
	public int _index;
	public int _type;
	public int _grade;
	public int _price;
	public int _item1;
	public int _item2;
	public int _item3;
	public int _item4;
	public int _item5;
	public int _item6;
	public int _itemCount1;
	public int _itemCount2;
	public int _itemCount3;
	public int _itemCount4;
	public int _itemCount5;
	public int _itemCount6;
	public int _plusHp;
	public int _plusAttack;
	public int _plusAttack_m;
	public int _plusDefense;
	public int _plusMobility;
	public int _plusLucky;
	public int _plusSearch;
	public int _plusProduce;
	public int _plusExcavate;
	public int _plusTransport;
}
