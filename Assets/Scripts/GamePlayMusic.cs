/*
 * Keeps one music object alive across scenes. The in-game copy removes the menu music, the menu
 * copy removes the in-game music, and a newer duplicate destroys itself. The copy that stays gets
 * a looping, quiet AudioSource in Awake, which Start then fills with musicClip and plays.
 */
using UnityEngine;

public class GamePlayMusic : MonoBehaviour {
    private AudioSource musicSource;
    public GameObject music;
    public AudioClip musicClip;
	// Use this for initialization
    void Start() {
        musicSource.clip = musicClip;
        musicSource.Play();

    }

    void Awake() {
		//get game status and act accordingly
        if (gameObject.name == "GameMusic")
        {
            GameObject go = GameObject.Find("MainMenuMusic");
            if (go != null)
            {
                Destroy(go);
            }
            // The path finds the GameMusic child of Main Camera; if that is a different object,
            // this one is the duplicate and is removed.
            go = GameObject.Find("Main Camera/GameMusic");
            if (go != null)
            {
                if (go != gameObject)
                {
                    Destroy(gameObject);
                    return;
                }
            }
        }
        else if (gameObject.name == "MainMenuMusic")
        {
            GameObject go = GameObject.Find("Main Camera/GameMusic");
            if (go != null)
            {
                Destroy(go);
            }
            // Find may return this object itself, so every menu music copy is looked at.
            foreach (GamePlayMusic other in FindObjectsOfType<GamePlayMusic>())
            {
                if (other.gameObject != gameObject && other.name == "MainMenuMusic")
                {
                    Destroy(gameObject);
                    return;
                }
            }
        }
        DontDestroyOnLoad(gameObject);
        // Start uses this source, so it has to be created here in Awake, which runs first.
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.playOnAwake = false;
        musicSource.rolloffMode = AudioRolloffMode.Logarithmic;
        musicSource.loop = true;
        musicSource.volume = 0.1f;
    }
}
