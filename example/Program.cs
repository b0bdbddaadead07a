// The start: does the engine's part for the game's scripts and no more. It loads the level,
// builds the placeholder scene in code as the inspector would have set it up, then reads
// touches from standard input, one a line, and prints one status line after each.
using System;
using System.Globalization;
using System.Linq;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Build fills level and player, and Status reads both, so Status throws a NullReferenceException
/// if it runs before Build.
/// </summary>
public static class Example
{
    /// <summary>
    /// Touch returns this line, without delivering anything, for any input it does not recognise.
    /// </summary>
    public const string Usage = "usage: hold S | wait S | cd";
    public static LevelScript level;
    public static PlayerController player;

    public static int Main(string[] args)
    {
        int index = 0, cannon = 0;
        // The cannon argument is optional and anything after it is ignored. For example, "3 2"
        // gives level 3 and cannon 2, while "3 x" prints the usage. A cannon of 0 or 5 passes this
        // check, but Build then ignores it.
        if (args.Length < 1 || !int.TryParse(args[0], out index) || args.Length > 1 && !int.TryParse(args[1], out cannon))
        {
            Console.WriteLine("usage: dotnet run --project example -- LEVEL [CANNON 1-4]");
            return 1;
        }
        Build(index, cannon);
        // Reads until end of input. Blank lines give no output, and every other line prints
        // exactly one line.
        for (string line; (line = Console.ReadLine()) != null;)
            if (line.Trim() != "") Console.WriteLine(Touch(line));
        return 0;
    }

    /// <summary>Loads scene LEVEL, builds it and runs its first frame. CANNON 1 to 4 is picked as the chooser screen would.</summary>
    public static void Build(int index, int cannon)
    {
        SceneManager.LoadScene(index);
        // GetChild returns the first child with a matching name, so a GameUI or WinUI left over
        // from an earlier Build would shadow the new one; clearing first prevents that.
        GRoot.inst.RemoveChildren();
        if (cannon >= 1 && cannon <= 4)
        {
            GameManager.isChoosed = true;
            // Converts the one-based argument to the zero-based itemClick, so CANNON 3 gives
            // itemClick 2.
            GameManager.itemClick = cannon - 1;
        }
        new GameObject("GameManager").AddComponent<GameManager>().TochangeShader = new Shader { name = "Fade" };
        // Only the BG sound loops; the other three play once at full volume and normal pitch.
        new GameObject("SoundManager").AddComponent<SoundManager>().sounds = new[] { "BG", "FullCd", "BulletFire", "Win" }
            .Select(n => new Sound { name = n, clip = new AudioClip { name = n }, volume = 1, pitch = 1, loop = n == "BG" }).ToArray();
        new GameObject("GameUI").AddComponent<GameUI>();
        new GameObject("WinUI").AddComponent<WinUI>();
        new GameObject("Cube");

        GameObject body = new GameObject("Player");
        player = body.AddComponent<PlayerController>();
        player.movePlayer = body.AddComponent<MovePlayer>();
        player.Player = body.transform;
        Child("Canvas", body);
        player.ShootPosition = Child("ShootPoint", body, new Vector3(0, 1, 1)).transform;
        GameObject hud = new GameObject("HUD");
        player.CurrentObstacleToDestroytext = Child("PiecesLeft", hud).AddComponent<Text>();
        player.TimeImage = Child("TimeImage", hud).AddComponent<Image>();
        player.BossLevel = Child("BossLevel", hud);
        player.fireRate = 0.1f;
        player.force = 40;

        // The bullet is kept inactive so that it only serves as the template for fired bullets.
        GameObject bullet = player.BulletPrefab = new GameObject("Bullet");
        bullet.SetActive(false);
        bullet.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<Collider>();
        bullet.AddComponent<BulletScript>();
        Child("SuperGlow", bullet).SetActive(false);

        level = new GameObject("Level").AddComponent<LevelScript>();
        level.playerControl = player;
        level.FinalColor = new Color(1, 0.5f, 0);
        level.Towers = new GameObject[3];
        level.RotatingRings = new GameObject[3];
        level.ringMaterials = new MeshRenderer[3];
        int[] pieces = { 30, 10, 8 };
        // Each stage k is paired with its own piece count and rotation type: stage 0 has 30 pieces
        // that only turn, stage 1 has 10 that turn and stop, and stage 2 has 8 that turn back and
        // stop.
        RoataionType[] turns = { RoataionType.JustRotation, RoataionType.RotateAndStop, RoataionType.InverseAndStop };
        for (int k = 0; k < 3; k++)
        {
            GameObject stage = new GameObject("Stage " + k);
            // This places the stages at z 10, 20 and 30.
            stage.transform.position = new Vector3(0, 0, 10 + 10 * k);
            GameObject ring = level.RotatingRings[k] = Child("Ring", stage);
            level.ringMaterials[k] = Renderer(ring);
            RotateScript rotate = ring.AddComponent<RotateScript>();
            rotate.Type = turns[k];
            rotate.Speed = new Vector3(0, 45, 0);
            GameObject tower = level.Towers[k] = Child("Tower", stage);
            // The pieces sit together, low enough that the tower's rise lifts them into the line of fire.
            float y = 1.5f - (k == 2 ? pieces[k] + 1 : pieces[k]);
            for (int j = 0; j < pieces[k]; j++)
            {
                GameObject piece = Child("Piece " + j, tower, new Vector3(0, y, 0));
                piece.transform.localScale = new Vector3(2, 1, 2);
                piece.AddComponent<Collider>();
                Renderer(piece);
            }
            // Only the last stage gets the treasure. The chest sits at its pieces' height, 1.5
            // further along z.
            if (k < 2) continue;
            GameObject chest = Child("Treasure", tower, new Vector3(0, y, 1.5f));
            chest.AddComponent<Collider>();
            Treasure treasure = level.TreasureScript = chest.AddComponent<Treasure>();
            // BulletScript takes one health point per hit, so the chest takes three hits.
            treasure.TreasureHealth = 3;
            treasure.DiamondObj = Child("Diamonds", chest);
            treasure.DiamondObj2 = Child("Lid", chest);
            treasure.TrunkDoor = Child("Door", chest);
        }
        // These four points have no parent, so their local z values 5, 10, 15 and 20 are world
        // positions.
        level.Positions = new[] { 5, 10, 15, 20 }.Select(z => Child("Position", null, new Vector3(0, 0, z)).transform).ToArray();
        level.ConfetiEffect = new GameObject("Confetti");
        level.ConfetiEffect.SetActive(false);
        Engine.Frame();
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition = default)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object at the scene root. The default localPosition is the zero
        // vector.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    static MeshRenderer Renderer(GameObject go)
    {
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.materials = new[] { new Material(), new Material(), new Material() };
        return renderer;
    }

    /// <summary>Delivers one line of input: hold S, wait S or cd. Returns the status line, or the usage line.</summary>
    public static string Touch(string line)
    {
        // RemoveEmptyEntries lets repeated spaces through, so "hold   2" still counts as two
        // words.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GComponent ui = GRoot.inst.GetChild("GameUI").asCom;
        if (words.Length == 2 && (words[0] == "hold" || words[0] == "wait")
            && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // For "hold S", the background receives a touch start, S seconds run, and then the
            // touch ends. For "wait S", only the seconds run.
            if (words[0] == "hold") ui.GetChild("backGround").onTouchBegin.Call();
            Engine.Run(seconds);
            if (words[0] == "hold") ui.GetChild("backGround").onTouchEnd.Call();
        }
        else if (words.Length == 1 && words[0] == "cd") ui.GetChild("cd").onTouchBegin.Call();
        else return Usage;
        return Status();
    }

    public static string Status()
    {
        GComponent ui = GRoot.inst.GetChild("GameUI").asCom;
        string Shown(bool shown) => shown ? "shown" : "hidden";
        // Time is printed with two decimals, so after 1.5 seconds the line begins "t=1.50s". The
        // text fields hold whatever the game scripts last wrote into them.
        return FormattableString.Invariant($"t={Time.time:F2}s level={ui.GetChild("Tex_levelNum").asTextField.text}")
            + $" score={ui.GetChild("tex_destroyNum").asTextField.text} diamonds={ui.GetChild("tex_diamondNum").asTextField.text}"
            + $" pieces={player.CurrentObstacleToDestroytext.text} stage={level.i} cd={(GameManager.isCdFull ? "charged" : "charging")}"
            + $" boss={Shown(player.BossLevel.activeInHierarchy)} win={Shown(GRoot.inst.GetChild("WinUI").visible)}";
    }
}
