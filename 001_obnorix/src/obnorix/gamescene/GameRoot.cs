using System;
using System.Collections;
using UnityEngine;
using strange.extensions.context.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// The game's context view: takes the saved mute settings when it wakes, before the scene's
    /// sounds do, creates GameRootContext once every object of the scene has woken (the preload
    /// starts as the game view registers, and reaches the scene's managers), and hosts the
    /// coroutines behind DelayAndCall.
    /// </summary>
    public class GameRoot : ContextView
    {
        private static GameRoot instance;

        void Awake()
        {
            instance = this;
            GameData.MUTE_MUSIC = UserData.GetValue(UserData.MUTE_MUSIC);
            GameData.MUTE_SFX = UserData.GetValue(UserData.MUTE_SFX);
        }

        void Start()
        {
            context = new GameRootContext(this);
        }

        /// <summary>
        /// Runs the action on the game loop once the given seconds have passed.
        /// </summary>
        public static void DelayAndCall(float seconds, Action action)
        {
            instance.StartCoroutine(DelayAndCallRoutine(seconds, action));
        }

        private static IEnumerator DelayAndCallRoutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            if (action != null)
            {
                action();
            }
        }
    }
}
