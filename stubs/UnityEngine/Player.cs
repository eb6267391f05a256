// Host surface of the engine stand-in, used by example/ and tests/ only: the scene build list,
// start, frames, the player's clicks, keys and UI presses, and a reset between tests.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 60f;

        public static List<Action> Scenes { get { return Engine.scenes; } }

        // False once the game has called Application.Quit.
        public static bool Running { get { return !Application.quit; } }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        // Loads a scene (the bootstrap scene 0 unless told otherwise) and wakes it.
        public static void Start(int scene = 0)
        {
            Engine.pendingScene = scene;
            Engine.EndOfFrame();
        }

        public static void Frame() { Engine.Frame(FrameTime); }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && Running; i++) Frame();
        }

        public static void Click(Vector2 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.mouseDown = true;
            try { Frame(); }
            finally { Input.mouseDown = false; }
        }

        public static void Key(KeyCode key)
        {
            Input.keyDown = key;
            try { Frame(); }
            finally { Input.keyDown = KeyCode.None; }
        }

        // A press on a UI button fires its onClick only when it is interactable and shown.
        public static void Press(Button button)
        {
            if (button.interactable && button.gameObject.activeInHierarchy) button.onClick.Invoke();
        }

        public static void Reset()
        {
            Engine.Reset();
            PlayerPrefs.Clear();
            Application.quit = false;
            Application.targetFrameRate = -1;
            Input.multiTouchEnabled = true;
            SetScreen(1920, 1080);
            Physics.Reset();
            Resources.Reset();
            DG.Tweening.DOTween.Reset();
            DarkTonic.MasterAudio.MasterAudio.Reset();
            Steamworks.SteamUserStats.Reset();
        }
    }
}
