/*
 * Sets the preload screen text and progress, hands the dispatcher and PuzzleData to ShopService,
 * and asks it to create the store. The command stays retained until the store reports success or
 * failure.
 */
namespace obnorix.gamescene
{
    using strange.extensions.command.impl;
    using UnityEngine;
    using UnityEngine.Purchasing;

    public class CreateShopCommand : EventCommand
    {

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public PuzzleData puzzleData { get; set; }

        [Inject]
        public ShopService service { get; set; }

        public override void Execute()
        {
            Retain();
            
            dispatcher.Dispatch(PreloadEvents.INIT_PRELOAD,"Try multiplayer");
            dispatcher.Dispatch(PreloadEvents.UPDATE_PRELOAD_PROGRESS, 0.88f);

            service.dispatcher = dispatcher;
            service.puzzleData = puzzleData;
            // Until FetchRemoteConfigDataCommand has loaded remote data, no store is created and
            // the command finishes at once.
            if (!ShopService.REMOTE_DATA_LOADED) {
                Release();
                return;
            }
            service.CreateStore(OnResult, OnError);
        }

        public void OnResult()
        {
            Release();
        }
        /// <summary>
        /// A failure also just releases the command, and the reason is not passed on.
        /// </summary>
        public void OnError(InitializationFailureReason error)
        {
            Release();
        }
    }
}
