/*
 * Builds the Asteroids gameplay scene. It sets up input maps and a pause manager, a player
 * satellite with health, hit flash and particles, walls around the view, and a health HUD with a
 * timer. It also makes an asteroid prefab for a spawner, a game manager whose game-over window
 * restarts or returns to the menu, and a hidden pause panel that reuses the menu's scheme cards.
 * The resume action is shared by the back button's confirm prompt and the game-over decline, so
 * time restarts on both ways out.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static Host.Build;

namespace Host.Scenes
{
    public static class AsteroidsScene
    {
        public const string Name = "Asteroids";

        public static void Build()
        {
            MainCamera(8);
            var canvas = Canvas();
            BackButton(canvas);
            var prefs = Add<AsteroidsPreferencesSystem>(Go("Preferences"));
            var actions = Asset<InputActionAsset>("AsteroidsControls");
            // Pause is bound in both maps, so it works whichever map is active.
            actions.AddMap("UI", "Pause");
            actions.AddMap("Asteroids", "Up", "Down", "Left", "Right", "Pause");
            var input = Go("InputManager", null, typeof(PlayerInput), typeof(InputManager)).GetComponent<PlayerInput>();
            input.actions = actions;
            // Play starts on the UI map. The pause manager below is told to switch to the
            // Asteroids map when it unpauses.
            input.defaultActionMap = "UI";
            // Set returns the PauseManager, so pauser is the component itself.
            var pauser = Set(Add<PauseManager>(Go("PauseManager")), "_unpauseActionMap", InputManager.ActionMaps.Asteroids);
            // Leaving for the menus restarts time, as RestartGame does.
            UnityAction resume = () =>
            {
                pauser.SetCanPause(true);
                pauser.UnpauseGameKeepUIActionMap();
            };
            // This lookup needs a ConfirmPromptWindowTrigger already under the canvas from the
            // earlier BackButton call. GetComponentInChildren returns null otherwise. Get returns
            // an object, so it is cast to UnityEvent.
            Wire((UnityEvent)Get(canvas.GetComponentInChildren<ConfirmPromptWindowTrigger>(), "onConfirmEvent"), resume);
            Add<CameraShakeManager>(Go("CameraShakeManager"));

            var sat = Go("Satellite", null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(CinemachineImpulseSource),
                typeof(Health), typeof(HitFlash), typeof(DirectionalMovement), typeof(AsteroidsPlayer));
            // Layer 6 marks the player. The asteroid prefab's _layersAsteroidsCannotSpawnOn mask
            // below is 1 << 6.
            sat.layer = 6;
            var visuals = Go("Visuals", sat.transform, typeof(SpriteRenderer));
            visuals.GetComponent<SpriteRenderer>().sprite = Sprite("satellite");
            var player = sat.GetComponent<AsteroidsPlayer>();
            Set(player, "_thrusterParticles", Go("Thruster", sat.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            Set(player, "_explosionParticles", Go("Explosion", sat.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            Set(player, "_playerVisuals", visuals);
            var health = sat.GetComponent<Health>();
            Set(health, "_flashWhenDamaged", true);
            Set(health, "_shakeWhenDamaged", true);
            // The inner Set returns the HitFlash after giving it the visuals' sprite renderer, so
            // one expression sets up the flash and hands it to Health.
            Set(health, "_hitFlashComponent", Set(sat.GetComponent<HitFlash>(), "_spriteRenderer", visuals.GetComponent<SpriteRenderer>()));

            // Static walls just outside the camera's view (8 up and down, 14.22 left and right at 16:9), on layer 8, which the asteroids' colliders exclude.
            var walls = Go("Walls");
            // Each wall is 1 thick, so its inner face is on the view edge. For example, Top is
            // centred at 8.5 with height 1, so it spans 8 to 9. Right is centred at 14.72 with
            // width 1, so it starts at 14.22. Lengths of 30 and 18 make the walls overlap at the
            // corners.
            foreach (var (name, position, size) in new[] { ("Top", new Vector2(0, 8.5f), new Vector2(30, 1)), ("Bottom", new Vector2(0, -8.5f), new Vector2(30, 1)),
                ("Left", new Vector2(-14.72f, 0), new Vector2(1, 18)), ("Right", new Vector2(14.72f, 0), new Vector2(1, 18)) })
            {
                var wall = Go(name, walls.transform, typeof(BoxCollider2D));
                wall.layer = 8;
                wall.transform.position = position;
                wall.GetComponent<BoxCollider2D>().size = size;
            }

            // The icon is made as a prefab and given to the HUD as _healthIconPrefab, not placed
            // in the scene.
            var icon = Prefab(Ui("HealthIcon", null, typeof(Image), typeof(HealthIcon))).GetComponent<HealthIcon>();
            Set(icon, "_fullHealthIcon", Sprite("heart_full"));
            Set(icon, "_emptyHealthIcon", Sprite("heart_empty"));
            var hud = Add<HealthHUD>(Ui("HealthHUD", canvas));
            Set(hud, "_playerHealthComponent", health);
            Set(hud, "_healthIconPrefab", icon);
            var timer = Add<Timer>(Go("Timer"));
            // "00:00" is shown until the timer writes to this text.
            var timerText = Text("TimerText", canvas, "00:00");
            Set(timer, "_timerText", timerText);
            Set(timer, "_startOn", true);

            var asteroid = Prefab(Go("Asteroid", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Asteroid)));
            asteroid.layer = 7;
            // Excluding bit 7 as well as the walls' bit 8 also stops asteroids from colliding with
            // each other.
            asteroid.GetComponent<BoxCollider2D>().excludeLayers = 1 << 7 | 1 << 8;
            var a = asteroid.GetComponent<Asteroid>();
            Set(a, "_sprites", new[] { Sprite("asteroid_1"), Sprite("asteroid_2") });
            Set(a, "_layersAsteroidsCannotSpawnOn", (LayerMask)(1 << 6));
            Set(a, "_lifeTime", 20f);
            Set(a, "_destroyedParticles", Prefab(Go("AsteroidParticles", null, typeof(ParticleSystem))).GetComponent<ParticleSystem>());
            var spawner = Add<AsteroidSpawner>(Go("AsteroidSpawner"));
            Set(spawner, "_asteroidPrefab", a);
            // The same 20-second lifetime is set on the prefab above and on the spawner, so change
            // both together.
            Set(spawner, "_asteroidLifeTime", 20f);

            var gm = Go("GameManager", null, typeof(HeroWindowTrigger), typeof(AsteroidsGameManager));
            var manager = gm.GetComponent<AsteroidsGameManager>();
            Set(manager, "_gameTimer", timer);
            Set(manager, "_gamePreferences", prefs);
            var hero = gm.GetComponent<HeroWindowTrigger>();
            hero.title = "game_over_title";
            hero.message = "game_over_message";
            hero.confirmText = "restart_ui";
            hero.declineText = "menu_ui";
            // UnityEvent listeners run in the order they were added. Decline therefore runs resume
            // before ReturnToMainMenu, so time is restarted before the scene changes.
            Wire(hero.onConfirmEvent, manager.RestartGame);
            Wire(hero.onDeclineEvent, resume);
            Wire(hero.onDeclineEvent, EnsureSceneController().ReturnToMainMenu);

            var panel = Ui("PauseMenu", canvas);
            LocalisedText("Title", panel.transform, "controls_ui");
            AsteroidsMenuScene.Schemes(panel.transform, prefs);
            // The panel starts hidden. PauseMenu gets it, plus the HUD and timer text as the
            // objects to hide.
            panel.SetActive(false);
            var pause = Add<PauseMenu>(Go("Pause"));
            Set(pause, "_pauseMenu", panel);
            Set(pause, "_objectsToHide", new[] { hud.gameObject, timerText.gameObject });
        }
    }
}
