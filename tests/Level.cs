/*
 * Tests inherit these helpers, and each test begins on an emptied engine because the constructor
 * resets it. The helpers create GameObjects with colliders, tags and script components at fixed
 * coordinates. Player keeps the objects that tests inspect in protected fields. The numbers here
 * fix the geometry the tests rely on: a camera 1.6 above the player's origin, a reach of 3 for
 * using things and 20 for enemies, and usable objects at camera height in front of the player.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the few objects a test needs, as a scene would hold them, on a freshly reset engine.
/// </summary>
public abstract class Level
{
    /// <summary>
    /// Passed to Interactions as its positive and negative colors; tests compare the reticle's
    /// color against Green.
    /// </summary>
    protected static readonly Color Green = new Color(0, 1, 0, 1), Red = new Color(1, 0, 0, 1);
    /// <summary>
    /// These fields are set only by Player and stay null in tests that never call it.
    /// </summary>
    protected GameObject player;
    protected Interactions look;
    protected ControllerMovement move;
    protected Text underline;
    protected Image reticle;
    protected Light flashlight;

    /// <summary>
    /// xUnit makes a new instance of the test class for each test, so this reset runs before every
    /// test.
    /// </summary>
    protected Level()
    {
        Engine.Reset();
    }

    protected static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Each box gets a half-unit cube collider centred on its position; the tag defaults to
    /// Untagged.
    /// </summary>
    protected static GameObject Box(string name, Vector3 position, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        return go;
    }

    // The player at the origin looking along +z, the camera 1.6 up with reticle, text and flashlight.
    protected void Player(bool controller = true)
    {
        player = new GameObject("Player") { tag = "Avatar" };
        player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        // With controller false the player gets no ControllerMovement and move stays unset.
        if (controller)
        {
            // W, S, A and D walk, E is fire one and LeftShift is fire two; the tests press these
            // keys.
            move = player.AddComponent<ControllerMovement>();
            (move.btnUp, move.btnDown, move.btnLeft, move.btnRight, move.btnFire1, move.btnFire2) = (KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.E, KeyCode.LeftShift);
        }
        // Collected items appear as children of this Items-tagged object.
        Child("Items", player).tag = "Items";
        GameObject cam = Child("Camera", player);
        (cam.tag, cam.transform.localPosition) = ("MainCamera", new Vector3(0, 1.6f, 0));
        cam.AddComponent<Camera>();
        // The reach is 3 for using objects and 20 for spotting enemies; test positions are chosen
        // against these.
        look = cam.AddComponent<Interactions>();
        (look.rayDistance, look.enemyDistance, look.positiveColor, look.negativeColor) = (3, 20, Green, Red);
        GameObject ret = Child("Reticle", cam);
        reticle = ret.AddComponent<Image>();
        ret.AddComponent<myReticle>();
        GameObject text = Child("Underline", cam);
        underline = text.AddComponent<Text>();
        text.AddComponent<Underline>();
        GameObject light = Child("Flashlight", cam);
        flashlight = light.AddComponent<Light>();
        light.AddComponent<Flashlight>();
    }

    protected static GameObject Key(string name, float z)
    {
        GameObject key = Box(name, new Vector3(0, 1.6f, z), "Interactable");
        key.AddComponent<Renderer>();
        key.AddComponent<AudioSource>();
        // The item test waits out this 0.5-second clip length before it expects the key to be
        // removed.
        key.AddComponent<Item>().pickupSound = new AudioClip { length = 0.5f };
        return key;
    }

    // A door ahead hinged at its left edge, opening 45 degrees so it stays in view.
    protected static Door Door()
    {
        // The collider centre is shifted 0.5 along x and 1 up, so at z 2 the box spans world x
        // -0.5 to 0.5 and y 0 to 2, covering the camera ray at y 1.6.
        GameObject go = Box("Door", new Vector3(-0.5f, 0, 2), "Interactable");
        (go.GetComponent<BoxCollider>().center, go.GetComponent<BoxCollider>().size) = (new Vector3(0.5f, 1, 0), new Vector3(1, 2, 0.1f));
        go.AddComponent<AudioSource>();
        Door door = go.AddComponent<Door>();
        door.doorOpenAngle = 45;
        (door.doorOpenSound, door.doorLockedSound, door.doorUnlockSound) = (new AudioClip(), new AudioClip(), new AudioClip());
        return door;
    }

    protected static Interactable Pickupable(float z)
    {
        Interactable box = Box("Box", new Vector3(0, 1.6f, z), "Interactable").AddComponent<Interactable>();
        box.pickupable = true;
        return box;
    }

    protected static Text LoadingRoom(int nextStage)
    {
        // A trigger cube of side 2 around (10, 1, 0), spanning x 9 to 11.
        GameObject room = Box("LoadingRoom", new Vector3(10, 1, 0));
        (room.GetComponent<BoxCollider>().size, room.GetComponent<BoxCollider>().isTrigger) = (new Vector3(2, 2, 2), true);
        room.AddComponent<LoadingRoomTrigger>().nextStage = nextStage;
        GameObject fader = Child("Fader", room);
        fader.AddComponent<Image>();
        fader.AddComponent<FadeTextAndPanel>();
        return Child("Text", fader).AddComponent<Text>();
    }

    protected static EndMenu Menu()
    {
        GameObject cam = new GameObject("Camera");
        // Eyes is a sibling of EndMenu under the camera, which is how the exit test reaches it
        // through transform.parent.
        Child("Eyes", cam).AddComponent<Image>().gameObject.AddComponent<Eyes>();
        EndMenu menu = Child("EndMenu", cam).AddComponent<EndMenu>();
        // The pause canvas and the settings menu start inactive, the state the menu tests expect
        // before opening them.
        menu.pauseCanvas = Child("Pause", menu.gameObject);
        menu.pauseCanvas.SetActive(false);
        (menu.mainmenu, menu.settingsMenu) = (Child("Main", menu.pauseCanvas), Child("Settings", menu.pauseCanvas));
        menu.settingsMenu.SetActive(false);
        menu.myEtcControls = Child("Controls", menu.gameObject);
        (menu.audSource, menu.clickSound) = (menu.gameObject.AddComponent<AudioSource>(), new AudioClip());
        // The exit test later expects this Stage 3 to be saved in PlayerPrefs.
        new GameObject("Management") { tag = "Management" }.AddComponent<Management>().Stage = 3;
        return menu;
    }

    protected static void Settings()
    {
        new GameObject("Settings") { tag = "Settings" }.AddComponent<AdmobService>();
    }

    protected static void Press(KeyCode key, float seconds = 0.1f)
    {
        // The key is released only after the run, so it stays down for the whole of it.
        Engine.Press(key);
        Engine.Run(seconds);
        Engine.Release(key);
    }

    protected void Turn(float yaw, float seconds = 0.3f)
    {
        // Turns the body, not the camera, which follows as its child.
        player.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Engine.Run(seconds);
    }
}
