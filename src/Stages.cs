/*
 * Runs one timed hidden-object stage. Instances sit on clickable objects and buttons, and
 * OnMouseDown branches on the GameObject's name. Static fields carry the found count, the hint
 * count, the continue flag, the next stage number and a shared interstitial ad across instances
 * and scene loads. Found state lives in the PlayerPrefs keys obj1 to obj10: a find sets its key to
 * 2, and again or next set all of them to 1. Save and continue read or write these keys. Update
 * counts down from timerMax, and ten finds show the win panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;


public class Stages : MonoBehaviour
{

	private float timer;
	private bool timing;
	/// <summary>
	/// Evaluated when each component is created, from the static values at that moment; with the
	/// defaults 100 and 0 the stage lasts 100 seconds.
	/// </summary>
	private float timerMax = fix_timer - new_timer;
	public GameObject obj1,obj2,obj3, obj4, obj5, obj6, obj7, obj8, obj9, obj10;
	/// <summary>
	/// found_count counts hidden objects found in the current stage; stage_step is added to the current stage
	/// number to get the next one.
	/// </summary>
	public static int found_count = 0,stage_step = 1;
	public GameObject over, win;
	public static float fix_timer = 100F;
	public GameObject hitobj;
	public static int hints = 0;
	public GUIText timeText;
	public static int next_stage;
	public static float new_timer = 0;
	public static int continued = 0;
    public static InterstitialAd interstitial;
    public bool pause = false;

	// Use this for initialization
	void Start ()
	{
        string appId = "YOUR_ADMOB_APP_ID";
        // Start runs on every Stages instance in the scene, so each one initializes the SDK and
        // requests a fresh ad.
        MobileAds.Initialize(appId);
        RequestInterstitial();
        timing = true;

		// continued is 1 only after "continue". Restores the saved hint count and, one second later,
		// replays the animation of every object found before saving.
		if (continued == 1) {
			hints = PlayerPrefs.GetInt ("hints");
			if(found_count != 10){Invoke ("deleteobjs", 1f);}
		
		} else {
		
		}
		// The scene name must be numeric or int.Parse throws; in scene "3" with stage_step 1,
		// next_stage becomes 4.
		next_stage = int.Parse (Application.loadedLevelName) + stage_step;

	}
		
	// Update is called once per frame
	void Update ()
    {
		// Time.timeSinceLevelLoad is scaled time, so a timeScale of 0 freezes the countdown; for
		// example 100 - 37.4 = 62.6, displayed as 62.
		timer = timerMax - Time.timeSinceLevelLoad;
		if (found_count < 10 && !over.activeSelf) {
			timeText.text = ((int) timer).ToString ();
			if (timer < 0) {
				over.SetActive (true);
				sound.instance.MakeGameOver ();
			}
		}
	}

	
/// <summary>
/// The ifs are not exclusive, and SceneManager.LoadScene takes effect only after the current frame,
/// so blocks after a scene load still run in the same click.
/// </summary>
void OnMouseDown(){	

		if (this.name == "back") {
         showInterstitialAd();
			found_count = continued = 0;
          SceneManager.LoadScene ("main");
		}

		if (this.name == "again") {
			
             showInterstitialAd();
			// One less than next_stage is the current stage number, which is also the stage's scene name.
			found_count = continued = 0;
			for (int n = 1; n <= 10; n++) PlayerPrefs.SetInt ("obj" + n, 1);
			SceneManager.LoadScene ((next_stage - stage_step).ToString ());
		}

		if (this.name == "save") {
			
          showInterstitialAd();
			PlayerPrefs.SetInt ("stage", int.Parse (Application.loadedLevelName));
			PlayerPrefs.SetFloat ("savedTime", fix_timer);
            PlayerPrefs.SetInt("hints", hints);
			PlayerPrefs.SetInt ("check_save", 1);
			// GameObject.Find returns only active objects, so menu_options must be showing when
			// save is clicked; closing it also resumes the time that the pause menu stopped.
			GameObject.Find ("menu_options").SetActive (false);
			Time.timeScale = 1F;

		}

		if (this.name == "continue" && PlayerPrefs.GetInt ("check_save") == 1) {
			
				continued = 1;
				found_count = 0;
				// Rebuilds the found count from the saved keys; with obj2 and obj7 at 2, the
				// loaded stage starts with found_count 2.
				for (int n = 1; n <= 10; n++) if (PlayerPrefs.GetInt ("obj" + n) == 2) found_count++;
               showInterstitialAd();
				Time.timeScale = 1F;
				SceneManager.LoadScene (PlayerPrefs.GetInt ("stage").ToString ());
		}
   
  

		// Every click reaches this block, buttons included, so the click sound plays whenever time
		// has not run out.
		if (timer >= 0 && found_count <= 10) {
            sound.instance.Makeobjclick();
			// Each numbered object records its find in PlayerPrefs, raises the count, and removes
			// both itself and its counterpart.
			if (this.name == "1") {
				PlayerPrefs.SetInt ("obj1", 2);
				found_count++;
				Destroy (this.gameObject);
				Destroy (obj1);	
			}	
			if (this.name == "2") {
				PlayerPrefs.SetInt ("obj2", 2);
		
				found_count++;
				Destroy (this.gameObject);
				Destroy (obj2);
		
			}
			if (this.name == "3") {
				PlayerPrefs.SetInt ("obj3", 2);
			
				found_count++;
				Destroy (this.gameObject);
				Destroy (obj3);
		
			}
			if (this.name == "4") {
				PlayerPrefs.SetInt ("obj4", 2);
				found_count++;
				Destroy (this.gameObject);
				Destroy (obj4);
			
			}
			if (this.name == "5") {
				PlayerPrefs.SetInt ("obj5", 2);
				found_count++;
				Destroy (this.gameObject);
				Destroy (obj5);
		
			}
			if (this.name == "6") {
				PlayerPrefs.SetInt ("obj6", 2);
						found_count++;
				
				Destroy (this.gameObject);
				Destroy (obj6);
		
			}
			if (this.name == "7") {
				PlayerPrefs.SetInt ("obj7", 2);
				found_count++;
				Destroy (this.gameObject);
				Destroy (obj7);
			
			}
			if (this.name == "8") {
				PlayerPrefs.SetInt ("obj8", 2);
				
				found_count++;
				Destroy (this.gameObject);
				Destroy (obj8);
			
			}
			if (this.name == "9") {
				PlayerPrefs.SetInt ("obj9", 2);
				
				found_count++;
				Destroy (this.gameObject);
				Destroy (obj9);
			
			}
			if (this.name == "10") {
				PlayerPrefs.SetInt ("obj10", 2);
				
				
				found_count++;
				Destroy (this.gameObject);
				Destroy (obj10);
			
			}
			// Clicks one to three play the animation of the first object tagged "1", which must
			// exist or the index throws; the fourth click hides the button and resets hints to 0.
			if(this.name=="hint"){				
				hints++;
				if (hints <= 3) {
					hitobj = GameObject.FindGameObjectsWithTag ("1") [0];
					hitobj.GetComponent<Animation> ().Play ();
				} else {
					this.gameObject.SetActive(false);
					hints=0;
				}
			}
	  }
		// Checked after every click, so once ten are found, each later click shows win again and
		// tries the ad.
		if(found_count == 10){
           showInterstitialAd();
			win.SetActive(true);

		}

		if (this.name == "next") {
           
			found_count = continued = 0;
			PlayerPrefs.SetInt ("obj1", 1);
			PlayerPrefs.SetInt ("obj2", 1);
			PlayerPrefs.SetInt ("obj3", 1);
			PlayerPrefs.SetInt ("obj4", 1);
			PlayerPrefs.SetInt ("obj5", 1);
			PlayerPrefs.SetInt ("obj6", 1);
			PlayerPrefs.SetInt ("obj7", 1);
			PlayerPrefs.SetInt ("obj8", 1);
			PlayerPrefs.SetInt ("obj9", 1);
			PlayerPrefs.SetInt ("obj10", 1);
          showInterstitialAd();
			SceneManager.LoadScene (next_stage.ToString ());
		}

		// next_stage is 10 only in stage 9 with a step of 1 (9 + 1).
		if ( found_count == 10 && next_stage == 10) {
			win.SetActive (true);
            showInterstitialAd();
		}

}

	/// <summary>
	/// Each object whose key is 2 must be active and carry an Animation component, since
	/// GameObject.Find and GetComponent are used directly.
	/// </summary>
	void deleteobjs(){
		if (PlayerPrefs.GetInt ("obj1") == 2) 
			{GameObject.Find ("1").GetComponent<Animation> ().Play ();}
		if (PlayerPrefs.GetInt ("obj2") == 2) 
			{GameObject.Find ("2").GetComponent<Animation> ().Play ();}
		if (PlayerPrefs.GetInt ("obj3") == 2) 
			{GameObject.Find ("3").GetComponent<Animation> ().Play ();}
		if (PlayerPrefs.GetInt ("obj4") == 2) 
			{GameObject.Find ("4").GetComponent<Animation> ().Play ();}
		if (PlayerPrefs.GetInt ("obj5") == 2) 
			{GameObject.Find ("5").GetComponent<Animation> ().Play ();}
		if (PlayerPrefs.GetInt ("obj6") == 2) 
			{GameObject.Find ("6").GetComponent<Animation> ().Play ();}
		if (PlayerPrefs.GetInt ("obj7") == 2) 
			{GameObject.Find ("7").GetComponent<Animation> ().Play ();}
		if (PlayerPrefs.GetInt ("obj8") == 2) 
			{GameObject.Find ("8").GetComponent<Animation> ().Play ();}
		if (PlayerPrefs.GetInt ("obj9") == 2) 
			{GameObject.Find ("9").GetComponent<Animation> ().Play ();}
		if (PlayerPrefs.GetInt ("obj10") == 2) 
			{GameObject.Find ("10").GetComponent<Animation> ().Play ();}
	}

    public void showInterstitialAd()
	{
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
	}

    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID";

       // Each Start replaces the shared static ad with a newly requested one, releasing the old one.
       if (interstitial != null) interstitial.Destroy();
       interstitial = new InterstitialAd(adUnitId);
        // LoadAd works asynchronously, which is why showInterstitialAd checks IsLoaded before
        // showing.
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }
}
