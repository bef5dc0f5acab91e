// The host's part that Unity plays for the scripts: builds the two scenes in code, runs frames as
// typed commands say and prints what a player would see. Art is left out: sprites are named
// placeholders and a visual is an empty child.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Runs on the first use of Game, before Main or Load do anything. MainMenu is added first, so
    /// it is scene 0 and Gameplay is scene 1.
    /// </summary>
    static Game()
    {
        Host.AddScene("MainMenu", BuildMainMenu);
        Host.AddScene("Gameplay", BuildGameplay);
    }

    public static void Main()
    {
        Load(0);
        Console.WriteLine(Status());
        string line;
        while (!Host.QuitCalled && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Looked up again for each command, since a frame may have changed the scene. During
            // Gameplay it is null, so NewGame and Exit fall through to the help text.
            MainMenuActions menu = Object.FindObjectOfType<MainMenuActions>();
            if (line == "NewGame" && menu != null)
                menu.NewGame();
            else if (line == "Exit" && menu != null)
                menu.Exit();
            else if (line == "Left" || line == "Right" || line == "Item")
                Host.Press(line);
            else if (int.TryParse(line, out int frames))
            {
                // Each Host.Frame covers 1/60 s of unscaled time. A count of zero or less runs no
                // frames and only prints the status again. Buttons pressed since the last count
                // are held during the first of these frames only.
                for (int i = 0; i < frames; i++)
                    Host.Frame();
                Console.WriteLine(Status());
            }
            else
                Console.WriteLine("Commands: NewGame, Exit (on the main menu), Left, Right, Item, or a number of frames to run.");
        }
    }

    /// <summary>
    /// Loads a scene at once; the first call to Game registers both scenes.
    /// </summary>
    public static void Load(int index)
    {
        Host.Load(index);
    }

    /// <summary>
    /// On the main menu, which has no PlayerMovement, only the first line is returned: scene name,
    /// frame count and time scale.
    /// </summary>
    public static string Status()
    {
        string status = $"{Application.loadedLevelName}, frame {Time.frameCount}, time scale {Time.timeScale:0.00}";
        PlayerMovement player = Object.FindObjectOfType<PlayerMovement>();
        if (player == null)
            return status;

        // The body is the player's first child, because BuildGameplay makes it before the spawn,
        // despawn and camera children.
        Transform body = player.transform.GetChild(0);
        Inventory inventory = body.GetComponent<Inventory>();
        GameObject lose = body.GetComponent<PlayerDeath>().LoseMessage;
        var road = new List<string>();
        // Lists the spawners' live children, items first and then traps. A gate also shows the x
        // of each sliding half, and a trap whose effect is disabled shows off.
        foreach (Transform t in Object.FindObjectOfType<ItemSpawner>().transform.Cast<Transform>()
            .Concat(Object.FindObjectOfType<TrapSpawner>().transform.Cast<Transform>()))
        {
            string halves = string.Concat(t.Cast<Transform>().Where(h => h.GetComponent<Traps.ClosingGateEffect>() != null)
                .Select(h => $" half at {h.position.x:0.0}"));
            string off = t.GetComponent<Traps.BaseEffect>() is Traps.BaseEffect trap && !trap.enabled ? " off" : "";
            road.Add($"{t.gameObject.name} {t.position.x:0} z {t.position.z:0.0}{halves}{off}");
        }

        return status + Environment.NewLine +
            $"Player: lane {body.position.x:0.0}, z {body.position.z:0.0}, movement {(player.enabled ? "on" : "off")}" +
            (player.IsObstructed ? ", obstructed" : "") + (player.IsCharging ? ", charging" : "") + Environment.NewLine +
            "Enemies z: " + string.Join(", ", Object.FindObjectsOfType<EnemyMovement>().Select(e => e.transform.position.z.ToString("0.0"))) + Environment.NewLine +
            $"{inventory.ItemLbl.text} [{Icon(inventory.ItemImg)}], {inventory.ShieldLbl.text} [{Icon(inventory.ShieldImg)}]" +
            (lose.activeSelf ? ", " + lose.GetComponent<Text>().text : "") + Environment.NewLine +
            $"Ground tiles {Object.FindObjectOfType<GroundSpawner>().transform.childCount}, walls {Object.FindObjectOfType<WallSpawner>().transform.childCount}" + Environment.NewLine +
            "Road: " + string.Join("; ", road) + Environment.NewLine +
            "Trees: " + string.Join("; ", Object.FindObjectsOfType<GrowingTree>().Select(t => $"z {t.transform.position.z:0.0} scale {t.transform.localScale.x:0.00}"));
    }

    private static string Icon(Image image)
    {
        // A disabled image prints hidden, an enabled one with no sprite prints no icon, and
        // otherwise the sprite's name is printed, for example Freeze icon.
        return !image.enabled ? "hidden" : image.sprite == null ? "no icon" : image.sprite.name + " icon";
    }

    private static void BuildMainMenu()
    {
        Make("Camera").AddComponent<Camera>();
        Make("Menu").AddComponent<MainMenuActions>();
    }

    private static void BuildGameplay()
    {
        GameObject player = Make("Player");
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.MovementSpeed = 0.1f;
        movement.WallSeparation = 7;
        // The body sits at local x 3, so with the player at x 0 it starts in lane 3. Its Rigidbody
        // makes it a moving box in Host's collision check, so it hears touches with pickups, traps
        // and enemies, none of which have one.
        GameObject body = Make("Body", player.transform, 3);
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>();
        Inventory inventory = body.AddComponent<Inventory>();
        PlayerDeath death = body.AddComponent<PlayerDeath>();
        inventory.ShieldHolder = Make("ShieldHolder", body.transform).transform;
        // The spawn point is 60 ahead and the despawn point 20 behind. As children of the player
        // they move with it, and every spawner below shares these two transforms.
        Transform spawnPoint = Make("SpawnPoint", player.transform, 0, 60).transform;
        Transform despawnPoint = Make("DespawnPoint", player.transform, 0, -20).transform;
        GameObject camera = Make("Camera", player.transform);
        camera.transform.localPosition = new Vector3(3, 4, -6);
        camera.AddComponent<Camera>();
        camera.AddComponent<StickPosition>();

        // Three enemies start 8 behind at x 1, 3 and 5. Each collider is 2.4 wide and covers its x
        // ±1.2, so together they span -0.2 to 6.2 and reach every lane. They are roots rather than
        // children of the player, and they start at its speed.
        foreach (float x in new[] { 1f, 3f, 5f })
        {
            GameObject enemy = Make("Enemy", null, x, -8);
            enemy.tag = "Enemy";
            enemy.AddComponent<BoxCollider>().size = new Vector3(2.4f, 1, 1);
            enemy.AddComponent<EnemyMovement>().MovementSpeed = movement.MovementSpeed;
        }

        GroundSpawner ground = Make("Ground").AddComponent<GroundSpawner>();
        ground.GroundPrefab = Tile("GroundTile", new Vector3(7, 0.1f, 10));
        ground.SpawnPoint = spawnPoint;
        ground.DespawnPoint = despawnPoint;
        WallSpawner walls = Make("Walls").AddComponent<WallSpawner>();
        walls.WallPrefab = Tile("Wall", new Vector3(0.2f, 2, 10));
        walls.WallSeparation = 7;
        walls.SpawnPoint = spawnPoint;
        walls.DespawnPoint = despawnPoint;
        // Lays the road from the despawn point to the spawn point ahead of time: z runs -20, -10,
        // ..., 60, nine rows of tiles 10 long. The left wall is laid before the right, so the wall
        // children come in left-then-right pairs.
        for (int z = -20; z <= 60; z += 10)
        {
            Lay(ground.GroundPrefab, ground.transform, 0, z);
            Lay(walls.WallPrefab, walls.transform, 0, z);
            Lay(walls.WallPrefab, walls.transform, walls.WallSeparation, z);
        }

        ItemSpawner items = Make("Items").AddComponent<ItemSpawner>();
        Items.GrowTreeEffect seeds = Pickup<Items.GrowTreeEffect>("Seeds");
        // Host.Prefab takes the tree out of the scene, so it is only ever copied.
        seeds.treePrefab = Host.Prefab(new GameObject("Tree")).AddComponent<GrowingTree>();
        // RandWeights pairs with this order by index, and tests read it: 0 Freeze, 1 EMP, 2 Seeds,
        // 3 Wind shield, 4 Ice shield, 5 Dummy, the last with half the weight.
        items.ItemPrefabs = new[]
        {
            Pickup<Items.FreezeEffect>("Freeze").gameObject, Pickup<Items.EMPEffect>("EMP").gameObject, seeds.gameObject,
            ShieldPickup<Shields.WindEffect>("Wind"), ShieldPickup<Shields.IceEffect>("Ice"), Pickup<Items.DummyEffect>("Dummy").gameObject,
        };
        items.RandWeights = new[] { 2, 2, 2, 2, 2, 1 };
        items.PathWidth = 7;
        items.SpawnPoint = spawnPoint;
        items.DespawnPoint = despawnPoint;

        TrapSpawner traps = Make("Traps").AddComponent<TrapSpawner>();
        GameObject barrier = Trap("Barrier", 1);
        Traps.BarrierEffect barrierEffect = barrier.AddComponent<Traps.BarrierEffect>();
        barrierEffect.MinScale = 2;
        barrierEffect.MaxScale = 4;
        barrierEffect.PathWidth = 7;
        // The gate spans all 7 lanes with two halves, each 6 wide, at local x 0 and 6. The halves
        // are tagged Trap themselves.
        GameObject gate = Trap("Gate", 7);
        foreach (float x in new[] { 0f, 6f })
        {
            GameObject half = Make("GateHalf", gate.transform, x);
            half.tag = "Trap";
            half.AddComponent<BoxCollider>().size = new Vector3(6, 1, 1);
            half.AddComponent<Traps.ClosingGateEffect>();
        }
        // GetChild(1) is the half at x 6, since children keep their creation order. Turning it
        // 180° about y reverses its Translate along x, because cos 180° is -1. A Translate(1, 0,
        // 0) then lowers its local x by 1, so the halves slide in opposite directions, mirrored
        // about x 3.
        gate.transform.GetChild(1).localRotation = Quaternion.Euler(0, 180, 0);
        GameObject landmine = Trap("Landmine", 1);
        landmine.AddComponent<Traps.LandmineEffect>().ParticlesDisabled = Particles("ParticlesDisabled", landmine, false);
        // The order for RandWeights and the tests is 0 Shock, 1 Boost, 2 Barrier, 3 Gate, 4
        // Landmine.
        traps.TrapPrefabs = new[] { Shock("Shock", -0.1f), Shock("Boost", 0.3f), barrier, gate, landmine };
        traps.RandWeights = new[] { 3, 2, 2, 1, 1 };
        traps.PathWidth = 7;
        traps.SpawnPoint = spawnPoint;
        traps.DespawnPoint = despawnPoint;

        GameObject hud = Make("HUD");
        inventory.ItemLbl = Make("ItemLbl", hud.transform).AddComponent<Text>();
        inventory.ShieldLbl = Make("ShieldLbl", hud.transform).AddComponent<Text>();
        inventory.ItemImg = Make("ItemImg", hud.transform).AddComponent<Image>();
        inventory.ShieldImg = Make("ShieldImg", hud.transform).AddComponent<Image>();
        inventory.Icons = new[] { "Freeze", "Ice", "Seeds", "EMP", "Wind" }.Select(n => new Sprite { name = n }).ToArray();
        death.LoseMessage = Make("LoseMessage", hud.transform);
        death.LoseMessage.AddComponent<Text>().text = "Caught! You lose.";
        death.LoseMessage.SetActive(false);
    }

    /// <summary>
    /// A new GameObject adds itself as a root, and SetParent then moves it under the parent, or
    /// keeps it a root when the parent is null. The position is set after parenting, so x and z are
    /// local and y is 0.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, 0, z);
        return g;
    }

    /// <summary>
    /// A ground or wall prefab; the spawners read the tile length from its child's renderer.
    /// </summary>
    private static GameObject Tile(string name, Vector3 size)
    {
        GameObject tile = Host.Prefab(new GameObject(name));
        // The renderer's bounds equal this scale, so a size of (7, 0.1, 10) gives a tile 10 long
        // in z.
        Make("Mesh", tile.transform).AddComponent<MeshRenderer>().transform.localScale = size;
        return tile;
    }

    private static void Lay(GameObject prefab, Transform parent, float x, float z)
    {
        // Instantiate adds the copy as a root. It is then moved under the spawner and set at world
        // x and z.
        var g = (GameObject)Object.Instantiate(prefab);
        g.transform.SetParent(parent);
        g.transform.position = new Vector3(x, 0, z);
    }

    private static T Pickup<T>(string name) where T : Items.BaseEffect, new()
    {
        // Kept out of the scene, with a unit box for the body to touch and an empty Look child as
        // its visual.
        GameObject pickup = Host.Prefab(new GameObject(name));
        pickup.AddComponent<BoxCollider>();
        Make("Look", pickup.transform);
        return pickup.AddComponent<T>();
    }

    private static GameObject ShieldPickup<T>(string name) where T : Shields.BaseEffect, new()
    {
        // The pickup carries an instant ShieldEffect under a name such as Wind shield. The
        // WindEffect or IceEffect itself sits on a second out-of-scene prefab with a Timer of 5.
        Items.ShieldEffect pickup = Pickup<Items.ShieldEffect>(name + " shield");
        pickup.IsInstant = true;
        pickup.ShieldPrefab = Host.Prefab(new GameObject(name));
        pickup.ShieldPrefab.AddComponent<T>().Timer = 5;
        return pickup.gameObject;
    }

    private static GameObject Trap(string name, float width)
    {
        GameObject trap = Host.Prefab(new GameObject(name));
        trap.tag = "Trap";
        trap.AddComponent<BoxCollider>().size = new Vector3(width, 1, 1);
        return trap;
    }

    private static GameObject Particles(string name, GameObject trap, bool active)
    {
        GameObject particles = Make(name, trap.transform);
        particles.SetActive(active);
        return particles;
    }

    /// <summary>
    /// A shock slows the player; a positive strength makes it a boost.
    /// </summary>
    private static GameObject Shock(string name, float strength)
    {
        GameObject trap = Trap(name, 1);
        Traps.ShockEffect shock = trap.AddComponent<Traps.ShockEffect>();
        shock.shockStrength = strength;
        // The enabled particles are made first, so they are child 0 and the disabled ones child 1.
        shock.ParticlesEnabled = Particles("ParticlesEnabled", trap, true);
        shock.ParticlesDisabled = Particles("ParticlesDisabled", trap, false);
        return trap;
    }
}
