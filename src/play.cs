/*
 * Handles the main menu. Each instance sits on a button, and OnMouseDown branches on the
 * GameObject's name to start a stage, show the instructions, switch sound on or off, open the
 * pause menu or quit. Pausing sets Time.timeScale to 0, and unpausing sets it back to 1. It keeps
 * its own static interstitial ad, separate from the one in Stages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using GoogleMobileAds.Api;

public class play : MonoBehaviour {

    public static InterstitialAd interstitial;
    public GameObject notes;
	public GameObject menu;
    public bool pause = false;
	public GameObject music, mute;
	public bool off = true;
	// Use this for initialization
	void Start () {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        RequestInterstitial();
        // Relies on sound.instance, which sound's Awake sets and which runs before any Start for
        // objects loaded with the scene.
        sound.instance.MakeBackGroundSound();
    }

	public void adShow()
    {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
    }
	// Update is called once per frame
	void Update () {
		
	
		// Only the object named menu reacts, so one Escape press toggles the menu once, the same
		// way a click on it does.
		if (Input.GetKeyDown (KeyCode.Escape) && this.name == "menu") 
		{
			if (menu.gameObject.activeSelf) {
				menu.SetActive (false);
				Time.timeScale = 1F;
			} else {
				menu.SetActive (true);
                pause = true;
				Time.timeScale = 0F;
			}
	}
		 
    }
	void OnMouseDown()
	{

		if (this.name == "facebook") {
			 Application.OpenURL("https://www.facebook.com/samplestudiopage");
		}
		

		if(this.name == "play_game")
		{
            sound.instance.MakeClickSound();
            Time.timeScale = 1F;
			// Loads the first stage by its scene name, not by build index.
			SceneManager.LoadScene ("1");
            
            
        }

        if (this.name == "instructions")

        {

            notes.SetActive(true);
        }


		if(this.name == "sound" )
		{
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
				mute.SetActive (true);



                // AudioListener.volume is global, so this silences every clip until the mute
                // button sets it back to 1.
                AudioListener.volume = 0;
				
					off = false;


				 



            }
           
        }

		if (this.name == "mute") {

			if (gameObject.activeSelf) {

				gameObject.SetActive (false);
				music.SetActive (true);
				AudioListener.volume = 1;

			}

		}

		if(this.name == "close")
        {
            notes.SetActive(false);
        }

		if (this.name == "menu") {

			if (menu.gameObject.activeSelf) {
				menu.SetActive (false);
				Time.timeScale = 1F;
			} else {
				menu.SetActive (true);
                pause = true;
				Time.timeScale = 0F;
			}
		}

		if (this.name == "exit") {
				adShow ();
			Application.Quit ();
		}
	}

    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID";

        if (interstitial != null) interstitial.Destroy();
        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }
}
