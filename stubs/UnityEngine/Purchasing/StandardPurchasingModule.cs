// Stand-in for Unity IAP's StandardPurchasingModule (no store here); PayNextPurchaseForTest is stand-in only, for a test's own call.
namespace UnityEngine.Purchasing
{
    public enum FakeStoreUIMode
    {
        StandardUser
    }

    public class StandardPurchasingModule
    {
        static bool payNext;

        StandardPurchasingModule() { }

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }

        public static void PayNextPurchaseForTest() { payNext = true; }

        internal static bool TakePayment()
        {
            bool paid = payNext;
            payNext = false;
            return paid;
        }
    }
}
