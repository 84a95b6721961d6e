/*
 * Calls a multiplayer game web API: each public method starts a coroutine that sends one HTTP
 * request, waits, decodes the UTF-8 body and logs it. The nested serializable classes mirror the
 * JSON bodies for JsonUtility, which maps public fields by name. Load-game and send-score
 * responses are parsed into MultiplayerGame and dumped into the debug Text. On failure onError
 * runs when given, and the request is disposed on both branches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class TestServerData : MonoBehaviour
{

	/// <summary>
	/// Body for game creation, serialized as a single userId field.
	/// </summary>
	[System.Serializable]
	public class BaseRequest
	{
		public string userId;
	}

	/// <summary>
	/// Body for a score PUT; the result object nests under the result key.
	/// </summary>
	[System.Serializable]
	public class SubmitScoreRequest
	{
  		public string userId;
		public GameResult result;
	}

	/// <summary>
	/// JsonUtility cannot parse a top-level JSON array, so history is read through this wrapper,
	/// which expects an object with a games field.
	/// </summary>
	[System.Serializable]
	public class GameHistory
	{
		public MultiplayerGame[] games;
	}

	[System.Serializable]
	public class GameResult
	{
		public int score;
		public int wordsMade;
	}

	[System.Serializable]
	public class Player
	{
		public string id;
		public GameResult result;
		public bool played;
	}

	[System.Serializable]
	public class MultiplayerGame
	{
		public int type;
		public string id;
		public string playUrl;
		public string grid;
		public string[] words;
		public bool isComplete;
		public string createdAt;
		public Player owner;
		public Player challenger;
	}

	/// <summary>
	/// Each request appends a path to this base, so it must end with a slash.
	/// </summary>
	public static string SERVER = "http://api.wordgame.example/v1/";
	public Text debug;

	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Passes null callbacks, so the outcome only reaches the log.
	/// </summary>
	public void MakeRequest()
	{
		CreateGame(null,null);
	}

	public void CreateGame(System.Action<MultiplayerGame> onResult,System.Action onError)
	{
		StartCoroutine( WaitForCreateGameRequest(onResult,onError));
	}

	public void LoadHistory(System.Action<MultiplayerGame[]> onResult, System.Action onError)
	{
		StartCoroutine(WaitForLoadHistoryRequest(onResult, onError));
	}

	public void SendScore(string gameId, int score, int wordsFound,System.Action<MultiplayerGame> onResult, System.Action onError)
	{
		StartCoroutine(WaitForSendScoreRequest(gameId,score,wordsFound,onResult, onError));
	}

	public void LoadGame(string gameId, System.Action<MultiplayerGame> onResult, System.Action onError)
	{
		StartCoroutine(WaitForLoadGameRequest(gameId, onResult, onError));
	}

	IEnumerator WaitForCreateGameRequest(System.Action<MultiplayerGame> onResult, System.Action onError)
	{

		string url = SERVER + "g/";

		// Only the form's headers dictionary is used; the form itself is never sent. Setting
		// Content-Type to JSON tells the server how to read the raw body.
		WWWForm form = new WWWForm();
		Dictionary<string, string> headers = form.headers;
		headers["Content-Type"] = "application/json";
		headers["X-Wf-Version"] = "1.0.0";

		BaseRequest js = new BaseRequest{ userId = "YOUR_USER_ID" };
		string json = JsonUtility.ToJson(js);
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);

		// Giving WWW a body makes it a POST; yield return suspends the coroutine until the
		// response or error arrives.
		WWW www = new WWW(url, bytes, headers);
		yield return www;
		if (www.error == null)
		{
			string data = GetJSONString(www.bytes);
			Debug.Log(data);
		}
		else
		{
			Debug.Log("WWW Error: " + www.error);
			if (onError != null)
			{
				onError();
			}
		}
		// Runs on both branches, after the response has been read.
		www.Dispose();
	}

	IEnumerator WaitForLoadGameRequest(string gameId, System.Action<MultiplayerGame> onResult, System.Action onError)
	{
		string url = SERVER + "g/" + gameId;
		
		// GET on the same g/ path that WaitForSendScoreRequest PUTs to; only the verb differs.
		UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url);

		yield return www.Send();
		
		if (www.error == null)
		{
			string data = GetJSONString(www.downloadHandler.data);
			MultiplayerGame game = UnityEngine.JsonUtility.FromJson<MultiplayerGame>(data);
			if (game == null)
			{
				Debug.Log("DATA FAILED TO SERIALIZE");
			}
			else
			{
				Debug.Log("WE HAVE THE DATA!");

				// Builds a newline-separated dump, one value per line: type, id, grid, words,
				// completion, creation time, then owner and challenger details.
				string debugResult = "" + game.type + "\n";
				debugResult += "" + game.id + "\n";
				debugResult += "" + game.grid + "\n";
				debugResult += "" + game.words + "\n";
				debugResult += "" + game.isComplete + "\n";
				debugResult += "" + game.createdAt + "\n";
				debugResult += "" + game.owner.id + "\n";
				debugResult += "" + game.owner.result.score + "\n";
				debugResult += "" + game.owner.result.wordsMade + "\n";
				debugResult += "" + game.owner.played + "\n";
				debugResult += "" + game.challenger.id + "\n";
				debugResult += "" + game.challenger.result.score + "\n";
				debugResult += "" + game.challenger.result.wordsMade + "\n";
				debugResult += "" + game.challenger.played + "\n";

				// Requires the debug Text to be assigned in the scene.
				debug.text = debugResult;

				Debug.Log(debugResult);
			}
		}
		else
		{
			Debug.Log("WWW Error: " + www.error);
			if (onError != null)
			{
				onError();
			}
		}
		www.Dispose();
	}

	IEnumerator WaitForLoadHistoryRequest(System.Action<MultiplayerGame[]> onResult, System.Action onError)
	{

		// History is fetched per user and parsed through the GameHistory wrapper.
		string url = SERVER + "u/YOUR_USER_ID/games";

		UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(url);

		yield return www.Send();

		if (www.error == null)
		{
			string data = GetJSONString(www.downloadHandler.data);
			Debug.Log(data);
			GameHistory games = UnityEngine.JsonUtility.FromJson<GameHistory>(data);
			if (games == null)
			{
				Debug.Log("DATA FAILED TO SERIALIZE");
			}
			else
			{
				Debug.Log("WE HAVE THE DATA!: ");
				Debug.Log(games);
				Debug.Log(games.games);
			}
		}
		else
		{
			Debug.Log("WWW Error: " + www.error);
			if (onError != null)
			{
				onError();
			}
		}
		www.Dispose();

	}

	IEnumerator WaitForSendScoreRequest(string gameId, int playerScore, int wordsFound, System.Action<MultiplayerGame> onResult, System.Action onError)
	{
		string url = SERVER + "g/" + gameId;

		// Example: score 120 with 15 words found goes out as userId plus a result holding score
		// 120 and wordsMade 15.
		GameResult gameResult = new GameResult { score = playerScore, wordsMade = wordsFound };
		SubmitScoreRequest js = new SubmitScoreRequest { userId = "YOUR_USER_ID", result = gameResult };
		string json = JsonUtility.ToJson(js);
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);

		// Put sends the bytes as the raw body; unlike the create request, no JSON Content-Type
		// header is added here.
		UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Put(url, bytes);
		yield return www.Send();

		// This path tests isError, while the other requests test error for null.
		if (www.isError)
		{
			Debug.Log("ERROR: " + www.error);
			if (onError != null)
			{
				onError();
			}
		}
		else
		{
			Debug.Log("Upload complete!");

			string data = GetJSONString(www.downloadHandler.data);

			MultiplayerGame game = UnityEngine.JsonUtility.FromJson<MultiplayerGame>(data);
			if (game == null)
			{
				Debug.Log("DATA FAILED TO SERIALIZE");
			}
			else
			{
				Debug.Log("WE HAVE THE DATA!");

				string debugResult = "" + game.type + "\n";
				debugResult += "" + game.id + "\n";
				debugResult += "" + game.grid + "\n";
				debugResult += "" + game.words + "\n";
				debugResult += "" + game.isComplete + "\n";
				debugResult += "" + game.createdAt + "\n";
				debugResult += "" + game.owner.id + "\n";
				debugResult += "" + game.owner.result.score + "\n";
				debugResult += "" + game.owner.result.wordsMade + "\n";
				debugResult += "" + game.owner.played + "\n";
				debugResult += "" + game.challenger.id + "\n";
				debugResult += "" + game.challenger.result.score + "\n";
				debugResult += "" + game.challenger.result.wordsMade + "\n";
				debugResult += "" + game.challenger.played + "\n";

				debug.text = debugResult;

				Debug.Log(debugResult);
			}
		}
		www.Dispose();
	}

	/// <summary>
	/// Encodes to UTF-8 and decodes back, so for well-formed text it returns a string equal to its
	/// input.
	/// </summary>
	string GetJSONString(string data)
	{
		System.Text.Encoding encoding = System.Text.Encoding.UTF8;
		byte[] bytes = encoding.GetBytes(data);
		string json = System.Text.Encoding.UTF8.GetString(bytes);
		return json;
	}

	/// <summary>
	/// Decodes response bytes as UTF-8; a leading byte-order mark, if present, is kept in the
	/// string.
	/// </summary>
	string GetJSONString(byte[] data)
	{
		return System.Text.Encoding.UTF8.GetString(data);
	}

	/// <summary>
	/// Returns Base64 text rather than JSON, e.g. the two bytes of {} become e30=.
	/// </summary>
	string GetJSONString1(byte[] data)
	{
		return System.Convert.ToBase64String(data);
	}
}
