using UnityEngine;

/// <summary>
/// A goal of a level: zombies to kill or items to collect.
/// </summary>
public interface IGoal
{
    int count { get; }
    int rawCount { get; }
    int amountNeeded { get; }
    bool complete { get; }
    Sprite sprite { get; }
    Sprite largeSprite { get; }
    Color color { get; }

    void SetDisplay(UIGoalImage d);
    void CountPoints(int points, int rawPoints);
    void StartTurn();
    void Rewind();
}
