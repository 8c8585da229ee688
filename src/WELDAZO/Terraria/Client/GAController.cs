using System;
using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// class GAController
/// 
/// Handles Game Analytics
/// </summary>

namespace WELDAZO.Terraria.Client
{
    public class GAController
    {

		private static GAController instance;
		private const string DEBUG_KEY = "YOUR_DEBUG_GAME_KEY";
		private const string DEBUG_SECRET_KEY = "YOUR_DEBUG_SECRET_KEY";
		private const string RELEASE_KEY_ANDROID = "YOUR_ANDROID_GAME_KEY";
		private const string RELEASE_SECRET_KEY_ANDROID = "YOUR_ANDROID_SECRET_KEY";
		private const string RELEASE_KEY_iOS = "YOUR_IOS_GAME_KEY";
		private const string RELEASE_SECRET_KEY_iOS = "YOUR_IOS_SECRET_KEY";
		

		private bool _initialized = false;
	
		private float _menuLoadedAt = 0f;
		private float _gameLoadedAt = 0f;
	
		private GAController()
		{
		
		}
	
		public static GAController Instance
		{
			get 
			{ 
				if (instance == null)
				{
					instance = new GAController();
					instance.Init();
				}
			
				return instance;
			}	
		}
	
		public static GAkeys GameKeys
		{
			get 
			{
				#if UNITY_EDITOR
				return new GAkeys(RELEASE_KEY_ANDROID, RELEASE_SECRET_KEY_ANDROID); 
				
				#elif UNITY_ANDROID
				return new GAkeys(RELEASE_KEY_ANDROID, RELEASE_SECRET_KEY_ANDROID);
				
				#elif UNITY_IOS
				return new GAkeys(RELEASE_KEY_iOS, RELEASE_SECRET_KEY_iOS); 
			
				#else
				return new GAkeys(RELEASE_KEY_ANDROID, RELEASE_SECRET_KEY_ANDROID);
				#endif
			}
		
		
        }
	
		
		public void Init()
		{
			if (_initialized)
			{
				return; // Already initialized
			}
			
			// Start GA
			GameAnalytics.SettingsGA.SetKeys(GameKeys.GameKey, GameKeys.SecretKey);
			GameAnalytics.Initialize();
			_initialized = true;
			
			
		}


		public void SendButtonClicked(string sceneName, string parentName, string buttonName)
		{
			SendEvent(string.Format("Button clicked : Scene {0} : Parent {1} : Button {2}", sceneName, parentName, buttonName));
		}

		public void SendEntitySpawned(global::Terraria.Enums.EntityId entityId)
		{
			SendEvent(string.Format("Entity spawned : {0}", entityId.ToString()));
		}

		public void SendPlayerDied(global::Terraria.Enums.EntityId entityId, global::Terraria.Enums.DamageType damageType)
		{
			SendEvent(string.Format("Player died : Death reason : {0} : Attacker {1}", damageType.ToString(), entityId.ToString()));
		}

		public void SendWorldCreated(bool isTutorial)
		{
			if (isTutorial)
			{
				SendEvent("World loaded : Tutorial");
			}
			else
			{
				SendEvent("World loaded : Small");
			}

		}

		
		public void SendSceneLoaded(string sceneName, float time)
		{
			if (sceneName.Equals("Menu"))
			{
				_menuLoadedAt = time;
				
			} else if (sceneName.Equals("Game"))
			{
				_gameLoadedAt = time;
			}
			
			SendEvent(string.Format("Scene loaded : {0}",sceneName));

		}
		
		public void SendTimeSpent(int minutes)
		{
			SendEvent(string.Format("Time spent in game total : {0}",minutes));
			SendTimeSpent();
		}		
		
		private void SendTimeSpent()
		{
			SendEvent("Time spent in game sum");
		}
		
		
		

		public void SendTutorialStarted()
		{
			SendEvent("Tutorial : Started");
		}
		
		public void SendTutorialSkipped(int step)
		{
			SendEvent(string.Format("Tutorial : Skiped : Step {0}", step));
		}
		
		public void SendTutorialSkippedAutomatically()
		{
			SendEvent("Tutorial : Skiped : Automatically");
		}
		
		
		public void SendTutorialCompleted(int minutes)
		{
			SendEvent(string.Format("Tutorial : Completed : {0}",minutes));
		}
		
		public void SendTutorialStepCompleted(int id)
		{
			SendEvent(string.Format("Tutorial : Step completed : {0}",id));
		}
		
		


		private void SendEvent(string eventName)
		{
			GameAnalytics.NewDesignEvent(eventName);
		}		
		

    }
    
    public class GAkeys
    {
	    
	    public GAkeys(string gameKey, string secretKey)
	    {
		    GameKey = gameKey;
		    SecretKey = secretKey;
	    }
	    
	    public string GameKey
	    {
		    get;
		    private set;
	    }
	    
	    public string SecretKey
	    {
		    get;
		    private set;
	    }

    }
}
