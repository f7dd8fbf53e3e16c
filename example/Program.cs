// The start: does the host's part for a small first level. It builds the level's objects in code
// with the settings a scene would give them, runs frames through the engine stand-in and presses
// the keys a player would; everything that happens is computed by the scripts in src/.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// localPosition is set after SetParent, which keeps the world pose, so the given position is
// measured from the parent; with a null parent it is the world position.
GameObject Make(string name, Transform parent, Vector3 position, string tag = "Untagged")
{
    GameObject go = new GameObject(name) { tag = tag };
    go.transform.SetParent(parent);
    go.transform.localPosition = position;
    return go;
}

// The player, its inventory and its camera with the reticle, text, flashlight, eyes and end menu.
GameObject player = Make("Player", null, Vector3.zero, "Avatar");
// With height 2 and centre y 1 the body spans y 0 to 2, so at position y 0 its bottom rests on the
// floor plane.
player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
ControllerMovement move = player.AddComponent<ControllerMovement>();
(move.btnUp, move.btnDown, move.btnLeft, move.btnRight, move.btnFire1, move.btnFire2) = (KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.E, KeyCode.LeftShift);
Transform items = Make("Items", player.transform, Vector3.zero, "Items").transform;
// At eye height 1.6 the camera looks along +z at the key's box centred 1.5 ahead, so a ray meets
// its near face at 1.35, within the rayDistance of 3.
GameObject cam = Make("Camera", player.transform, new Vector3(0, 1.6f, 0), "MainCamera");
cam.AddComponent<Camera>();
Interactions look = cam.AddComponent<Interactions>();
(look.rayDistance, look.enemyDistance) = (3, 20);
(look.idleColor, look.positiveColor, look.negativeColor, look.highlightColor) = (new Color(1, 1, 1, 0.5f), new Color(0, 1, 0, 1), new Color(1, 0, 0, 1), new Color(1, 1, 0, 1));
GameObject reticle = Make("Reticle", cam.transform, Vector3.zero);
Image reticleImage = reticle.AddComponent<Image>();
reticle.AddComponent<myReticle>();
GameObject underline = Make("Underline", cam.transform, Vector3.zero);
Text underlineText = underline.AddComponent<Text>();
underline.AddComponent<Underline>();
GameObject flashlight = Make("Flashlight", cam.transform, Vector3.zero);
flashlight.AddComponent<Light>();
flashlight.AddComponent<Flashlight>();
GameObject eyes = Make("Eyes", cam.transform, Vector3.zero);
Image eyelids = eyes.AddComponent<Image>();
eyelids.color = new Color(0, 0, 0, 0);
eyes.AddComponent<Eyes>();
GameObject menu = Make("EndMenu", cam.transform, Vector3.zero);
EndMenu endMenu = menu.AddComponent<EndMenu>();
endMenu.pauseCanvas = Make("PauseCanvas", menu.transform, Vector3.zero);
// Inactive from the start, so it and both menus under it stay out of every search until something
// activates it.
endMenu.pauseCanvas.SetActive(false);
endMenu.mainmenu = Make("MainMenu", endMenu.pauseCanvas.transform, Vector3.zero);
endMenu.settingsMenu = Make("SettingsMenu", endMenu.pauseCanvas.transform, Vector3.zero);
endMenu.loadingCanvas = Make("LoadingCanvas", menu.transform, Vector3.zero);
endMenu.myEtcControls = Make("Controls", menu.transform, Vector3.zero);
endMenu.audSource = menu.AddComponent<AudioSource>();
endMenu.clickSound = new AudioClip { name = "click", length = 0.1f };

// The stages, the settings bootstrap with the ad service, and the loading room to stage 1.
Management management = Make("Management", null, Vector3.zero, "Management").AddComponent<Management>();
// Management.Start shows only the stage read from PlayerPrefs, which falls back to Stage 0 here,
// so Stage1 stays hidden while the key and door under Stage0 are live.
management.stages = new[] { Make("Stage0", null, Vector3.zero), Make("Stage1", null, Vector3.zero) };
// Prefab takes the object out of the scene list, so it gets no messages and no search finds it;
// only an Instantiate copy enters the scene.
GameObject settings = Engine.Prefab(new GameObject("Settings") { tag = "Settings" });
settings.AddComponent<AdmobService>().interstitialID = "interstitial";
Make("Instantiation", null, Vector3.zero).AddComponent<Instantiation>().goSettings = settings;
// The trigger box, size 2 at (4, 1, 0), spans x 3 to 5, y 0 to 2 and z -1 to 1, past the door
// along +x.
GameObject loadingRoom = Make("LoadingRoom", null, new Vector3(4, 1, 0));
(loadingRoom.AddComponent<BoxCollider>().size, loadingRoom.GetComponent<BoxCollider>().isTrigger) = (new Vector3(2, 2, 2), true);
loadingRoom.AddComponent<LoadingRoomTrigger>().nextStage = 1;
GameObject loadingText = Make("LoadingText", loadingRoom.transform, Vector3.zero);
loadingText.AddComponent<Image>();
loadingText.AddComponent<FadeTextAndPanel>();
// FadeTextAndPanel searches its own object first, then children, so it gets the Image on
// LoadingText and this child's Text.
Text roomText = Make("Text", loadingText.transform, Vector3.zero).AddComponent<Text>();
roomText.text = "Loading...";

// A key straight ahead and, to the right, a door locked by it.
GameObject key = Make("Key", management.stages[0].transform, new Vector3(0, 1.6f, 1.5f), "Interactable");
key.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
key.AddComponent<Renderer>();
key.AddComponent<AudioSource>();
Item keyItem = key.AddComponent<Item>();
(keyItem.descriptionText, keyItem.pickupSound) = ("Rusty key", new AudioClip { name = "pickup", length = 0.5f });
GameObject doorObject = Make("Door", management.stages[0].transform, new Vector3(2, 0, -0.5f), "Interactable");
(doorObject.AddComponent<BoxCollider>().center, doorObject.GetComponent<BoxCollider>().size) = (new Vector3(0, 1, 0.5f), new Vector3(0.1f, 2, 1));
doorObject.AddComponent<AudioSource>();
Door door = doorObject.AddComponent<Door>();
(door.descriptionText, door.unlockTxt, door.itemName, door.locked) = ("Locked door", "Use the rusty key", "Key", true);
(door.doorOpenSound, door.doorUnlockSound, door.doorLockedSound) = (new AudioClip { name = "open", length = 1 }, new AudioClip { name = "unlock", length = 0.5f }, new AudioClip { name = "locked", length = 0.5f });

void Status(string step)
{
    // Admob.Instance creates the ad object if none exists yet.
    Console.WriteLine($"> {step,-24}| text: \"{(underlineText.enabled ? underlineText.text : "")}\" reticle: {reticleImage.color} | items: [{string.Join(", ", items.Cast<Transform>().Select(t => t.name))}] " +
        $"| door: {door.transform.localEulerAngles.y:0} deg, locked {door.locked} | stage: {management.Stage} | ads shown: {admob.Admob.Instance().shownCount} | scene: {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
}

void Fire(float seconds)
{
    // Press marks E as held and newly pressed; the first Frame clears the newly pressed set, so
    // GetKeyDown is true for one frame and GetKey until Release.
    Engine.Press(KeyCode.E);
    Engine.Run(seconds);
    Engine.Release(KeyCode.E);
}

// The first frame runs Awake, then Start, of each script on an active object before any Update.
Engine.Run(0.5f);
Status("look at the key");
Fire(1);
Status("take the key");
// The child camera turns with the root; yaw 90 maps forward (0, 0, 1) to (1, 0, 0), towards the
// door.
player.transform.rotation = Quaternion.Euler(0, 90, 0);
Engine.Run(0.5f);
Status("turn to the door");
Fire(0.5f);
Status("unlock the door");
Fire(1.5f);
Status("open the door");
Engine.Press(KeyCode.W);
Engine.Run(2);
Engine.Release(KeyCode.W);
Engine.Run(1);
Status("walk to the loading room");
endMenu.LoadEndMenu();
Engine.Frame();
Status($"end menu (time x{Time.timeScale})");
endMenu.ExitGame();
Console.WriteLine($"> eyes: {eyelids.color}, saved stage: {PlayerPrefs.GetInt("Stage")}");
// A scene load requested during ExitGame applies only at the end of this frame, when all objects
// are removed and the scene name changes.
Engine.Frame();
Status("exit");
