/*
 * One test a job of shared/JOBS.md, J1 to J19, played through the example host's scenes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the game's scenes as a player would and checks the outcome. Each test resets the static
/// engine state through Play's Open or Clean and loads a scene. It then sends text commands to
/// Host.Run: click an object's method, set a control, touch at a board point, or wait some seconds.
/// Finally it asserts on found objects, the score, stored PlayerPrefs and the clip last played.
/// Later steps depend on the waits before them, so the order of commands and the wait lengths are
/// part of each check.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void J1_TitleOpensWithTheSavedSettingsAndHighScores()
    {
        // Clean alone, not Open, so the prefs can be written before the title scene loads and
        // reads them.
        Clean();
        PlayerPrefs.SetFloat("volume", 0.5f);
        PlayerPrefs.SetInt("high_score_2", 7);
        Host.Load(0);
        var title = Find<TitleScreenController>("UI Controller");
        Assert.Equal(0.5f, title.volumeSlider.value);
        // No show_ads pref was stored and Clean deleted the file, so the 1 expected next must have
        // been written by the title scene on opening.
        Assert.True(title.adToggle.isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("show_ads", -1));
        // The five high-score slots in order; high_score_2 is the third, and unset slots show 0.
        Assert.Equal(new[] { "0", "0", "7", "0", "0" }, title.highscoreTexts.Select(t => t.text));
    }

    [Fact]
    public void J2_AdToggleStoresShowAds()
    {
        Open(0);
        // A command names an object, quoted when the name has spaces, then a method to call or a
        // value to set.
        Host.Run("click \"UI Controller\" ShowSettings");
        // Off is set first because the toggle starts on, and the stub's Change only tells
        // listeners when the value differs, so setting on first would store nothing.
        Host.Run("set \"Ad Toggle\" off");
        Assert.Equal(0, PlayerPrefs.GetInt("show_ads", -1));
        Host.Run("set \"Ad Toggle\" on");
        Assert.Equal(1, PlayerPrefs.GetInt("show_ads", -1));
    }

    [Fact]
    public void J3_VolumeSlidersSetAndStoreTheVolume()
    {
        Open(0);
        Host.Run("click \"UI Controller\" ShowSettings");
        // 0.25 and 0.75 are exact in binary, so the float asserts can compare them without
        // tolerance.
        Host.Run("set \"Volume Slider\" 0.25");
        Assert.Equal(0.25f, AudioListener.volume);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("volume", 1));
        // The game scene's own slider must start from the stored 0.25 and keep setting and storing
        // the volume.
        Host.Load(1);
        Assert.Equal(0.25f, Find<Slider>("Volume Slider").value);
        Host.Run("set \"Volume Slider\" 0.75");
        Assert.Equal(0.75f, AudioListener.volume);
        Assert.Equal(0.75f, PlayerPrefs.GetFloat("volume", 1));
    }

    [Fact]
    public void J4_PagesSlideAndPanelsSwitch()
    {
        Open(0);
        // With Screen.width 1080, moving right two pages ends at 2 × -1080 = -2160.
        Host.Run("click \"UI Controller\" MoveUIRight 2");
        Host.Run("wait 0.2");
        // At 0.2 s the slide is still under way, somewhere between -1000 and -2000.
        Assert.InRange(PositionOf("Pages").x, -2000f, -1000f);
        Host.Run("wait 0.1");
        Assert.Equal(-2160f, PositionOf("Pages").x);
        // One page left from -2160 gives -1080.
        Host.Run("click \"UI Controller\" MoveUILeft 1");
        Host.Run("wait 0.3");
        Assert.Equal(-1080f, PositionOf("Pages").x);

        // Method suffix and object name are paired because the How To Play panel's name has
        // spaces.
        foreach (var (panel, name) in new[] { ("Settings", "Settings"), ("HowToPlay", "How To Play") })
        {
            Host.Run("click \"UI Controller\" Show" + panel);
            Assert.NotNull(GameObject.Find(name));
            Host.Run("click \"UI Controller\" Hide" + panel);
            Assert.Null(GameObject.Find(name));
        }
    }

    [Fact]
    public void J5_StartGameShakesThenShowsLoadingAndLoadsTheGame()
    {
        Open(0);
        Host.Run("click \"UI Controller\" StartGame");
        // At 0.7 s the start shake is still running and no loading overlay exists yet.
        Host.Run("wait 0.7");
        Assert.Null(GameObject.Find("Loading Overlay"));
        var texts = new List<string>();
        // Five samples 0.2 s apart: the dots grow to three, then wrap back to none, each text
        // padded with spaces to ten characters.
        for (var i = 0; i < 5; i++)
        {
            Host.Run("wait 0.2");
            texts.Add(TextOf("Loading Overlay"));
        }
        Assert.Equal(new[] { "Loading   ", "Loading.  ", "Loading.. ", "Loading...", "Loading   " }, texts);
        // 0.7 + 1.0 + 0.5 = 2.2 s after StartGame, the game scene, index 1, is active.
        Host.Run("wait 0.5");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Board"));
    }

    [Fact]
    public void J6_GameOpensWithScoreZeroAndFourQueuedBuildings()
    {
        Open(1);
        Assert.Equal("0", TextOf("Score"));
        Assert.Equal(0, Board.score);
        // Queue tiles are x 1 to 4 on row -1; At asserts exactly one item per tile, whose type
        // must order before Flooding.
        Assert.All(new[] { 1, 2, 3, 4 }, x => Assert.True(At(x, -1).type < BoardItem.Type.Flooding));
    }

    [Fact]
    public void J7_TouchPreviewsTheNextBlockOnAFreeTile()
    {
        Open(1);
        // At(4, -1) is the next block and At(3, -1) the one after it.
        var next = At(4, -1);
        var second = At(3, -1);
        // Touch points are board coordinates, since the stub camera returns screen points
        // unchanged as world points.
        Host.Run("touch began 2 2");
        Host.Run("wait 0.3");
        // While the finger is down the next block previews on the touched tile, the queue shifts
        // so the second block moves to x 4, and tile x 1 stays empty.
        Assert.Same(next, At(2, 2));
        Assert.Same(second, At(4, -1));
        Assert.Empty(ItemsAt(1, -1));
        // The preview draws at sorting order 2 and is shrunk below full size.
        Assert.Equal(2, next.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.True(next.transform.localScale.x < 1);
        Host.Run("touch moved 3 1");
        Host.Run("wait 0.3");
        Assert.Same(next, At(3, 1));
    }

    [Fact]
    public void J8_LiftingOverAFreeTilePlacesAndScoresTheBlock()
    {
        Open(1);
        var next = At(4, -1);
        // Place touches and lifts on one tile, then waits 0.4 s.
        Place(2, 2);
        Assert.Same(next, At(2, 2));
        Assert.True(Board.IsPointOccupied(new Vector2(2, 2)));
        // The score starts at 0, so after one placement it equals that block's value.
        Assert.Equal(next.value, Board.score);
        Assert.Equal(next.value.ToString(), TextOf("Score"));
        // Played is the name of the clip the Sound Controller's AudioSource last played.
        Assert.Equal("block placed", Played);
        AssertQueueFull();
    }

    [Fact]
    public void J9_ThreeJoinedTreesBecomeATentWithBonusAndPopup()
    {
        // The plan relies on seed 1 giving trees as the first three blocks.
        Open(1, seed: 1);
        Place(0, 0);
        Place(2, 0);
        // Two separate trees have scored 2 so far.
        Assert.Equal(2, Board.score);
        Host.Run("touch began 1 0");
        Host.Run("touch ended 1 0");
        // The lift onto 1,0 joins the three trees and adds 7 points, 6 of them shown on the popup.
        Assert.Equal(9, Board.score);
        Assert.Equal("9", TextOf("Score"));
        Assert.Equal("combo", Played);
        var popup = GameObject.Find("Score Popup(Clone)");
        Assert.Equal("6", popup.GetComponent<TextMesh>().text);
        // After 0.8 s the popup stands at y 1; by 1 s it is destroyed.
        Host.Run("wait 0.8");
        Assert.Equal(1f, popup.transform.position.y, 0.001f);
        Host.Run("wait 0.2");
        Assert.Null(GameObject.Find("Score Popup(Clone)"));
        // The tent is left on the tile placed last, and both other tree tiles are cleared.
        Assert.Equal(BoardItem.Type.Tent, At(1, 0).type);
        Assert.Empty(ItemsAt(0, 0));
        Assert.Empty(ItemsAt(2, 0));
    }

    [Fact]
    public void J10_StorageKeepsOneBlockAndSwapsIt()
    {
        Open(1);
        var first = At(4, -1);
        // Tile x 0 on row -1 is the storage; touching it previews the next block there as on the
        // board.
        Host.Run("touch began 0 -1");
        Host.Run("wait 0.3");
        Assert.Same(first, At(0, -1));
        // Lifting there stores the block unscored, and the queue refills.
        Host.Run("touch ended 0 -1");
        Host.Run("wait 0.4");
        Assert.Same(first, At(0, -1));
        AssertQueueFull();

        var second = At(4, -1);
        // With storage full, a second drop swaps: the new block stays stored and the old one
        // returns to the queue front at x 4.
        Host.Run("touch began 0 -1");
        Host.Run("touch ended 0 -1");
        Host.Run("wait 0.4");
        Assert.Same(second, At(0, -1));
        Assert.Same(first, At(4, -1));
        AssertQueueFull();
        Assert.Equal(0, Board.score);
        // Storing plays the placement sound, yet the score stays 0 through both drops.
        Assert.Equal("block placed", Played);
    }

    [Fact]
    public void J11_StormsBecomeFloodingsThatLeaveAfterTheirRounds()
    {
        // Seed 5 makes the first placement bring two to four storms.
        Open(1, seed: 5);
        Place(2, 2);
        // Distinct drops repeated tiles, using the Vector2 equality and hash.
        var storms = Engine.ActiveObjects.Where(o => o.name == "Storm(Clone)").Select(o => (Vector2)o.transform.position).Distinct().ToList();
        Assert.InRange(storms.Count, 2, 4);

        // A storm whose tile is taken at the next placement does not flood.
        Place(storms[0].x, storms[0].y);
        var floodings = Engine.ActiveObjects.Where(o => o.name == "Flooding(Clone)").ToList();
        // Every storm tile except the one just taken now holds a flooding, compared as sets of
        // positions.
        Assert.Equal(storms.Skip(1).ToHashSet(), floodings.Select(o => (Vector2)o.transform.position).ToHashSet());
        // The taken tile and the flooded ones all count as occupied.
        Assert.All(storms, tile => Assert.True(Board.IsPointOccupied(tile)));

        var tile = FreeTile();
        Place(tile.x, tile.y);
        // The floodings outlast one further placement.
        Assert.All(floodings, flooding => Assert.True(flooding != null));
        tile = FreeTile();
        Place(tile.x, tile.y);
        // After a second placement they are destroyed and compare equal to null, and their tiles
        // are free again.
        Assert.All(floodings, flooding => Assert.True(flooding == null));
        Assert.All(storms.Skip(1), tile => Assert.False(Board.IsPointOccupied(tile)));
    }

    [Fact]
    public void J12_AFullBoardEndsTheGameWithANewHighScore()
    {
        Open(1);
        // A panel hidden earlier, as the replay does, shows again at the game over.
        Host.Run("click \"UI Controller\" HideGameOverPanel");
        // PlayUntilOver fills the first free tile in row order, at most 300 times, until the
        // game-over panel is active.
        PlayUntilOver();
        var score = Board.score;
        // Open emptied the prefs, so the final score goes into slot 0 and is called new.
        Assert.Equal("New High Score:\n" + score, TextOf("Final Score"));
        Assert.Equal(score, PlayerPrefs.GetInt("high_score_0", 0));
        Assert.Equal("game over", Played);
        Assert.False(Find<Button>("Home Button").interactable);

        // After the game over a touch is ignored, and the next block stays at the queue front.
        var next = At(4, -1);
        Host.Run("touch began 0 -1");
        Host.Run("wait 0.3");
        Assert.Same(next, At(4, -1));
    }

    [Fact]
    public void J13_HomeMenuSlidesInAndPausesTouches()
    {
        Open(1);
        Host.Run("click \"UI Controller\" OpenHomeMenu");
        Host.Run("wait 0.3");
        // The menu slides in to x 0; closing it slides it back one screen width to -1080.
        Assert.Equal(0f, PositionOf("Home Menu").x);
        Assert.False(Find<Button>("Home Button").interactable);
        // While the menu is open a placement leaves the tile free.
        Place(2, 2);
        Assert.False(Board.IsPointOccupied(new Vector2(2, 2)));

        Host.Run("click \"UI Controller\" CloseHomeMenu");
        Host.Run("wait 0.3");
        Assert.Equal(-1080f, PositionOf("Home Menu").x);
        Assert.True(Find<Button>("Home Button").interactable);
        Place(2, 2);
        Assert.True(Board.IsPointOccupied(new Vector2(2, 2)));
    }

    [Fact]
    public void J14_ReplayShowsAnAdAndStartsAfresh()
    {
        Open(1);
        // Ads are switched on after Open, so the reload reads the stored setting.
        PlayerPrefs.SetInt("show_ads", 1);
        Place(2, 2);
        // Output captures the console, where the stub's Debug.Log writes, during the reload only.
        Assert.Contains("Advertisement shown", Output("click \"Game Controller\" ReloadLevel"));
        // A tenth of a second later the game scene has reloaded with score 0, an empty board and a
        // full queue.
        Host.Run("wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("0", TextOf("Score"));
        Assert.False(Board.IsPointOccupied(new Vector2(2, 2)));
        AssertQueueFull();
    }

    [Fact]
    public void J15_BackToTitleShowsTheNewHighScore()
    {
        Open(1);
        PlayUntilOver();
        var score = Board.score;
        Host.Run("click \"Game Controller\" LoadTitleScreen");
        Host.Run("wait 0.1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(GameObject.Find("Game Over Panel"));
        // Open emptied the table, so the first high-score line shows the score just saved.
        Assert.Equal(score.ToString(), TextOf("High Score 1"));
    }

    [Fact]
    public void J16_EachSoundPlaysItsClip()
    {
        Open(1);
        var sound = Find<SoundController>("Sound Controller");
        // Clip names follow the order of SoundController.Sounds, so casting the value to int
        // indexes them.
        var clips = new[] { "button", "block placed", "combo", "game over" };
        foreach (SoundController.Sounds which in Enum.GetValues(typeof(SoundController.Sounds)))
        {
            sound.PlaySound(which);
            Assert.Equal(clips[(int)which], Played);
        }
        Host.Run("click \"Sound Controller\" PlayButtonPressedSound");
        Assert.Equal("button", Played);
    }

    [Fact]
    public void J17_AnimatedTextSetsItsTextAndShakes()
    {
        Open(1);
        // The word after the method is passed as its argument.
        Host.Run("click Score SetText hello");
        Assert.Equal("hello", TextOf("Score"));
        // At 0.03 s the text is mid-shake, its scale more than 0.1 from 1; by 0.23 s it is back at
        // 1.
        Host.Run("wait 0.03");
        Assert.True(Math.Abs(GameObject.Find("Score").transform.localScale.x - 1) > 0.1f);
        Host.Run("wait 0.2");
        Assert.Equal(1f, GameObject.Find("Score").transform.localScale.x);
        // SetText also takes a number and shows it as text.
        Find<AnimatedText>("Score").SetText(42);
        Assert.Equal("42", TextOf("Score"));
    }

    [Fact]
    public void J18_BasicsCubesMoveAndComeBack()
    {
        Open(2);
        // Samples fall at 0.98 s and 1.98 s, with positions rounded to one decimal.
        Host.Run("wait 0.98");
        Assert.Equal((-5f, 2f), Rounded(PositionOf("Cube A")));
        Assert.Equal((1f, 2f), Rounded(PositionOf("Cube B")));
        Host.Run("wait 1");
        Assert.Equal((-3f, 0f), Rounded(PositionOf("Cube A")));
        Assert.Equal((3f, 0f), Rounded(PositionOf("Cube B")));
    }

    [Fact]
    public void J19_SequencePlaysFourYoyoLoops()
    {
        Open(2);
        // At 0.98 s the target is at (2, 2), turned 135° about y, at full height.
        Host.Run("wait 0.98");
        var target = GameObject.Find("Target").transform;
        Assert.Equal((2f, 2f), Rounded(target.position));
        Assert.Equal(135f, target.eulerAngles.y, 1f);
        Assert.Equal(1f, target.localScale.y, 0.05f);
        // At 1.98 s it is at (4, 2) and squashed to 0.2 height.
        Host.Run("wait 1");
        Assert.Equal((4f, 2f), Rounded(target.position));
        Assert.Equal(0.2f, target.localScale.y, 0.05f);
        // It is still at (4, 2) at 5.98 s, and back at the origin at 9.98 s with rotation and
        // scale restored.
        Host.Run("wait 4");
        Assert.Equal((4f, 2f), Rounded(target.position));
        Host.Run("wait 4");
        Assert.Equal((0f, 0f), Rounded(target.position));
        Assert.Equal(0f, target.eulerAngles.y);
        Assert.Equal(1f, target.localScale.y);
    }

    /// <summary>
    /// Rounds x and y to one decimal and drops z, so the tuples compare exactly despite small float
    /// drift.
    /// </summary>
    private static (float, float) Rounded(Vector3 position) =>
        ((float)Math.Round(position.x, 1), (float)Math.Round(position.y, 1));
}
