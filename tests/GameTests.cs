/*
 * Runs the game's scenes through the host as xUnit facts and checks the play by positions, flags
 * and HUD texts. A test loads a scene, usually through Play, which stops both spawners. It then
 * places copies of the scene's own prefabs ahead of the body with Ahead and moves time on with Run
 * and Press, each Host.Frame being 1/60 s of unscaled time. The host, its time and the scene are
 * static and shared, so parallel runs are switched off and Play sets the time scale back to 1.
 * Checks such as x == null hold once an object is destroyed, because of how Object's equality
 * works.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads a scene as the example builds it and runs the host's frames.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The player's first child, which carries the collider, the inventory and the death script;
    /// its x is the lane.
    /// </summary>
    private static Transform Body => Find<PlayerMovement>().transform.GetChild(0);
    private static Inventory Hud => Body.GetComponent<Inventory>();

    private static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Loads Gameplay with the spawners stopped, so that a test lays out its own case.
    /// </summary>
    private static PlayerMovement Play()
    {
        // Time.timeScale is static and Host.Load leaves it alone, so a test that follows a Freeze
        // or a lost game would otherwise start slowed.
        Time.timeScale = 1;
        Game.Load(1);
        Find<ItemSpawner>().enabled = false;
        Find<TrapSpawner>().enabled = false;
        return Find<PlayerMovement>();
    }

    private static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Host.Frame();
    }

    private static void Press(string button, int times)
    {
        // Each press is held for one frame only, so Press("Right", 5) makes five separate presses
        // over five frames, not one long hold.
        for (int i = 0; i < times; i++)
        {
            Host.Press(button);
            Run(1);
        }
    }

    /// <summary>
    /// A copy of the scene's own prefab, distance ahead of the player, in its lane unless told.
    /// </summary>
    private static GameObject Ahead(GameObject prefab, float distance, float? lane = null)
    {
        // The spawner lists hold prefabs kept outside the scene, so only the copy shows up. With
        // no lane given, the copy goes to the body's rounded x, which is 3 at the start.
        var g = (GameObject)Object.Instantiate(prefab);
        g.transform.position = new Vector3(lane ?? Mathf.Round(Body.position.x), 0, Body.position.z + distance);
        return g;
    }

    private static GameObject Item(int index) => Find<ItemSpawner>().ItemPrefabs[index];
    private static GameObject Trap(int index) => Find<TrapSpawner>().TrapPrefabs[index];
    /// <summary>
    /// Positive when the enemy is behind the body. At the start the enemies are at z -8 and the
    /// body at 0, which gives 8.
    /// </summary>
    private static float Behind(EnemyMovement enemy) => Body.position.z - enemy.transform.position.z;

    [Fact]
    public void MainMenuStartsTheGameAndQuits()
    {
        Game.Load(0);
        Find<MainMenuActions>().NewGame();
        // Host applies a requested scene change only at the end of a frame, so one frame runs
        // before the checks.
        Run(1);
        Assert.Equal("Gameplay", Application.loadedLevelName);
        Assert.NotNull(Find<PlayerMovement>());

        Game.Load(0);
        Find<MainMenuActions>().Exit();
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void PlayerRunsForwardAndStepsBetweenLanesInsideTheWalls()
    {
        Play();
        // The first frame runs Start, so the distance is counted only once the scripts have
        // started.
        Run(1);
        float z = Body.position.z;
        Run(30);
        // 30 frames at a MovementSpeed of 0.1 give 3 units.
        Assert.InRange(Body.position.z - z, 3, 3.3f);

        Press("Right", 1);
        Run(20);
        // From lane 3, one press gives 4. Five more stop at 6 and nine to the left stop at 0, the
        // outer lanes inside the walls at x 0 and 7. The 20 idle frames let each step finish.
        Assert.Equal(4, Body.position.x, 2);
        Press("Right", 5);
        Run(20);
        Assert.Equal(6, Body.position.x, 2);
        Press("Left", 9);
        Run(20);
        Assert.Equal(0, Body.position.x, 2);
    }

    [Fact]
    public void EnemiesAdvanceAndNeverFallMoreThanMaxDistanceBehind()
    {
        PlayerMovement player = Play();
        Run(1);
        EnemyMovement[] enemies = Object.FindObjectsOfType<EnemyMovement>();
        float z = enemies[0].transform.position.z;
        Run(60);
        Assert.True(enemies[0].transform.position.z > z + 5);

        // Moving the player root also moves its body child, so the body lands 50 further on and
        // the enemies have to be pulled up to about 10 behind.
        player.transform.position += new Vector3(0, 0, 50);
        Run(1);
        Assert.All(enemies, e => Assert.InRange(Behind(e), 9.6f, 10.4f));
    }

    [Fact]
    public void GroundAndWallsAreLaidAheadAndTakenAwayBehind()
    {
        Play();
        Transform ground = Find<GroundSpawner>().transform;
        Transform walls = Find<WallSpawner>().transform;
        float first = ground.GetChild(0).position.z;
        // 300 frames at 0.1 take the player about 30 forward, far enough that the first tile has
        // been taken away.
        Run(300);

        // Every spawner shares the player's spawn and despawn points, so the item spawner's points
        // also serve for the road.
        float spawn = Find<ItemSpawner>().SpawnPoint.position.z;
        float despawn = Find<ItemSpawner>().DespawnPoint.position.z;
        Assert.True(ground.GetChild(0).position.z > first);
        Assert.InRange(ground.GetChild(0).position.z, despawn - 10, despawn);
        Assert.InRange(ground.GetChild(ground.childCount - 1).position.z, spawn - 10, spawn);
        Assert.InRange(walls.GetChild(0).position.z, despawn - 10, despawn);
        for (int i = 0; i < walls.childCount; i += 2)
        {
            Assert.Equal(0, walls.GetChild(i).position.x);
            Assert.Equal(7, walls.GetChild(i + 1).position.x);
            Assert.Equal(walls.GetChild(i).position.z, walls.GetChild(i + 1).position.z);
        }
    }

    [Fact]
    public void PickupsAreSpawnedByWeightInEveryLaneAndTakenAwayBehind()
    {
        Game.Load(1);
        Find<TrapSpawner>().enabled = false;
        ItemSpawner items = Find<ItemSpawner>();
        // Only index 1, EMP, has a weight. A spawn every 0.1 s over 900 frames reaches every lane
        // from 0 to 6, and the seeded Random makes the run repeat.
        items.RandWeights = new[] { 0, 1, 0, 0, 0, 0 };
        items.MinSpawnTime = items.MaxSpawnTime = 0.1f;
        var lanes = new HashSet<float>();
        for (int i = 0; i < 900; i++)
        {
            Run(1);
            foreach (Transform t in items.transform)
            {
                Assert.Equal("EMP", t.gameObject.name);
                lanes.Add(t.position.x);
            }
        }

        Assert.Equal(new HashSet<float> { 0, 1, 2, 3, 4, 5, 6 }, lanes);
        // The oldest pickup left is near or ahead of the despawn point, so the older ones have
        // been removed.
        Assert.True(items.transform.GetChild(0).position.z > items.DespawnPoint.position.z - 0.2f);
    }

    [Fact]
    public void TrapsComeInBatchesInEveryLaneAndBarriersAndGatesAlone()
    {
        Game.Load(1);
        Find<ItemSpawner>().enabled = false;
        // With the player and the enemies stopped, the road stays in place and nothing is picked
        // up or caught.
        Find<PlayerMovement>().enabled = false;
        foreach (EnemyMovement e in Object.FindObjectsOfType<EnemyMovement>())
            e.enabled = false;
        TrapSpawner traps = Find<TrapSpawner>();
        traps.MinSpawnTime = traps.MaxSpawnTime = 0.1f;
        var seen = new HashSet<Transform>();
        var sizes = new HashSet<int>();
        var lanes = new HashSet<float>();
        for (int i = 0; i < 600; i++)
        {
            Run(1);
            // HashSet.Add returns true only for a transform not seen before, so the batch holds
            // what appeared during this frame.
            List<Transform> batch = traps.transform.Cast<Transform>().Where(seen.Add).ToList();
            if (batch.Count == 0)
                continue;
            sizes.Add(batch.Count);
            if (batch.Any(t => t.gameObject.name == "Barrier" || t.gameObject.name == "Gate"))
                Assert.Single(batch);
            // Gates are left out of the lanes, since a gate is placed at x 0 and spans the road.
            lanes.UnionWith(batch.Where(t => t.gameObject.name != "Gate").Select(t => t.position.x));
        }

        Assert.Equal(new HashSet<int> { 1, 2 }, sizes);
        Assert.Equal(new HashSet<float> { 0, 1, 2, 3, 4, 5, 6 }, lanes);
    }

    [Fact]
    public void FreezeIsHeldThenSlowsTimeWhileThePlayerKeepsPace()
    {
        PlayerMovement player = Play();
        GameObject freeze = Ahead(Item(0), 3);
        Run(30);
        Assert.Equal("Item: Freeze", Hud.ItemLbl.text);
        Assert.True(Hud.ItemImg.enabled);
        Assert.Equal("Freeze", Hud.ItemImg.sprite.name);

        Host.Press("Item");
        Run(40);
        Assert.InRange(Time.timeScale, 0.19f, 0.21f);
        // 0.5 is the player's 0.1 divided by the 0.2 time scale.
        Assert.InRange(player.MovementSpeed, 0.49f, 0.5f);
        Assert.Equal("Item: none", Hud.ItemLbl.text);
        Assert.False(Hud.ItemImg.enabled);

        Run(200);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.1f, player.MovementSpeed, 3);
        Assert.True(freeze == null);
    }

    [Fact]
    public void ANewPickupReplacesTheHeldItemAndANewShieldTheOldOne()
    {
        Play();
        // Freeze, EMP, Wind and Ice lie 3, 6, 9 and 12 ahead in the body's lane. The later item
        // and the later shield each take over the slot.
        GameObject freeze = Ahead(Item(0), 3);
        Ahead(Item(1), 6);
        Ahead(Item(3), 9);
        Ahead(Item(4), 12);
        Run(130);
        Assert.Equal("Item: EMP", Hud.ItemLbl.text);
        Assert.Equal("EMP", Hud.ItemImg.sprite.name);
        Assert.True(freeze == null);
        Assert.Equal("Shield: Ice", Hud.ShieldLbl.text);
        Assert.Equal("Ice", Hud.ShieldImg.sprite.name);
        Assert.Equal(1, Hud.ShieldHolder.childCount);
    }

    [Fact]
    public void EmpDisablesShocksAndLandminesInPlaceAndLeavesBarriersAndGates()
    {
        PlayerMovement player = Play();
        Ahead(Item(1), 3);
        // Lane 1, lane 6 and a distance of 40 keep the shock, the barrier and the gate off the
        // body's path in lane 3, so only the landmine lies in its way.
        GameObject shock = Ahead(Trap(0), 10, 1);
        GameObject barrier = Ahead(Trap(2), 10, 6);
        GameObject gate = Ahead(Trap(3), 40, 0);
        GameObject mine = Ahead(Trap(4), 10);
        Run(30);
        Host.Press("Item");
        Run(1);

        Assert.False(shock.GetComponent<Traps.ShockEffect>().enabled);
        // Child 0 of a shock is its enabled-particles object and child 1 its disabled one. Child 0
        // of the mine is its disabled-particles object.
        Assert.False(shock.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(shock.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(mine.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(barrier.GetComponent<Traps.BarrierEffect>().enabled);
        Assert.True(gate != null);

        Run(80);
        // In 80 more frames the body runs over the disabled mine and keeps moving.
        Assert.True(Body.position.z > mine.transform.position.z + 1);
        Assert.True(player.enabled);
    }

    [Fact]
    public void SeedsGrowATreeAheadAndSlowTheEnemies()
    {
        Play();
        Ahead(Item(2), 3);
        Run(30);
        Assert.Equal("Item: Seeds", Hud.ItemLbl.text);
        Assert.Equal("Seeds", Hud.ItemImg.sprite.name);

        Host.Press("Item");
        Run(1);
        GrowingTree tree = Find<GrowingTree>();
        Assert.Equal(Body.position.z + 2, tree.transform.position.z, 1);
        Run(60);
        Assert.True(tree.transform.localScale.x > 0.5f);
        Assert.All(Object.FindObjectsOfType<EnemyMovement>(), e => Assert.True(Behind(e) > 9.5f));
        Run(60);
        Assert.True(tree == null);
    }

    [Fact]
    public void WindShieldDisablesTrapsBeforeTheyActUntilItsTimeRunsOut()
    {
        Play();
        Ahead(Item(3), 3);
        GameObject shock = Ahead(Trap(0), 6);
        GameObject gate = Ahead(Trap(3), 25, 0);
        Run(30);
        Assert.Equal("Shield: Wind", Hud.ShieldLbl.text);
        Assert.Equal("Wind", Hud.ShieldImg.sprite.name);

        // The shock 6 ahead is met during these 30 frames, and a full 3 units of travel shows that
        // it did not slow the player.
        float z = Body.position.z;
        Run(30);
        Assert.False(shock.GetComponent<Traps.ShockEffect>().enabled);
        Assert.InRange(Body.position.z - z, 3, 3.3f);

        Run(300);
        Assert.True(gate != null);
        Assert.Equal("Shield: none", Hud.ShieldLbl.text);
        Assert.False(Hud.ShieldImg.enabled);
    }

    [Fact]
    public void IceShieldSlowsTheEnemiesAndKeepsThePlayerAliveUntilItGoes()
    {
        PlayerMovement player = Play();
        Ahead(Item(4), 3);
        Run(30);
        Assert.Equal("Shield: Ice", Hud.ShieldLbl.text);
        Assert.Equal("Ice", Hud.ShieldImg.sprite.name);

        EnemyMovement[] enemies = Object.FindObjectsOfType<EnemyMovement>();
        // Putting enemy 1 on the body makes their boxes overlap at once, which catches the player
        // when there is no shield, as the next check and the lose test show.
        enemies[1].Teleport(Body.position);
        Run(60);
        Assert.True(player.enabled);
        Assert.True(Behind(enemies[0]) > 9.5f);
        Assert.True(Behind(enemies[1]) > 3);

        Run(250);
        Assert.Equal("Shield: none", Hud.ShieldLbl.text);
        enemies[0].Teleport(Body.position);
        Run(2);
        Assert.False(player.enabled);
    }

    [Fact]
    public void ShockSlowsThePlayerForItsTimeAndBoostMakesItCharge()
    {
        PlayerMovement player = Play();
        Ahead(Trap(0), 3);
        // 25 frames reach the shock 3 ahead. Over the next 30 frames the body travels less than 2
        // units, against 3 when not slowed.
        Run(25);
        float z = Body.position.z;
        Run(30);
        Assert.True(Body.position.z - z < 2);

        // 60 more frames let the slow wear off before the pace is measured again.
        Run(60);
        z = Body.position.z;
        Run(30);
        Assert.InRange(Body.position.z - z, 3, 3.3f);

        Ahead(Trap(1), 3);
        Run(25);
        Assert.True(player.IsCharging);
    }

    [Fact]
    public void BarrierBlocksUntilThePlayerStepsAsideOrChargesThrough()
    {
        PlayerMovement player = Play();
        Ahead(Trap(2), 3);
        Run(40);
        Assert.True(player.IsObstructed);
        float z = Body.position.z;
        Run(10);
        Assert.Equal(z, Body.position.z);

        // Three steps to the right move the body from lane 3 to lane 6, clear of the barrier.
        Press("Right", 3);
        Run(20);
        Assert.False(player.IsObstructed);
        Assert.True(Body.position.z > z + 1);

        // The boost 3 ahead makes the player charge through the barrier 6 ahead. The barrier 40
        // ahead in lane 6, the body's lane now, is met later.
        Ahead(Trap(1), 3);
        GameObject second = Ahead(Trap(2), 6);
        GameObject edge = Ahead(Trap(2), 40, 6);
        Run(60);
        Assert.True(second == null);
        Assert.False(player.IsObstructed);
        Assert.Equal(1, edge.transform.localScale.x);

        // A wind shield that touches the barrier the player is pressed against lifts the block.
        Run(240);
        Assert.True(player.IsObstructed);
        // DoEffect is called straight on the component of the Wind shield prefab, which is outside
        // the scene, with the barrier as the target.
        Item(3).GetComponent<Items.ShieldEffect>().ShieldPrefab.GetComponent<Shields.WindEffect>().DoEffect(edge);
        Run(10);
        Assert.True(edge == null);
        Assert.False(player.IsObstructed);
    }

    [Fact]
    public void GateHalvesSlideAndStopThePlayerOnlyWhileTouching()
    {
        PlayerMovement player = Play();
        GameObject gate = Ahead(Trap(3), 30, 0);
        Transform left = gate.transform.GetChild(0);
        Transform right = gate.transform.GetChild(1);
        var openings = new List<float>();
        for (int i = 0; i < 80; i++)
        {
            Run(1);
            // The opening is how far the left half has slid below x 0. The right half must mirror
            // it about x 3.
            openings.Add(-left.localPosition.x);
            Assert.Equal(6 - left.localPosition.x, right.localPosition.x, 0.001);
        }
        Assert.InRange(openings.Min(), -0.2f, 0.2f);
        Assert.InRange(openings.Max(), 3.3f, 3.7f);

        // Waits for the gate to close before putting it 0.5 ahead of the body, so the halves touch
        // the body at once.
        while (left.localPosition.x < -0.1f)
            Run(1);
        gate.transform.position = new Vector3(0, 0, Body.position.z + 0.5f);
        Run(1);
        Assert.True(player.IsObstructed);
        float z = Body.position.z;
        Run(15);
        Assert.False(player.IsObstructed);
        Assert.True(Body.position.z > z);
    }

    [Fact]
    public void LandmineStopsThePlayerAndPutsTheEnemiesCloseBehind()
    {
        PlayerMovement player = Play();
        Run(1);
        EnemyMovement[] enemies = Object.FindObjectsOfType<EnemyMovement>();
        foreach (EnemyMovement e in enemies)
            e.Teleport(e.transform.position - new Vector3(0, 0, 2));
        Ahead(Trap(4), 3);
        for (int i = 0; i < 60 && player.enabled; i++)
            Run(1);
        Assert.False(player.enabled);
        Assert.All(enemies, e => Assert.InRange(Behind(e), 7.4f, 8.4f));

        Run(100);
        Assert.All(enemies, e => Assert.False(e.enabled));
    }

    [Fact]
    public void ACaughtPlayerSeesTheLoseMessageThenTheLevelReloads()
    {
        PlayerMovement player = Play();
        Run(1);
        EnemyMovement[] enemies = Object.FindObjectsOfType<EnemyMovement>();
        GameObject lose = Body.GetComponent<PlayerDeath>().LoseMessage;
        enemies[1].Teleport(Body.position);
        // Two frames let the contact register and the catch stop the player and every enemy.
        Run(2);
        Assert.False(player.enabled);
        Assert.All(enemies, e => Assert.False(e.enabled));
        Assert.False(lose.activeSelf);

        Run(70);
        Assert.True(lose.activeSelf);
        Assert.True(Time.timeScale < 1);

        // After the lose message, the level reloads. The old player is destroyed, and a fresh one
        // runs at the normal time scale.
        Run(200);
        Assert.True(player == null);
        Assert.True(Find<PlayerMovement>().enabled);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheDummyItemLogsWhenUsed()
    {
        Play();
        Ahead(Item(5), 3);
        Run(30);
        TextWriter console = Console.Out;
        var log = new StringWriter();
        // Debug.Log writes to Console here, so swapping Console.Out captures it. The old writer is
        // put back before the assertion.
        Console.SetOut(log);
        Host.Press("Item");
        Run(1);
        Console.SetOut(console);
        Assert.Contains("BAM! Item!", log.ToString());
    }

    [Fact]
    public void TheCameraIsPutBackInItsPlaceUnderThePlayer()
    {
        Play();
        Run(1);
        Transform camera = Camera.main.transform;
        Vector3 place = camera.localPosition;
        camera.localPosition = Vector3.zero;
        Run(1);
        Assert.Equal(place, camera.localPosition);
    }
}
