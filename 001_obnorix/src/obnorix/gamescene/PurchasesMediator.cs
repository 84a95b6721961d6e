/*
 * Turns purchase failures and the restore notice from the shared dispatcher into single-button
 * alert prompts. OnRegister subscribes one handler per purchase event. Each handler builds a fresh
 * PromptVO with an "OK" button, a message and the ERROR prompt type, then dispatches it as
 * SHOW_ALERT for the overlay to display. The three store-side failures (shop creation, inventory
 * loading and item lookup) also write a log line and reuse GameData.GENERIC_CONNECTION_ERROR.
 * Payment outcomes each get their own wording, most of them telling the user they were not
 * charged.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using obnorix.gamescene;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.argument.impl;
using Stores;
namespace obnorix.gamescene
{
	public class PurchasesMediator : EventMediator
	{

		public PurchasesMediator()
		{
		
		}
		
		[Inject] public PurchasesView view { get; set; }
		[Inject] public PuzzleData puzzleData { get; set; }
		[Inject] public GameData gameData { get; set; }
		[Inject] public ShopService shopService { get; set; }
		
		/// <summary>
		/// ERROR_CANNOT_CREATE_SHOP is also dispatched by SettingsMediator when a restore fails, so
		/// a failed restore ends in this class as a connection-error alert.
		/// </summary>
		public override void OnRegister()
		{
			Debug.Log("Creating Purchases Mediator");
			dispatcher.AddListener(PurchaseEvents.ERROR_CANNOT_CREATE_SHOP, HandleCreateShopError);
			dispatcher.AddListener(PurchaseEvents.ERROR_CANNOT_LOAD_INVENTORY, HandleLoadIventoryError);
			dispatcher.AddListener(PurchaseEvents.ERROR_CANNOT_FIND_ITEM, HandleFindItemError);
			dispatcher.AddListener(PurchaseEvents.ERROR_ANOTHER_PURCHASE_IS_PENDING, HandleAnotherPurchasePending);
			dispatcher.AddListener(PurchaseEvents.ERROR_PAYMENT_DECLINED, HandlePaymentDeclined);
			dispatcher.AddListener(PurchaseEvents.ERROR_PRODUCT_UNAVAILABLE, HandleProducUnvailable);
			dispatcher.AddListener(PurchaseEvents.ERROR_PURCHASE_GENERIC_ERROR, HandleGenericPurchaseError);
			dispatcher.AddListener(PurchaseEvents.ERROR_USER_CANCELLED_PURCHASE, HandleUserCancelled);
			dispatcher.AddListener(PurchaseEvents.ERROR_PURCHASING_UNAVAILABLE, HandlePurchaseUnavailable);
			dispatcher.AddListener(PurchaseEvents.PURCHASES_RESTORED, HandlePurchasesRestored);
		}

		/// <summary>
		/// This success notice uses the ERROR prompt type like every handler here, so it appears
		/// with the same alert styling as the failures.
		/// </summary>
		void HandlePurchasesRestored()
		{
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = "Your purchases were restored. You may need to reload the game.";
			vo.type = OverlayView.PromptType.ERROR;
			// The PromptVO travels as the SHOW_ALERT event data. A new object is built on every
			// call, so no message or label carries over from one alert to the next.
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}

		void HandlePurchaseUnavailable()
		{
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = "Your payment could not be completed, you have not been charged.";
			vo.type = OverlayView.PromptType.ERROR;
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}

		void HandleAnotherPurchasePending()
		{
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = "This purchase is already pending, you have not been charged again.";
			vo.type = OverlayView.PromptType.ERROR;
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}

		void HandlePaymentDeclined()
		{	
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = "Your payment has been declined. Please check your account details and try again.";
			vo.type = OverlayView.PromptType.ERROR;
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}

		void HandleProducUnvailable()
		{	
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = "That book is currently unavailable for purchase, you have not been charged.";
			vo.type = OverlayView.PromptType.ERROR;
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}

		void HandleGenericPurchaseError()
		{
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = "An error has occurred with your purchase, you have not been charged.";
			vo.type = OverlayView.PromptType.ERROR;
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}

		void HandleUserCancelled()
		{
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = "You have cancelled this purchase. You will not be charged.";
			vo.type = OverlayView.PromptType.ERROR;
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}

		/// <summary>
		/// All three store-side failures show identical text to the user, and only the log line
		/// tells them apart.
		/// </summary>
		void HandleCreateShopError()
		{
			Debug.Log("PURCHSE ERROR: Cannot create Shop");
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = GameData.GENERIC_CONNECTION_ERROR;
			vo.type = OverlayView.PromptType.ERROR;
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}

		void HandleLoadIventoryError()
		{
			Debug.Log("PURCHSE ERROR: no inventory");
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = GameData.GENERIC_CONNECTION_ERROR;
			vo.type = OverlayView.PromptType.ERROR;
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}

		void HandleFindItemError()
		{
			Debug.Log("PURCHSE ERROR: Cannot find item");
			PromptVO vo = new PromptVO();
			vo.button1Label = "OK";
			vo.message = GameData.GENERIC_CONNECTION_ERROR;
			vo.type = OverlayView.PromptType.ERROR;
			dispatcher.Dispatch(OverlayEvents.SHOW_ALERT, vo);
		}
		
		public override void OnRemove()
		{
			Debug.Log("Purchases Mediator OnRemove");
		}
	}
}
