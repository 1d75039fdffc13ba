using System.Collections.Generic;

/// <summary>
/// Keeps downloaded data (e.g. banner and profile images) by its URL for the rest of the run, so
/// the same file is not fetched twice.
/// </summary>
public class DataContainer
{
	private static DataContainer _instance = null;
	public static DataContainer Instance
	{
		get
		{
			if (_instance == null)
				_instance = new DataContainer();
			return _instance;
		}
	}

	Dictionary<string, object> _dataList = new Dictionary<string, object>();

	/// <summary> The data already kept under a key is replaced. </summary>
	public void AddData(string key, object data)
	{
		_dataList[key] = data;
	}

	/// <summary> Null when nothing is kept under the key. </summary>
	public object GetData(string key)
	{
		object data = null;
		_dataList.TryGetValue(key, out data);
		return data;
	}
}
