/*
 * Chains the splash screens. The static sceneNumber survives scene loads, so the first Start waits
 * five seconds and loads build index 1, whose Start then loads index 2 after five more seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class splash : MonoBehaviour {

	// Use this for initialization
	void Start () {

		if (sceneNumber == 0) {
			StartCoroutine (ToSplashTwo ());
		}

		if(sceneNumber == 1) {
			StartCoroutine (ToMainMenu ());
		}
	
	}

	IEnumerator ToSplashTwo(){
		
		yield return new WaitForSeconds (5F);

		sceneNumber = 1;

		SceneManager.LoadScene (1);

	}

	IEnumerator ToMainMenu(){

		yield return new WaitForSeconds (5F);

		sceneNumber = 2;
		SceneManager.LoadScene (2);
	}

	public static int sceneNumber;
}
