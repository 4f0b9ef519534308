/*
 * Holds a room's exits, assigned as RoomExit references.
 */
using UnityEngine;

public class RoomTemplate : MonoBehaviour {
  public RoomExit[] Exits;
}
