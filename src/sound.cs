/*
 * A singleton that plays one-shot clips for other scripts through sound.instance; a second
 * instance logs an error but still takes over the reference.
 */
using UnityEngine;

public class sound : MonoBehaviour {


    public static sound instance;

    public AudioClip stage_bg;
    public AudioClip play_game;
    public AudioClip btn_click;
    public AudioClip gameover;


    void Awake()
    {
        if(instance !=null)
        {
            Debug.LogError("Multiple instance of Sound!.");
        }

        instance = this;
    }

    public void MakeBackGroundSound()
    {
        MakeSound(stage_bg);
    }

    public void MakeClickSound()
    {
        MakeSound(play_game);
    }

    public void Makeobjclick()
    {
        MakeSound(btn_click);
    }

    public void MakeGameOver()
    {
        MakeSound(gameover);
    }


    private void MakeSound(AudioClip originalClip)
    {
        // PlayClipAtPoint creates a temporary AudioSource that is removed when the clip ends.
        AudioSource.PlayClipAtPoint(originalClip, transform.position);
    }
}
