/*
 * Random box event: sale date, cool time, image paths, reward count, a moonstone open value,
 * needed items and a list of RandomItem entries, each with an item id, count and seed.
 */
using System;
using System.Collections.Generic;

public class DesignRandomboxEvent
{
	public class RandomItem
	{
		public int						_itemId = 0;
		public int						_itemCount = 0;
		public int						_seed = 0;
	}

	public int								_id;
	public DateTime							_saleDate;
	public int								_coolTime = 0;

	public string							_folder;
	public string							_atlas;
	public string							_image;

	public int								_rewardCount = 0;
	public int								_openMoonstone = 0;

	public Dictionary< int, int >			_needItemList = new Dictionary< int, int >();
	public List< RandomItem >				_randomItemList = new List< RandomItem >();
}
