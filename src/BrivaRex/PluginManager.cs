using System.Collections;
using BrivaRex.Analytics;
using BrivaRex.RemoteServices;
using BrivaRex.UI;
using UnityEngine;

namespace BrivaRex
{
	public class PluginManager : MonoBehaviour
	{

		public const float version = 1.1f;

		static PluginManager _instance;
		AnalyticsManager _analytics;
		UIManager _ui;
		VideoManager _videoManager;
		PackageManager _packageManager;
		PlayerInfo _playerInfo;

		public AnalyticsManager analytics
		{
			get
			{
				return _analytics;
			}
		}

		public UIManager ui
		{
			get
			{
				return _ui;
			}
		}

		public VideoManager videoManager
		{
			get
			{
				return _videoManager;
			}
		}

		public PackageManager packageManager
		{
			get
			{
				return _packageManager;
			}
		}

		public PlayerInfo playerInfo
		{
			get
			{
				return _playerInfo;
			}
		}

		public static PluginManager Instance
		{
			get
			{
				if (_instance == null)
				{
					new GameObject("BrivaRex").AddComponent<PluginManager>();
				}

				return _instance;
			}
		}

		private void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
			}
			else
			{
				Destroy(gameObject);
				return;
			}

			DontDestroyOnLoad(gameObject);
			_ui = new UIManager();
			_analytics = new AnalyticsManager();
			_packageManager = new PackageManager();
			_videoManager = new VideoManager();
			_playerInfo = PlayerInfo.GetPlayerInfo();
		}

		internal static void Log(string logMessage)
		{
#if ZENDARO_PLUGIN_DEBUG
			Debug.Log(logMessage);
#endif
		}

		internal void RunAsCoroutine(System.Action action)
		{
			StartCoroutine(ActionCoroutine(action));
		}

		IEnumerator ActionCoroutine(System.Action action)
		{
			action();
			yield return null;
		}

		public AssetManager GetAssetManager(string uri)
        {
            return new AssetManager(uri);
        }
	}
}
