/*
 * Builds a level from room prefabs laid on a grid of 20-unit cells, places the player in a central
 * start room and moves the level exit to the exit marker farthest from the player. Start seeds
 * Unity's random generator from a saved "Seed" preference when one exists and calls Shuffle on the
 * room and dead-end arrays. It then fills the grid, rings it with dead ends turned inward, and
 * puts turrets on "EnemyAttach" children. A second, recursive path, gated by a flag in Start,
 * grows rooms outward from the start room through their exits and caps exits that leave the grid
 * with dead ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public delegate bool WhereCondition<T>(T item);

public enum EasingType
{
	Linear = 0,
	ExpoEaseIn = 1,
	ExpoEaseOut = 2,
	ExpoEaseInOut = 3,
	BounceEaseIn = 4,
	BounceEaseOut = 5,
	BounceEaseInOut = 6,
	BackEaseIn = 7,
	BackEaseOut = 8,
	BackEaseInOut = 9,
}

public enum RoomExit
{
	North = 0,
	East = 1,
	South = 2,
	West = 3,
}

public class WorldGenerator : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so the most recently awakened generator is the one
	/// other scripts reach.
	/// </summary>
	public static WorldGenerator instance {get; private set; }
	
	public RoomTemplate FirstRoom;
	public RoomTemplate[] Rooms;
	public RoomTemplate[] DeadEnds;
	public Transform LevelExit;
	public Turret TurretPrefab;
	
	public int WorldSizeX;
	public int WorldSizeY;
	
	private List<RoomTemplate> m_deadEnds = new List<RoomTemplate>();
	/// <summary>
	/// Written only by Wiggle; a null cell means no room has been placed there yet, which is how
	/// Wiggle avoids revisiting cells.
	/// </summary>
	private RoomTemplate[,] m_spawnedRooms;
	
	/// <summary>
	/// Cursors into Rooms and DeadEnds that advance per spawn and wrap to 0 at the array end.
	/// </summary>
	private int m_roomIdx;
	private int m_deadEndIdx;

	private int m_seed;
	/// <summary>
	/// Stays 0 unless a "Seed" preference exists.
	/// </summary>
	public int seed { get { return m_seed; } }

	void Awake() {
		instance = this;
	}
	void OnDestroy() {
		instance = null;
	}
	
	
	/// <summary>
	/// Hands out dead ends in array order; after the last one the cursor wraps and the array is
	/// shuffled again. For example, with 3 entries the calls return indices 0, 1, 2, then 0 of the
	/// reshuffled array. An empty DeadEnds throws on the first call.
	/// </summary>
	RoomTemplate NextDeadEnd() {
		RoomTemplate r = DeadEnds[m_deadEndIdx];
		m_deadEndIdx++;
		if (m_deadEndIdx == DeadEnds.Length)
		{
			m_deadEndIdx = 0;
			DeadEnds.Shuffle();
		}
		return r;
	}
	
    IEnumerator Start () {

        m_spawnedRooms = new RoomTemplate[WorldSizeX, WorldSizeY];
		
		if (PlayerPrefs.HasKey("Seed"))
		{
			m_seed = PlayerPrefs.GetInt("Seed");
			print("Generating Level with  seed: " + m_seed);
			// Seeding happens before the shuffles and the Random.Range rotations below.
			Random.seed = m_seed;
		}
		
		// Throws if no object is tagged Player, since FindWithTag returns null.
		Transform thePlayer = GameObject.FindWithTag("Player").transform;

		Rooms.Shuffle();
		DeadEnds.Shuffle();
		
		bool bTileStyle = true;
		
		if (bTileStyle)
		{
			// Both loops run from -1 to the size inclusive, so the border one cell outside the
			// grid is covered. For WorldSizeX = 4 and WorldSizeY = 3, column x = -1 gets dead ends
			// at y = 0..2. The four corner cells match no branch and stay empty.
			for (int x=-1; x <= WorldSizeX; x++) {
				for (int y=-1; y <= WorldSizeY; y++)
				{
					if (x == -1 && y >= 0 && y < WorldSizeY)
					{
						SpawnRoom(NextDeadEnd(), x, y, Quaternion.Euler(0, 90,0));
					}
					else if (y == WorldSizeY && x >= 0 && x < WorldSizeX)
					{
						SpawnRoom(NextDeadEnd(), x, y, Quaternion.Euler(0,180,0));
					}
					else if (x == WorldSizeX && y >= 0 && y < WorldSizeY)
					{
						SpawnRoom(NextDeadEnd(), x, y, Quaternion.Euler(0,-90,0));
					}
					else if (y == -1 && x >= 0 && x < WorldSizeX)
					{
						SpawnRoom(NextDeadEnd(), x, y, Quaternion.identity);
					}
					else if (x == WorldSizeX / 2 && y == WorldSizeY / 2)
					{
						RoomTemplate spawned = SpawnRoom(FirstRoom, x, y, Quaternion.identity);
						thePlayer.position = spawned.transform.position + Vector3.up * 5;
					}
					else if (x >= 0 && x < WorldSizeX && y >= 0 && y < WorldSizeY)
					{
						// Random.Range with ints excludes the max, so the rotation is 0, 90, 180
						// or 270 degrees.
						SpawnRoom(Rooms[m_roomIdx], x, y, Quaternion.Euler(0, 90 * Random.Range(0, 4), 0));
						m_roomIdx++;
						if (m_roomIdx == Rooms.Length)
						{
							m_roomIdx = 0;
							Rooms.Shuffle();
						}
					}
					
				}
			}
			
			
			
			// If no markers exist, furthest stays null and the assignment after the loop throws.
			LevelExitMarker[] exits = FindObjectsOfType(typeof(LevelExitMarker)) as LevelExitMarker[];
			LevelExitMarker furthest = null;
			float furthestDist = 0;
			foreach (LevelExitMarker exit in exits)
			{
				if (furthest == null)
				{
					furthest = exit;
					furthestDist = Vector3.Distance(thePlayer.position, furthest.transform.position);	
				}
				else if (Vector3.Distance(thePlayer.position, exit.transform.position) > furthestDist)
				{
					furthest = exit;
					furthestDist = Vector3.Distance(thePlayer.position, furthest.transform.position);
				}
				
				
			}
				
			LevelExit.position = furthest.transform.position;
		}
		
		
		bool bWiggleStyle = false;
		if (bWiggleStyle)
		{
			
		
			Vector3 startPos = thePlayer.position;
	        startPos.y = 0;
			
	        RoomTemplate spawnedRoom = Instantiate(FirstRoom, startPos, Quaternion.identity) as RoomTemplate;
			// Waits for the whole recursive growth to finish before searching the dead ends it
			// recorded.
			yield return StartCoroutine (Wiggle(spawnedRoom, startPos, WorldSizeX / 2, WorldSizeY / 2));
			
	        RoomTemplate exitRoom = null;
	        float furthestDist = 0;
	        // Picks the dead end farthest from the start room; an empty m_deadEnds leaves exitRoom
	        // null.
	        for (int i = 0; i < m_deadEnds.Count; i++)
	        {
				float dist = Vector3.Distance(m_deadEnds[i].transform.position, spawnedRoom.transform.position);
	            if (dist > furthestDist)
	            {
	                exitRoom = m_deadEnds[i];
	                furthestDist = dist;
	            }
	        }
			
	        LevelExit.position = exitRoom.transform.position;
			
		}
    }

    private RoomTemplate SpawnRoom(RoomTemplate template, int gridX, int gridY, Quaternion roomRotation)
    {
        // Grid x maps to world X and grid y to world Z, 20 units per cell.
        Vector3 roomPosition = new Vector3(gridX * 20, 0, gridY * 20);

        RoomTemplate spawned = Instantiate(template, roomPosition, roomRotation) as RoomTemplate;
        SpawnAllTurretsInRoom(spawned);

        return spawned;
    }
	
	/// <summary>
	/// Picks a single marker by shuffling the list and taking its first entry. A room with no
	/// markers gets no turret, and only direct children are checked.
	/// </summary>
	private void SpawnTurretInRoom(RoomTemplate room)
	{
		List<Transform> attachMarkers = new List<Transform>();
		foreach (Transform child in room.transform)
		{
			if (child.name == "EnemyAttach")
			{
				attachMarkers.Add(child);
			}
		}
		
		if (attachMarkers.Count > 0)
		{
			attachMarkers.Shuffle();
			Instantiate(TurretPrefab, attachMarkers[0].position, attachMarkers[0].rotation);
		}
	}
	
	/// <summary>
	/// Used in grid mode: every direct child named "EnemyAttach" gets its own turret.
	/// </summary>
	private void SpawnAllTurretsInRoom(RoomTemplate room)
	{		
		foreach (Transform child in room.transform)
		{
			if (child.name == "EnemyAttach")
			{
				Instantiate(TurretPrefab, child.position, child.rotation);
			}
		}
	}
	
	
	/// <summary>
	/// Depth-first growth: each exit names a neighbour cell and the exit that neighbour needs
	/// facing back. Off-grid neighbours get a dead end, empty cells get a new room that recurses,
	/// and occupied cells are skipped. Each recursion is awaited before the next exit is handled.
	/// </summary>
	IEnumerator Wiggle(RoomTemplate spawnedRoom, Vector3 roomPosition, int gridX, int gridY)
	{		
		
		m_spawnedRooms[gridX, gridY] = spawnedRoom;
		foreach (RoomExit exit in spawnedRoom.Exits)
		{
				
			Vector3 newRoomPosition = Vector3.zero;
			int newGridX = gridX;
			int newGridY = gridY;
			
			RoomExit requiredExit = RoomExit.North;
			
			switch (exit)
			{
				case RoomExit.North:
					newRoomPosition = roomPosition + Vector3.forward * 20;
					newGridY++;
					requiredExit = RoomExit.South;
					break;
				case RoomExit.East:
					newRoomPosition = roomPosition + Vector3.right * 20;
					newGridX++;
					requiredExit = RoomExit.West;
					break;
				case RoomExit.South:
					newRoomPosition = roomPosition + Vector3.forward * -20;
					newGridY--;
					requiredExit = RoomExit.North;
					break;
				case RoomExit.West:
					newRoomPosition = roomPosition + Vector3.right * -20;
					newGridX--;
					requiredExit = RoomExit.East;
					break;
			}
			
			
			if (newGridX < 0 || newGridX >= WorldSizeX || newGridY < 0 || newGridY >= WorldSizeY)
			{
			    RoomTemplate dead = Instantiate(NextDeadEnd(), newRoomPosition, Quaternion.identity) as RoomTemplate;
				// if the exit for this room doesn't match the required exit, rotate it.
				if (dead.Exits[0] != requiredExit)
				{
					dead.transform.rotation = Rotate(dead.Exits[0], requiredExit);	
				}
				m_deadEnds.Add(dead);
			}
			
			else if (m_spawnedRooms[newGridX, newGridY] == null) {
				
				RoomTemplate room = Instantiate(Rooms[m_roomIdx++], newRoomPosition, Quaternion.identity) as RoomTemplate;	

				if (m_roomIdx == Rooms.Length)
				{
					m_roomIdx = 0;
					Rooms.Shuffle();
				}
				
				// rotate the template so its exit matches the required exit
				int exitIdx = Random.Range(0, room.Exits.Length);
				// A random exit of the new room is turned to face back at its parent.
				room.transform.rotation = Rotate(room.Exits[exitIdx], requiredExit);
				
				
				// update the exits
				
				int exitAdjust = (int)room.Exits[exitIdx] - (int)requiredExit;	
				
				// wrap the other exits
				for (int i = 0; i < room.Exits.Length; i++)
				{
					int newExit = (int)room.Exits[i] - exitAdjust;
					if (newExit < 0) newExit += 4;
					if (newExit >= 4) newExit -= 4;
					
					room.Exits[i]  = (RoomExit)newExit;
				}
				
				SpawnTurretInRoom(room);
				
				yield return StartCoroutine (Wiggle(room, newRoomPosition, newGridX, newGridY));
			
				
			}
		}
	}
	
	
	Quaternion Rotate(RoomExit from, RoomExit to)
	{
		// For example, North (0) to East (1) gives 90 degrees about Y, turning +Z toward +X. West
		// to North gives -270, the same as 90.
		int rotations = (int)to - (int)from;
		return Quaternion.Euler(0, 90 * rotations, 0);
	}
}
