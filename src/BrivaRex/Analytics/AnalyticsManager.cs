/*
 * Wraps one Flurry analytics instance, created and initialised with the manager, and forwards
 * events to it. Each LogEvent overload hands a log line and the Flurry call to
 * PluginManager.RunAsCoroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using BrivaRex.Analytics.Flurry;

namespace BrivaRex.Analytics
{
	public class AnalyticsManager
	{
		private Flurry.Flurry flurry;
		public AnalyticsManager()
		{
			flurry = new Flurry.Flurry();
			flurry.init();
		}

		public void LogEvent(string eventName)
		{
			PluginManager.Instance.RunAsCoroutine(() => { 
				PluginManager.Log("Analytics Event : " + eventName);
				flurry.LogEvent(eventName);
			});
		}

		public void LogEvent(string eventName, params string[] parameters)
		{
			PluginManager.Instance.RunAsCoroutine(() => { 
				Dictionary<string, string> keyValues = new Dictionary<string, string>();
				// Parameters are read as alternating key and value pairs, and the Length - 1 bound
				// drops an odd trailing key, so ("a","1","b") yields {a:1}. A repeated key makes
				// Dictionary.Add throw.
				for (int i = 0; i < parameters.Length - 1; i+=2)
				{
					keyValues.Add(parameters[i], parameters[i + 1]);
				}
				PluginManager.Log("Analytics Event : " + eventName + ", " + string.Join(", ", parameters) );
				flurry.LogEvent(eventName, keyValues);
			});
		}

		public void LogEvent(string eventName, bool isTimed)
		{
			PluginManager.Instance.RunAsCoroutine(() => {
				PluginManager.Log("Analytics Event : " + eventName + ", " + isTimed);
				flurry.LogEvent(eventName, isTimed);
			});
		}
	}
}
