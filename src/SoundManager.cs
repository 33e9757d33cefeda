/*
 * Plays one-shot clips through a shared audio source and toggles a mute state kept in PlayerPrefs.
 * Each toggle flips the mute, shows or hides the cross sprites, and saves 1 for muted or 0 for
 * unmuted.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
	
	public AudioSource soundSource;
	public AudioClip shotClip;
    public AudioClip damage;
    public AudioClip beep;
    public AudioClip correct;
    public AudioClip comboSound;
    public AudioClip bonusSound;
    public AudioClip finalCount;
    public AudioClip civilianDeath;

    const string MUTE_KEY = "muteKey";

    public UISprite[] muteCrosses;
    
	// Use this for initialization
	void Start () 
	{
        // An unset key reads as 0, so sound starts unmuted.
        soundSource.mute = PlayerPrefs.GetInt(MUTE_KEY, 0) == 1;
        UpdateUI();
	}
	
	public void PlayClip(AudioClip clip)
	{
		soundSource.PlayOneShot(clip);
	}

    public void ChangeMute()
    {
        soundSource.mute = !soundSource.mute;
        UpdateUI();

        PlayerPrefs.SetInt(MUTE_KEY, soundSource.mute?1:0);
    }

    void UpdateUI()
    {
        foreach (UISprite cross in muteCrosses)
            cross.alpha = soundSource.mute ? 1.0f : 0.0f;
    }

}
