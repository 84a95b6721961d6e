// Stand-in for the Stores namespace: PurchasesMediator imports it and uses nothing from it.
namespace Stores { }
