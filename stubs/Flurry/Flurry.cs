// Stands in for the Flurry analytics SDK: prints each session start and event to the log.
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRex.Analytics.Flurry
{
	public class Flurry
	{
		private bool started;

		public void init()
		{
			started = true;
			Debug.Log("Flurry: session started");
		}

		public void LogEvent(string eventName)
		{
			Print(eventName);
		}

		public void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> p in parameters)
			{
				pairs.Add(p.Key + "=" + p.Value);
			}
			Print(eventName + " {" + string.Join(", ", pairs.ToArray()) + "}");
		}

		public void LogEvent(string eventName, bool timed)
		{
			Print(eventName + " timed=" + timed);
		}

		/// <summary>
		/// Events only go to the Unity log here; the real Flurry SDK reports them to its analytics
		/// service.
		/// </summary>
		private void Print(string text)
		{
			Debug.Log(started ? "Flurry: event " + text : "Flurry: no session, event " + text);
		}
	}
}
