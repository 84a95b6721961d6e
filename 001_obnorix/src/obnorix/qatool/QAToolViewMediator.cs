/*
 * Serves a QA screen that edits per-level progress for one pack. Choosing a pack rebuilds one row
 * per level. Saving reads the rows into a QADataVO and dispatches an update command, loading the
 * pack's puzzle data from streaming assets first if it is not loaded yet. Clearing dispatches a
 * clear-all command, and play shows the overlay and destroys the tool's container.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

namespace obnorix.qatool
{
	public class QAToolViewMediator : EventMediator
	{
		[Inject]
		public QAToolView view { get; set;}

		[Inject]
		public PuzzleData puzzleData {get; set;}

		[Inject]
		public DictionaryData dictinaryData {get;set;}

		[Inject]
		public GameData gameData {get;set;}

		/// <summary>
		/// One instance is reused across saves; its three lists are cleared at each save and
		/// refilled in row order.
		/// </summary>
		QADataVO data;
		
		public override void OnRegister()
		{
			Debug.Log("Creating QA Tool Root Mediator");

			data = new QADataVO();
			data.levelCompleted = new List<float>();
			data.levelClues = new List<float>();
			data.oldData = new List<bool>();

			view.sigSaveData.AddListener(HandleSaveData);
			view.sigPlay.AddListener(HandlePlay);
			view.sigClearData.AddListener(HandleClearData);
			view.sigSetCurrentPack.AddListener(ShowPackLevels);
		
			// Totals and titles are copied to the view only when the puzzle data and pack titles
			// exist.
			if(puzzleData != null && puzzleData.gamePuzzleData != null && puzzleData.gamePuzzleData.packTitles != null) {
				view.totalLevels = puzzleData.GetVisiblePacks();
				view.titles = puzzleData.gamePuzzleData.packTitles;
				view.packIDS = puzzleData.gamePuzzleData.packIDs;
			}

			view.SetPackNumber(puzzleData.LastUnlockedPack());
		}

		void HandlePlay() {
			view.overlay.SetActive(true);
			UnityEngine.GameObject.Destroy(view.container);
		}

		void HandleClearData() {
			dispatcher.Dispatch(CommandEvents.QA_TOOL_CLEAR_ALL_COMMAND);
		}

		void HandleSaveData() {
			data.editedPack = view.packNumberIndex;
			data.levelCompleted.Clear();
			data.levelClues.Clear();
			data.oldData.Clear();
			string packID = puzzleData.gamePuzzleData.packIDs[data.editedPack];

			// A pack not loaded yet is loaded from streaming assets first and the update is sent
			// after it; for a pack already loaded it is sent at once.
			if(puzzleData.packsPuzzle.ContainsKey(packID) == false || puzzleData.packsPuzzle[packID] == null || puzzleData.packsPuzzle[packID].levels == null || puzzleData.packsPuzzle[packID].levels.Count == 0) {
				base.StartCoroutine(LoadLocalData());
			} else {
				SendData();
			}
				
		}
		
		
		/// <summary>
		/// Paths containing "://" are read through WWW, and others are read straight from disk. The
		/// bytes are decrypted and deserialised into packsPuzzle before SendData, so the update
		/// command finds the pack loaded.
		/// </summary>
		private IEnumerator LoadLocalData()
		{

			byte[] result = null;
			string puzzlePath = System.IO.Path.Combine(Application.streamingAssetsPath, "data/" + puzzleData.gamePuzzleData.packIDs[data.editedPack] + ".bytes");	
			
			if (puzzlePath.Contains("://"))
			{
				WWW www = new WWW(puzzlePath);
				yield return www;

				result = www.bytes;
				www.Dispose();
				
			} else {
				result = File.ReadAllBytes(puzzlePath);
			}

			byte[] loadedData = Encryption.Decrypt(result);

			string packID = puzzleData.gamePuzzleData.packIDs[data.editedPack];
			puzzleData.packsPuzzle[packID] = ProtoLoader.deserializeProtoObject<PackPuzzleData>(loadedData);
			SendData();
		}

		void SendData() {
			for(int i = 0;i < view.items.Count;i++) {
				DataManagerItem item = view.items[i];
				// A ticked complete toggle stores 1.0; otherwise the slider value is used. For
				// example, a slider at 0.4 with the toggle off stores 0.4.
				data.levelCompleted.Add(item.levelComplete.isOn ? 1.0f : item.levelCompleted.value);
				data.levelClues.Add(item.levelClues.value);
				data.oldData.Add(item.oldData.isOn ? true : false);
			}

			dispatcher.Dispatch(CommandEvents.QA_TOOL_UPDATE_DATA_COMMAND, data);	
		}

		/// <summary>
		/// Old rows are destroyed before the new ones are added. The row count is the pack's
		/// totalLevels entry, looked up by its id, and each row receives its level index.
		/// </summary>
		void ShowPackLevels(int packIndex) {		
			QAToolView.BREAK_LEVEL = false;
			foreach(DataManagerItem item in view.items) {
				UnityEngine.GameObject.Destroy(item.gameObject);
			}
			view.items.Clear();
			
			for (int i = 0; i < puzzleData.gamePuzzleData.totalLevels[puzzleData.gamePuzzleData.packIDs[packIndex]]; i++)
			{
				GameObject go = view.AddItem ();
				DataManagerItem item = go.GetComponent<DataManagerItem>();
				item.SetData(view, i, string.Empty);
			}

			// A value of 0 scrolls the list to its bottom.
			view.scrollRect.verticalNormalizedPosition = 0;
		}

		public override void OnRemove()
		{
			Debug.Log("Main Menu Root Mediator OnRemove");
		}

	}

}
