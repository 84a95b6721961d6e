/*
 * Declares an EventView subclass with no members of its own.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace obnorix.gamescene {
	public class PurchasesView : EventView {
		
	}

}
