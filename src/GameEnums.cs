/*
 * Shared enums and constants for game mode, status, ads, bonuses, rewards and bike state.
 */
using UnityEngine;

public enum GameMode
{
    normal,
    sandStorm,
    /// <summary>
    /// timeMode has the value of normal (0), so the two compare equal and cannot be told apart at
    /// run time.
    /// </summary>
    timeMode = normal,
}

public enum GameStatus
{
    ready,
    playing,
    ending,
    finished,
}

public enum AdvType
{
    appId,
    banner,
    videoPage,
    picPage,
    reward,
    none,
    picAndVideoNone = none,
}

public enum BonusInfoType
{
    timeInAir,
    rotateInAir,
    flyOver,
    onOneWheel,
    hitNpc,
    /// <summary>
    /// timeCost and timeChange both equal timeInAir (0) in the same way.
    /// </summary>
    timeCost = timeInAir,
    timeChange = timeInAir,
}

public enum BonusInfoStatus
{
    doing,
    earned,
    failed,
}

public enum RewardType
{
    gold = 0,
    time = 1,
    power = 2,
}

public enum BikeStatus
{
    NORMAL,
    FALL_DOWN,
    SLIP_DOWN,
}

/// <summary>
/// The collider set of a bike: 0 riding, 1 fallen.
/// </summary>
public static class bikeColliderStatus
{
    public const int normal = 0;
    public const int fallDown = 1;
}

public delegate void PromptConfirmDelegate(int cost, string propName);
