namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using strange.extensions.context.api;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Runs the server test harness, TestServerData, from the context view: it creates a game and
    /// loads the history. The harness only prints what the server answers.
    /// </summary>
    public class RunMultiplayerTestCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            TestServerData test = contextView.GetComponent<TestServerData>();
            if (test == null)
            {
                test = contextView.AddComponent<TestServerData>();
            }

            // The harness's callbacks write a game to its Text, so it needs one.
            if (test.debug == null)
            {
                GameObject debug = new GameObject("debug");
                debug.transform.SetParent(contextView.transform, false);
                test.debug = debug.AddComponent<Text>();
            }

            test.MakeRequest();
            test.LoadHistory(null, null);
        }
    }
}
