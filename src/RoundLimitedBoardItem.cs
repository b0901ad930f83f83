/*
 * Board item with a round counter; Board removes floodings once currentRounds equals maxRounds.
 */
using UnityEngine;

public class RoundLimitedBoardItem : BoardItem
{
	public int maxRounds;
	public int currentRounds;
}
