/*
 * xUnit tests that build small scenes with inherited helpers, step a simulated engine clock with
 * Engine.Run and Engine.Frame, and then assert on the resulting state of the player's gaze, doors,
 * items, movement, menus and subtitles. Each test creates its own objects and reads the shared
 * player, look, move, underline and reticle fields set up by the base class. Most tests advance at
 * least one frame after building objects and before pressing keys or calling actions, so component
 * setup has run first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths the jobs rest on.
/// </summary>
public class RuleTests : Level
{
    [Fact]
    public void LockedObjectShowsTheUnlockTextOnlyWhileTheItemIsHeld()
    {
        Player();
        Interactable chest = Box("Chest", new Vector3(0, 1.6f, 2), "Interactable").AddComponent<Interactable>();
        (chest.descriptionText, chest.unlockTxt, chest.itemName, chest.locked) = ("Locked", "Open", "Key", true);
        // Without the key, the chest shows its description text and the reticle turns red.
        Engine.Run(0.5f);
        Assert.Equal(("Locked", Red), (underline.text, reticle.color));
        // The key only counts once it is a child of the player's Items object. Looking away and
        // back makes the chest be recognized again, so the text is re-read and now shows the
        // unlock text in green.
        Child("Key", player.transform.Find("Items").gameObject);
        Turn(180);
        Turn(0);
        Assert.Equal(("Open", Green), (underline.text, reticle.color));
    }

    [Fact]
    public void InteractablesCountWithinRayDistanceAndEnemiesWithinEnemyDistance()
    {
        Player();
        GameObject far = Box("Far", new Vector3(0, 1.6f, 4), "Interactable");
        far.AddComponent<Interactable>();
        Engine.Run(0.1f);
        Assert.Null(look.lastRecognized);
        Object.Destroy(far);
        // The box at z 4 is out of reach. An enemy at z 19 is recognized and the same enemy at z
        // 22 is not, which puts the enemy distance between those two values.
        GameObject enemy = Box("Enemy", new Vector3(0, 1.6f, 19), "Enemy");
        enemy.layer = 8;
        Engine.Run(0.1f);
        Assert.Equal(enemy, look.lastRecognized);
        enemy.transform.position = new Vector3(0, 1.6f, 22);
        Engine.Run(0.1f);
        Assert.Null(look.lastRecognized);
    }

    [Fact]
    public void LockedDoorNeedsTheItemInItemsUsesItUpAndUnlocksWithoutOpening()
    {
        Player();
        Door door = Door();
        (door.locked, door.itemName) = (true, "Key");
        door.removeObjectonUnlock = new GameObject("Chain");
        // A key parented somewhere other than Items does not unlock the door, and neither does a
        // key with no parent.
        GameObject loose = Child("Key", new GameObject("Shelf"));
        AudioSource audio = door.GetComponent<AudioSource>();
        Engine.Run(0.1f);
        Press(KeyCode.E);
        Assert.Equal(door.doorLockedSound, audio.played.Last());
        loose.transform.SetParent(null);
        Press(KeyCode.E);
        // Exactly two sounds have played, both the locked sound, so refused presses change nothing
        // else.
        Assert.Equal(new[] { door.doorLockedSound, door.doorLockedSound }, audio.played);
        Object.Destroy(loose);
        // Unity destroys objects at the end of the frame, so this frame clears the loose key
        // before a second object named Key is created.
        Engine.Frame();
        GameObject held = Child("Key", player.transform.Find("Items").gameObject);
        Press(KeyCode.E, 1);
        Assert.Equal(door.doorUnlockSound, audio.played.Last());
        Assert.Equal((false, false), (door.locked, door.doorStatus));
        // Unity's bool conversion is false for destroyed objects, which shows the held key and the
        // chain were destroyed. The door ends unlocked but still closed.
        Assert.False(held);
        Assert.False(door.removeObjectonUnlock);
    }

    [Fact]
    public void DoorPressedWhileSwingingDoesNotStartASecondSwing()
    {
        Door door = Door();
        Engine.Frame();
        door.Action();
        Engine.Run(0.05f);
        // The second Action comes mid-swing. After 1.5 s the door is open, so the second call
        // neither reversed nor restarted the first swing.
        door.Action();
        Engine.Run(1.5f);
        Assert.True(door.doorStatus);
    }

    [Fact]
    public void ScriptsWithoutWhatTheyNeedRemoveThemselves()
    {
        GameObject bare = new GameObject("Key");
        bare.AddComponent<Item>();
        Door door = Door();
        door.gameObject.isStatic = true;
        GameObject player = new GameObject("Player");
        Child("Eye", player).AddComponent<Interactions>();
        // After one frame, the Item component is removed but its object survives, the static
        // door's object is destroyed, and the Eye child is gone from the player.
        Engine.Frame();
        Assert.Null(bare.GetComponent<Item>());
        Assert.True(bare);
        Assert.False(door);
        Assert.Null(player.transform.Find("Eye"));
    }

    [Fact]
    public void NoPickupModeIgnoresPickupablesAndADropIsRefusedForAWhile()
    {
        Player();
        Interactable box = Pickupable(1.5f);
        (box.descriptionText, look.noPickupMode) = ("Box", true);
        Engine.Run(0.1f);
        // With noPickupMode on, pressing E leaves the box unparented and no text is shown for it.
        Press(KeyCode.E);
        Assert.Null(box.transform.parent);
        Assert.Null(underline.text);

        look.noPickupMode = false;
        Turn(180);
        Turn(0);
        Press(KeyCode.E);
        // The first press picks the box up. The immediate second press is refused, so the box
        // stays under carrySpot.
        Press(KeyCode.E);
        Assert.Equal("carrySpot", box.transform.parent.name);
    }

    [Fact]
    public void GazeClickIsCancelledByLookingAwayAndItsWaitFollowsThePauseSpeed()
    {
        Player();
        look.VRAutoClick = true;
        Key("Key", 1.5f);
        Engine.Run(1);
        Turn(180);
        // After looking away, one second of renewed gaze is not enough to pick up the key.
        Turn(0, 1);
        Transform items = player.transform.Find("Items");
        Assert.Null(items.Find("Key"));
        look.ModSpeedForPause();
        Turn(180);
        // With the pause speed, a tenth of a second is enough. Back at game speed, one second
        // again is not.
        Turn(0, 0.1f);
        Assert.NotNull(items.Find("Key"));
        look.ModSpeedForGame();
        Key("Key2", 1.5f);
        Engine.Run(1);
        Assert.Null(items.Find("Key2"));
        // A key off to the side at x 1.5 is not picked up during a half-second turn toward it.
        Key("Side", 0).transform.position = new Vector3(1.5f, 1.6f, 0);
        Turn(90, 0.5f);
        Assert.Null(items.Find("Side"));
    }

    [Fact]
    public void AutowalkStopsOnRecognizingAndResumesOnDropWhenWanted()
    {
        Player();
        look.VRMode = true;
        player.AddComponent<VRAutowalk>();
        Pickupable(2.5f);
        Turn(180);
        Press(KeyCode.Mouse0);
        Turn(0);
        float z = player.transform.position.z;
        Engine.Run(0.3f);
        // Recognizing the pickupable stops the autowalk, so z is unchanged while it is picked up.
        // Dropping it lets walking resume by more than 0.3 units.
        Press(KeyCode.E, 1);
        Assert.Equal(z, player.transform.position.z);
        Press(KeyCode.E, 0.3f);
        Assert.True(player.transform.position.z > z + 0.3f);
    }

    [Fact]
    public void ControllerMovementRules()
    {
        Player();
        Engine.Run(0.1f);
        // Holds the keys for 0.5 s, releases them, then runs 0.1 s more, and returns the whole
        // displacement including that settling time.
        Vector3 Walk(params KeyCode[] keys)
        {
            Vector3 start = player.transform.position;
            foreach (KeyCode key in keys)
                Engine.Press(key);
            Engine.Run(0.5f);
            foreach (KeyCode key in keys)
                Engine.Release(key);
            Engine.Run(0.1f);
            return player.transform.position - start;
        }
        Assert.Equal(0, Walk(KeyCode.W, KeyCode.S).magnitude, 3);
        // Opposite keys cancel out. Diagonal input moves no farther than about one unit, and shift
        // raises that to about 1.45.
        Assert.InRange(Walk(KeyCode.W, KeyCode.D).magnitude, 0.9f, 1f);
        Assert.InRange(Walk(KeyCode.W, KeyCode.LeftShift).magnitude, 1.4f, 1.5f);
        move.active = false;
        Assert.Equal(0, Walk(KeyCode.W).magnitude, 3);
        (move.active, move.useAxis, move.xAxis, move.xAxisInv) = (true, true, "Horizontal", true);
        Engine.SetAxis("Horizontal", 1);
        // With xAxisInv set, a positive axis value moves the player toward negative x.
        Assert.InRange(Walk().x, -1.2f, -1.1f);
        Engine.SetAxis("Horizontal", 0);
        player.transform.position = new Vector3(0, 10, 0);
        Engine.Run(0.1f);
        Engine.SetAxis("Horizontal", 1);
        // Raised to y 10, the player gets no horizontal movement from the axis.
        Assert.Equal(0, Walk().x, 3);
    }

    [Fact]
    public void StageTriggersActOnlyAtTheirStageOrRemoveThemselves()
    {
        Management man = new GameObject("Management") { tag = "Management" }.AddComponent<Management>();
        DoorTrigger trigger = new GameObject("DoorTrigger").AddComponent<DoorTrigger>();
        trigger.atStage = 1;
        LoadingRoom(-1);
        Box("Avatar", new Vector3(10, 1, 0), "Avatar");
        Engine.Run(0.1f);
        // The trigger waits for stage 1 while Management is at stage 0, so NextStage leaves the
        // stage at 0.
        trigger.NextStage();
        Assert.Equal(0, man.Stage);
        Engine.Run(0.6f);
        Assert.Null(GameObject.Find("LoadingRoom"));
        Assert.Equal(0, man.Stage);
    }

    [Fact]
    public void EndMenuShowsTheAdOnceAndNoneWithoutSettings()
    {
        Settings();
        EndMenu menu = Menu();
        Engine.Frame();
        menu.LoadEndMenu();
        menu.LoadEndMenu();
        menu.LoadEndMenu();
        // Three calls still show the ad only once.
        Assert.Equal(1, admob.Admob.Instance().shownCount);

        Engine.Reset();
        menu = Menu();
        Engine.Frame();
        menu.LoadEndMenu();
        // Without a Settings object, the pause canvas still opens but no ad is shown.
        Assert.True(menu.pauseCanvas.activeInHierarchy);
        Assert.Equal(0, admob.Admob.Instance().shownCount);
    }

    [Fact]
    public void InstantiationCreatesNoSecondSettingsObject()
    {
        new GameObject("Settings") { tag = "Settings" };
        new GameObject("Instantiation").AddComponent<Instantiation>().goSettings = Engine.Prefab(new GameObject("Settings") { tag = "Settings" });
        Engine.Frame();
        // Unity names instantiated copies with a "(Clone)" suffix, so no such object means the
        // prefab was never instantiated.
        Assert.Null(GameObject.Find("Settings(Clone)"));
    }

    [Fact]
    public void ANewSubtitleReplacesARunningOne()
    {
        Text text = new GameObject("Subtitle").AddComponent<Text>();
        Subtitle subtitle = text.gameObject.AddComponent<Subtitle>();
        Engine.Frame();
        subtitle.NewSubtitle("One");
        Engine.Run(2);
        subtitle.NewSubtitle("Two");
        // A new subtitle replaces the text at once and resets alpha to 0. It then fades back above
        // 0.8 within 2.5 s.
        Assert.Equal(("Two", 0f), (text.text, text.color.a));
        Engine.Run(2.5f);
        Assert.True(text.color.a > 0.8f);
    }
}
