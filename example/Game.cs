// The scene and prefabs that the Unity editor would hold, built in code: plain boxes, no art or audio.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The objects of the loaded scene that the status line and the tests read.</summary>
public record Hud(UIManager Ui, PlayerMotor Player, Text Height, Text Highscore, StepFill Dash, StepFill Shoot,
    GameObject Ingame, GameObject Pause, GameObject Damage, GameObject Death);

/// <summary>
/// Start registers the prefabs first, then loads the "Game" scene, whose load runs BuildScene at
/// once to create the player, world generator and UI and wire their events.
/// </summary>
public static class Game
{
    /// <summary>
    /// Used both as the objects' layer numbers and as bit positions in the enemy's cast mask.
    /// </summary>
    const int PlayerLayer = 8, EnemyLayer = 9;

    /// <summary>
    /// Replaced on every BuildScene, so a Hud kept from before a reload points at destroyed
    /// objects; read it again after PlayAgain.
    /// </summary>
    public static Hud Hud { get; private set; }

    public static void Start()
    {
        // Resources.Register takes each prefab out of the scene, so prefabs are never updated or
        // found as live objects; calling Start again overwrites each path.
        RegisterPrefabs();
        SceneManager.Register("Game", BuildScene);
        SceneManager.LoadScene("Game");
    }

    public static void RegisterPrefabs()
    {
        // The six points are written into the serialized field by name, as the inspector would.
        Level level = new GameObject("Level").AddComponent<Level>().Set("_spawnables", new[]
        {
            new Vector2(0, 0), new Vector2(7, 3), new Vector2(-6, 9), new Vector2(11, -8), new Vector2(-9, -5), new Vector2(3, -12),
        });
        Resources.Register("Levels/Level", level.gameObject);
        Resources.Register("Obstacles/Block", Box("Block", new Vector3(2, 4, 2), 0));
        Resources.Register("Ground", Box("Ground", new Vector3(6, 1, 6), 0));

        // The enemy floats: with no gravity and drag 2, its velocity is scaled by 1 - 2 × 0.02 =
        // 0.96 each physics step, so pushes fade.
        GameObject enemy = Box("Enemy", Vector3.one, EnemyLayer);
        Rigidbody body = enemy.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.drag = 2;
        // The mask has bits 8 and 9 set, 256 + 512 = 768. The placeholders are not children of the
        // enemy, so every enemy clone shares them.
        enemy.AddComponent<AIController>()
            .Set("_rigidbody", body)
            .Set("_settings", ScriptableObject.CreateInstance<AISettings>())
            .Set("_ignoreCastMask", (LayerMask)(1 << PlayerLayer | 1 << EnemyLayer))
            .Set("_dieParticles", Placeholder("DieParticles"))
            .Set("_sound", Placeholder("Sound"));
        Resources.Register("Enemy", enemy);
        Resources.Register("PlayerProjectile", new GameObject("PlayerProjectile").AddComponent<Projectile>().gameObject);
        Resources.Register("EnemyProjectile", new GameObject("EnemyProjectile").AddComponent<Projectile>().gameObject);
    }

    public static void BuildScene()
    {
        // The player keeps gravity; its camera is child 0, which the tests read with GetChild(0),
        // and turns with it.
        GameObject player = Box("Player", new Vector3(1, 2, 1), PlayerLayer);
        Rigidbody body = player.AddComponent<Rigidbody>();
        body.drag = 0.5f;
        Transform camera = Child("Camera", player).transform;
        PlayerMotor motor = player.AddComponent<PlayerMotor>().Set("_rigidbody", body).Set("_camera", camera);
        player.AddComponent<PlayerPath>();
        PlayerInput input = player.AddComponent<PlayerInput>();
        new GameObject("WorldGen").AddComponent<WorldGen>().Set("_player", player.transform);

        var ingame = new GameObject("IngameUI");
        var pause = new GameObject("PauseScreen");
        UIManager ui = new GameObject("UI").AddComponent<UIManager>().Set("_ingameUI", ingame).Set("_pauseScreen", pause);
        StepFill dash = Bar("DashBar", ingame), shoot = Bar("ShootBar", ingame);
        Text height = Child("Height", ingame).AddComponent<Text>(), highscore = Child("Highscore", ingame).AddComponent<Text>();
        var damage = new GameObject("DamageOverlay");
        var death = new GameObject("DeathScreen");
        // Only the in-game UI starts shown; the damage and death screens are not under it, so
        // hiding it leaves them as they are.
        pause.SetActive(false);
        damage.SetActive(false);
        death.SetActive(false);

        // Each event field already exists because AddComponent fills empty serialized events;
        // cooldowns drive the two bars, and the motor's events drive the texts and screens.
        input.Get<Vector2Event>("_keyboardInputEvent").AddListener(motor.Move);
        input.Get<Vector2Event>("_mouseInputEvent").AddListener(motor.Rotate);
        input.Get<UnityEvent>("_dashInputEvent").AddListener(motor.Dash);
        input.Get<UnityEvent>("_shootEvent").AddListener(motor.Shoot);
        input.Get<FloatEvent>("_dashCooldownEvent").AddListener(dash.SetPercentage);
        input.Get<FloatEvent>("_shootCooldownEvent").AddListener(shoot.SetPercentage);
        motor.Get<StringEvent>("_heightEvent").AddListener(text => height.text = text);
        motor.Get<StringEvent>("_highscoreEvent").AddListener(text => highscore.text = text);
        motor.Get<BoolEvent>("_dmgEvent").AddListener(damage.SetActive);
        motor.Get<UnityEvent>("_dieEvent").AddListener(() => death.SetActive(true));
        Hud = new Hud(ui, motor, height, highscore, dash, shoot, ingame, pause, damage, death);
    }

    static GameObject Box(string name, Vector3 size, int layer)
    {
        var box = new GameObject(name) { layer = layer };
        box.AddComponent<BoxCollider>().size = size;
        return box;
    }

    static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// _image and _invertedImage are two Image components on one object, told apart only by the
    /// fields set here.
    /// </summary>
    static StepFill Bar(string name, GameObject parent)
    {
        GameObject bar = Child(name, parent);
        return bar.AddComponent<StepFill>().Set("_steps", 10).Set("_image", bar.AddComponent<Image>()).Set("_invertedImage", bar.AddComponent<Image>());
    }

    // A blank asset where the editor would hold particles or a sound.
    static GameObject Placeholder(string name)
    {
        var placeholder = new GameObject(name);
        // Registering takes it out of the scene, so a find by name sees only its clones.
        Resources.Register(name, placeholder);
        return placeholder;
    }
}
