/*
 * Drives the title screen: on start it restores the saved volume, ad preference and high scores
 * from PlayerPrefs, then UI buttons call the public methods to slide pages, toggle panels, save
 * settings and launch the game scene. The ad toggle's listener and the volume slider write
 * straight back to PlayerPrefs, so the stored values follow the controls.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleScreenController : MonoBehaviour
{
    public Transform uiParent, settingsTransform, playButtonTransform;
    public Slider volumeSlider;
    public Toggle adToggle;

    public GameObject settings, loadingOverlay, howToPlay;
    private bool showAds;

    [Header("High Score texts")]
    public Text[] highscoreTexts = new Text[5];

    private void Start()
    {
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;

        volumeSlider.value = PlayerPrefs.GetFloat("volume", 1f);

        // The default 1 is written back at once, so the show_ads key exists after the first launch
        // even if the toggle is never touched.
        int showAdsPref = PlayerPrefs.GetInt("show_ads", 1);
        showAds = showAdsPref == 1;
        PlayerPrefs.SetInt("show_ads", showAdsPref);
        adToggle.isOn = showAds;
        adToggle.onValueChanged.AddListener(value => AdToggleListener(value));

        SetHighscores();
    }

    public void AdToggleListener(bool value)
    {
        if (value)
            PlayerPrefs.SetInt("show_ads", 1);
        else
            PlayerPrefs.SetInt("show_ads", 0);
    }

    /**
    * Start game button
    **/
    public IEnumerator StartGameRoutine()
    {
        // Waits out the full 0.75 s shake before showing the overlay, so the button's feedback
        // finishes before loading starts.
        yield return playButtonTransform.DOShakeScale(0.75f, 0.25f, 10, 90).WaitForCompletion();
        loadingOverlay.SetActive(true);
        SceneManager.LoadSceneAsync(1);
    }

    public void StartGame()
    {
        StartCoroutine(StartGameRoutine());
    }

    public void MoveUIRight(int times)
    {
        // Shifts the whole UI by whole screen widths; for example, times 2 on a 1080-pixel-wide
        // screen moves it 2160 pixels left, bringing a page further right into view.
        uiParent.DOBlendableMoveBy(Vector3.left * times * Screen.width, 0.3f);
    }

    public void MoveUILeft(int times)
    {
        uiParent.DOBlendableMoveBy(Vector3.right * times * Screen.width, 0.3f);
    }

    public void ShowSettings()
    {
        settings.SetActive(true);
    }

    public void HideSettings()
    {
        settings.SetActive(false);
    }

    public void ShowHowToPlay()
    {
        howToPlay.SetActive(true);
    }

    public void HideHowToPlay()
    {
        howToPlay.SetActive(false);
    }

    public void SetVolume()
    {
        PlayerPrefs.SetFloat("volume", AudioListener.volume = volumeSlider.value);
    }

    private void SetHighscores()
    {
        for (int i = 0; i < highscoreTexts.Length; i++)
            highscoreTexts[i].text = PlayerPrefs.GetInt("high_score_" + i, 0).ToString();
    }
}
