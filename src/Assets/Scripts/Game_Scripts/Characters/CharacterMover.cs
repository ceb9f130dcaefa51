/*
 * Move builds every CharacterMove up front, sums their durations for the caller, and starts one
 * coroutine that steps through them frame by frame. A new Move stops any running one, whose onDone
 * is then never called. With fewer than two points there are no moves, and onDone runs inside Move
 * before it returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Walks the character along the move points of the path, one CharacterMove per segment, played on its
// legacy animation; backwards along the same segments on a rewind.
public class CharacterMover : MonoBehaviour {
  public Animation anim;
  public CharacterMoveset walk;
  public CharacterMoveset climb;
  public CharacterMoveset slide;
  public CharacterMoveset fall;

  public PlayerPointType currentPointType { get; protected set; }

  public float Move(SelectedPlayerPathMovePoint[] points, System.Action onDone, System.Action eventCallback, bool reverse) {
    // Shifts the whole path so it starts at the character's current position: the first point
    // going forward, the last on a reverse.
    Vector3 offset = transform.position - points[reverse ? points.Length - 1 : 0].position;
    List<CharacterMove> moves = new List<CharacterMove>(points.Length);
    float length = 0f;
    for (int i = 0; i < points.Length - 1; ++i) {
      PlayerPointType type = points[i].type;
      Vector3 start = points[i].position + offset;
      Vector3 end = points[i + 1].position + offset;
      // walks go along x; climbs go up, and slides and falls (a negative distance) drop
      float distance = (type == PlayerPointType.WALK) ? Mathf.Abs(end.x - start.x) : end.y - start.y;
      CharacterMove m = GetMoveset(type).GetMove(start, end, distance, 0f, type);
      moves.Add(m);
      length += m.length;
    }
    // On a reverse the moves are played in reverse order and each is sampled backwards in time.
    if (reverse) moves.Reverse();

    StopAllCoroutines();
    StartCoroutine(DoMove(moves, onDone, eventCallback, reverse));
    return length;
  }

  protected CharacterMoveset GetMoveset(PlayerPointType type) {
    switch (type) {
      case PlayerPointType.CLIMB: return climb;
      case PlayerPointType.SLIDE: return slide;
      case PlayerPointType.FALL: return fall;
      default: return walk;
    }
  }

  protected IEnumerator DoMove(List<CharacterMove> moves, System.Action onDone, System.Action eventCallback, bool reverse) {
    Transform t = transform;
    for (int i = 0; i < moves.Count; ++i) {
      CharacterMove m = moves[i];
      // Character.MoverEvent reads this to pick footstep, ladder or landing effects.
      currentPointType = m.pointType;
      float time = 0f;
      while (time < m.length) {
        yield return null;
        float dt = Time.deltaTime;
        // Time is clamped to the move's length, so the last frame samples exactly the end, or the
        // start on a reverse.
        time = Mathf.Min(time + dt, m.length);
        t.position = m.Update(anim, reverse ? m.length - time : time, dt, 1f, eventCallback);
      }
      m.EndUpdate(anim);
      // Snaps to the exact segment end after each move, so small sampling errors don't carry over
      // to the next one.
      t.position = reverse ? m.startPosition : m.endPosition;
    }
    if (onDone != null) onDone();
  }
}
