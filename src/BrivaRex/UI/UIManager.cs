/*
 * Requires at least a title, a message and one button label. With fewer strings it logs an error
 * and shows nothing; otherwise it passes the request to AndroidUI.
 */
using System;
using UnityEngine;

namespace BrivaRex.UI
{
    public class UIManager
    {
        AndroidUI ui = new AndroidUI();

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="strings">strings to show. 1st is the title, 2nd is the message, and 3rd and consequent are the name of buttons</param>
        public void showDialog(string[] strings, Action<string> handler = null)
        {

            if (strings.Length < 3)
            {
                Debug.LogError("Alert requires at least 3 strings!");
                return;
            }

            ui.showDialog(strings, handler);
        }
    }
}
