/*
 * Lazily binds the Java plugin class and its singleton instance. The first PluginClass access
 * creates the class wrapper and stores the current Unity activity in its static mainActivity
 * field. PluginInstance goes through PluginClass, so the activity is set before getInstance is
 * called. Both are cached in statics for later calls.
 */
using UnityEngine;

namespace BrivaRex.UI
{
    public class NativePluginManager
    {
        public const string packageName = "com.zendaro.unity";
        public const string pluginName = packageName + ".BrivaRex";

        private static AndroidJavaClass _pluginClass;
        private static AndroidJavaObject _pluginInstance;

        public static AndroidJavaClass PluginClass
        {
            get
            {
                if (_pluginClass == null)
                {
                    _pluginClass = new AndroidJavaClass(pluginName);

                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject mainActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    _pluginClass.SetStatic("mainActivity", mainActivity);
                }                
                return _pluginClass;
            }
        }

        public static AndroidJavaObject PluginInstance
        {
            get
            {
                if (_pluginInstance == null)
                {
                    _pluginInstance = PluginClass.CallStatic<AndroidJavaObject>("getInstance");
                }

                return _pluginInstance;
            }
        }
    }
}
