/*
 * Keeps a cache of the player's achievement progress keyed by design global id and reports
 * increments to the NPBinding game services. init clears state and starts a chain of Invoke calls
 * spaced 0.5 s apart: achievements load and fill the cache, then descriptions load and become
 * achievement metadata, then SuccessInit calls the caller's delegate once. _init becomes true only
 * when descriptions load without an error and the array is non-null. Until then, lookups, progress
 * reports and the achievements UI do nothing. TableManager design rows map platform identifiers to
 * global ids and define the ordered steps of each achievement type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins
{
public class AchievementManager : UnityEngine.MonoBehaviour
{
	public delegate void AchievementInitDelegate();
	private AchievementInitDelegate _delegate;
	
	/// <summary>
	/// Maps a design global id to the latest known Achievement. Existing entries are removed before
	/// Add, so a reload or a successful report replaces an entry rather than throwing on a
	/// duplicate key.
	/// </summary>
	private Dictionary<string, Achievement> _userHistory = new Dictionary<string, Achievement>();
	
	private bool _init = false;
	public bool IsInit()
	{
		return _init;
	}
	
	/// <summary>
	/// The delegate still fires through SuccessInit when either load reports an error, so callers
	/// should check IsInit rather than assume success.
	/// </summary>
	public void init(AchievementInitDelegate del)
	{
		Clear();
		
		_delegate = del;
		Invoke("LoadAchievements", 0.5f);
	}
	
	public void Clear()
	{
		_init = false;
		
		_userHistory.Clear();
		
		_delegate = null;
	}
	
	/// <summary>
	/// An id with no history gets a fresh object from CreateAchievementWithGlobalID. That object is
	/// not cached here; only SetAchievementWithGlobalID stores it.
	/// </summary>
	public Achievement GetAchievementWithGlobalID(string achievementGID)
	{
		if (!_init)
			return null;
		
		Achievement resultAchievementHistory = null;
		if (!_userHistory.ContainsKey(achievementGID))
		{
			resultAchievementHistory = NPBinding.GameServices.CreateAchievementWithGlobalID(achievementGID);
		}
		else
		{
			resultAchievementHistory = _userHistory[achievementGID];
		}
		
		return resultAchievementHistory;

	}
	
	/// <summary>
	/// Achievements whose Identifier has no design row are ignored.
	/// </summary>
	public void SetAchievementWithGlobalID(Achievement data)
	{
		DesignAchievement designAchievement = TableManager.Instance.getAchievement(data.Identifier);

		if (null != designAchievement)
		{
			if (_userHistory.ContainsKey(designAchievement._globalID))
				_userHistory.Remove(designAchievement._globalID);
			
			_userHistory.Add(designAchievement._globalID, data);
		}
	}
	
	void LoadAchievements()
	{
		NPBinding.GameServices.LoadAchievements(LoadAchievementsFinished);
	}
	
	
	public void LoadAchievementsFinished(Achievement[] _achievements, string _error)
	{
		Log.Normal("Request to load achievements finished.");

		if (!string.IsNullOrEmpty(_error))
		{
			Log.Normal("LoadAchievementsFinished Error - " + _error);
			Log.UserDebugTest("LoadAchievementsFinished Error - " + _error);
		}
		
		if (null != _achievements)
		{
			int _achievementCount = _achievements.Length;
			Log.Normal(string.Format("Total loaded achievements= {0}.", _achievementCount)); 
			
			for (int iter = 0; iter < _achievementCount; iter++)  
			{
				DesignAchievement designAchievement = TableManager.Instance.getAchievement(_achievements[iter].Identifier);
				if (designAchievement == null)
				{
					Log.Normal("LoadAchievementsFinished() : designAchievement is null");
					continue;
				}
				Achievement achievement = null;
				
				// Each loaded entry is rebuilt as an AndroidAchievement under the design global
				// id, keeping its platform identifier and percentage.
				achievement = new VoxelBusters.NativePlugins.Internal.AndroidAchievement(designAchievement._globalID, _achievements[iter].Identifier, _achievements[iter].PercentageCompleted);

				if (_userHistory.ContainsKey(designAchievement._globalID))
					_userHistory.Remove(designAchievement._globalID);
				
				_userHistory.Add(designAchievement._globalID, achievement);
				
				Log.Normal (string.Format ("[Index {0}]: {1}", iter, _achievements [iter])); 
			}
		}

		// Runs even after an error or a null array, so the description step always follows.
		Invoke("LoadAchievementDescriptions", 0.5f);
	}
	
	void LoadAchievementDescriptions()
	{
		NPBinding.GameServices.LoadAchievementDescriptions(LoadAchievementDescriptionsFinished);
	}
	
	public void LoadAchievementDescriptionsFinished (AchievementDescription[] _descriptions, string _error)
	{		
		if (!string.IsNullOrEmpty(_error))
		{
			Log.Normal("LoadAchievementsFinished Fail Error - " + _error);
			Log.UserDebugTest("LoadAchievementsFinished Fail Error - " + _error);
			
			Invoke("SuccessInit", 0.5f);
			return;
		}
		
		Log.Normal("Request to load achievement descriptions finished.");
		
		// The logged fields and Identifier used below come from the Android description type this
		// array is cast to.
		VoxelBusters.NativePlugins.Internal.AndroidAchievementDescription[] androidAchievementDescription = 
		(VoxelBusters.NativePlugins.Internal.AndroidAchievementDescription[])_descriptions;
		
		if (null != androidAchievementDescription)
		{

			// Initialise metadata
			int _loadedMetadataCount = androidAchievementDescription.Count();
			AchievementMetadata[] _metadataCollection = new AchievementMetadata[_loadedMetadataCount];

			
			for (int iter = 0; iter < _metadataCollection.Length; iter++)  
			{			
				Log.Normal("GlobalIdentifier : " + androidAchievementDescription[iter].GlobalIdentifier);
				Log.Normal("AchievedDescription : " + androidAchievementDescription[iter].AchievedDescription);
				Log.Normal("Identifier : " + androidAchievementDescription[iter].Identifier);
				Log.Normal("InstanceID : " + androidAchievementDescription[iter].InstanceID);
				Log.Normal("IsHidden : " + androidAchievementDescription[iter].IsHidden);
				Log.Normal("MaximumPoints : " + androidAchievementDescription[iter].MaximumPoints);
				Log.Normal("Title : " + androidAchievementDescription[iter].Title);
				Log.Normal("UnachievedDescription : " + androidAchievementDescription[iter].UnachievedDescription);
				
				
				DesignAchievement designAchievement = TableManager.Instance.getAchievement(androidAchievementDescription[iter].Identifier);
				if (null == designAchievement)
				{
					Log.Normal("if (null == designAchievement) ");
					continue;
				}
				
				AchievementMetadata _metadata = new AchievementMetadata();
				_metadata.GlobalID = designAchievement._globalID;
				// The loop fills the slot at each enum value from iOSPlayer to AndroidPlayer. Both
				// named platforms get the same identifier, and any value between them is left
				// null.
				_metadata.PlatformIDs = new PlatformValue[3];
				_metadata.NoOfSteps = designAchievement._goal;
				
				for (eRuntimePlatform _eachPlatform = eRuntimePlatform.iOSPlayer; _eachPlatform <= eRuntimePlatform.AndroidPlayer; _eachPlatform++)
				{			
					PlatformValue _platformValue = null;
					
					if (_eachPlatform == eRuntimePlatform.iOSPlayer)
					{
						_platformValue = PlatformValue.IOS(androidAchievementDescription[iter].Identifier);
					}
					else if (_eachPlatform== eRuntimePlatform.AndroidPlayer)
					{
						_platformValue = PlatformValue.Android(androidAchievementDescription[iter].Identifier);
					}
					
					_metadata.PlatformIDs[(int)_eachPlatform] = _platformValue;
				}
				
				_metadataCollection[iter] = _metadata;
			}
			
			NPBinding.GameServices.SetAchievementMetadataCollection(_metadataCollection); 
			
			// Only reached when descriptions arrived without an error string and the cast array is
			// non-null.
			_init = true;
		}
		
		Invoke("SuccessInit", 0.5f);
	}
	void SuccessInit()
	{
		if (null != _delegate)
		{
			_delegate();
		}
		// Cleared after the call so a repeated SuccessInit cannot notify the caller twice.
		_delegate = null;
	}
	
	public void ReportProgressWithGlobalID(DesignAchievement.eAchievementType type, int addCount)
	{
		if (!_init)
		{
			Log.Normal("ReportProgressWithGlobalID init false");
			return;
		}
		DesignAchievement designAchievement = getCurrentStep(type);
		if (designAchievement == null)
		{
			Log.Normal("designAchievement is null");
			return;
		}
		int noOfSteps = NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(designAchievement._globalID);
		Achievement achievementHistory = GetAchievementWithGlobalID(designAchievement._globalID);
		if (achievementHistory == null)
		{
			Log.Normal("achievementHistory is null");
			return;
		}
		
		// Converts the percentage back to whole steps, truncating, and then adds addCount. For
		// example, with 10 steps at 30%, beforeStep is 3, and adding 2 gives 50%.
		int beforeStep = (int)((achievementHistory.PercentageCompleted * noOfSteps)/100);
		achievementHistory.PercentageCompleted = ((double)(beforeStep + addCount) / noOfSteps)*100;
		
		double progress = achievementHistory.PercentageCompleted;
		// The new percentage is set on the local object before the call, but it is written into
		// the cache only when the callback reports success.
		NPBinding.GameServices.ReportProgressWithGlobalID(designAchievement._globalID, progress, (_status, _error)  => {
	        if (!string.IsNullOrEmpty(_error))
			{
				Log.Normal("ReportProgressWithGlobalID Error - " + _error);
				Log.UserDebugTest("ReportProgressWithGlobalID Error - " + _error);
			}
			
	        if (_status)
	        {
				SetAchievementWithGlobalID(achievementHistory);
	            Log.Normal(string.Format("Request to report progress of achievement with GID= {0} finished successfully.", designAchievement._globalID));
	            Log.Normal(string.Format("Percentage completed= {0}.", progress));
	        }
	        else
	        {
	            Log.Normal(string.Format("Request to report progress of achievement with GID= {0} failed.", designAchievement._globalID)); 
	            Log.Normal(string.Format("Error= {0}.", _error.GetPrintableString()));
	        }
			
	    });


	}
	
	/// <summary>
	/// Walks steps 1 to 10 of the type and returns the first step that has no history or is below
	/// 100%. It returns null as soon as a step is missing from the table. If all ten are complete,
	/// it returns the tenth. For example, if step 1 is at 100% and step 2 at 40%, step 2 is
	/// returned.
	/// </summary>
	public DesignAchievement getCurrentStep(DesignAchievement.eAchievementType type)
	{
		DesignAchievement designAchievement = null;
		Achievement achievementHistory = null;
		
		for(short step = 1 ; step <= 10 ; ++step)
		{
			designAchievement = TableManager.Instance.getAchievement(type, step);
			if(designAchievement == null)
			{
				return null;
			}
			if (_userHistory.TryGetValue(designAchievement._globalID, out achievementHistory))
			{
				if (achievementHistory.PercentageCompleted != 100)
				{
					return designAchievement;
				}
			}
			else
			{
				return designAchievement;
			}
		}
		return designAchievement;
	}
	
	/// <summary>
	/// Does nothing before initialisation. The callback only logs when the native view is
	/// dismissed.
	/// </summary>
	public void ShowAchievementsUI()
	{
		if (!_init)
			return;
		
		NPBinding.GameServices.ShowAchievementsUI( (_error) => {
			Log.Normal("Achievements view dismissed.");
			if (!string.IsNullOrEmpty(_error))
			{
				Log.Normal("ShowAchievementsUI Error = " + _error);
				Log.UserDebugTest("ShowAchievementsUI Error - " + _error);
			}
		});
	}
}
}
