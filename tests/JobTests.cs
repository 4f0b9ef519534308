/*
 * One short test for each job of shared/jobs.md, through the scripts as the example's level joins
 * them, or in a few lines of scene for the scripts that the level lacks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Every test except the first begins with Game.Load, optionally with a seed. It then drives time
/// with Game.Run, which takes seconds, and feeds input through Input.Held and Game.Press. The
/// assertions check the state the scripts leave behind after those spans of time.
/// </summary>
public class JobTests {
  [Fact]
  public void StartRunsTheLevelOnTypedInputAndPrintsTheScreen() {
    // The console writer is saved and restored in the finally block, so a failure inside Main
    // still returns output to the real console. Input is "Fire1" followed by an empty line.
    TextWriter console = Console.Out;
    var output = new StringWriter();
    Console.SetOut(output);
    Console.SetIn(new StringReader("Fire1\n\n"));
    try {
      Program.Main(new[] { "7" });
    } finally {
      Console.SetOut(console);
    }
    // The expected text is matched literally, including the double space before "seed".
    Assert.Contains("Generating Level with  seed: 7", output.ToString());
    Assert.Contains("1.0s Level1: player at (20.0, 1.0, 20.0), health 100, armed, 1 live bullets", output.ToString());
  }

  [Fact]
  public void WorldIsAGridOfTurnedRoomsRingedByDeadEndsAndItsSeedRepeatsIt() {
    Game.Load(seed: 3);
    RoomTemplate[] rooms = Game.All<RoomTemplate>();
    // The level must hold 21 rooms, 12 of which are named DeadEnd (checked below), leaving 9 other
    // rooms.
    Assert.Equal(9 + 12, rooms.Length);
    // Each room's yaw modulo 90 must be 0 to two decimals, so every room is turned by a whole
    // number of quarter turns.
    Assert.All(rooms, r => Assert.Equal(0, r.transform.eulerAngles.y % 90, 2));
    Assert.Equal("FirstRoom", rooms.Single(r => r.transform.position.x == 20 && r.transform.position.z == 20).name);
    Assert.Equal(90, rooms.Single(r => r.transform.position.x == -20 && r.transform.position.z == 20).transform.eulerAngles.y, 2);
    Assert.Equal(12, rooms.Count(r => r.name == "DeadEnd"));
    Assert.Equal(20, Game.Player.position.z);
    Assert.True(Game.Player.position.y > 4.9f);
    // Enumerating a Transform yields only its direct children. Turrets must therefore match the
    // count of EnemyAttach children directly under each room.
    Assert.Equal(rooms.Sum(r => r.transform.Cast<Transform>().Count(c => c.name == "EnemyAttach")), Game.All<Turret>().Length);
    // The exit must stand at the marker furthest from the player's start, compared to three
    // decimals.
    float furthest = Game.All<LevelExitMarker>().Max(m => Vector3.Distance(m.transform.position, Game.Player.position));
    Assert.Equal(furthest, Vector3.Distance(Game.All<LevelExit>()[0].transform.position, Game.Player.position), 3);

    // The layout string joins each room's name, position and rotation in enumeration order.
    // Reloading seed 3 must reproduce it exactly, so the same seed always yields the same rooms in
    // the same order.
    Func<string> layout = () => string.Join(";", Game.All<RoomTemplate>().Select(r => r.name + r.transform.position + r.transform.eulerAngles));
    string first = layout();
    Game.Load(seed: 3);
    Assert.Equal(first, layout());
  }

  [Fact]
  public void Fire1PutsABulletAtTheGunTipPushedWhereTheEyeLooksAtRateOfFire() {
    Game.Load();
    Gun gun = Game.Gun;
    // Fire1 is held for every following Run call, so the gun keeps trying to fire.
    Input.Held["Fire1"] = 1;
    Game.Run(1 / 60f);
    Bullet bullet = Game.All<Bullet>().Single();
    Assert.Equal(gun.GunTip.position, bullet.transform.position);
    Assert.Equal(20, bullet.rigidbody.velocity.magnitude, 3);
    // A dot product above 0.95 keeps the bullet within about 18 degrees of the eye's forward
    // direction.
    Assert.True(Vector3.Dot(bullet.rigidbody.velocity.normalized, gun.Eyeball.TransformDirection(Vector3.forward)) > 0.95f);
    Assert.True(gun.audio.isPlaying);
    Game.Run(1 / 60f);
    // One frame after firing, the gun's local z has fallen below 0.3, which is the recoil.
    Assert.True(gun.transform.localPosition.z < 0.3f);
    // By now about 1.93 s have passed since the first shot and no second bullet exists. After 0.2
    // s more (about 2.13 s) there are two. The refire interval therefore lies between those times.
    Game.Run(1.9f);
    Assert.Single(Game.All<Bullet>());
    Game.Run(0.2f);
    Assert.Equal(2, Game.All<Bullet>().Length);
  }

  [Fact]
  public void Fire2LowersTheGunSoNothingAimsOrFiresDamageIsQuarteredAndHealthReturns() {
    Game.Load();
    Gun gun = Game.Gun;
    PlayerHealth health = Game.Player.GetComponent<PlayerHealth>();
    Game.Press("Fire2");
    Input.Held["Fire1"] = 1;
    // Fire1 is still held during the lowered span, so the empty bullet list shows that lowering
    // also blocks firing.
    Game.Run(0.6f);
    Assert.False(gun.armed);
    Assert.Equal(-1, gun.ShieldEffect.threshhold, 3);
    Assert.DoesNotContain(GUI.Drawn, d => d.texture == gun.ReticuleTexture);
    Assert.Empty(Game.All<Bullet>());
    // 40 damage taken while lowered costs only 10 points, a quarter, leaving 90.
    health.TakeDamage(40);
    Assert.Equal(90, health.health, 3);
    Game.Run(1);
    // One second later health reads 93 to one decimal, so it recovers about 3 points per second.
    Assert.Equal(93, health.health, 1);
    // Held input is cleared before the second Fire2 press, which raises the gun and brings back
    // the reticule after 0.6 s.
    Input.Held.Clear();
    Game.Press("Fire2");
    Game.Run(0.6f);
    Assert.Contains(GUI.Drawn, d => d.texture == gun.ReticuleTexture);
  }

  [Fact]
  public void ABulletSwellsRedBouncesAndItsBurstHurtsThePlayerAndBlowsATurretApart() {
    Game.Load();
    Vector3 player = Game.Player.position;
    Turret turret = Game.All<Turret>()[0];
    turret.enabled = true;
    // The turret sits 1.5 units ahead of the player in z. The striking bullet is placed on it at
    // double scale.
    turret.transform.position = player + new Vector3(0, 0, 1.5f);
    Bullet striking = Game.Bullet(turret.transform.position);
    striking.transform.localScale = new Vector3(2, 2, 2);
    // The second bullet starts far from both player and turret, so it only bounces and swells.
    Bullet swelling = Game.Bullet(new Vector3(40, 0, 40));
    Game.Run(1 / 60f);
    // Expected health is 100 − 200/3 ≈ 33.33, compared to two decimals.
    Assert.Equal(100 - 200 / 3f, Game.Player.GetComponent<PlayerHealth>().health, 2);
    Assert.False(turret.collider.enabled);
    // A blown-apart turret has no enabled collider, and every child rigidbody is released to
    // physics.
    Assert.All(turret.GetComponentsInChildren<Rigidbody>(), piece => Assert.False(piece.isKinematic));
    Assert.False(striking.renderer.enabled);
    Assert.True(swelling.BounceSound.isPlaying);
    Game.Run(2);
    // Two seconds later the swelling bullet has grown past 0.8 scale, lost green (turning red) and
    // grown louder.
    Assert.True(swelling.transform.localScale.x > 0.8f && swelling.renderer.material.color.g < 0.6f && swelling.audio.volume > 0.5f);
    Game.Run(3);
    // UnityEngine.Object converts to false once destroyed, so this asserts the striking bullet is
    // gone.
    Assert.False(striking);
    Assert.False(swelling.renderer.enabled);
  }

  [Fact]
  public void ATurretTakesThePlayerInSightAndShootsHim() {
    Game.Load();
    Turret turret = Game.All<Turret>()[0];
    turret.enabled = true;
    // The turret stands 5 units ahead in z and is yawed 180 degrees, so it faces back toward the
    // player.
    turret.transform.position = Game.Player.position + new Vector3(0, 0, 5);
    turret.transform.rotation = Quaternion.Euler(0, 180, 0);
    Game.Run(0.5f);
    Assert.Equal(Game.Player, turret.m_target);
    Assert.True(!turret.PatrolSound.isPlaying && turret.ShootSound.isPlaying);
    // Health must be a multiple of 20 and below 100, so each hit removes 20 points.
    Assert.Equal(0, Game.Player.GetComponent<PlayerHealth>().health % 20);
    Assert.True(Game.Player.GetComponent<PlayerHealth>().health < 100);
    // A vase spawned one unit in front of the muzzle becomes the next thing fired at. Its
    // resulting speed must fall between 0.5 and 2.5.
    Transform vase = ((GameObject)Object.Instantiate(Resources.Load("Vase"), turret.Muzzle.TransformPoint(Vector3.forward), Quaternion.identity)).transform;
    Game.Run(0.3f);
    Assert.Equal(vase.collider, turret.LastFiredAt);
    Assert.InRange(vase.rigidbody.velocity.magnitude, 0.5f, 2.5f);
  }

  [Fact]
  public void DamageHurtsFlashesDarkensTheViewAndShortensTheHealthBar() {
    Game.Load();
    PlayerHealth health = Game.Player.GetComponent<PlayerHealth>();
    Vignetting view = Game.Player.GetComponentInChildren<Vignetting>();
    health.TakeDamage(25);
    Game.Run(1 / 60f);
    Assert.Equal(75, health.health);
    Assert.True(health.HurtSound.isPlaying);
    // Vignetting intensity 3 and chromatic aberration above 10 are expected one frame after the
    // hit.
    Assert.Equal(3, view.intensity, 3);
    Assert.True(view.chromaticAberration > 10);
    // At 75 health, the drawn foreground bar must be 150 wide.
    Assert.Contains(GUI.Drawn, d => d.texture == health.healthBarForeground && d.rect.width == 150);
  }

  [Fact]
  public void ABlastPushesThePlayerUpNeverDownAndTheImpactFades() {
    Game.Load();
    Vector3 start = Game.Player.position;
    // The impact direction points down and sideways. The assertion that the player rose anyway
    // shows the downward part is not applied as downward motion.
    Game.Player.GetComponent<CharacterImpactReceiver>().AddImpact(new Vector3(1, -1, 0), 30);
    Game.Run(0.1f);
    Assert.True(Game.Player.position.x > start.x + 0.5f && Game.Player.position.y > start.y + 0.3f);
    Game.Run(2);
    // After 2.1 s the x position must stay fixed to three decimals over a further 0.5 s, so the
    // impact has faded out.
    float x = Game.Player.position.x;
    Game.Run(0.5f);
    Assert.Equal(x, Game.Player.position.x, 3);
  }

  [Fact]
  public void AtNoHealthTheViewRollsTheScreenFadesAndTheSameLevelReloads() {
    Game.Load(seed: 5);
    Transform player = Game.Player;
    Input.Held["Vertical"] = 1;
    Game.Run(1);
    // Holding Vertical for a second brings the moving sound to volume 0.6.
    Assert.Equal(0.6f, player.GetComponent<Player>().MovingSound.volume, 2);
    player.GetComponent<PlayerHealth>().health = 0;
    Game.Run(0.6f);
    Assert.False(player.GetComponent<FPSInputController>().enabled);
    // The dying player's view is rolled 90 degrees about z.
    Assert.Equal(90, player.eulerAngles.z, 1);
    Game.Run(0.5f);
    Assert.True(Game.Fade > 0.4f);
    Game.Run(0.6f);
    // The destroyed player object compares false once Level1 reloads. The saved seed stays 5, so
    // the same layout returns.
    Assert.False(player);
    Assert.Equal("Level1", Application.loadedLevelName);
    Assert.Equal(5, PlayerPrefs.GetInt("Seed"));
  }

  [Fact]
  public void ThePlayerAtTheExitFadesOutLosesInputAndTheNextLevelLoadsWithANewSeed() {
    Game.Load(seed: 5);
    Transform player = Game.Player;
    // The player is placed one unit above the exit.
    player.position = Game.All<LevelExit>()[0].transform.position + Vector3.up;
    Game.Run(0.5f);
    Assert.False(player.GetComponent<FPSInputController>().enabled);
    Assert.True(Game.Fade > 0.4f);
    Game.Run(0.6f);
    Assert.Equal("StripeWorld", Application.loadedLevelName);
    // Only the exit path changes the stored seed; the death path above keeps it.
    Assert.NotEqual(5, PlayerPrefs.GetInt("Seed"));
  }

  [Fact]
  public void ADoorAppearsAtItsMarkerHalfWideWhenThinAndItsCubesShimmerAndBurst() {
    Game.Load();
    DoorMarker marker = new GameObject("Marker").AddComponent<DoorMarker>();
    marker.DoorType = DoorType.Thin;
    // The marker is far from the level so the door's cubes can be picked out by x between 99 and
    // 101.
    marker.transform.position = new Vector3(100, 0, 100);
    Game.Run(2 / 60f);
    DoorCube cube = Game.All<DoorCube>().First(c => c.transform.position.x < 101 && c.transform.position.x > 99);
    Assert.Equal(1.5f, cube.transform.position.y);
    // A thin door's frame has x scale 2.
    Assert.Equal(2, cube.transform.parent.Find("Frame").localScale.x);
    Vector2 offset = cube.renderer.material.mainTextureOffset;
    Game.Bullet(cube.transform.position);
    Game.Run(2 / 60f);
    // The bullet hit must change the cube's texture offset, which is the shimmer, and hide the
    // cube.
    Assert.NotEqual(offset, cube.renderer.material.mainTextureOffset);
    Assert.False(cube.renderer.enabled || cube.collider.enabled);
  }

  [Fact]
  public void AVaseStandsAtEachMarker() {
    Game.Load();
    Game.Run(1 / 60f);
    Vector3[] vases = Game.All<Rigidbody>().Where(b => b.name == "Vase").Select(v => v.transform.position).ToArray();
    Assert.NotEmpty(vases);
    // Assert.Equal on sequences compares in order, so vases must be found in the same order as
    // their markers.
    Assert.Equal(Game.All<VaseMarker>().Select(m => m.transform.position), vases);
  }

  [Fact]
  public void TheTitleShowsForTenSecondsAndATutorialTriggerTypesItsMessageOnce() {
    Game.Load();
    Message message = Game.All<Message>()[0];
    TextMesh text = message.GetComponent<TextMesh>();
    Game.Run(0.5f);
    Assert.Equal("Level1", text.text);
    // The title is fully opaque at 0.5 s and fully transparent by 10.5 s.
    Assert.Equal(1, message.renderer.material.color.a);
    Game.Run(10);
    Assert.Equal(0, message.renderer.material.color.a);
    TutorialTrigger tutorial = Game.Trigger().AddComponent<TutorialTrigger>();
    tutorial.TutorialMessage = "Hold Fire2 to lower the gun and let the shield recover";
    tutorial.Display = message;
    Game.Run(1 / 60f);
    // After one frame only seven characters have been typed. Half a second later the whole message
    // shows.
    Assert.Equal("Hold Fi", text.text);
    Game.Run(0.5f);
    Assert.Equal(tutorial.TutorialMessage.Length, text.text.Length);
    // The disabled collider keeps the trigger from firing a second time.
    Assert.False(tutorial.collider.enabled);
  }

  [Fact]
  public void AStoryShowsEachMessageOnFire1ThenFadesIntoTheTutorial() {
    Game.Load();
    TextMesh text = Game.All<TextMesh>()[0];
    GameObject trigger = Game.Trigger();
    MessageList story = trigger.AddComponent<MessageList>();
    story.Messages = new[] { "Once upon a time.", "The end." };
    story.Display = text.GetComponent<Message>();
    story.ContinueRenderer = trigger.AddComponent<Renderer>();
    Game.Run(0.2f);
    Assert.Equal("Once upon a time.", text.text);
    // The continue renderer is shown while a message waits for Fire1.
    Assert.True(story.ContinueRenderer.enabled);
    Game.Press("Fire1");
    Game.Run(0.2f);
    Assert.Equal("The end.", text.text);
    Game.Press("Fire1");
    Game.Run(1);
    // After the last Fire1, the screen is over 90% faded within a second, then the Tutorial level
    // loads.
    Assert.True(Game.Fade > 0.9f);
    Game.Run(0.2f);
    Assert.Equal("Tutorial", Application.loadedLevelName);
  }

  [Fact]
  public void EnteringTheGunOffTriggerTakesTheGunAndHealthOnce() {
    Game.Load();
    DisableGunTrigger gunOff = Game.Trigger().AddComponent<DisableGunTrigger>();
    gunOff.Gun = Game.Gun.gameObject;
    gunOff.Health = Game.Player.GetComponent<PlayerHealth>();
    Game.Run(1 / 60f);
    Input.Held["Fire1"] = 1;
    Game.Run(0.5f);
    // Fire1 is held for 0.5 s after entering the trigger and no bullet appears, so the gun is
    // taken.
    Assert.Empty(Game.All<Bullet>());
    Assert.False(gunOff.Health.enabled || gunOff.collider.enabled);
  }

  [Fact]
  public void ReplayStartsLevel1WithANewSeedOnYAndQuitsOnN() {
    Game.Load(seed: 5);
    Transform player = Game.Player;
    new GameObject("Replay").AddComponent<ReplayGame>();
    Game.Press("y");
    // Pressing y reloads at once, without any Run call.
    Assert.False(player);
    Assert.NotEqual(5, PlayerPrefs.GetInt("Seed"));
    new GameObject("Replay").AddComponent<ReplayGame>();
    Game.Press("n");
    Assert.True(Application.HasQuit);
    // HasQuit is reset so later tests do not see a quit state.
    Application.HasQuit = false;
  }

  [Fact]
  public void FadeOutDarkensTheScreenOverItsDuration() {
    Game.Load();
    Assert.Equal(0, Game.Fade);
    CameraFade.instance.FadeOut(2);
    Game.Run(1);
    // Fading over 2 s gives 0.5 at 1 s and 1 at 2 s, which is linear.
    Assert.Equal(0.5f, Game.Fade, 2);
    Game.Run(1);
    Assert.Equal(1, Game.Fade, 3);
  }

  [Fact]
  public void APlatformGlidesThereAndBackEasingInAndOutWithSoundNearThePlayer() {
    Game.Load();
    MovingPlatform platform = Game.All<MovingPlatform>()[0];
    float start = platform.transform.localPosition.y;
    Game.Run(0.5f);
    float quarter = platform.transform.localPosition.y - start;
    // After 0.5 s the platform has risen less than 0.1, so motion starts slowly.
    Assert.True(quarter > 0 && quarter < 0.1f);
    Game.Run(1.6f);
    // At 2.1 s the platform is 3 above its start. At 4.1 s it is back at its start.
    Assert.Equal(3, platform.transform.localPosition.y - start, 2);
    Assert.True(platform.MoveSound.isPlaying);
    Game.Run(2);
    Assert.Equal(0, platform.transform.localPosition.y - start, 2);
  }

  [Fact]
  public void FansSpinLightsFlickerTreadsRunWithGroundSpeedAndTheCursorHides() {
    Game.Load();
    Light lamp = Game.All<Light>()[0];
    Game.Run(1);
    float[] intensities = Enumerable.Range(0, 60).Select(i => { Game.Run(1 / 60f); return lamp.intensity; }).ToArray();
    // Over 60 frames the light stays between 1 and 6.2 and takes more than 30 distinct values.
    Assert.All(intensities, i => Assert.InRange(i, 1, 6.2f));
    Assert.True(intensities.Distinct().Count() > 30);
    // After 2 s of running, the first rotator's yaw reads 20 degrees.
    Assert.Equal(20, Game.All<Rotator>()[0].transform.eulerAngles.y, 0);
    AnimationState tread = Game.Player.GetComponentInChildren<Animation>()["Tread"];
    float standing = tread.time;
    Input.Held["Vertical"] = 1;
    Game.Run(0.5f);
    // With Vertical held, the tread animation time advances by more than 10 in half a second.
    Assert.True(tread.time > standing + 10);
    Assert.False(Screen.showCursor);
  }
}
