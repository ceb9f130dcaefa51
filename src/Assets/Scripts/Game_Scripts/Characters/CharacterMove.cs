/*
 * Plans one path segment as a run of intro clips, a repeated loop clip and exit clips taken from a
 * moveset. The constructor picks the mode: a non-negative distance goes to SampleMove, which fits
 * the intros and exits into the distance and fills the rest with loop time. A negative distance is
 * a drop; its duration comes from free fall, and SampleFall splits that time. Update maps a time
 * into the segment through UpdateMovePosition, which also blends clip weights and raises events.
 * It then adds UpdateFallPosition's gravity drop. length holds the total duration.
 */
using UnityEngine;

public class CharacterMove {
  public float length;
  public float distance;
  public Vector3 startPosition;
  public Vector3 endPosition;
  public float startingFallLength;
  public float fallLength;
  public PlayerPointType pointType;

  public CharacterMove(CharacterMoveset m, Vector3 start, Vector3 end, float dist, float startFall, PlayerPointType type) {
    _moveset = m;
    distance = dist;
    startPosition = start;
    endPosition = end;
    startingFallLength = startFall;
    pointType = type;
    if (dist < 0f) {
      // Both distance and gravity.y are negative here, so t = sqrt(2d/g) is real; d = -4.905 with
      // g = -9.81 gives 1 s.
      fallLength = Mathf.Sqrt(distance / (0.5f * Physics.gravity.y));
      SampleFall();
    } else {
      SampleMove();
      fallLength = 0f;
      // For ground moves the fall time is the last exit's fall length, capped by the total exit
      // duration.
      if (m.exits.Length > 0) {
        fallLength = Mathf.Min(m.exits[m.exits.Length - 1].fallLength, _exitsLength);
      }
    }
  }

  public Vector3 Update(Animation anim, float time, float deltaTime, float weight, System.Action eventCallback) {
    Vector3 position = UpdateMovePosition(anim, time, deltaTime, weight, eventCallback);
    return position + UpdateFallPosition(time);
  }

  /// <summary>
  /// Weights the first clip that will actually play: the first intro if intros have time, otherwise
  /// the loop if it has time, otherwise the first exit.
  /// </summary>
  public void SetFirstFrameWeight(Animation anim, float weight) {
    if (_introsLength > 0f && _moveset.intros.Length > 0) {
      _moveset.intros[0].SetFirstFrameWeight(anim, weight);
    } else if (_loopLength > 0f) {
      _moveset.loop.SetFirstFrameWeight(anim, weight);
    } else if (_moveset.exits.Length > 0) {
      _moveset.exits[0].SetFirstFrameWeight(anim, weight);
    }
  }

  public void SetLastFrameWeight(Animation anim, float weight) {
    if (_moveset.exits.Length > 0) {
      _moveset.exits[_moveset.exits.Length - 1].SetLastFrameWeight(anim, weight);
    } else {
      _moveset.loop.SetLastFrameWeight(anim, weight);
    }
  }

  /// <summary>
  /// Finishes the animation state of every clip in the moveset, whether or not it played.
  /// </summary>
  public void EndUpdate(Animation anim) {
    for (int i = 0; i < _moveset.intros.Length; ++i) {
      _moveset.intros[i].FinishUpdateAnimation(anim);
    }
    for (int i = 0; i < _moveset.exits.Length; ++i) {
      _moveset.exits[i].FinishUpdateAnimation(anim);
    }
    _moveset.loop.FinishUpdateAnimation(anim);
  }

  public float GetTotalFallLength() {
    if (_moveset.exits.Length == 0) return 0f;
    return _moveset.exits[_moveset.exits.Length - 1].fallLength;
  }

  /// <summary>
  /// Sums the full intros and exits first; if they fit, the loop covers the remaining distance.
  /// </summary>
  protected void SampleMove() {
    CharacterMoveset m = _moveset;
    float remainingIntrosDistance = 0f;
    float remainingExitsDistance = 0f;
    float remainingLoopDistance = 0f;

    _introsLength = 0f;
    _introsPosition = Vector3.zero;
    for (int i = 0; i < m.intros.Length; ++i) {
      _introsLength += m.intros[i].length;
      float dist = m.intros[i].distance;
      remainingIntrosDistance += dist;
      _introsPosition += m.intros[i].PositionAtDistance(dist);
    }

    _exitsLength = 0f;
    _exitsPosition = Vector3.zero;
    for (int i = 0; i < m.exits.Length; ++i) {
      _exitsLength += m.exits[i].length;
      float dist = m.exits[i].distance;
      remainingExitsDistance += dist;
      _exitsPosition += m.exits[i].PositionAtDistance(dist);
    }

    float totalIntrosAndExitsDistance = remainingIntrosDistance + remainingExitsDistance;
    // When intros and exits need more than the segment, both are shrunk in proportion. Intros 2
    // and exits 2 over a distance of 3 leave an overflow of 1, so each keeps 1.5.
    if (totalIntrosAndExitsDistance > distance) {
      float overflow = totalIntrosAndExitsDistance - distance;
      remainingIntrosDistance -= (remainingIntrosDistance / totalIntrosAndExitsDistance) * overflow;
      remainingExitsDistance -= (remainingExitsDistance / totalIntrosAndExitsDistance) * overflow;

      float introDist = remainingIntrosDistance;
      float exitDist = remainingExitsDistance;
      _introsLength = 0f;
      _introsPosition = Vector3.zero;
      // Walks the intros forward with the trimmed distance, taking whole clips and then the
      // leading part of the clip where the distance runs out.
      for (int i = 0; i < m.intros.Length; ++i) {
        float dist = m.intros[i].distance;
        if (dist > introDist) {
          _introsLength += m.intros[i].GetTimeToDistance(introDist);
          _introsPosition += m.intros[i].PositionAtDistance(introDist);
          break;
        } else {
          _introsLength += m.intros[i].length;
          _introsPosition += m.intros[i].endPosition;
          introDist -= dist;
        }
      }

      _exitsLength = 0f;
      _exitsPosition = Vector3.zero;
      // Exits are trimmed from the front, walking back from the last clip, so the part kept is the
      // tail that ends the segment.
      for (int i = m.exits.Length - 1; i >= 0; --i) {
        float dist = m.exits[i].distance;
        if (dist > exitDist) {
          _exitsLength += m.exits[i].length - m.exits[i].GetTimeToDistance(m.exits[i].distance - exitDist);
          _exitsPosition += m.exits[i].endPosition - m.exits[i].PositionAtDistance(exitDist);
          break;
        } else {
          _exitsLength += m.exits[i].length;
          _exitsPosition += m.exits[i].endPosition;
          exitDist -= dist;
        }
      }

      // The intros and exits now use the whole distance, so the loop gets none.
      totalIntrosAndExitsDistance = distance;
    }

    remainingLoopDistance = distance - totalIntrosAndExitsDistance;

    _loopPosition = _moveset.loop.PositionAtDistance(remainingLoopDistance);
    // loopNum counts loop cycles, fractional included. With 5 units left and a 2-unit cycle it is
    // 2.5: two whole cycles plus 1 unit. With a START anchor that partial cycle is the clip's
    // opening; otherwise it is taken from the clip's end.
    float loopNum = remainingLoopDistance / m.loop.distance;
    float reducedLoopNum = Mathf.Floor(loopNum);
    if (_moveset.loopAnchor == CharacterMovesetLoopAnchor.START) {
      _loopLength = reducedLoopNum * m.loop.length + m.loop.GetTimeToDistance((loopNum - reducedLoopNum) * m.loop.distance);
    } else {
      _loopLength = reducedLoopNum * m.loop.length + (m.loop.length - m.loop.GetTimeToDistance(m.loop.distance - (loopNum - reducedLoopNum) * m.loop.distance));
    }

    // Rescales playback so a rounded whole number of cycles fills the loop time, within the
    // moveset's min/max speed scale. loopNum 2.4 rounds to 2, so the clip slows until two cycles
    // span _loopLength. Fewer than half a cycle leaves scale 1.
    float roundedLoopNum = Mathf.Round(loopNum);
    if (roundedLoopNum > 0f) {
      _loopScale = Mathf.Clamp(roundedLoopNum * m.loop.length / _loopLength, _moveset.minimumLoopSpeedScale, _moveset.maximumLoopSpeedScale);
    } else {
      _loopScale = 1f;
    }

    length = _introsLength + _exitsLength + _loopLength;
  }


  /// <summary>
  /// All quantities here are fall times, not distances. Intro and exit fall times are cut back in
  /// proportion when they exceed the remaining fall, and the loop takes what is left. Positions
  /// stay zero because the vertical motion comes from UpdateFallPosition.
  /// </summary>
  protected void SampleFall() {
    CharacterMoveset m = _moveset;
    float remainingFallLength = fallLength - startingFallLength;
    float totalIntrosFall = 0f;

    _introsLength = 0f;
    for (int i = 0; i < m.intros.Length; ++i) {
      totalIntrosFall += m.intros[i].fallLength;
      _introsLength += m.intros[i].length;
    }

    float totalExitsFall = 0f;
    _exitsLength = 0f;
    for (int i = 0; i < m.exits.Length; ++i) {
      totalExitsFall += m.exits[i].fallLength;
      _exitsLength += m.exits[i].length;
    }

    float totalIntrosAndExitsFall = totalIntrosFall + totalExitsFall;
    if (totalIntrosAndExitsFall > remainingFallLength) {
      float overflow = totalIntrosAndExitsFall - remainingFallLength;
      float introScale = (totalIntrosFall / totalIntrosAndExitsFall) * overflow;
      float exitsScale = (totalExitsFall / totalIntrosAndExitsFall) * overflow;
      _introsLength -= introScale;
      _exitsLength -= exitsScale;
      totalIntrosFall -= introScale;
      totalExitsFall -= exitsScale;
      totalIntrosAndExitsFall = remainingFallLength;
    }

    _loopLength = remainingFallLength - totalIntrosAndExitsFall;
    length = _introsLength + _exitsLength + _loopLength;

    float position = startingFallLength + totalIntrosFall;
    _introsPosition = Vector3.zero;
    position += _loopLength;
    _loopPosition = Vector3.zero;
    position += _exitsLength;
    _exitsPosition = Vector3.zero;
  }

  /// <summary>
  /// Walks the time through intros, then loop, then exits, returning from the phase the time falls
  /// in. Each phase takes z from its clip's depth and invokes eventCallback when the clip's
  /// CheckEvent reports an event between the previous and current clip time.
  /// </summary>
  protected Vector3 UpdateMovePosition(Animation anim, float time, float deltaTime, float weight, System.Action eventCallback) {
    // Intros
    Vector3 position = startPosition;
    float remainingTime = time;
    if (remainingTime < _introsLength) {
      for (int i = 0; i < _moveset.intros.Length; ++i) {
        if (_moveset.intros[i].length > remainingTime) {
          // Stays 1 until the last introsBlendDuration seconds of the intros, then falls to 0
          // while the loop or first exit takes over. Intros of 0.5 s with a 0.1 s blend give 0.5
          // at time 0.45.
          float introsWeight = Mathf.Clamp((_introsLength - time) / _moveset.introsBlendDuration, 0f, 1f);
          if (_loopLength > 0f) {
            _moveset.loop.SetFrameWeight(anim, time - _introsLength, (1f - introsWeight) * weight);
          } else if (_moveset.exits.Length > 0) {
            _moveset.exits[0].SetFirstFrameWeight(anim, (1f - introsWeight) * weight);
          }
          position += _moveset.intros[i].UpdateAnimation(anim, remainingTime, introsWeight * weight);
          position.z = _moveset.intros[i].GetDepth(remainingTime);
          if (_moveset.intros[i].CheckEvent(Mathf.Max(remainingTime - deltaTime, 0f), remainingTime)) {
            eventCallback();
          }
          return position;
        } else {
          position += _moveset.intros[i].endPosition;
          remainingTime -= _moveset.intros[i].length;
        }
      }
    } else {
      // Past the intros, their whole displacement is added at once.
      remainingTime -= _introsLength;
      position += _introsPosition;
    }

    // Loop
    if (remainingTime < _loopLength) {
      float aTime;
      if (_moveset.loopAnchor == CharacterMovesetLoopAnchor.START) {
        aTime = remainingTime * _loopScale;
        position += _moveset.loop.UpdateAnimation(anim, aTime, weight) / _loopScale;
        position.z = _moveset.loop.GetDepth(aTime);
      } else {
        // END anchor: cycles are counted back from the loop's end, so the last cycle finishes
        // exactly at _loopPosition and any partial cycle comes first.
        float loopRemainingIndex = (_loopLength - remainingTime) * _loopScale / _moveset.loop.length;
        float aIteration = Mathf.Floor(loopRemainingIndex);
        aTime = (_moveset.loop.length - (loopRemainingIndex - aIteration) * _moveset.loop.length) * _loopScale;
        Vector3 loopOffset = _loopPosition - _moveset.loop.PositionAtDistance(aIteration * _moveset.loop.distance);
        loopOffset -= (_moveset.loop.endPosition - _moveset.loop.UpdateAnimation(anim, aTime, weight)) / _loopScale;
        position += loopOffset;
        position.z = _moveset.loop.GetDepth(aTime);
      }

      if (_moveset.loop.CheckEvent(Mathf.Max(aTime - deltaTime * _loopScale, 0f), aTime)) {
        eventCallback();
      }

      return position;
    } else {
      // Once the loop has ended, the exits ramp in over exitsBlendDuration while the loop fades
      // out.
      float exitsWeight = 1f;
      if (_loopLength > 0f) {
        exitsWeight = Mathf.Clamp((remainingTime - _loopLength) / _moveset.exitsBlendDuration, 0f, 1f);
        _moveset.loop.SetFrameWeight(anim, remainingTime, (1f - exitsWeight) * weight);
      }
      remainingTime -= _loopLength;
      position += _loopPosition;

      // Exits
      position = endPosition;
      float remainingExitsTime = _exitsLength - remainingTime;
      for (int i = _moveset.exits.Length - 1; i >= 0; --i) {
        if (_moveset.exits[i].length > remainingExitsTime) {
          float aTime = _moveset.exits[i].length - remainingExitsTime;
          // For a drop, the exit clip animates but the position stays at startPosition, and all
          // vertical motion comes from the fall offset.
          if (distance < 0f) {
            _moveset.exits[i].UpdateAnimation(anim, aTime, exitsWeight * weight);
            position = startPosition;
            position.z = _moveset.exits[i].GetDepth(_moveset.exits[i].length - remainingExitsTime);
            if (_moveset.exits[i].CheckEvent(Mathf.Max(aTime - deltaTime, 0f), aTime)) {
              eventCallback();
            }
            return position;
          } else {
            Vector3 exitsOffset = _moveset.exits[i].UpdateAnimation(anim, aTime, exitsWeight * weight) - _moveset.exits[i].endPosition;
            position += exitsOffset;
            position.z = _moveset.exits[i].GetDepth(_moveset.exits[i].length - remainingExitsTime);
            if (_moveset.exits[i].CheckEvent(Mathf.Max(aTime - deltaTime, 0f), aTime)) {
              eventCallback();
            }
            return position;
          }
        } else {
          position -= _moveset.exits[i].endPosition;
          remainingExitsTime -= _moveset.exits[i].length;
        }
      }
      if (distance < 0f) return startPosition;
      return endPosition;
    }
  }

  /// <summary>
  /// Applies y = ½·g·t² to the elapsed fall time; t = 1 s with g = -9.81 drops 4.905 units.
  /// </summary>
  protected Vector3 UpdateFallPosition(float time) {
    float fallLength = GetFallLength(time);
    return new Vector3(0, 0.5f * Physics.gravity.y * fallLength * fallLength, 0f);
  }

  /// <summary>
  /// Accumulates fall time through the intros, including part of the active one, and then through
  /// the loop. In the exits it counts back from the segment's total fall time.
  /// </summary>
  protected float GetFallLength(float time) {
    float fallLength = startingFallLength;
    float remainingIntrosTime = Mathf.Min(time, _introsLength);

    float remainingTime = remainingIntrosTime;
    for (int i = 0; i < _moveset.intros.Length; ++i) {
      if (remainingTime < _moveset.intros[i].length) {
        fallLength += _moveset.intros[i].FallLengthAtTime(remainingTime);
        break;
      } else {
        remainingTime -= _moveset.intros[i].length;
        fallLength += _moveset.intros[i].fallLength;
      }
    }

    remainingTime = time - remainingIntrosTime;
    if (remainingTime <= 0f) return fallLength;
    float remainingLoopTime = Mathf.Min(remainingTime, _loopLength);
    fallLength += _moveset.loop.FallLengthAtTime(remainingLoopTime);
    remainingTime -= remainingLoopTime;

    if (remainingTime <= 0f) return fallLength;
    fallLength = this.fallLength;
    float remainingExitsTime = length - time;
    for (int i = _moveset.exits.Length - 1; i >= 0; --i) {
      if (_moveset.exits[i].length > remainingExitsTime) {
        return fallLength - (_moveset.exits[i].fallLength - _moveset.exits[i].FallLengthAtTime(_moveset.exits[i].length - remainingExitsTime));
      } else {
        fallLength -= _moveset.exits[i].fallLength;
        remainingExitsTime -= _moveset.exits[i].length;
      }
    }
    return fallLength;
  }

  protected CharacterMoveset _moveset;
  protected float _introsLength;
  protected float _exitsLength;
  protected float _loopLength;
  protected Vector3 _introsPosition;
  protected Vector3 _exitsPosition;
  protected Vector3 _loopPosition;
  protected float _loopScale = 1f;

  /// <summary>
  /// Maps a distance back to a time, using the x of the intros and loop offsets as phase
  /// thresholds. It uses the same anchor rule as SampleMove for partial cycles and walks the exits
  /// from the last one. A distance past every exit returns the full length.
  /// </summary>
  public float TimeToDistance(float distance) {
    float time = 0f;
    if (distance > _introsPosition.x) {
      distance -= _introsPosition.x;
      time += _introsLength;
    } else {
      for (int i = 0; i < _moveset.intros.Length; ++i) {
        if (distance < _moveset.intros[i].distance) {
          return time + _moveset.intros[i].GetTimeToDistance(distance);
        }
        distance -= _moveset.intros[i].distance;
        time += _moveset.intros[i].length;
      }
    }

    if (distance > _loopPosition.x) {
      distance -= _loopPosition.x;
      time += _loopLength;
    } else {
      float loopNum = distance / _moveset.loop.distance;
      float iteration = Mathf.Floor(loopNum);
      if (_moveset.loopAnchor == CharacterMovesetLoopAnchor.START) {
        return (time + iteration * _moveset.loop.length + _moveset.loop.GetTimeToDistance((loopNum - iteration) * _moveset.loop.distance));
      } else {
        return (time + iteration * _moveset.loop.length + (_moveset.loop.length - _moveset.loop.GetTimeToDistance(_moveset.loop.distance - (loopNum - iteration) * _moveset.loop.distance)));
      }
    }

    for (int i = _moveset.exits.Length - 1; i >= 0; --i) {
      if (_moveset.exits[i].distance > distance) {
        return time + (_moveset.exits[i].length - _moveset.exits[i].GetTimeToDistance(_moveset.exits[i].distance - distance));
      } else {
        distance -= _moveset.exits[i].distance;
        time += _moveset.exits[i].length;
      }
    }

    return length;
  }
}
