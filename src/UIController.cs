/*
 * Runs the in-game interface: it shows the score, slides the home menu in and out while announcing
 * this through static events, shows and hides the game-over panel, and spawns floating score
 * popups. Other code reaches it through the static Instance, which relies on Awake having found a
 * GameObject named UI Controller.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// Controls the user interface (score, home menu, game over panel)
public class UIController : MonoBehaviour
{
    private static GameObject controllerObject;
    [Header("Score")]
    public Text scoreValueText;

    [Header("Mute Button")]
    public Sprite audioOnSprite;
    public Sprite audioOffSprite;

    [Header("Home Menu")]
    public Transform homeMenuParent;
    public Button homeButton;

    [Header("Other")]
    public Slider volumeSlider;
    public GameObject gameOverPanel, scorePopupPrefab;

    private static UIController instance = null;
    public static UIController Instance
    {
        get
        {
            // Fetched on first access and cached, so Awake must have stored controllerObject
            // before anything reads Instance.
            if (instance == null)
                return instance = controllerObject.GetComponent<UIController>();

            return instance;
        }
    }

    public static event System.EventHandler<GenericEventArgs<int>> homeMenuOpened;
    public static event System.EventHandler<GenericEventArgs<int>> homeMenuClosed;

    private void Awake()
    {
        controllerObject = GameObject.Find("UI Controller");
        // Keeps the game-over panel's parent alive across scene loads.
        DontDestroyOnLoad(gameOverPanel.transform.parent);
    }

    private void Start()
    {
        volumeSlider.value = PlayerPrefs.GetFloat("volume", 1f);
    }

    public void SetScore(int value)
    {
        scoreValueText.text = value.ToString();
    }

    public void OpenHomeMenu()
    {
        // Listeners are told before the menu starts moving, whereas CloseHomeMenu notifies them
        // only after its slide and button re-enable have been issued.
        if (homeMenuOpened != null)
            homeMenuOpened(this, new GenericEventArgs<int>(0));

        // Slides the menu one screen width right over 0.3 s; CloseHomeMenu moves it back by the
        // same amount, and blendable moves add together if they overlap.
        homeMenuParent.DOBlendableMoveBy(Vector3.right * Screen.width, 0.3f);
        ToggleTopButtons(false);
    }

    public void CloseHomeMenu()
    {
        homeMenuParent.DOBlendableMoveBy(Vector3.left * Screen.width, 0.3f);
        ToggleTopButtons(true);

        if (homeMenuClosed != null)
            homeMenuClosed(this, new GenericEventArgs<int>(0));
    }

    public void ToggleTopButtons(bool value)
    {
        homeButton.interactable = value;
    }

    public void ShowGameOverPanel()
    {
        gameOverPanel.transform.parent.gameObject.SetActive(true);
        gameOverPanel.SetActive(true);
    }

    public void HideGameOverPanel()
    {
        gameOverPanel.SetActive(false);
        gameOverPanel.transform.parent.gameObject.SetActive(false);
    }

    public void SpawnScorePopup(Vector2 position, int score)
    {
        GameObject popup = Instantiate(scorePopupPrefab, position, Quaternion.identity);
        ScorePopup popupScript = popup.GetComponent<ScorePopup>();
        // The coroutine runs on this controller, not on the popup, and the popup destroys its own
        // object when it finishes.
        StartCoroutine(popupScript.SpawnRoutine(score));
    }
}
