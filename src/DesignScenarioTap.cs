/// <summary>
/// Plain data holder for a scenario tab: ids, names, group image strings and type.
/// </summary>
public class DesignScenarioTap
{
	public int _id;
	public int _tabName;
	public int _group;
	public int _groupName;
	public string _groupImgFolder;
	public string _groupImgAtlas;
	public string _groupImgImage;
	public int _type;
}
