/*
 * Plays the example game through the stub engine. Each test builds the scene with Game.Start,
 * advances it with Engine.Frame in 0.02 s frames and one-frame key presses, then checks the Hud's
 * texts and screens, rigidbody velocities and scene queries. Input axes and Engine.Running are
 * static and outlive a test, so Load zeroes the four axes and the quit test sets Running back.
 * PlacePlayer and Enemy put the action at x = 1000, away from the generated floors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The jobs, played on the example's scene and prefabs through the frame loop and input.
public class GameTests
{
    static Hud Load()
    {
        Game.Start();
        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse X", "Mouse Y" }) Input.SetAxis(axis, 0);
        // This frame runs every behaviour's Start before the test acts.
        Run(1);
        return Game.Hud;
    }

    static void Run(int frames)
    {
        for (; frames > 0; frames--) Engine.Frame(0.02f);
    }

    static void Press(KeyCode key)
    {
        // The key counts as down for this one frame only, since Frame clears pressed keys after
        // Update.
        Input.Press(key);
        Run(1);
    }

    // Holds the player still at (1000, 0, 0), far from the random floors.
    static Transform PlacePlayer(Hud hud)
    {
        Rigidbody body = hud.Player.GetComponent<Rigidbody>();
        // With gravity off and velocity zero, nothing moves the player unless the game pushes it.
        body.useGravity = false;
        body.velocity = default;
        hud.Player.transform.position = new Vector3(1000, 0, 0);
        return hud.Player.transform;
    }

    static AIController Enemy(float z) => Object.Instantiate(Resources.Load<AIController>("Enemy"), new Vector3(1000, 0, z), Quaternion.identity);

    [Fact]
    public void FloorsAreBuiltBelowWithGroundEnemiesAndObstacles()
    {
        Hud hud = Load();
        // Load's frame plus these two make three, by which time three floors are expected below y
        // = -19.
        Run(2);
        Level[] floors = Object.FindObjectsOfType<Level>();
        Assert.Equal(3, floors.Length);
        foreach (Level floor in floors)
        {
            var names = Enumerable.Range(0, floor.transform.childCount).Select(i => floor.transform.GetChild(i).gameObject.name).ToList();
            int enemies = names.Count(n => n == "Enemy(Clone)");
            Assert.True(floor.transform.position.y < -19);
            Assert.Single(names, "Ground(Clone)");
            Assert.InRange(enemies, 1, 2);
            Assert.Equal(floor.Spawnables.Length - 2 - enemies, names.Count(n => n == "Block(Clone)"));
        }
        hud.Player.transform.position = new Vector3(0, -100, 0);
        Run(5);
        Assert.True(Object.FindObjectsOfType<Level>().Length > 3);
    }

    [Fact]
    public void MouseTurnsPlayerAndCameraAndVerticalPushesAlongTheCamera()
    {
        Transform player = PlacePlayer(Load()), camera = player.GetChild(0);
        Input.SetAxis("Mouse X", 90);
        // Inverted, so the camera looks up; the pitch stops short of 90 instead of wrapping round.
        Input.SetAxis("Mouse Y", 1000);
        Run(1);
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        Run(300);
        Assert.True(player.forward.x > 0.99f);
        Assert.True(camera.forward.y > 0.99f);
        Vector3 start = player.position;
        Input.SetAxis("Vertical", 1);
        // After 25 frames at Vertical = 1, the move direction must be within 0.1 of the camera's
        // forward, pitch included.
        Run(25);
        Assert.True(Vector3.Distance((player.position - start).normalized, camera.forward) < 0.1f);
    }

    [Fact]
    public void DashFollowsTheInputOncePerCooldown()
    {
        Rigidbody body = PlacePlayer(Load()).GetComponent<Rigidbody>();
        Input.SetAxis("Horizontal", 1);
        // LeftShift and Mouse1 both dash and share a cooldown: Mouse1 the next frame adds nothing,
        // but 150 frames (3 s) later it dashes.
        Press(KeyCode.LeftShift);
        Assert.True(body.velocity.x > 15);
        body.velocity = default;
        Press(KeyCode.Mouse1);
        Assert.True(body.velocity.x < 1);
        Run(150);
        Press(KeyCode.Mouse1);
        Assert.True(body.velocity.x > 15);
        Input.SetAxis("Horizontal", 0);
        Run(151);
        body.velocity = default;
        // With no horizontal input a dash adds no velocity, even once the cooldown has passed.
        Press(KeyCode.LeftShift);
        Assert.Equal(default, body.velocity);
    }

    [Fact]
    public void ShotKillsTheEnemyInViewAndHealsThePlayer()
    {
        Hud hud = Load();
        PlacePlayer(hud);
        AIController enemy = Enemy(5);
        hud.Player.TakeDamage();
        Assert.True(hud.Damage.activeSelf);
        Press(KeyCode.Mouse0);
        // At 20 × 0.02 = 0.4 m a step, 20 frames carry the shot 8 m; the enemy's box spans z 4.5
        // to 5.5.
        Run(20);
        Assert.True(enemy == null);
        Assert.NotNull(GameObject.Find("DieParticles(Clone)"));
        Assert.NotNull(GameObject.Find("Sound(Clone)"));
        Assert.False(hud.Damage.activeSelf);
    }

    [Fact]
    public void ThreeShotChargesThenACooldownThatTheBarShowsInWholeSteps()
    {
        Hud hud = Load();
        PlacePlayer(hud);
        for (int shots = 1; shots <= 4; shots++)
        {
            Press(KeyCode.Mouse0);
            // The presses fall in consecutive frames: the fourth finds no charge left, so the
            // count stays at three.
            Assert.Equal(Mathf.Min(shots, 3), Object.FindObjectsOfType<Projectile>().Length);
            if (shots == 2)
            {
                // Two charges and a little are left: 0.6 on a bar of ten steps.
                Assert.Equal(0.6f, hud.Shoot.Get<Image>("_image").fillAmount, 4);
                Assert.Equal(0.4f, hud.Shoot.Get<Image>("_invertedImage").fillAmount, 4);
            }
        }
        // After 150 more frames the first shots are about 3.1 s old, under their 5 s lifetime, so
        // a fourth makes four.
        Run(150);
        Press(KeyCode.Mouse0);
        Assert.Equal(4, Object.FindObjectsOfType<Projectile>().Length);
    }

    [Fact]
    public void FallingShowsTheDepthAndPlayAgainStartsWithItsHighscore()
    {
        PlayerPrefs.SetFloat("highscore", 1);
        Hud hud = Load();
        Assert.Equal("Highscore: 1.0 m", hud.Highscore.text);
        Run(99);
        // The depth is taken before one more frame, and that frame's texts are expected to show
        // it.
        string depth = (-hud.Player.transform.position.y).ToString("F1") + " m";
        Run(1);
        Assert.Equal(depth, hud.Height.text);
        Assert.Equal("NEW HIGHSCORE: " + depth, hud.Highscore.text);
        // PlayAgain rebuilds the scene, so the new Hud is read from Game.Hud and shows the depth
        // just reached as the highscore.
        hud.Ui.PlayAgain();
        Run(1);
        Assert.Equal("Highscore: " + depth, Game.Hud.Highscore.text);
    }

    [Fact]
    public void EnemyChasesThePlayerInSightThenTheNewestWaypointItSees()
    {
        Hud hud = Load();
        PlacePlayer(hud);
        Rigidbody near = Enemy(5).GetComponent<Rigidbody>(), far = Enemy(20).GetComponent<Rigidbody>();
        Run(40);
        // The near enemy, 5 m off in clear view, is expected to stand still; the far one at 20 m
        // closes in along -z.
        Assert.True(near.velocity.magnitude < 0.01f);
        // One push a step tops out at 4.8 m/s.
        Assert.InRange(far.velocity.z, -4.8f, -1);
        // The block spans z 11 to 13 on the line from the far enemy to the player, hiding the
        // player and the last waypoint at z = 3; of the two beside the enemy, the later one, at +8
        // on x, is expected to draw it.
        Object.Instantiate(Resources.Load<GameObject>("Obstacles/Block"), new Vector3(1000, 0, 12), Quaternion.identity);
        var trail = hud.Player.GetComponent<PlayerPath>().Waypoints;
        trail.Clear();
        trail.Add(far.transform.position + new Vector3(-8, 0, 0));
        trail.Add(far.transform.position + new Vector3(8, 0, 0));
        trail.Add(new Vector3(1000, 0, 3));
        Run(50);
        Assert.True(far.velocity.x > 1);
    }

    [Fact]
    public void EnemyFiresAfterItsCooldownAndTwoHitsKillThePlayer()
    {
        Hud hud = Load();
        PlacePlayer(hud);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        Enemy(5);
        // No hit in the first 240 frames (4.8 s), one within the next 30, death within 260 more.
        Run(240);
        Assert.False(hud.Damage.activeSelf);
        Run(30);
        Assert.True(hud.Damage.activeSelf);
        Run(260);
        Assert.True(hud.Death.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void EscapePausesAndIgnoresInputUntilPressedAgain()
    {
        Hud hud = Load();
        Rigidbody body = hud.Player.GetComponent<Rigidbody>();
        Press(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(hud.Pause.activeSelf);
        Assert.False(hud.Ingame.activeSelf);
        Vector3 velocity = body.velocity;
        Input.SetAxis("Vertical", 1);
        // While paused, timeScale 0 makes Frame's delta 0, so no FixedUpdate or physics step runs
        // and the velocity cannot change; only Update runs.
        Press(KeyCode.LeftShift);
        Assert.Equal(velocity, body.velocity);
        Press(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hud.Pause.activeSelf);
        Assert.True(hud.Ingame.activeSelf);
    }

    [Fact]
    public void PlayAgainBuildsTheSceneAnewAndQuitGameEndsTheLoop()
    {
        Hud hud = Load();
        hud.Ui.PlayAgain();
        // PlayAgain destroys the old scene at once, so the old player already equals null.
        Assert.True(hud.Player == null);
        Assert.Single(Object.FindObjectsOfType<PlayerMotor>());
        Game.Hud.Ui.QuitGame();
        Assert.False(Engine.Running);
        Engine.Running = true;
    }
}
