/*
 * Simulates the player walking right with physics casts, splitting a move into walk steps and
 * ladder, chute or fall transitions. CalculateMove fills an array of successive stopping points,
 * each one move of moveDistance after the last, and records waypoints only for the first move.
 * DoCalculateMove walks until blocked or at a hole, applies the transition, and recurses with the
 * moves left.
 */
using System.Collections.Generic;
using UnityEngine;

public struct PlayerWaypoint {
   public PlayerWaypointType type;
   public Vector3 position;
   public PlayerWaypoint(PlayerWaypointType t, Vector3 p) {
      type = t;
      position = p;
   }
}

public class PlayerPathSampler {
   public static void CalculateMove(Vector3 start, bool calculateFirst, int moveDistance, Vector3[] points, List<PlayerWaypoint> waypoints){
      if (calculateFirst) {
         points[0] = DoCalculateMove(start, moveDistance, waypoints);
      } else {
         points[0] = start;
      }
      Vector3 pnt = points[0];
      for (int i = 1; i < points.Length; i++) {
         pnt = DoCalculateMove(pnt, moveDistance,null);
         points[i] = pnt;
      }
   }

   /// <summary>
   /// A layer 14 hit counts one extra step onto the ladder or chute, and a zombie hit ends the
   /// walk. Each recursion uses at least one move. Example: 5 moves, nothing ahead, a floor 2.4
   /// below at step 3: walks 3, drops 2, recurses with 2.
   /// </summary>
   protected static Vector3 DoCalculateMove(Vector3 pos, int remainingMoves, List<PlayerWaypoint> waypoints) {
      Vector3 startPos = pos + new Vector3(0f, 0.5f, 0);
      Vector3 capsuleEnd = startPos + new Vector3(0f, 2f, 0f);

      PlayerWaypointType fcnType = PlayerWaypointType.NONE;
      Ladder l = null;
      Chute c = null;

      int amt = remainingMoves;
      RaycastHit hit;
      if (Physics.CapsuleCast(startPos, capsuleEnd, 0.45f, Vector3.right, out hit, amt, 16384)) {
         int lay = hit.collider.gameObject.layer;
         amt = Mathf.FloorToInt(hit.distance);
         if (lay == 14) {
            ++amt;
            l = hit.collider.GetComponent<Ladder>();
            if (l) {
               fcnType = PlayerWaypointType.LADDER;
            } else {
               c = hit.collider.GetComponent<Chute>();
               if (c) {
                  fcnType = PlayerWaypointType.CHUTE;
               }
            }
         } else if (lay == Zombie.DEFAULT_LAYER) {
            fcnType = PlayerWaypointType.ZOMBIE;
         }
      }

      // Now check if we're falling down a hole
      Ray r = new Ray(startPos, Vector3.down);
      for (int i = 1; i < amt; ++i) {
         r.origin = startPos + new Vector3(i, 0, 0);
         Physics.Raycast(r, out hit, 1000f, 65537);
         if (hit.distance >= 1f) {
            fcnType = PlayerWaypointType.FALL;
            amt = i;
            break;
         }
      }

      Vector3 final = pos + new Vector3(amt,0,0);
      remainingMoves -= amt;
      if (waypoints != null) {
         waypoints.Add(new PlayerWaypoint(PlayerWaypointType.WALK, final));
      } 
      Vector3 fcnFinal = final;

      switch (fcnType) {
      case PlayerWaypointType.LADDER:
         fcnFinal = l.target;
         break;
      case PlayerWaypointType.CHUTE:
         fcnFinal = c.target;
         break;
      case PlayerWaypointType.FALL:
         fcnFinal = final - new Vector3(0, Mathf.Floor(hit.distance), 0);
         break;
      case PlayerWaypointType.NONE:
      case PlayerWaypointType.ZOMBIE:
         return final;
      }

      if (waypoints != null) {
         waypoints.Add(new PlayerWaypoint(fcnType,fcnFinal));
      }

      return DoCalculateMove(fcnFinal,remainingMoves, waypoints);
   }
}
