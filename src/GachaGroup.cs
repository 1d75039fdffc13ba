using System;
using System.Collections.Generic;

/// <summary>
/// One character gacha on sale (from the server's gacha list): its price, free cool time, limits,
/// banner/button images per language and the characters it can give.
/// </summary>
[Serializable]
public class GachaGroup
{
	public enum SaleType
	{
		Gold = 1,
		Cash = 2,
		EventCash = 3,
	}

	public int _idx;
	public string _name;
	public string _nameJpn;		// 일본
	public string _nameEng;		// 영어
	public string _nameChn;		// 중국
	public string _longDescription;
	public string _longDescriptionJpn;
	public string _longDescriptionEng;
	public string _longDescriptionChn;
	/// <summary>
	/// A SaleType value.
	/// </summary>
	public int _saleType;
	public int _price;
	/// <summary>
	/// Seconds between free draws; 0 means no free draw.
	/// </summary>
	public int _freeSaleCoolTime;
	/// <summary>
	/// Draws allowed; 0 means no limit.
	/// </summary>
	public int _limitCount;
	public int _changeId;
	/// <summary>
	/// Gachas of one banner group are shown as one banner.
	/// </summary>
	public int _bannerGroupId;
	/// <summary>
	/// Step gachas: the group, this gacha's step in it and the draws that complete the step.
	/// </summary>
	public int _stepGroup;
	public int _step;
	public int _stepCompleteValue;
	public string _bannerUrl;
	public string _bannerUrlJpn;
	public string _bannerUrlEng;
	public string _bannerUrlChn;
	public string _buttonUrl;
	public string _buttonUrlJpn;
	public string _buttonUrlEng;
	public string _buttonUrlChn;
	public List<GachaData> _gachaDataList = new List<GachaData>();
	/// <summary>
	/// Characters of the last draw of a step.
	/// </summary>
	public List<GachaData> _lastGachaDataList = new List<GachaData>();
}
