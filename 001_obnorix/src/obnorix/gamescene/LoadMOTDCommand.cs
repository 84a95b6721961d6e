/*
 * Shows the preload screen at 0.66 progress and, when a message-of-the-day group is set, asks
 * MOTDService for the message. If the message has an image URL, it is dispatched for display. The
 * command stays retained until the service answers or a delay of 8 runs out, and group 0 releases
 * it at once.
 */
using ABCCommon.vo;
using strange.extensions.command.impl;
using obnorix.core;
using obnorix.gamescene;
using strange.extensions.context.api;
namespace obnorix.gamescene {
	public class LoadMOTDCommand : EventCommand {
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public UnityEngine.GameObject contextView { get ; set; }
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public PuzzleData puzzleData { get; set; }
		[Inject]
		public MOTDService service { get; set; }

		public LoadMOTDCommand () {
		}

		public override void Execute () {
			Retain();
			dispatcher.Dispatch(PreloadEvents.INIT_PRELOAD,"Find more words for extra stars");
			dispatcher.Dispatch(PreloadEvents.UPDATE_PRELOAD_PROGRESS,0.66f);
			if(MOTDService.MOTD_GROUP != 0) {
				service.dispatcher = dispatcher;
				service.LoadMOTD(OnResult, OnError);
				GameRoot.DelayAndCall(8,delegate{
					Release();
				});
			} else {
				Release();
			}
		}

		public void OnResult(MOTD data) {
			UnityEngine.Debug.Log(data.clickAction);
			UnityEngine.Debug.Log(data.imageUrl);
			if(!string.IsNullOrEmpty(data.imageUrl)) {
				dispatcher.Dispatch(GameEvents.SHOW_LOADED_MOTD,data);
			}
			Release();
		}

		public void OnError() { 

			Release();
		}


	}
}
