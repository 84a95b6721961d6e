/*
 * Builds a ShopService over in-memory pack data and creates its store, then makes three purchases
 * and checks the order of the reasons they fail with, and that nothing is delivered.
 */
using System.Collections.Generic;
using obnorix;
using obnorix.gamescene;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop's purchase path against the billing stand-in: every purchase fails, each for its own reason.</summary>
public class BillingTests
{
    [Fact]
    public void APurchaseFailsUnpaidWhilePendingAndForAnUnknownProduct()
    {
        var data = new PuzzleData { gamePuzzleData = new GamePacksData() };
        // Only book13 gets a shop id here; book99, bought last, has none.
        data.gamePuzzleData.packShopIds["book13"] = "vault";
        var shop = new ShopService { puzzleData = data };
        bool ready = false;
        shop.CreateStore(() => ready = true, reason => Assert.Fail("store failed: " + reason));
        Engine.Frame();
        Assert.True(ready);

        var failures = new List<PurchaseFailureReason>();
        var bought = new List<string>();
        void Buy(string product)
        {
            shop.BuyProductID(product, bought.AddRange, failures.Add);
        }

        // Both book13_1 buys come before any frame: the expected list puts the pending second
        // buy's PurchasingUnavailable ahead of the first buy's PaymentDeclined.
        Buy("book13_1");
        Buy("book13_1");
        Engine.Frame();
        Buy("book99_1");
        Assert.Equal(new[] { PurchaseFailureReason.PurchasingUnavailable, PurchaseFailureReason.PaymentDeclined, PurchaseFailureReason.ProductUnavailable }, failures);
        Assert.Empty(bought);
        Assert.False(shop.purchaseInProgress);
    }
}
