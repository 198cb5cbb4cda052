/*
 * Shows a native Android dialog by calling the plugin's showDialog with the strings and a callback
 * proxy. When a button is tapped, the Java side calls onButtonTapped, which logs the label and
 * passes it to the optional handler.
 */
using System;
using UnityEngine;

namespace BrivaRex.UI
{
    public class AndroidUI
    {
        public void showDialog(string[] strings, Action<string> handler = null)
        {
            NativePluginManager.PluginInstance.Call("showDialog", strings, new DialogCallback(handler));
        }
    }

    internal class DialogCallback : AndroidJavaProxy
    {
        private readonly Action<string> alertHandler;

        public DialogCallback(Action<string> alertHandlerIn) : base("com.zendaro.unity.AlertViewCallback")
        {
            alertHandler = alertHandlerIn;
        }
        public void onButtonTapped(String btn)
        {
            Debug.Log("Button tapped: " + btn);
            if (alertHandler != null) alertHandler(btn);
        }
    }
}
