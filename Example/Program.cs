/*
 * The start: the host's part of the Unity player. It sets the player settings, builds the game's
 * scene in code (scenes are not written), makes the game's one short use of the SDK, then reads
 * commands from stdin, one a line, and runs frames between them on the engine stand-in.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using BrariNix.Gameplay;
using BrariNix.Gameplay.Draggables;
using BrariNix.UI;
using BrivaRex;
using BrivaRex.RemoteServices;
using Library;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Settings come first, so the screen size, identifier, version and data path are already
        // set when BuildScene creates the scene's components.
        Settings();
        Host.LoadScene(BuildScene);
        PluginManager.Instance.analytics.LogEvent("GameStarted");
        // One frame runs before the first command is read, so the newly built scene has been
        // through a frame before any input arrives.
        Frames(1);
        // ReadLine gives null at the end of input, which ends the loop and the program.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                // A bad command only prints its message and the loop goes on: "down 1" has no Y,
                // so args[2] throws IndexOutOfRangeException, and the next line is still read.
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }

    /// <summary>The player settings; persistent data is the PERSISTENT_DATA_PATH folder, else one under the temp folder.</summary>
    public static void Settings()
    {
        Screen.width = 1920;
        Screen.height = 1080;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Application.identifier = "com.example.brarinix";
        Application.version = "1.0.0";
        Application.persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "BrariNix");
    }

    /// <summary>The game scene, its prefabs and the RewardVideo prefab the SDK loads, in world units (the camera shows 17.8 x 10).</summary>
    public static void BuildScene()
    {
        // CloseButton and Loading are made through Host.Prefab rather than placed in the scene,
        // and become the closeButton and loading fields of the RewardVideo component on the
        // registered prefab.
        GameObject closeButton = Host.Prefab(new GameObject("CloseButton"));
        closeButton.AddComponent<Button>();
        closeButton.AddComponent<Image>();
        GameObject loading = Host.Prefab(new GameObject("Loading"));
        loading.AddComponent<Image>();
        RewardVideo rewardVideo = Host.RegisterPrefab("Prefabs/RewardVideo", new GameObject("RewardVideo")).AddComponent<RewardVideo>();
        rewardVideo.closeButton = closeButton;
        rewardVideo.loading = loading;

        // At z -10 the camera is in front of the z 0 plane the items use; with the 17.8 by 10 view
        // centred here, x from about -8.9 to 8.9 and y from -5 to 5 are on screen.
        GameObject camera = New("MainCamera", null, 0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<Animator>();
        CameraAnimationHandler cameraAnimation = camera.AddComponent<CameraAnimationHandler>();
        GameObject startButton = New("StartButton", null, 0, -3, 0);
        // Clicking StartButton calls StartPressed on the camera's handler, and the handler gets
        // the button's own Animator as ButtonAnimator.
        startButton.AddComponent<Button>().onClick.AddListener(cameraAnimation.StartPressed);
        cameraAnimation.ButtonAnimator = startButton.AddComponent<Animator>();
        New("GameManager", null, 0, 0, 0).AddComponent<GameManager>();
        GameObject eventSystem = New("EventSystem", null, 0, 0, 0);
        eventSystem.layer = Constants.LAYER_10_EVENT_SYSTEM;
        eventSystem.AddComponent<MouseEventsDispatcher>();

        // A world-space canvas; the credits are laid out in pixels, far to the right of the camera.
        GameObject canvas = New("Canvas", null, 0, 0, 0);
        canvas.AddComponent<RectTransform>();
        GameObject section = Host.Prefab(new GameObject("Section"));
        section.AddComponent<RectTransform>();
        New("Title", section.transform, 0, 0, 0).AddComponent<Text>();
        New("Content", section.transform, 0, -100, 0).AddComponent<Text>();
        GameObject credits = New("Credits", canvas.transform, 2000, 0, 0);
        credits.AddComponent<RectTransform>();
        BoxCollider2D creditsArea = credits.AddComponent<BoxCollider2D>();
        // An 800 by 3000 area centred 1500 below the Credits origin spans local y from 0 down to
        // -3000 and x from -400 to 400.
        creditsArea.size = new Vector2(800, 3000);
        creditsArea.offset = new Vector2(0, -1500);
        credits.AddComponent<Credits>().CreditsSectionPrefab = section;
        // The more-apps panel is laid out at 100 units a world unit, hanging down from the top of the screen.
        GameObject moreApps = New("MoreApps", canvas.transform, 0, 5, 0);
        moreApps.AddComponent<RectTransform>().localScale = Vector3.one * 0.01f;
        moreApps.AddComponent<MoreApps>();

        GameObject palette = New("CharacterPallete", null, 0, 0, 0);
        cameraAnimation.CharacterPallete = palette;
        // Both are mono clips at 44100 Hz, so 4410 samples last 0.1 s and 8820 last 0.2 s; every
        // slot below shares these two clips.
        AudioClip pluck = AudioClip.Create("pluck", 4410, 1, 44100, false);
        AudioClip insertion = AudioClip.Create("insertion", 8820, 1, 44100, false);

        Draggable boy = Item("Boy", palette, ObjectID.CHARACTER, -6, -1, 0, 1.5f, 3);
        boy.gameObject.layer = Constants.LAYER_9_CHARACTER;
        // Mouth and Head sit under the boy at local heights 0.5 and 1.3; because TakeOut prefers
        // the slot deepest in the hierarchy, a press over a filled Mouth empties that slot before
        // any slot holding the boy.
        Slot<BasicSlot>("Mouth", boy.gameObject, SlotID.Character, 0, 0.5f, pluck, insertion);
        Slot<BasicSlot>("Head", boy.gameObject, SlotID.Character, 0, 1.3f, pluck, insertion);
        // The small items form a row at y -4, 1.2 apart, at z -1; where one overlaps an object at
        // z 0, PickUp takes the lower z, so the item is picked rather than what lies behind it.
        Item("Apple", palette, ObjectID.FOOD, -8, -4, -1, 1, 1);
        Item("Coffee", palette, ObjectID.COFFEE_MUG, -6.8f, -4, -1, 1, 1);
        Item("Hat", palette, ObjectID.HAT, -5.6f, -4, -1, 1, 1);
        Item("Ticket", palette, ObjectID.TICKET, -4.4f, -4, -1, 1, 1);

        Draggable bin = Item("Bin", palette, ObjectID.BASKET, 3, -3, 0, 1.5f, 2);
        // With both axes locked, MoveTo leaves x and y unchanged: dragging the bin anywhere keeps
        // it at (3, -3).
        bin.lockXAxis = bin.lockYAxis = true;
        GameObject binAnimation = Host.Prefab(new GameObject("BinAnimation"));
        // The Effect child carries an Animator and a SlotAnimHandler, and the BinAnimation prefab
        // becomes the BinSlot's animation field.
        New("Effect", binAnimation.transform, 0, 0, 0).AddComponent<Animator>().gameObject.AddComponent<SlotAnimHandler>();
        Slot<BinSlot>("BinSlot", bin.gameObject, SlotID.Bin, 0, 0, pluck, insertion).animation = binAnimation;

        Draggable bench = Item("Bench", palette, ObjectID.BASKET, 6.5f, -3, 0, 3, 1.2f);
        bench.lockXAxis = bench.lockYAxis = true;
        // Seats is 0.3 above the bench centre and 0.1 nearer the camera, with a collider the size
        // of the bench; Seat1 and Seat2 are its SiblingSlot children at x -0.8 and 0.8.
        GameObject seats = New("Seats", bench.transform, 0, 0.3f, -0.1f);
        seats.AddComponent<BoxCollider2D>().size = new Vector2(3, 1.2f);
        seats.AddComponent<MotherSlot>();
        Slot<SiblingSlot>("Seat1", seats, SlotID.Seat, -0.8f, 0, pluck, insertion);
        Slot<SiblingSlot>("Seat2", seats, SlotID.Seat, 0.8f, 0, pluck, insertion);

        Draggable shelf = Item("Shelf", palette, ObjectID.BASKET, 4, 1.5f, 0, 2, 0.3f);
        shelf.lockXAxis = shelf.lockYAxis = true;
        // Corn is made under the palette at (8, -1, -1) like the other items; the Surface slot
        // only holds a reference to it in slotDraggable.
        Slot<BasicSlot>("Surface", shelf.gameObject, SlotID.Surface, 0, 0.6f, pluck, insertion).slotDraggable = Item("Corn", palette, ObjectID.CROP, 8, -1, -1, 1, 1);

        GameObject lampObject = New("Lamp", palette.transform, 7.5f, 3.5f, 0);
        Lamp lamp = lampObject.AddComponent<Lamp>();
        lamp.Lamp_on = New("Lamp_on", lampObject.transform, 0, 0, 0);
        lamp.Lamp_off = New("Lamp_off", lampObject.transform, 0, 0, 0);
        lamp.Lamp_off.SetActive(false);

        // The connector sits at z 1, behind the z 0 plane, and ConnectorScript gets the boy and
        // the bench as its two objects.
        GameObject connector = New("Connector", palette.transform, 0, 0, 1);
        connector.AddComponent<LineRenderer>();
        ConnectorScript connectorScript = connector.AddComponent<ConnectorScript>();
        connectorScript.gameObject1 = boy.gameObject;
        connectorScript.gameObject2 = bench.gameObject;
    }

    /// <summary>
    /// SetParent with false keeps the local values, so x, y and z are local to the parent; with a
    /// null parent the object is a root and they are world coordinates.
    /// </summary>
    static GameObject New(string name, Transform parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static Draggable Item(string name, GameObject parent, ObjectID id, float x, float y, float z, float width, float height)
    {
        GameObject go = New(name, parent.transform, x, y, z);
        // The texture has 100 pixels per world unit of the item, for example 150 by 300 for the
        // 1.5 by 3 boy, with the pivot at its centre.
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)), new Rect(0, 0, width * 100, height * 100), Vector2.one * 0.5f);
        Draggable draggable = go.AddComponent<Draggable>();
        // Draggable requires a BoxCollider2D, so adding it also adds the collider, which is sized
        // here in world units to match the sprite.
        draggable.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        draggable.ID = id;
        return draggable;
    }

    static T Slot<T>(string name, GameObject owner, SlotID id, float x, float y, AudioClip pluck, AudioClip insertion) where T : BasicSlot
    {
        // Every slot sits 0.1 nearer the camera than its owner, with a fixed 0.8 by 0.6 collider;
        // returning T lets callers set subclass fields, as with BinSlot's animation.
        GameObject go = New(name, owner.transform, x, y, -0.1f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.6f);
        T slot = go.AddComponent<T>();
        slot.slotID = id;
        slot.pluckingClip = pluck;
        slot.insertionClip = insertion;
        return slot;
    }

    /// <summary>Runs one command, then a frame (wait runs N, print none).</summary>
    public static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces as in "down  1  2" still give three
        // arguments.
        string[] args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (args.Length == 0 ? "" : args[0])
        {
            case "down":
            case "move":
            case "up":
                // down and move report the pointer as held, up as released; the invariant culture
                // makes "1.5" parse the same under any system locale.
                Host.Pointer(new Vector2(float.Parse(args[1], CultureInfo.InvariantCulture), float.Parse(args[2], CultureInfo.InvariantCulture)), args[0] != "up");
                break;
            case "key":
                // Enum.Parse is case-sensitive here, so the key name must match a KeyCode member
                // exactly, such as "Escape".
                Host.Key(Enum.Parse<KeyCode>(args[1]));
                break;
            case "click":
                Find(args[1]).GetComponent<Button>().onClick.Invoke();
                break;
            case "send":
                // The fourth word, if any, is the one argument passed; with only OBJECT and METHOD
                // given, the method is sent null.
                Find(args[1]).SendMessage(args[2], args.Length > 3 ? args[3] : null);
                break;
            case "tap":
                // The label is everything after "tap", so it may hold spaces: "tap Watch Video"
                // looks for the button "Watch Video".
                if (!Host.Tap(line.Substring(3).Trim())) Console.WriteLine("No open dialog has the button " + line.Substring(3).Trim());
                break;
            case "focus":
                Host.Focus(bool.Parse(args[1]));
                break;
            case "pause":
                Host.Pause(bool.Parse(args[1]));
                break;
            case "wait":
                // wait returns instead of breaking, so "wait 5" runs exactly five frames and not
                // six.
                Frames(int.Parse(args[1]));
                return;
            case "print":
                // print also returns before the trailing frame, so printing never advances the
                // game.
                foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) Print(root.transform, root.name);
                return;
            case "":
                return;
            default:
                Console.WriteLine("Commands: down X Y, move X Y, up X Y, key KEY, click OBJECT, send OBJECT METHOD [ARG], tap LABEL, focus true|false, pause true|false, wait N, print");
                return;
        }
        // Every command that breaks out of the switch is followed by one frame, so its effect has
        // been processed before the next line is read.
        Frames(1);
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        // GameObject.Find skips inactive objects, so a name held only by an inactive object also
        // throws here, and Main prints the message.
        if (go == null) throw new ArgumentException("No active object " + name);
        return go;
    }

    /// <summary>Runs frames at the target frame rate.</summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame();
            // The sleep is 1000 divided by the frame rate in whole milliseconds: 16 ms at the
            // fallback of 60, 33 ms at 30; a rate of 0 or below uses 60.
            Thread.Sleep(1000 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
        }
    }

    static void Print(Transform t, string path)
    {
        SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
        // Position is the world position; alpha is printed, with two decimals, only for objects
        // that have a SpriteRenderer.
        Console.WriteLine(path + " active=" + t.gameObject.activeSelf + " layer=" + t.gameObject.layer + " position=" + t.position
            + (sprite ? " alpha=" + sprite.color.a.ToString("F2", CultureInfo.InvariantCulture) : ""));
        // Children are visited depth first, each path extending its parent's path with "/" and the
        // child's name.
        foreach (Transform child in t) Print(child, path + "/" + child.name);
    }
}
