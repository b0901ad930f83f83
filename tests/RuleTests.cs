/*
 * The rules that the jobs rest on, beyond each job's own test: bigger and chained combinations,
 * blocks dropped where they can't go, the high-score table and the ad setting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    // The seeds give a queue that fits each plan, with no flooding on its tiles.
    [Theory]
    // four trees: 4 placed + 4 combined + 4 * (4 - 3) * 2 bonus
    [InlineData(5, 16, BoardItem.Type.Tent, 0, 0, 2, 0, 1, 1, 1, 0)]
    // two tents, then three trees whose tent joins them: 7 placed + 3 + 3 bonus + 6 + 6 bonus
    [InlineData(27, 25, BoardItem.Type.SmallHouse, 1, 1, 1, 2, 0, 0, 2, 0, 1, 0)]
    public void CombinationsScoreTheirBonusAndChain(int seed, int score, BoardItem.Type result, params int[] tiles)
    {
        Open(1, seed);
        for (var i = 0; i < tiles.Length; i += 2)
            Place(tiles[i], tiles[i + 1]);
        Assert.Equal(score, Board.score);
        Assert.Equal(result, At(1, 0).type);
        for (var i = 0; i < tiles.Length - 2; i += 2)
            Assert.Empty(ItemsAt(tiles[i], tiles[i + 1]));
    }

    [Fact]
    public void ABlockDroppedOnATakenTileOrOffTheBoardGoesBackUnscored()
    {
        Open(1);
        Place(2, 2);
        var score = Board.score;
        foreach (var drop in new[] { "2 2", "9 9" })
        {
            var next = At(4, -1);
            Host.Run("touch began 2 3");
            Host.Run("touch ended " + drop);
            Host.Run("wait 0.4");
            Assert.Same(next, At(4, -1));
            AssertQueueFull();
            Assert.Equal(score, Board.score);
        }
    }

    [Fact]
    public void ALowerFinalScoreTakesItsPlaceAndMovesTheRestDown()
    {
        Open(1);
        var table = new[] { 100000, 3, 2, 1, 0 };
        for (var i = 0; i < 5; i++)
            PlayerPrefs.SetInt("high_score_" + i, table[i]);
        PlayUntilOver();
        var score = Board.score;
        Assert.Equal("Final Score:\n" + score, TextOf("Final Score"));
        Assert.Equal(new[] { 100000, score, 3, 2, 1 }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetInt("high_score_" + i, -1)));
    }

    [Fact]
    public void ReplayShowsNoAdWhenAdsAreOff()
    {
        Open(1);
        PlayerPrefs.SetInt("show_ads", 0);
        Assert.DoesNotContain("Advertisement", Output("click \"Game Controller\" ReloadLevel"));
    }
}
