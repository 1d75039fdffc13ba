// Stand-in for the Google Analytics plugin's hit builders (EventHitBuilder, TimingHitBuilder): keep
// the values GoogleAnalyticsV4 logs.
public class EventHitBuilder
{
	/// <summary>
	/// There is no SetEventValue here, unlike the plugin, so every event logs the value 0.
	/// </summary>
	internal string _category;
	internal string _action;
	internal string _label;

	public EventHitBuilder SetEventCategory(string category)
	{
		_category = category;
		return this;
	}

	public EventHitBuilder SetEventAction(string action)
	{
		_action = action;
		return this;
	}

	public EventHitBuilder SetEventLabel(string label)
	{
		_label = label;
		return this;
	}
}

public class TimingHitBuilder
{
	internal string _category;
	internal long _interval;
	internal string _name;

	public TimingHitBuilder SetTimingCategory(string category)
	{
		_category = category;
		return this;
	}

	public TimingHitBuilder SetTimingInterval(long interval)
	{
		_interval = interval;
		return this;
	}

	public TimingHitBuilder SetTimingName(string name)
	{
		_name = name;
		return this;
	}
}
