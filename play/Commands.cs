/*
 * Reads one text command at a time and drives the engine host with it: advancing time, sending
 * click and press messages to objects found by path, holding a key, printing the state of visible
 * widgets, or ending the run. The constructor boots the engine, so no command runs before it. Done
 * is true after a typed quit or once the game itself asks to quit. Flush is meant to follow the
 * last command, so that saves started by the game can finish.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The typed commands of the start: wait S, click PATH, press PATH, release PATH, key NAME, show, quit.
    /// </summary>
    public class Commands
    {
        private readonly TextWriter m_Output;
        private bool m_bQuit;

        public Commands(TextWriter output)
        {
            m_Output = output;
            // Layout component types are looked up among the loaded assemblies, so the game's is loaded first.
            GC.KeepAlive(typeof(GameInit).Assembly);
            EngineHost.Boot();
        }

        public bool Done
        {
            get { return m_bQuit || EngineHost.QuitRequested; }
        }

        public void Execute(string line)
        {
            line = line.Trim();
            // Only the first space splits the line, so "click a/b c" gives the verb "click" and
            // the argument "a/b c"; verbs match case-sensitively.
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            switch (verb)
            {
                // A blank or whitespace-only line does nothing.
                case "":
                    break;
                case "wait":
                    // With the invariant culture "0.5" parses the same on every machine; text that
                    // is not a number throws FormatException out of Execute.
                    EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Send(arg, "OnClick", null);
                    break;
                case "press":
                    Send(arg, "OnPress", true);
                    break;
                case "release":
                    Send(arg, "OnPress", false);
                    break;
                case "key":
                    // Key names match KeyCode ignoring case, so "space" gives KeyCode.Space; an
                    // unknown name throws ArgumentException.
                    EngineHost.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    EngineHost.Frame();
                    break;
                case "show":
                    foreach (GameObject root in EngineHost.Roots)
                    {
                        Show(root.transform);
                    }
                    break;
                case "quit":
                    m_bQuit = true;
                    break;
                default:
                    m_Output.WriteLine("unknown command: " + line);
                    break;
            }
        }

        /// <summary>
        /// Lets the game's pending saves finish: each is queued to the thread pool, where it soon
        /// takes PlayerData's file lock and holds it while it writes.
        /// </summary>
        public void Flush()
        {
            Thread.Sleep(300);
            // The empty block waits only for a save that already holds the lock when this line is
            // reached.
            lock (PlayerData.cfg_szFileLock)
            {
            }
        }

        private void Send(string path, string message, object value)
        {
            GameObject target = EngineHost.Find(path);
            if (target == null)
            {
                m_Output.WriteLine("nothing at " + path);
                return;
            }
            // Click sends OnClick without an argument, while press and release pass a bool;
            // DontRequireReceiver keeps objects without a handler from raising an error.
            if (value == null)
            {
                target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        private void Show(Transform trans)
        {
            // An inactive object is skipped together with its whole subtree.
            if (!trans.gameObject.activeInHierarchy)
            {
                return;
            }
            string path = EngineHost.PathOf(trans.gameObject);
            UILabel label = trans.GetComponent<UILabel>();
            if (label != null)
            {
                m_Output.WriteLine(path + ": " + label.text);
            }
            UISprite sprite = trans.GetComponent<UISprite>();
            if (sprite != null)
            {
                m_Output.WriteLine(path + ": " + sprite.spriteName);
            }
            UISlider slider = trans.GetComponent<UISlider>();
            if (slider != null)
            {
                // An object may print several lines, one per component it has; a slider at 0.333
                // prints "0.33".
                m_Output.WriteLine(path + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            }
            UIToggle toggle = trans.GetComponent<UIToggle>();
            if (toggle != null)
            {
                m_Output.WriteLine(path + ": " + (toggle.value ? "on" : "off"));
            }
            foreach (Transform child in trans)
            {
                Show(child);
            }
        }
    }
}
