/*
 * Coroutine that drives the ClueMeterView on this object: after 2 s it shows 1 clue, 2 s later the
 * video icon, and 4 s after that 3 clues.
 */
using UnityEngine;
using System.Collections;

public class TestClueMeter : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(2f);
		
		obnorix.gamescene.ClueMeterView clueMeter = base.GetComponent<obnorix.gamescene.ClueMeterView>();
		clueMeter.UpdateCluesCount(1);
		
		yield return new WaitForSeconds(2f);
		clueMeter.ShowVideoIcon();
		
		yield return new WaitForSeconds(4f);
		clueMeter.UpdateCluesCount(3);
	}
}
