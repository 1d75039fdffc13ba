/// <summary>
/// Decides when help that would interrupt a tutorial is left out.
/// </summary>
public class TutorialHelpDirector
{
	private static TutorialHelpDirector _instance = null;
	public static TutorialHelpDirector Instance
	{
		get
		{
			if (_instance == null)
				_instance = new TutorialHelpDirector();
			return _instance;
		}
	}

	/// <summary>
	/// True while a tutorial runs: warnings and hints are skipped so they do not cover its steps.
	/// </summary>
	public bool IsSkeepTutorial
	{
		get { return Tutorial.IsTutorial(); }
	}
}
