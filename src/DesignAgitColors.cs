/*
 * Plain record for one color entry: an id, a Type category, a byte default color, and folder,
 * atlas and image strings that default to null.
 */
using System;

public class DesignAgitColors
{
	public enum Type
	{
		Look							= 1,	// 외형.
		Pattern							= 2,	// 문양
		COA								= 3,	// 가문
		Max								= 4,	// Max
	}
	
	public int					_id;
	public DesignAgitColors.Type			_type;

	public byte					_defaultColors			= 0;

	public string				_folder					= null;
	public string				_atlas					= null;
	public string				_image					= null;

}
