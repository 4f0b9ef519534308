/*
 * Marks a spot where a door may appear: on Start, with probability SpawnChance, it instantiates
 * the Door resource at the marker's position and rotation, halving the frame's width for thin
 * doors.
 */
using UnityEngine;

public enum DoorType
{
    Standard,
    Thin
}

public class DoorMarker : MonoBehaviour
{
    public DoorType DoorType;
    public float SpawnChance = 1.0f;

	// Use this for initialization
	void Start()
    {
        if (Random.value <= SpawnChance)
        {
            Transform door = Instantiate(Resources.Load("Door", typeof(Transform))) as Transform;
            Vector3 newPos = transform.position;
            // Keeps the prefab's own height as an offset above the marker.
            newPos.y += door.position.y;
            door.position = newPos;
            door.rotation = transform.rotation;

            if (DoorType == DoorType.Thin)
            {
                Transform doorway = door.Find("Frame");
                Vector3 scale = doorway.localScale;
                scale.x /= 2.0f;
                doorway.localScale = scale;
            }
        }
	}
}
