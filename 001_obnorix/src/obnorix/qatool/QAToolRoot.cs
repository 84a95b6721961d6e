using System.Collections;
using UnityEngine;
using strange.extensions.context.impl;

namespace obnorix.qatool
{
    /// <summary>
    /// The QA tool's context view. It sits under the GameRoot object, so its context is a child of
    /// the game's and gets the game's cross-context models (DictionaryData, GameData, PuzzleData).
    /// QAToolViewMediator reads the packs as it registers, so the context is made once the game has
    /// loaded them; until then the tool's views wait for it.
    /// </summary>
    public class QAToolRoot : ContextView
    {
        void Awake()
        {
            GameData.QATOOLVIEW = gameObject;
            StartCoroutine(CreateContextWhenGameLoaded());
        }

        private IEnumerator CreateContextWhenGameLoaded()
        {
            while (!GameData.GAME_LOADED)
            {
                yield return null;
            }
            context = new ABCQAToolViewContext(this);
        }
    }
}
