/*
 * The example host's scenes, built in code with the least that the scripts read. Clips and sprites
 * are blank placeholders; sliders are wired as a scene would wire them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Show lists objects in the order they are made here, since each new GameObject appends itself
    /// to the engine's object list.
    /// </summary>
    private static void BuildTitle()
    {
        // The title and game scenes each build their own sound controller; an earlier one outlives
        // a load only if it is marked kept.
        BuildSoundController();
        var title = Make("UI Controller").AddComponent<TitleScreenController>();
        title.uiParent = Make("Pages").transform;
        title.playButtonTransform = Make("Play Button", 0, -200, title.uiParent).transform;
        title.playButtonTransform.gameObject.AddComponent<Button>();
        // Five labels, High Score 1 to 5, all at x = Screen.width and stacked at y = 200, 100, 0,
        // -100 and -200.
        title.highscoreTexts = Enumerable.Range(1, 5).Select(i => Label("High Score " + i, Screen.width, 100 * (3 - i), title.uiParent)).ToArray();
        // Made inactive, so the volume slider and ad toggle under it can't be found or started
        // until it is activated.
        title.settings = Make("Settings", 0, 0, null, false);
        title.settingsTransform = title.settings.transform;
        title.volumeSlider = Make("Volume Slider", 0, 100, title.settingsTransform).AddComponent<Slider>();
        // The listener drops the value it gets and just calls SetVolume.
        title.volumeSlider.onValueChanged.AddListener(value => title.SetVolume());
        title.adToggle = Make("Ad Toggle", 0, 0, title.settingsTransform).AddComponent<Toggle>();
        title.howToPlay = Make("How To Play", 0, 0, null, false);
        // The overlay is inactive, so its LoadingText gets Awake at load but no Start or Update
        // until it is activated.
        title.loadingOverlay = Label("Loading Overlay", 0, 0, null, false).gameObject;
        title.loadingOverlay.AddComponent<LoadingText>();
    }

    private static void BuildGame()
    {
        var sound = BuildSoundController();
        var ui = Make("UI Controller").AddComponent<UIController>();
        ui.scoreValueText = Label("Score", 0, 600);
        ui.scoreValueText.text = "0";
        ui.scoreValueText.gameObject.AddComponent<AnimatedText>();
        ui.audioOnSprite = new Sprite { name = "audio on" };
        ui.audioOffSprite = new Sprite { name = "audio off" };
        ui.homeButton = Make("Home Button", -400, 600).AddComponent<Button>();
        // The home menu sits at x = -Screen.width, y = 0, and its volume slider sits at the same
        // world point.
        ui.homeMenuParent = Make("Home Menu", -Screen.width, 0).transform;
        ui.volumeSlider = Make("Volume Slider", -Screen.width, 0, ui.homeMenuParent).AddComponent<Slider>();
        ui.volumeSlider.onValueChanged.AddListener(value => sound.SetVolume());
        // The panel is inactive under an active canvas, which also hides the final score label
        // made under it below.
        ui.gameOverPanel = Make("Game Over Panel", 0, 0, Make("Game Over Canvas").transform, false);
        // Prefab takes the object out of the scene list. Components added afterwards still reach
        // every clone, because Instantiate copies the components at that point.
        ui.scorePopupPrefab = Prefab("Score Popup");
        ui.scorePopupPrefab.AddComponent<TextMesh>();
        ui.scorePopupPrefab.AddComponent<ScorePopup>();

        var board = Make("Board").AddComponent<Board>();
        // Children keep the order in which they are made, so the board's GetChild(0) is Queue and
        // GetChild(1) is Blocks.
        Make("Queue", 0, 0, board.transform);
        Make("Blocks", 0, 0, board.transform);
        board.queueObject = Make("Queue Frame", 2, -1.5f);
        var types = new[]
        {
            BoardItem.Type.Tree, BoardItem.Type.Tent, BoardItem.Type.SmallHouse, BoardItem.Type.BigHouse,
            BoardItem.Type.Village, BoardItem.Type.Tower, BoardItem.Type.CastleWall, BoardItem.Type.Castle
        };
        // Each building type's value doubles along the list: Tree 1, Tent 2, SmallHouse 4, up to
        // Castle 1 << 7 = 128.
        board.buildingPrefabs = types.Select((type, i) => MakeItem<BoardItem>(type, 1 << i).gameObject).ToList();
        board.stormPrefab = Prefab("Storm");
        board.stormPrefab.AddComponent<SpriteRenderer>();
        board.floodingPrefab = MakeItem<RoundLimitedBoardItem>(BoardItem.Type.Flooding, 0).gameObject;
        board.floodingPrefab.GetComponent<RoundLimitedBoardItem>().maxRounds = 2;

        // This is made after the board, so its Awake runs after the board's: Load wakes root
        // objects in creation order.
        var game = Make("Game Controller").AddComponent<GameController>();
        game.boardObject = board.gameObject;
        game.finalScoreText = Label("Final Score", 0, 0, ui.gameOverPanel.transform);
    }

    private static void BuildDemo()
    {
        var basics = Make("Basics").AddComponent<Basics>();
        basics.cubeA = Make("Cube A", -3, 0).transform;
        basics.cubeB = Make("Cube B", 3, 0).transform;
        Make("Sequences").AddComponent<Sequences>().target = Make("Target").transform;
    }

    private static SoundController BuildSoundController()
    {
        var sound = Make("Sound Controller");
        sound.AddComponent<AudioSource>();
        var controller = sound.AddComponent<SoundController>();
        controller.buttonPressedClip = new AudioClip { name = "button" };
        controller.blockPlacedClip = new AudioClip { name = "block placed" };
        controller.comboClip = new AudioClip { name = "combo" };
        controller.gameOverClip = new AudioClip { name = "game over" };
        return controller;
    }

    private static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null, bool active = true)
    {
        var made = new GameObject(name);
        // The position is set before parenting, and SetParent keeps the world position, so x and y
        // are world coordinates whatever the parent.
        made.transform.position = new Vector3(x, y);
        made.transform.SetParent(parent);
        made.SetActive(active);
        return made;
    }

    private static Text Label(string name, float x = 0, float y = 0, Transform parent = null, bool active = true)
    {
        var label = Make(name, x, y, parent, active).AddComponent<Text>();
        label.text = "";
        return label;
    }

    private static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        Engine.Prefab(prefab);
        return prefab;
    }

    private static T MakeItem<T>(BoardItem.Type type, int value) where T : BoardItem, new()
    {
        var prefab = Prefab(type.ToString());
        prefab.AddComponent<SpriteRenderer>();
        var item = prefab.AddComponent<T>();
        item.type = type;
        item.value = value;
        return item;
    }
}
