/*
 * Each test builds a small scene with the Level helpers, advances the engine with Engine.Run,
 * Engine.Frame or Press, and then asserts on component fields, transforms and engine-wide values
 * such as Time.timeScale, the active scene and PlayerPrefs. Most tests that call Player first run
 * 0.1 seconds so the scripts can start and the camera can register what lies ahead before a key is
 * pressed. Positions are chosen against the geometry Player sets up. The camera sits 1.6 up, so
 * objects placed at y 1.6 lie straight along its view. An object is placed nearer than the
 * rayDistance of 3 when a test means to use it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// One test for each job the scripts offer, through the scripts joined as the game joins them.
/// </summary>
public class JobTests : Level
{
    [Fact]
    public void LookingAtAnInteractableShowsItsTextAndLookingAwayHidesIt()
    {
        Player();
        Box("Crate", new Vector3(0, 1.6f, 2), "Interactable").AddComponent<Interactable>().descriptionText = "Crate";
        // The crate is 2 ahead at camera height; a body yaw of 180 points the camera along -z,
        // away from it, so the text must start hidden.
        Turn(180);
        Assert.False(underline.enabled);
        Turn(0);
        Assert.True(underline.enabled);
        // Facing the crate, the underline shows its descriptionText and the reticle takes the
        // positiveColor that Player gives Interactions.
        Assert.Equal(("Crate", Green), (underline.text, reticle.color));
        Turn(180);
        Assert.False(underline.enabled);
        // Looking away returns the reticle to the idleColor of Interactions.
        Assert.Equal(look.idleColor, reticle.color);
    }

    [Fact]
    public void FireOnAnItemPutsItInItemsAndRemovesItAfterItsSound()
    {
        Player();
        GameObject key = Key("Key", 1.5f);
        Engine.Run(0.1f);
        // E is the btnFire1 that Player gives the controller.
        Press(KeyCode.E);
        Assert.False(key.GetComponent<Renderer>().enabled);
        Assert.NotNull(player.transform.Find("Items").Find("Key"));
        // The implicit bool of a UnityEngine object stays true until the object is destroyed, so
        // the key still exists, hidden, while a child named Key now sits under Items.
        Assert.True(key);
        // Waiting out the rest of the 0.5-second pickupSound set in Level.Key is what lets the key
        // be destroyed.
        Engine.Run(0.5f);
        Assert.False(key);
    }

    [Fact]
    public void FireOpensAClosedDoorAndClosesAnOpenOne()
    {
        Player();
        Door door = Door();
        Engine.Run(0.1f);
        // The press is held 1.5 seconds to give the door time to swing; the door is 2 ahead and
        // its collider covers the height of the camera ray.
        Press(KeyCode.E, 1.5f);
        Assert.True(door.doorStatus);
        // A half-degree margin on either side of doorOpenAngle 45 leaves room for float error in
        // the swing.
        Assert.InRange(door.transform.localEulerAngles.y, 44.5f, 45.5f);
        // Single also proves the open sound played exactly once, so a doubled trigger would fail
        // here.
        Assert.Equal(door.doorOpenSound, door.GetComponent<AudioSource>().played.Single());
        Press(KeyCode.E, 1.5f);
        Assert.False(door.doorStatus);
        // Closing is checked as an angle to identity rather than through Euler values, since a
        // rotation just below zero reads back near 360.
        Assert.True(Quaternion.Angle(door.transform.localRotation, Quaternion.identity) <= 0.5f);
    }

    [Fact]
    public void FireCarriesAPickupableSpinningAndDropsItBack()
    {
        Player();
        // TouchMovement is added so the test can check that carrying turns walking off and
        // dropping turns it back on.
        TouchMovement touch = player.AddComponent<TouchMovement>();
        Interactable box = Pickupable(1.5f);
        box.rotateOnPickup = true;
        Engine.Run(0.1f);
        Press(KeyCode.E, 1);
        // The carried box is parented to an object named carrySpot and sits at its origin.
        Assert.Equal("carrySpot", box.transform.parent.name);
        Assert.True(box.transform.localPosition.magnitude < 0.01f);
        Assert.False(touch.active);
        Quaternion before = box.transform.rotation;
        // With rotateOnPickup set, half a second of carrying must turn the box by more than 10
        // degrees.
        Engine.Run(0.5f);
        Assert.True(Quaternion.Angle(before, box.transform.rotation) > 10);
        Press(KeyCode.E, 1);
        Assert.Null(box.transform.parent);
        // After the second press the box has no parent and is back at (0, 1.6, 1.5), the spot it
        // was picked up from.
        Assert.True(Vector3.Distance(box.transform.position, new Vector3(0, 1.6f, 1.5f)) < 0.01f);
        Assert.True(touch.active);
    }

    [Fact]
    public void ActionWithNothingUsableInViewSwitchesTheFlashlight()
    {
        Player();
        Engine.Run(0.1f);
        // Action is called directly rather than through a key; with nothing in view, the first
        // call leaves the flashlight off.
        look.Action();
        Assert.False(flashlight.enabled);
        // The enemy is 5 ahead: past the rayDistance of 3 but inside the enemyDistance of 20.
        GameObject enemy = Box("Enemy", new Vector3(0, 1.6f, 5), "Enemy");
        enemy.layer = 8;
        // After running, the enemy on layer 8 is what Interactions reports as lastRecognized.
        Engine.Run(0.1f);
        Assert.Equal(enemy, look.lastRecognized);
        // A recognized enemy does not stop Action from switching the light, this time back on.
        look.Action();
        Assert.True(flashlight.enabled);
    }

    [Fact]
    public void TheControllersFireButtonDrivesInteractions()
    {
        // Without ControllerMovement, pressing E leaves the flashlight on; in the second half the
        // same press switches it off, as nothing usable is ahead.
        Player(controller: false);
        Engine.Run(0.1f);
        Press(KeyCode.E);
        Assert.True(flashlight.enabled);

        // Reset empties the first scene so the second player does not share the world with the
        // first.
        Engine.Reset();
        Player();
        Engine.Run(0.1f);
        Press(KeyCode.E);
        Assert.False(flashlight.enabled);
    }

    [Fact]
    public void GazeClickUsesTheLookedAtObjectAfterTheWait()
    {
        Player();
        look.VRAutoClick = true;
        Key("Key", 1.5f);
        // The key is 1.5 ahead and no key is pressed: at 1.1 seconds it is not yet collected, and
        // by 1.5 it is, so the gaze wait ends between those times.
        Engine.Run(1.1f);
        Assert.Null(player.transform.Find("Items").Find("Key"));
        Engine.Run(0.4f);
        Assert.NotNull(player.transform.Find("Items").Find("Key"));
    }

    [Fact]
    public void AutowalkButtonStartsAndStopsWalkingAlongTheView()
    {
        Player();
        // Mouse0 toggles walking rather than being held; VRMode is set before the autowalk script
        // runs.
        look.VRMode = true;
        VRAutowalk walk = player.AddComponent<VRAutowalk>();
        Engine.Run(0.1f);
        Press(KeyCode.Mouse0, 1);
        float z = player.transform.position.z;
        // The first one-second press moves the body 1.3 to 1.6 along +z, the direction of the
        // view.
        Assert.InRange(z, 1.3f, 1.6f);
        Assert.True(walk.moveForward);
        Press(KeyCode.Mouse0, 1);
        // The second press, also held one second, may add at most 0.05 before walking stops.
        Assert.InRange(player.transform.position.z, z, z + 0.05f);
        Assert.False(walk.moveForward);
    }

    [Fact]
    public void AFingerOnTheScreenWalksAlongTheViewUntilSomethingIsCarried()
    {
        Player();
        player.AddComponent<TouchMovement>();
        Interactable box = Pickupable(3);
        Engine.SetTouchCount(1);
        Engine.Run(0.5f);
        // Half a second of touch walking gives 0.6 to 0.8, which leaves the box at z 3 about 2.3
        // ahead, inside the rayDistance of 3, so E can then pick it up.
        Assert.InRange(player.transform.position.z, 0.6f, 0.8f);
        Press(KeyCode.E);
        float z = player.transform.position.z;
        Engine.Run(0.5f);
        // Once the box is carried, further touch time must not move the player at all.
        Assert.Equal(z, player.transform.position.z);
        Assert.Equal("carrySpot", box.transform.parent.name);
    }

    [Fact]
    public void KeysWalkAlongTheCamerasLevelView()
    {
        Player();
        // Pitch 30 and yaw 90 point the camera upward and along +x; W must move the body along +x
        // only, with no rise from the pitch.
        look.transform.localRotation = Quaternion.Euler(30, 90, 0);
        Engine.Run(0.1f);
        Press(KeyCode.W, 1);
        Vector3 p = player.transform.position;
        // One second of W gives 1.8 to 1.95 along x.
        Assert.InRange(p.x, 1.8f, 1.95f);
        Assert.InRange(p.z, -0.01f, 0.01f);
        Assert.Equal(0, p.y, 3);
    }

    [Fact]
    public void StagesAdvanceThroughTriggersAndAreSaved()
    {
        Management man = new GameObject("Management") { tag = "Management" }.AddComponent<Management>();
        // Three stage objects; after each change only the current stage may be active.
        man.stages = new[] { new GameObject("Stage0"), new GameObject("Stage1"), new GameObject("Stage2") };
        DoorTrigger trigger = new GameObject("DoorTrigger").AddComponent<DoorTrigger>();
        Text text = LoadingRoom(2);
        // The avatar starts at x 20, outside the loading room, whose trigger cube spans x 9 to 11.
        GameObject avatar = Box("Avatar", new Vector3(20, 1, 0), "Avatar");
        Engine.Run(0.1f);
        // NextStage is called directly and moves Stage from 0 to 1.
        trigger.NextStage();
        Assert.Equal(1, man.Stage);
        Assert.Equal(new[] { false, true, false }, man.stages.Select(s => s.activeInHierarchy));
        // Moving the avatar to the room's centre at x 10 starts the change to nextStage 2.
        avatar.transform.position = new Vector3(10, 1, 0);
        Engine.Run(0.4f);
        // After 0.4 seconds the text is fully faded out but Stage is still 1; the switch to 2
        // lands within the next 0.3 seconds.
        Assert.Equal((0f, 1), (text.color.a, man.Stage));
        Engine.Run(0.3f);
        Assert.Equal(2, man.Stage);
        man.Save();
        // This second Management is created after Save and reads Stage 2 on its first frame, so
        // the stage round-trips through saved data.
        Management loaded = new GameObject("Management2").AddComponent<Management>();
        Engine.Frame();
        Assert.Equal(2, loaded.Stage);
    }

    [Fact]
    public void EndMenuFreezesTimeShowsThePauseCanvasAndTheAd()
    {
        Settings();
        EndMenu menu = Menu();
        Engine.Frame();
        menu.LoadEndMenu();
        Assert.Equal(0.00001f, Time.timeScale);
        Assert.True(menu.pauseCanvas.activeInHierarchy);
        Assert.False(menu.myEtcControls.activeInHierarchy);
        // Admob.Instance is shared, so a shownCount of 1 means LoadEndMenu showed exactly one
        // interstitial.
        Assert.Equal(1, admob.Admob.Instance().shownCount);
    }

    [Fact]
    public void EndMenuSettingsSetQualityAndShaderLevel()
    {
        EndMenu menu = Menu();
        Engine.Frame();
        menu.LoadSettingsMenu();
        Assert.Equal((true, false), (menu.settingsMenu.activeSelf, menu.mainmenu.activeSelf));
        menu.ExitSettingsMenu();
        Assert.Equal((false, true), (menu.settingsMenu.activeSelf, menu.mainmenu.activeSelf));
        menu.SetLowGraphics();
        // Low, high and mid give quality levels 0, 2 and 1 with shader LOD 200, 500 and 300. High
        // is set before mid so that each call is seen to change both values.
        Assert.Equal((0, 200), (QualitySettings.GetQualityLevel(), Shader.globalMaximumLOD));
        menu.SetHighGraphics();
        Assert.Equal((2, 500), (QualitySettings.GetQualityLevel(), Shader.globalMaximumLOD));
        menu.SetMidGraphics();
        Assert.Equal((1, 300), (QualitySettings.GetQualityLevel(), Shader.globalMaximumLOD));
        // Each of the five menu calls played one sound.
        Assert.Equal(5, menu.audSource.played.Count);
    }

    [Fact]
    public void EndMenuRestartReloadsTheLevelAndExitSavesClosesTheEyesAndLeaves()
    {
        EndMenu menu = Menu();
        Engine.Frame();
        menu.LoadEndMenu();
        menu.Restart();
        Engine.Frame();
        // Restart sets timeScale back to 1, and after the next frame Level_1 is the active scene
        // and the old menu reads as destroyed.
        Assert.Equal((1f, "Level_1"), (Time.timeScale, SceneManager.GetActiveScene().name));
        Assert.False(menu);

        // A new menu is built in the reloaded scene; Menu sets Management.Stage to 3 again.
        menu = Menu();
        Image eyes = menu.transform.parent.Find("Eyes").GetComponent<Image>();
        Engine.Frame();
        menu.ExitGame();
        // ExitGame turns the Eyes image opaque black at once. Only on the next frame is Stage 3
        // under the PlayerPrefs key Stage and MainMenu the active scene.
        Assert.Equal(new Color(0, 0, 0, 1), eyes.color);
        Engine.Frame();
        Assert.Equal((3, "MainMenu"), (PlayerPrefs.GetInt("Stage"), SceneManager.GetActiveScene().name));
    }

    [Fact]
    public void AdServicePreloadsAnInterstitialAndShowsOnlyAReadyOne()
    {
        GameObject settings = new GameObject("Settings");
        AdmobService service = settings.AddComponent<AdmobService>();
        (service.bannerID, service.interstitialID) = ("banner", "interstitial");
        // The IDs are set before the first frame, which is when the service passes them to the
        // shared Admob instance and an interstitial becomes ready.
        Engine.Frame();
        admob.Admob ad = admob.Admob.Instance();
        Assert.Equal(("banner", "interstitial", true), (ad.bannerID, ad.interstitialID, ad.isInterstitialReady()));
        service.showInterstitial();
        // The first show uses the ready interstitial. The second finds none ready and shows
        // nothing, and afterwards the ad reports ready again.
        Assert.Equal((1, false), (ad.shownCount, ad.isInterstitialReady()));
        service.showInterstitial();
        Assert.Equal((1, true), (ad.shownCount, ad.isInterstitialReady()));
    }

    [Fact]
    public void InstantiationCreatesTheSettingsObjectAndRemovesItself()
    {
        GameObject prefab = Engine.Prefab(new GameObject("Settings") { tag = "Settings" });
        GameObject boot = new GameObject("Instantiation");
        boot.AddComponent<Instantiation>().goSettings = prefab;
        Engine.Frame();
        // The copy is found by the (Clone) suffix, and the Instantiation object is gone after that
        // same first frame.
        Assert.NotNull(GameObject.Find("Settings(Clone)"));
        Assert.False(boot);
    }

    [Fact]
    public void SubtitleFadesALineInHoldsItAndFadesItOut()
    {
        Text text = new GameObject("Subtitle").AddComponent<Text>();
        Subtitle subtitle = text.gameObject.AddComponent<Subtitle>();
        Engine.Frame();
        subtitle.NewSubtitle("Hello");
        Engine.Run(1);
        Assert.Equal("Hello", text.text);
        // One second after NewSubtitle the line is set with alpha between 0.8 and 0.85; by 4.4
        // seconds in all it has faded to 0.
        Assert.InRange(text.color.a, 0.8f, 0.85f);
        Engine.Run(3.4f);
        Assert.Equal(0, text.color.a);
    }

    [Fact]
    public void BlinkingSpritesFadeToAThirdAndThenOutEveryFourSeconds()
    {
        SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        SpriteRenderer child = Child("Child", sprite.gameObject).AddComponent<SpriteRenderer>();
        BlinkLight blink = sprite.gameObject.AddComponent<BlinkLight>();
        (blink.spriteRen, blink.spriteRenChild) = (sprite, child);
        // Near 1.05 seconds the parent's alpha is close to a third. By 2.15 both sprites are at 0.
        // At 4.65 the child is faintly visible again, the cycle having restarted after four
        // seconds.
        Engine.Run(1.05f);
        Assert.InRange(sprite.color.a, 0.28f, 0.33f);
        Engine.Run(1.1f);
        Assert.Equal((0f, 0f), (sprite.color.a, child.color.a));
        Engine.Run(2.5f);
        Assert.InRange(child.color.a, 0.1f, 0.2f);
    }

    [Fact]
    public void LightFlickersOnlyWhileTheAvatarIsInsideTheTrigger()
    {
        GameObject lamp = Box("Lamp", Vector3.zero);
        lamp.GetComponent<BoxCollider>().isTrigger = true;
        Light light = lamp.AddComponent<Light>();
        lamp.AddComponent<LightBlinkColliderTrigger>();
        GameObject avatar = Box("Avatar", new Vector3(5, 0, 0), "Avatar");
        // The avatar starts 5 away, outside the lamp's half-unit trigger box, so intensity stays
        // at 1.
        Engine.Run(0.2f);
        Assert.Equal(1, light.intensity);
        avatar.transform.position = Vector3.zero;
        Engine.Run(0.2f);
        // Inside the trigger, intensity reaches 1.8 to 2 within 0.2 seconds.
        Assert.InRange(light.intensity, 1.8f, 2f);
        avatar.transform.position = new Vector3(5, 0, 0);
        Engine.Run(0.1f);
        float left = light.intensity;
        Engine.Run(0.2f);
        // After leaving, the value read at 0.1 seconds must hold for the next 0.2, so flickering
        // stops wherever it was.
        Assert.Equal(left, light.intensity);
    }

    [Fact]
    public void EnemyWalksLevelToWhereItsTargetWasAndRemovesItsParent()
    {
        GameObject parent = new GameObject("Enemy");
        GameObject walker = Child("Walker", parent);
        Animator anim = walker.AddComponent<Animator>();
        EnemyWalker enemy = walker.AddComponent<EnemyWalker>();
        enemy.targetTrans = new GameObject("Target").transform;
        enemy.targetTrans.position = new Vector3(3, 5, 0);
        Engine.Run(1);
        Assert.Equal("walk", anim.state);
        // The target is 3 along x and 5 up; after one second the walker is about 2 along x yet
        // still at y 0, so it moves level and ignores the target's height.
        Assert.InRange(walker.transform.position.x, 1.8f, 2.1f);
        Assert.Equal(0, walker.transform.position.y, 3);
        Engine.Run(1);
        // By two seconds the parent object is destroyed as well.
        Assert.False(parent);
    }

    [Fact]
    public void IconPreviewMakesOneChildImagePerSprite()
    {
        IconPreview preview = new GameObject("Preview").AddComponent<IconPreview>();
        preview.icons = new[] { new Sprite(), new Sprite() };
        Engine.Frame();
        // Cast<Transform> lists the children in order, and each child's Image sprite must match
        // the icon at the same index.
        Assert.Equal(preview.icons, preview.transform.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite));
        Assert.Equal("icon1", preview.transform.Find("icon1").name);
    }

    [Fact]
    public void TexturePreviewsAreDrawnDownTheRightEdge()
    {
        SimpleTextureDrawing drawing = new GameObject("Previews").AddComponent<SimpleTextureDrawing>();
        drawing.aTextures = new[] { new RenderTexture(), new RenderTexture() };
        Engine.Run(0.05f);
        // Only the first two draws in the drawn list are compared.
        var drawn = Graphics.drawn.Take(2).ToArray();
        // Each preview is 300 square against the right edge; the second starts at y 302, 304 below
        // the first at -2.
        Assert.Equal((new Rect(Screen.width - 300, -2, 300, 300), (Texture)drawing.aTextures[0]), drawn[0]);
        Assert.Equal((new Rect(Screen.width - 300, 302, 300, 300), (Texture)drawing.aTextures[1]), drawn[1]);
    }

    [Fact]
    public void TerrainTreesBecomePrefabCopiesInTurn()
    {
        GameObject land = new GameObject("Terrain");
        land.transform.position = new Vector3(100, 0, 0);
        TerrainData data = new TerrainData { size = new Vector3(200, 10, 200) };
        // Tree positions are normalized. With the terrain at x 100 and size 200, the tree at (0.5,
        // 0, i/4) lands at x 200 and z 50i.
        data.treeInstances = Enumerable.Range(0, 4).Select(i => new TreeInstance { position = new Vector3(0.5f, 0, i / 4f) }).ToArray();
        land.AddComponent<Terrain>().terrainData = data;
        TerrainSave save = land.AddComponent<TerrainSave>();
        (save.TerrainObject, save.tree1Prefab, save.tree2Prefab, save.tree3Prefab) = (land, Engine.Prefab(new GameObject("tree1")), Engine.Prefab(new GameObject("tree2")), Engine.Prefab(new GameObject("tree3")));
        Engine.Frame();
        // The converted trees are taken out of the terrain data.
        Assert.Empty(data.treeInstances);
        Assert.Equal(new Vector3(200, 0, 0), GameObject.Find("tree1(Clone)").transform.position);
        // Tree 0 becomes a tree1 copy at z 0 and tree 2 a tree3 copy at z 100, so the prefabs are
        // used in turn.
        Assert.Equal(new Vector3(200, 0, 100), GameObject.Find("tree3(Clone)").transform.position);
    }
}
