// Stand-in for Naver Cafe's GLink SDK (GLink): the community widget. Nothing is shown; each call
// writes one log line.
using System;

public class GLink
{
	static GLink _instance;

	public static GLink sharedInstance()
	{
		if (_instance == null)
			_instance = new GLink();
		return _instance;
	}

	public void executeHome()
	{
		Console.WriteLine("[GLink] executeHome");
	}

	public void executeArticle(int articleId)
	{
		Console.WriteLine("[GLink] executeArticle " + articleId);
	}

	public void syncGameUserId(string gameUserId)
	{
		Console.WriteLine("[GLink] syncGameUserId " + gameUserId);
	}

	public void setShowWidgetWhenUnloadSDK(bool show)
	{
		Console.WriteLine("[GLink] setShowWidgetWhenUnloadSDK " + show);
	}
}
