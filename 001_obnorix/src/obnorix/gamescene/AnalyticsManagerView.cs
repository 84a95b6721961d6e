/*
 * Keeps a static Firebase app handle and an initialisation flag, which starts false and is shared
 * by all code.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using Firebase;
using Firebase.RemoteConfig;
using Firebase.Examples;

namespace obnorix.gamescene
{
	public class AnalyticsManagerView : EventView
	{
		public static Firebase.App app;
		public static bool FIREBASE_INITIALISED = false;

		public void Kill() {
		}
	}
}
