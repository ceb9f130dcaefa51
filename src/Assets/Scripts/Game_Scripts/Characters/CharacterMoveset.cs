/*
 * Holds the serialized clips for one kind of movement: intro clips, one loop clip, exit clips, the
 * loop anchor, blend durations and loop speed limits. GetMove wraps them with a segment's
 * endpoints in a CharacterMove. Sample is editor-only; the Conditional attribute removes its calls
 * outside editor builds.
 */
using UnityEngine;
using System.Diagnostics;

[System.Serializable]
public class CharacterMoveset {
  public AnimationSegment[] intros;
  public AnimationSegment[] exits;
  public AnimationSegment loop;
  public CharacterMovesetLoopAnchor loopAnchor;
  public float introsBlendDuration = 0.1f;
  public float exitsBlendDuration = 0.1f;
  /// <summary>
  /// With both limits at 1 the loop always plays at normal speed; widening them lets CharacterMove
  /// stretch or compress cycles to fit.
  /// </summary>
  public float minimumLoopSpeedScale = 1f;
  public float maximumLoopSpeedScale = 1f;

  public CharacterMove GetMove(Vector3 startPosition, Vector3 endPosition, float distance, float fallLength, PlayerPointType type) {
    return new CharacterMove(this, startPosition, endPosition, distance, fallLength, type);
  }

  [Conditional("UNITY_EDITOR")]
  public void Sample(Animation anim, Transform leftFoot, Transform rightFoot, float increment) {
    for (int i = 0; i < intros.Length; ++i) {
      intros[i].SampleData(anim, leftFoot, rightFoot, increment);
    }
    for (int i = 0; i < exits.Length; ++i) {
      exits[i].SampleData(anim, leftFoot, rightFoot, increment);
    }

    // Only the loop is checked for null; the intro and exit arrays are iterated directly.
    if (loop != null) {
      loop.SampleData(anim, leftFoot, rightFoot, increment);
    }
  }
}
