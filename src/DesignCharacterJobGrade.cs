/*
 * Plain data row holding a job grade, a character grade, a name id, and folder, atlas and image
 * names for the grade image, background and frame.
 */
using UnityEngine;

public class DesignCharacterJobGrade
{
	public int _jobGrade;
	public int _characterGrade;
	public int _name;
	public string _jobGradeImageFolder;
	public string _jobGradeImageAtlas;
	public string _jobGradeImage;
	public string _jobGradeBackgroundFolder;
	public string _jobGradeBackgroundAtlas;
	public string _jobGradeBackground;
	public string _jobGradeFrameFolder;
	public string _jobGradeFrameAtlas;
	public string _jobGradeFrame;
}
