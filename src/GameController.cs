using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    public GameObject boardObject;
    private Board gameBoard;

    public Text finalScoreText;
    int[] highscores;

    // Game states
    private enum GameStates
    {
        IDLE,
        PLAYING
    };
    private GameStates gameState;

    /// <summary>
    /// Cache context, subscribe to events
    /// </summary>
    void Awake()
    {
        gameBoard = boardObject.GetComponent<Board>();
        Board.boardFilledEvent += Board_boardFilledEvent;
        UIController.homeMenuOpened += UIController_homeMenuOpened;
        UIController.homeMenuClosed += UIController_homeMenuClosed;
    }

    /// <summary>
    /// Initialize context, disable landscape rotation 
    /// </summary>
    void Start()
    {
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;

        gameState = GameStates.PLAYING;
    }

    /// <summary> 
    /// Handle the game's input (when appropriate)
    /// </summary>
    void Update()
    {
        switch (gameState)
        {
            case GameStates.PLAYING:
                HandleInput();
                break;
            default:
                break;
        }
    }

    private void OnDestroy()
    {
        // unsubscribe from events
        Board.boardFilledEvent -= Board_boardFilledEvent;
        UIController.homeMenuOpened -= UIController_homeMenuOpened;
        UIController.homeMenuClosed -= UIController_homeMenuClosed;
    }

    /// <summary>
    /// When the board is filled update high score and show game over panel 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e">Provides the final score as a parameter.</param>
    private void Board_boardFilledEvent(object sender, GenericEventArgs<int> e)
    {
        var score = e.message;

        SoundController.Instance.PlaySound(SoundController.Sounds.GameOver);
        UIController.Instance.ShowGameOverPanel();
        UIController.Instance.ToggleTopButtons(false);
        if (SetHighscores(score) == 0)
        {
            finalScoreText.text = "New High Score:\n" + score;
        }
        else
        {
            finalScoreText.text = "Final Score:\n" + score;
        }

        gameState = GameStates.IDLE;
    }

    /// <summary>
    /// When the home menu opened stop handling game input
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e">Provides the an empty int as a parameter.</param>
    private void UIController_homeMenuOpened(object sender, GenericEventArgs<int> e)
    {
        gameState = GameStates.IDLE;
    }

    /// <summary>
    /// When the home menu closed resume handling game input
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e">Provides the an empty int as a parameter.</param>
    private void UIController_homeMenuClosed(object sender, GenericEventArgs<int> e)
    {
        gameState = GameStates.PLAYING;
    }

    // Context methods called by Buttons

    public void PlaceNextBlock(Vector2 location)
    {
        gameBoard.UseNextBlock(location);
    }

    /// <summary>
    /// Reloads game from 0 but hides game over panel beforehand.
    /// </summary>
    public void ReloadLevel()
    {
        ShowAd();
        UIController.Instance.HideGameOverPanel();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Loads the title screen.
    /// </summary>
    public void LoadTitleScreen()
    {
        UIController.Instance.HideGameOverPanel();
        SceneManager.LoadScene(0);
    }

    private void ShowAd()
    {
        
        if (PlayerPrefs.GetInt("show_ads",0) == 1)
        {
            Debug.Log("Show ads!");
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }
    }

    private void LoadHighscores()
    {
        highscores = new int[5];
        for (var i = 0; i < highscores.Length; i++)
        {
            var key = "highscore" + i.ToString();
            highscores[i] = PlayerPrefs.GetInt(key, 0);
        }
    }

    //*************************************
    // PRIVATE METHODS
    //*************************************

    /// <summary>
    /// Handles the input when the game is running
    /// </summary>
    void HandleInput()
    {
        //use first touch phases and its position to preview blocks on the board
        if ((Input.touchCount > 0) && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved))
        {
            Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            gameBoard.PreviewNextBlock(tapPoint);
        }

        //use lifting of first finger to actually place the block
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            gameBoard.UseNextBlock(tapPoint);
        }
    }

    int SetHighscores(int score)
    {
        var scores = GetHighscores();

        var scorePlacement = GetScorePlacement(score, scores);

        if (scorePlacement < 5)
        {
            //shift scores to lower place
            for (var i = 4; i > scorePlacement; i--)
            {
                PlayerPrefs.SetInt("high_score_" + i, PlayerPrefs.GetInt("high_score_" + (i-1), 0));
            }
            
            //save new score at new position
            PlayerPrefs.SetInt("high_score_" + scorePlacement, score);
        }

        return scorePlacement;
    }

    int[] GetHighscores()
    {
        var highScores = new int[5];
        for (var i = 0; i < highScores.Length; i++)
        {
            highScores[i] = PlayerPrefs.GetInt("high_score_" + i, 0);
        }

        return highScores;
    }

    int GetScorePlacement(int score, int[] scores)
    {
        int placement = 0;
        for (var i = 0; i < scores.Length; i++)
        {
            if(score < scores[i])
            {
                placement++;
            }
            else
            {
                return placement;
            }
        }

        return placement;
    }
}
