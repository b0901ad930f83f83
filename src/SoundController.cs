/*
 * Plays sound effects through a single AudioSource and saves the master volume in PlayerPrefs.
 * Other scripts reach it through the static Instance, which gets the component from the object
 * named "Sound Controller" that Awake looks up, so Instance cannot be read before that Awake runs.
 * Each play call swaps the source's clip, so a new sound cuts off the one still playing.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

    public enum Sounds{
        ButtonPress,
        BlockPlacement,
        Combo,
        GameOver
    }
    private static GameObject controllerObject;
    private AudioSource audioSource;

    public AudioClip buttonPressedClip;
    public AudioClip blockPlacedClip;
    public AudioClip comboClip;
    public AudioClip gameOverClip;
    
    private static SoundController instance = null;
    public static SoundController Instance {
        get {
            if (instance == null) {
                // The first lookup is cached, and later reads return that component.
                return instance = controllerObject.GetComponent<SoundController>();
            } else {
                return instance;
            }
        }
    }

    void Awake()
    {
        controllerObject = GameObject.Find ("Sound Controller");
        audioSource = GetComponent<AudioSource> ();
    }

    void Start()
    {
        AudioListener.volume = PlayerPrefs.GetFloat ("volume", 1);
    }

    /// <summary>
    /// Plays the sound type given as parameter at once. 
    /// </summary>
    /// <param name="sound"></param>
    public void PlaySound(Sounds sound)
    {
        switch(sound){
        case SoundController.Sounds.ButtonPress:
            audioSource.clip = buttonPressedClip;
            audioSource.Play ();
            break;
        case SoundController.Sounds.BlockPlacement:
            audioSource.clip = blockPlacedClip;
            audioSource.Play ();
            break;
        case SoundController.Sounds.Combo:
            audioSource.clip = comboClip;
            audioSource.Play ();
            break;
        // GameOver and any other value play the game-over clip.
        default:
            audioSource.clip = gameOverClip;
            audioSource.Play ();
            break;
        }
    }

    
    public void PlayButtonPressedSound(){
        audioSource.clip = buttonPressedClip;
        audioSource.Play ();
    }

    public void SetVolume(){
        // The assignment sets the live listener volume and returns that value, so the same number
        // is saved for Start to restore.
        PlayerPrefs.SetFloat ("volume", AudioListener.volume = UIController.Instance.volumeSlider.value);
    }
}
