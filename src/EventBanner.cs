/*
 * Holds one serializable event banner: an index, an image URL per language, and buttons that each
 * pair a string link type and value with per-language labels. CheckNew reports the banner as new
 * while GetRead is false.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventBanner : EventList
{
	//버튼 타입
	public enum linkType
	{
		none = 0,
		open_popup,
		move_scene,
		move_tutorial,
		move_eventList,
		open_naverSDK,
		open_webView,
		open_helpshift,
		/// <summary>
		/// The members above take 0 through 8 in order; this one jumps to 20.
		/// </summary>
		open_buffEvent = 20
	}

	public int _idx;
	public string _imageUrl;
	public string _imageUrlJpn;			// 일본
	public string _imageUrlEng;			// 영어
	public string _imageUrlChn;			// 중국

	public List<buttonData> _buttonList = new List<buttonData>();

	public override bool CheckNew()
	{
		return !GetRead();
	}

	[System.Serializable]
	public class buttonData {
		public string _linkType;		//링크 타입
		public string _linkValue;	//링크 액션
		public string _buttonName;		// 버튼 값
		public string _buttonNameJpn;	// 일본
		public string _buttonNameEng;	// 영어
		public string _buttonNameChn;	// 중국
	}
}
