// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy) and the Java side of the classes the code names.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            // Only the class names keyed in JavaSide.statics exist here; any other throws a plain
            // Exception, where Unity looks the class up through JNI and throws
            // AndroidJavaException.
            if (!Android.JavaSide.statics.ContainsKey(className)) throw new Exception("java.lang.ClassNotFoundException: " + className);
            this.className = className;
        }

        public void Call(string methodName, params object[] args) { Android.JavaSide.Invoke(this, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Android.JavaSide.Invoke(this, methodName, args); }
        public T GetStatic<T>(string fieldName) { return (T)Android.JavaSide.Field(className, fieldName)[fieldName]; }
        public void SetStatic<T>(string fieldName, T val) { Android.JavaSide.Field(className, fieldName)[fieldName] = val; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>A C# object behind a Java interface: the Java side's calls reach the C# method of that name.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            // The C# method's result is dropped and null is returned, while Unity hands the
            // method's return value back to Java.
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, args);
            return null;
        }
    }
}

namespace UnityEngine.Android
{
    /// <summary>The Java side: the player's activity and the SDK's plugin, whose dialog stays open until the host taps one of its buttons.</summary>
    internal static class JavaSide
    {
        const string Player = "com.unity3d.player.UnityPlayer", Activity = "android.app.Activity", Plugin = "com.zendaro.unity.BrivaRex";

        internal static readonly Dictionary<string, Dictionary<string, object>> statics = new Dictionary<string, Dictionary<string, object>>
        {
            { Player, new Dictionary<string, object> { { "currentActivity", null } } },
            { Activity, new Dictionary<string, object>() },
            { Plugin, new Dictionary<string, object> { { "mainActivity", null } } },
        };
        static AndroidJavaObject activity, plugin;
        internal static string[] dialog;
        static AndroidJavaProxy dialogCallback;

        internal static Dictionary<string, object> Field(string className, string fieldName)
        {
            Dictionary<string, object> fields = statics[className];
            if (!fields.ContainsKey(fieldName)) throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
            if (className == Player && fields[fieldName] == null) fields[fieldName] = activity = activity ?? new AndroidJavaObject(Activity);
            return fields;
        }

        internal static object Invoke(AndroidJavaObject target, string methodName, object[] args)
        {
            // Call and CallStatic both end here, and only the plugin's getInstance and showDialog
            // are answered; any other method throws an exception with NoSuchMethodError text.
            switch (target.className + "." + methodName)
            {
                case Plugin + ".getInstance":
                    return plugin = plugin ?? new AndroidJavaObject(Plugin);
                case Plugin + ".showDialog":
                    dialog = (string[])args[0];
                    dialogCallback = (AndroidJavaProxy)args[1];
                    Console.WriteLine("Dialog: " + dialog[0] + " | " + dialog[1] + " | [" + string.Join("] [", dialog, 2, dialog.Length - 2) + "]");
                    return null;
                default:
                    throw new Exception("java.lang.NoSuchMethodError: " + target.className + "." + methodName);
            }
        }

        internal static bool Tap(string label)
        {
            if (dialog == null || Array.IndexOf(dialog, label, 2) < 0) return false;
            dialog = null;
            dialogCallback.Invoke("onButtonTapped", new object[] { label });
            return true;
        }
    }
}
