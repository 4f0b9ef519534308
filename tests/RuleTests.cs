/*
 * The rules that the jobs rest on: easing and lerping, text wrapping, shuffling under a seed,
 * health's bounds, and the checks that keep an empty title, text or door chance from showing.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

public class RuleTests {
  [Fact]
  public void EachEasingRunsFromItsStartToItsEndAlongItsOwnCurveAndALerperIsDoneOnTime() {
    // Each member of EasingType is run, so a newly added easing is covered without changing this
    // test.
    EasingType[] types = (EasingType[])Enum.GetValues(typeof(EasingType));
    foreach (EasingType type in types) {
      var lerper = new Lerper(type);
      Assert.True(lerper.done);
      Assert.Equal(0, lerper.value);
      // Begin sets the value to the start at once, before any Update runs.
      lerper.Begin(2, 4, 0.5f);
      Assert.Equal(2, lerper.value, 3);
      // The test expects a half-second run to end on the thirtieth Update and not one earlier.
      for (int frame = 0; frame < 29; frame++) {
        lerper.Update();
      }
      Assert.False(lerper.done);
      lerper.Update();
      Assert.True(lerper.done);
      Assert.Equal(4, lerper.value, 3);
    }
    // Every easing is stopped at the same point mid-run; the rounded values must all differ, so no
    // two easings share a curve there.
    Assert.Equal(types.Length, types.Select(type => { var l = new Lerper(type); l.Begin(0, 1, 1); for (int i = 0; i < 18; i++) l.Update(); return Math.Round(l.value, 3); }).Distinct().Count());
    // Back must overshoot, going below 0 early in easeIn and above 1 late in easeOut.
    Assert.True(Easing.Back.easeIn(0.2f) < 0 && Easing.Back.easeOut(0.8f) > 1);
  }

  [Fact]
  public void LineWrapBreaksAtSpacesWithinTheWidthAndKeepsAnEmptyTextEmpty() {
    Assert.Equal("one two\nthree four", "one two three four".LineWrap(10, false));
    Assert.Equal("", "".LineWrap(20, false));
    // With false, a word longer than the width stays whole on its own line; with true it is cut
    // into chunks of eight characters.
    Assert.Equal("a\nwordlongerthanaline", "a wordlongerthanaline".LineWrap(8, false));
    Assert.Equal("a\nwordlong\nerthanal\nine", "a wordlongerthanaline".LineWrap(8, true));
  }

  [Fact]
  public void ShuffleKeepsEveryItemAndRepeatsUnderOneSeed() {
    int[] array = Enumerable.Range(0, 20).ToArray();
    var list = Enumerable.Range(0, 20).ToList();
    // The same seed goes in before each shuffle, so the array and the list must end in the same
    // order.
    Random.seed = 9;
    array.Shuffle();
    Random.seed = 9;
    list.Shuffle();
    Assert.Equal(array, list);
    Assert.NotEqual(Enumerable.Range(0, 20), array);
    // Sorting must give back 0 to 19, so no item is lost or repeated.
    Assert.Equal(Enumerable.Range(0, 20), array.OrderBy(i => i));
  }

  [Fact]
  public void HealthIsHeldWithinZeroToAHundred() {
    CharacterHealth health = new GameObject("Health").AddComponent<CharacterHealth>();
    health.health = 150;
    Assert.Equal(100, health.health);
    health.health = -5;
    Assert.Equal(0, health.health);
  }

  [Fact]
  public void AnEmptyTitleOrTextShowsNothingAndANoChanceDoorNeverAppears() {
    Game.Load("");
    DoorMarker marker = new GameObject("Marker").AddComponent<DoorMarker>();
    marker.SpawnChance = 0;
    // The marker sits at x 100, so any door spawned from it would pass the check below.
    marker.transform.position = new Vector3(100, 0, 100);
    Game.Run(0.5f);
    Message message = Game.All<Message>()[0];
    Assert.Equal("", message.GetComponent<TextMesh>().text);
    Assert.Equal(0, message.renderer.material.color.a);
    Assert.DoesNotContain(Game.All<DoorCube>(), c => c.transform.position.x > 99);
  }
}
