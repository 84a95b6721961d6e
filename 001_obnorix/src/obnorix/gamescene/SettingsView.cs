/*
 * Drives the settings panel. It hides the restore-purchase button on platforms other than iPhone
 * and macOS. In debug builds it shows a build number read from a text file in streaming assets.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.IO;
using System.Xml.Schema;

namespace obnorix.gamescene {
	public class SettingsView : EventView {
		
		public GameObject viewGameObject;
		public ButtonView backButton;
		public ButtonView shareArrow;
		public ButtonView rateGame;
		public ButtonView restorePurchase;
		public Image bg;
		public Text buildNumber;
		public ToggleButtonView sfxToggle;
		public ToggleButtonView musicToggle;
		public OverlayBg overlayBg;

		string versionNumber;

		IEnumerator LoadVersion() {
			var dataPath = Path.Combine(Application.streamingAssetsPath, "buildVersion.txt");
			string result = null;
			// Where streaming assets sit behind a URL, as inside an Android package, the file has
			// to be fetched with WWW; otherwise it is read from disk.
			if(dataPath.Contains("://"))
			{
				WWW www = new WWW (dataPath);
				yield return www;
				result = www.text;
			}
			else
			{
				result = System.IO.File.ReadAllText(dataPath);
			}
			// Needs at least five '|'-separated fields; fields 0, 1 and 3 form the version, so
			// "2|1|x|35|40" shows "2.1.35".
			var v = result.Split('|');
			var major = v[0];
			var minor = v[1];
			var revisionAndroid = v[3];
			var revisioniOS = v[4];
			versionNumber = major + "." + minor + "." + revisionAndroid;
			buildNumber.text = "Build: "+versionNumber;
		}
		public void GetVersion() {
			if(string.IsNullOrEmpty(versionNumber)) {
				StartCoroutine(LoadVersion());
			}
			// On the first call versionNumber is still empty here; the coroutine sets the label
			// itself once the file is loaded.
			buildNumber.text = "Build: "+versionNumber;
		}

		internal void init() {
			if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer) {
				restorePurchase.gameObject.SetActive(false);
				bg.GetComponent<RectTransform>().sizeDelta = new Vector2(830, 700);
			}
		}
		
		public void ShowPanel()
		{
			if(UnityEngine.Debug.isDebugBuild) {
				buildNumber.gameObject.SetActive(true);
				GetVersion();
			}
			else {
				buildNumber.gameObject.SetActive(false);
			}
		}

		public void ShowShare()
		{
			shareArrow.Press();
		}
	}
}
