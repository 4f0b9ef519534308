/*
 * The host's part of a level, built in code where the engine would load a scene: the player with
 * eye and gun, the prefabs of bullet, turret, rooms (walled, with a gap in each side), door and vase, and the level's exit, fade,
 * message, title and world generator. One builder serves every level. Blank textures and silent
 * sounds stand for the art.
 */
using UnityEngine;

/// <summary>
/// Build makes every object of a level anew, and the level's name reaches only LevelTitle.Title, so
/// every level gets the same player, prefabs, rooms and world generator settings.
/// </summary>
public static class Level {
  public static void Build(string levelName) {
    GameObject player = new GameObject("Player") { tag = "Player", layer = 8 };
    player.AddComponent<CharacterController>();
    CharacterMotor motor = player.AddComponent<CharacterMotor>();
    player.AddComponent<FPSInputController>();
    // The body's MouseLook has SensitivityY 0, so it only yaws, while the Eye's below has
    // SensitivityX 0, so it only pitches; the Gun, a child of the Eye, follows both.
    player.AddComponent<MouseLook>().SensitivityY = 0;
    player.AddComponent<CharacterImpactReceiver>();
    PlayerHealth health = player.AddComponent<PlayerHealth>();
    health.HurtSound = Sound(player, "HurtSound");
    health.healthBarBackground = new Texture2D();
    health.healthBarForeground = new Texture2D();
    Player playerScript = player.AddComponent<Player>();
    playerScript.MovingSound = Sound(player, "MovingSound");
    playerScript.DeathSound = Sound(player, "DeathSound");
    // TreadAnimation is handed the same CharacterMotor added above.
    player.AddComponent<TreadAnimation>().Motor = motor;
    // The two treads sit 0.5 either side of the player's centre and 0.8 below it, each with its
    // own Animation.
    Child("TreadLeft", player, -0.5f, -0.8f, 0).AddComponent<Animation>();
    Child("TreadRight", player, 0.5f, -0.8f, 0).AddComponent<Animation>();

    // The Eye sits 0.8 above the player's centre; the Gun hangs 0.3 right, 0.2 below and 0.4 ahead
    // of it, and GunTip is 0.6 further along the gun's forward axis.
    GameObject eye = Child("Eye", player, 0, 0.8f, 0);
    eye.AddComponent<MouseLook>().SensitivityX = 0;
    eye.AddComponent<Vignetting>();
    GameObject gunObject = Child("Gun", eye, 0.3f, -0.2f, 0.4f);
    gunObject.AddComponent<AudioSource>();
    Gun gun = gunObject.AddComponent<Gun>();
    gun.Eyeball = eye.transform;
    gun.GunTip = Child("GunTip", gunObject, 0, 0, 0.6f).transform;
    // MuzzleFlash and BulletPrefab reach the Gun as components, not as GameObjects.
    gun.MuzzleFlash = gun.GunTip.gameObject.AddComponent<ParticleSystem>();
    gun.ReticuleTexture = new Texture2D();
    gun.ShieldEffect = eye.AddComponent<ContrastEnhance>();

    // The bullet is scaled to 0.2 on each axis and shares layer 8 with the player; its Rigidbody,
    // with gravity off, is the object the Gun is given.
    GameObject bullet = new GameObject("Bullet", null, true) { tag = "Bullet", layer = 8 };
    bullet.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
    gun.BulletPrefab = bullet.AddComponent<Rigidbody>();
    gun.BulletPrefab.useGravity = false;
    bullet.AddComponent<SphereCollider>();
    bullet.AddComponent<Renderer>();
    bullet.AddComponent<AudioSource>();
    Bullet bulletScript = bullet.AddComponent<Bullet>();
    bulletScript.BounceSound = Sound(bullet, "BounceSound");
    bulletScript.ExplodeSound = Sound(bullet, "ExplodeSound");
    Child("Burst", bullet, 0, 0, 0).AddComponent<ParticleSystem>();

    GameObject turretObject = new GameObject("Turret", null, true) { tag = "Turret" };
    turretObject.AddComponent<BoxCollider>();
    turretObject.AddComponent<LineRenderer>();
    Turret turret = turretObject.AddComponent<Turret>();
    turret.PatrolSound = turretObject.AddComponent<AudioSource>();
    turret.DeathSound = Sound(turretObject, "DeathSound");
    turret.ShootSound = Sound(turretObject, "ShootSound");
    // The Muzzle is a child of the Neck, 1 ahead along its forward axis, so turning the neck
    // carries the muzzle and its FiringEffect with it.
    turret.TurretNeck = Child("Neck", turretObject, 0, 0.5f, 0).transform;
    turret.Muzzle = Child("Muzzle", turret.TurretNeck.gameObject, 0, 0, 1).transform;
    turret.FiringEffect = turret.Muzzle.gameObject.AddComponent<ParticleSystem>();
    // Two pieces stacked at heights 0 and 0.25 start kinematic with their colliders off, so as
    // built they neither fall under physics nor collide.
    for (int i = 0; i < 2; i++) {
      GameObject piece = Child("Piece", turretObject, 0, 0.25f * i, 0);
      piece.AddComponent<Rigidbody>().isKinematic = true;
      piece.AddComponent<BoxCollider>().enabled = false;
    }

    // FirstRoom is the only template open on all four sides; the platform, fan and lamp are its
    // children, so they are placed relative to the room.
    RoomTemplate first = Room("FirstRoom", RoomExit.North, RoomExit.East, RoomExit.South, RoomExit.West);
    GameObject platform = Child("Platform", first.gameObject, 5, 0, -5);
    MovingPlatform moving = platform.AddComponent<MovingPlatform>();
    moving.MoveSound = Sound(platform, "MoveSound");
    moving.MoveDirection = new Vector3(0, 3, 0);
    Child("Fan", first.gameObject, -5, 3, 5).AddComponent<Rotator>();
    GameObject lamp = Child("Lamp", first.gameObject, 0, 4, 0);
    lamp.AddComponent<Light>();
    lamp.AddComponent<LightFlicker>();

    // GuardedRoom's door marker sits at z = -9, 0.75 inside the gap in the wall at z = -9.75. It
    // sets DoorType Thin and keeps the default SpawnChance, while Crossing's, at x = 9, sets
    // SpawnChance and keeps the default DoorType.
    RoomTemplate guarded = Room("GuardedRoom", RoomExit.North, RoomExit.South);
    Child("EnemyAttach", guarded.gameObject, 0, 0.5f, 6);
    Child("Door", guarded.gameObject, 0, 0, -9).AddComponent<DoorMarker>().DoorType = DoorType.Thin;
    Child("Vase", guarded.gameObject, 3, 0, 0).AddComponent<VaseMarker>();
    Child("Exit", guarded.gameObject, -3, 0, 3).AddComponent<LevelExitMarker>();
    RoomTemplate crossing = Room("Crossing", RoomExit.North, RoomExit.East, RoomExit.West);
    Child("EnemyAttach", crossing.gameObject, 6, 0.5f, 0);
    Child("Door", crossing.gameObject, 9, 0, 0).AddComponent<DoorMarker>().SpawnChance = 0.5f;
    Child("Exit", crossing.gameObject, 3, 0, -3).AddComponent<LevelExitMarker>();
    // DeadEnd lists one exit and has no EnemyAttach or door marker, only an exit marker.
    RoomTemplate deadEnd = Room("DeadEnd", RoomExit.North);
    Child("Exit", deadEnd.gameObject, 0, 0, -5).AddComponent<LevelExitMarker>();

    // The door root is raised 1.5, so its 3 tall Frame spans heights 0 to 3 relative to the door's
    // parent; the frame's width of 4 matches the gap left in each room wall.
    GameObject door = new GameObject("Door", null, true);
    door.transform.localPosition = new Vector3(0, 1.5f, 0);
    Child("Frame", door, 0, 0, 0).transform.localScale = new Vector3(4, 3, 0.5f);
    // Both door cubes get the ParticleSystem of this one DoorBurst object, so they share a single
    // effect.
    GameObject burst = new GameObject("DoorBurst", null, true);
    burst.AddComponent<ParticleSystem>();
    for (int i = 0; i < 2; i++) {
      // The cubes sit at x = -0.5 and 0.5 inside the frame.
      GameObject cube = Child("DoorCube", door, i - 0.5f, 0, 0);
      cube.tag = "DoorCube";
      cube.AddComponent<Renderer>();
      cube.AddComponent<BoxCollider>();
      cube.AddComponent<DoorCube>().ExplodeFX = burst.GetComponent<ParticleSystem>();
    }
    // Door and vase are reached through Resources.Load by these paths, not through a script field.
    Resources.Register("Door", door);
    GameObject vase = new GameObject("Vase", null, true);
    vase.AddComponent<Rigidbody>().useGravity = false;
    vase.AddComponent<BoxCollider>();
    vase.AddComponent<Renderer>();
    Resources.Register("Vase", vase);

    GameObject exit = new GameObject("LevelExit");
    exit.transform.localScale = new Vector3(4, 4, 4);
    exit.AddComponent<BoxCollider>().isTrigger = true;
    exit.AddComponent<LevelExit>();
    new GameObject("CameraFade").AddComponent<CameraFade>().FadeTexture = new Texture2D();
    GameObject message = new GameObject("Message");
    message.AddComponent<Message>();
    message.AddComponent<Renderer>();
    new GameObject("Title").AddComponent<LevelTitle>().Title = levelName;
    new GameObject("Cursor").AddComponent<HideCursor>();

    WorldGenerator world = new GameObject("World").AddComponent<WorldGenerator>();
    world.FirstRoom = first;
    world.Rooms = new RoomTemplate[] { guarded, crossing };
    world.DeadEnds = new RoomTemplate[] { deadEnd };
    world.LevelExit = exit.transform;
    world.TurretPrefab = turret;
    world.WorldSizeX = 3;
    world.WorldSizeY = 3;
  }

  /// <summary>
  /// The position is local, so the child is moved, turned and scaled with its parent.
  /// </summary>
  static GameObject Child(string name, GameObject parent, float x, float y, float z) {
    GameObject child = new GameObject(name, parent.transform);
    child.transform.localPosition = new Vector3(x, y, z);
    return child;
  }

  /// <summary>
  /// Each sound gets its own child at the parent's origin, so an object with several sounds holds
  /// one AudioSource per child.
  /// </summary>
  static AudioSource Sound(GameObject parent, string name) {
    return Child(name, parent, 0, 0, 0).AddComponent<AudioSource>();
  }

  /// <summary>
  /// The walls do not depend on exits: every room gets a 4 wide gap in each of its four sides.
  /// </summary>
  static RoomTemplate Room(string name, params RoomExit[] exits) {
    GameObject room = new GameObject(name, null, true);
    RoomTemplate template = room.AddComponent<RoomTemplate>();
    template.Exits = exits;
    // The floor is 20 by 20 and 1 thick, lowered 0.5 so its top is at height 0 and its edges at
    // ±10.
    GameObject floor = Child("Floor", room, 0, -0.5f, 0);
    floor.transform.localScale = new Vector3(20, 1, 20);
    floor.AddComponent<BoxCollider>();
    // Side 0 lies at z = 9.75, side 1 at x = 9.75, side 2 at z = -9.75 and side 3 at x = -9.75. On
    // side 0, walls centred at x = -6 and 6, each 8 long, cover -10 to -2 and 2 to 10, leaving the
    // gap from -2 to 2. At 0.5 thick they span 9.5 to 10, inside the floor edge, and being 4 tall
    // they run from height 0 to 4.
    for (int side = 0; side < 4; side++) {
      for (int end = -1; end <= 1; end += 2) {
        GameObject wall = Child("Wall", room, 0, 0, 0);
        wall.transform.localRotation = Quaternion.Euler(0, 90 * side, 0);
        // The offset is turned by the wall's own rotation, so the layout measured on side 0 is
        // carried round to the other sides.
        wall.transform.localPosition = wall.transform.localRotation * new Vector3(6 * end, 2, 9.75f);
        wall.transform.localScale = new Vector3(8, 4, 0.5f);
        wall.AddComponent<BoxCollider>();
      }
    }
    return template;
  }
}
