/*
 * Drives the Asteroids scenes through a booted Program, sending text commands with Do and Run and
 * reading scene objects and private fields to check menus, movement, asteroid spawning and
 * splitting, health, game over and pause. Each test boots a scene afresh. Quiet also seeds the
 * random source and destroys the spawner, so only asteroids placed by Rock are in play. Rock
 * depends on Quiet having run first in the same test, because Quiet fills the static prefab field.
 * Dead builds on Quiet to spend all three health points, spacing the hits past the immunity
 * window.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class AsteroidsTests
{
    /// <summary>
    /// Returns the first scene object with exactly this name; First throws if there is none, so a
    /// missing object fails the test at the lookup.
    /// </summary>
    static GameObject G(string name) => Engine.SceneObjects.First(g => g.name == name);
    /// <summary>
    /// Collects every scene object that carries an Asteroid, split pieces included, so counts cover
    /// all asteroids alive at that moment.
    /// </summary>
    static Asteroid[] Rocks() => Engine.SceneObjects.Select(g => g.GetComponent<Asteroid>()).Where(a => a != null).ToArray();
    /// <summary>
    /// Reads the private _size field through Build.Get; the cast requires it to hold a float.
    /// </summary>
    static float Size(Asteroid a) => (float)Build.Get(a, "_size");
    /// <summary>
    /// Reads the satellite's private _currentHealth; the tests treat 3 as full and each accepted
    /// hit as one less.
    /// </summary>
    static int Health() => (int)Build.Get(G("Satellite").GetComponent<Health>(), "_currentHealth");

    /// <summary>
    /// Set by Quiet before the spawner is destroyed, so Rock works only after Quiet in the same
    /// test.
    /// </summary>
    static Asteroid prefab;

    // The game, seeded, without its spawner; Rock drops a still asteroid of that size beside the satellite.
    static Program Quiet()
    {
        var p = Program.Boot("Asteroids");
        Engine.Seed(1);
        // The prefab is taken from the spawner's private field before the spawner goes, because G
        // can no longer find it afterwards.
        prefab = (Asteroid)Build.Get(G("AsteroidSpawner").GetComponent<AsteroidSpawner>(), "_asteroidPrefab");
        Object.Destroy(G("AsteroidSpawner"));
        // Unity's Destroy takes effect at the end of the frame, so a short wait lets the spawner
        // disappear before the test places anything.
        p.Do("wait 0.1");
        return p;
    }

    static Asteroid Rock(float size, float x = 0.8f, float y = 0)
    {
        // The default position of 0.8 to the right of the origin is where the tests expect a rock
        // to touch the satellite.
        var a = Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);
        // The size is set after Instantiate, so Size later reads this value and not the prefab's.
        a.SetSize(size);
        return a;
    }

    [Fact]
    public void ControlsPanelFirstThenChoiceSavedAndMainPanel()
    {
        var p = Program.Boot("AsteroidsMenu");
        // The test expects no saved scheme right after Boot, so the controls panel shows in place
        // of the main menu's Play button.
        Assert.DoesNotContain("MainMenu/Play", p.Do("show"));
        p.Do("click Dynamic");
        p.Do("wait 0.2");
        // Choosing Dynamic saves 1 under Asteroids_ControlScheme; the chosen button is drawn at
        // scale 1.1 and the other at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Asteroids_ControlScheme"));
        Assert.Equal("(1.1, 1.1, 1.1)\n(1, 1, 1)\n", p.Do("get Dynamic Transform.localScale") + p.Do("get Directional Transform.localScale"));
        // Once a scheme is saved, reloading the menu skips the controls panel, and Play loads the
        // Asteroids scene.
        p.Do("scene AsteroidsMenu");
        Assert.DoesNotContain("ControlsMenu", p.Do("show"));
        p.Do("click Play");
        Assert.StartsWith("scene Asteroids\n", p.Do("show"));
    }

    [Fact]
    public void InvalidSavedSchemeFallsBackToDirectional()
    {
        var p = Program.Boot("AsteroidsMenu");
        // Dynamic saves 1, so 7 is no known scheme. It still counts as a choice, because Play
        // shows, but it is read as Directional: that button is highlighted, and the satellite
        // later gets DirectionalMovement and no DynamicManeuveringMovement.
        PlayerPrefs.SetInt("Asteroids_ControlScheme", 7);
        p.Do("scene AsteroidsMenu");
        Assert.Contains("MainMenu/Play", p.Do("show"));
        Assert.Equal("(1.1, 1.1, 1.1)\n", p.Do("get Directional Transform.localScale"));
        p.Do("scene Asteroids");
        p.Do("wait 0.1");
        Assert.NotNull(G("Satellite").GetComponent<DirectionalMovement>());
        Assert.Null(G("Satellite").GetComponent<DynamicManeuveringMovement>());
    }

    [Fact]
    public void DirectionalThrustsTurnsCancelsAndCaps()
    {
        var p = Program.Boot("Asteroids");
        var body = G("Satellite").GetComponent<Rigidbody2D>();
        // Holding Right for 1.5 s turns the ship to face +x (z 270) and thrusts that way. The
        // 9.9–10.3 range checks that the speed levels off near a cap instead of growing.
        p.Run("key Right down", "wait 1.5");
        Assert.Equal("(0, 0, 270)\nTrue\n", p.Do("get Satellite Transform.eulerAngles") + p.Do("get Thruster ParticleSystem.isPlaying"));
        Assert.InRange(body.velocity.x, 9.9f, 10.3f);
        // Adding the opposite key cancels the thrust, so the thruster particles stop.
        p.Run("key Left down", "wait 0.1");
        Assert.Equal("False\n", p.Do("get Thruster ParticleSystem.isPlaying"));
    }

    [Fact]
    public void SatelliteSteersAfterBeingDisabledAndEnabledAgain()
    {
        var p = Program.Boot("Asteroids");
        var sat = G("Satellite");
        // Input must still be wired after the object is disabled and enabled, so Right still gives
        // a speed above 1.
        sat.SetActive(false);
        p.Do("wait 0.1");
        sat.SetActive(true);
        p.Run("key Right down", "wait 0.5");
        Assert.True(sat.GetComponent<Rigidbody2D>().velocity.x > 1);
    }

    [Fact]
    public void PausePanelSwapsToDynamicTurningAndNoseThrust()
    {
        var p = Program.Boot("Asteroids");
        // Pause opens the panel, Dynamic swaps the scheme there, and a second Pause resumes. Under
        // Dynamic, Left only rotates (z near 90) and leaves the velocity at zero.
        p.Run("key Pause down", "click Dynamic", "key Pause down", "key Left down", "wait 0.5");
        var sat = G("Satellite");
        Assert.Null(sat.GetComponent<DirectionalMovement>());
        Assert.InRange(sat.transform.eulerAngles.z, 85, 100);
        Assert.Equal("(0, 0)\n", p.Do("get Satellite Rigidbody2D.velocity"));
        // Up then thrusts along the nose: the velocity must point within a dot product of 0.99 of
        // transform.up.
        p.Run("key Left up", "key Up down", "wait 0.5");
        var v = sat.GetComponent<Rigidbody2D>().velocity;
        Assert.True(v.magnitude > 1 && Vector2.Dot(v.normalized, sat.transform.up) > 0.99f);
    }

    [Fact]
    public void AsteroidsSpawnOnCircleFlyInAndExpire()
    {
        var p = Program.Boot("Asteroids");
        Engine.Seed(2);
        p.Do("wait 2.1");
        // With seed 2, exactly one asteroid exists 2.1 s after boot.
        var a = Rocks().Single();
        Vector2 pos = a.transform.position;
        // It appears on a circle of radius about 15 around the origin and flies inward, which is
        // what the positive dot product of its velocity with -pos shows.
        Assert.InRange(pos.magnitude, 14f, 15.01f);
        Assert.True(Vector2.Dot(a.GetComponent<Rigidbody2D>().velocity, -pos) > 0);
        // With the satellite's collider off nothing can hit the asteroid, so only its lifetime
        // removes it: it is still there 19.7 s later and gone 0.3 s after that.
        G("Satellite").GetComponent<Collider2D>().enabled = false;
        p.Do("wait 19.7");
        Assert.True(a != null);
        p.Do("wait 0.3");
        // Unity overloads == so that a destroyed object compares equal to null even while the
        // reference is still held.
        Assert.True(a == null);
    }

    [Fact]
    public void HitSplitsIntoHalvesPushedOutward()
    {
        var p = Quiet();
        // A size-2 rock at x 1.2 touches the satellite; stepping frame by frame stops on the frame
        // where the rock is destroyed.
        var a = Rock(2f, 1.2f);
        while (a != null)
        {
            Engine.Step();
        }
        // The collider goes off at once so the halves are not hit again and split further.
        G("Satellite").GetComponent<Collider2D>().enabled = false;
        p.Do("wait 0.1");
        var parts = Rocks();
        // Two to four pieces of size 1 are accepted, each moving away from where the parent stood
        // at 1.2, and the hit spawns particles.
        Assert.True(a == null && parts.Length >= 2 && parts.Length <= 4);
        Assert.All(parts, r => Assert.Equal(1f, Size(r)));
        Assert.All(parts, r => Assert.True(Vector2.Dot(r.GetComponent<Rigidbody2D>().velocity, (Vector2)r.transform.position - new Vector2(1.2f, 0)) > 0));
        Assert.Contains(Engine.SceneObjects, g => g.name == "AsteroidParticles(Clone)");
        // After 20 more seconds every piece has expired.
        p.Do("wait 20");
        Assert.Empty(Rocks());
    }

    [Fact]
    public void NoSplitBelowMinimumSize()
    {
        var p = Quiet();
        // Size 0.8 is below the split size: the hit still costs one health, but the rock survives
        // as the only asteroid.
        var a = Rock(0.8f);
        p.Do("wait 0.05");
        Assert.Equal(2, Health());
        Assert.True(a != null && Rocks().Length == 1);
    }

    [Fact]
    public void HitCostsOneHealthEmptiesHeartFlashesAndShakes()
    {
        var p = Quiet();
        Rock(0.8f);
        // Stepping stops on the first frame health falls below 3, so the red flash and the single
        // impulse are caught on that frame.
        while (Health() == 3)
        {
            Engine.Step();
        }
        Assert.Equal("RGBA(1, 0, 0, 1)\n1\n", p.Do("get Visuals SpriteRenderer.color") + p.Do("get Satellite CinemachineImpulseSource.ImpulseCount"));
        var hearts = G("HealthHUD").GetComponentsInChildren<HealthIcon>();
        // Hearts are read in hierarchy order; at 2 health only the third is empty.
        Assert.Equal(new[] { true, true, false }, hearts.Select(h => h.IsIconFull()));
    }

    [Fact]
    public void ImmunityIgnoresHitsForTwoSeconds()
    {
        var p = Quiet();
        // The rock at -0.8 arrives about 1 s after the first hit, inside immunity, and costs
        // nothing; the rock at y 0.8 arrives a little over 2 s after the first hit and costs one.
        Rock(0.8f);
        p.Do("wait 1");
        Rock(0.8f, -0.8f);
        p.Do("wait 0.1");
        Assert.Equal(2, Health());
        p.Do("wait 1");
        Rock(0.8f, 0, 0.8f);
        p.Do("wait 0.1");
        Assert.Equal(1, Health());
    }

    [Fact]
    public void WallAtViewEdgeBouncesSatelliteBackForOneHealth()
    {
        var p = Quiet();
        // Holding Up for 1 s carries the satellite to the top edge of the view. The wall there
        // throws it back down faster than 9, costs one health and leaves it between y 4 and 7.5.
        p.Run("key Up down", "wait 1", "key Up up", "wait 0.5");
        var sat = G("Satellite");
        Assert.Equal(2, Health());
        Assert.InRange(sat.transform.position.y, 4, 7.5f);
        Assert.True(sat.GetComponent<Rigidbody2D>().velocity.y < -9);
    }

    static Program Dead()
    {
        var p = Quiet();
        for (int i = 0; i < 3; i++)
        {
            // i / 2 is integer division, so the rocks land at (0.8, 0), (-0.8, 0) and (0, 0.8).
            // Waits of 2.1 s put each hit past the two-second immunity, which takes health from 3
            // to 0.
            Rock(0.8f, new[] { 0.8f, -0.8f, 0 }[i], i / 2 * 0.8f);
            p.Do("wait 2.1");
        }
        return p;
    }

    [Fact]
    public void GameOverShowsSurvivalTimeAndRestartPlaysAgain()
    {
        var p = Dead();
        var t = G("Timer").GetComponent<Timer>();
        // The expected text is the localised game_over_message with {0} and {1} replaced by the
        // timer's minutes and seconds.
        var text = LocalisationSystem.GetLocalisedValue("game_over_message").Replace("{0}", t.GetMinutes() + "").Replace("{1}", t.GetSeconds() + "");
        Assert.Contains("Vertical/Message: " + text, p.Do("show"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("True\nFalse\n", p.Do("get Explosion ParticleSystem.isPlaying") + p.Do("get Visuals GameObject.activeSelf"));
        // Confirm restarts the game: time runs again, health is back to 3, and Up moves the
        // satellite.
        p.Run("click Confirm", "wait 0.1", "key Up down", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(3, Health());
        Assert.True(G("Satellite").GetComponent<Rigidbody2D>().velocity.y > 1);
    }

    [Fact]
    public void GameOverDeclineReturnsToMainMenu()
    {
        var p = Dead();
        // Decline loads MainMenu and restores timeScale to 1, which game over had set to 0.
        p.Run("click Decline", "wait 0.1");
        Assert.StartsWith("scene MainMenu", p.Do("show"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeHidesHudAndBlocksDirections()
    {
        var p = Program.Boot("Asteroids");
        // Up is pressed while paused. The private _inputStruct must not record it, and the input
        // map is UI.
        p.Run("key Pause down", "key Up down", "wait 0.5");
        var shown = p.Do("show");
        Assert.Contains("PauseMenu/ControlSchemes", shown);
        Assert.DoesNotContain("TimerText", shown);
        Assert.True(Time.timeScale == 0 && Cursor.visible && !((AsteroidsInputStruct)Build.Get(G("Satellite").GetComponent<AsteroidsPlayer>(), "_inputStruct")).UpInput);
        Assert.Equal("UI\n", p.Do("get InputManager PlayerInput.currentActionMap.name"));
        // Up is released and pressed again after unpausing, so the renewed upward speed proves the
        // gameplay map is back.
        p.Run("key Up up", "key Pause down", "key Up down", "wait 0.5");
        Assert.True(Time.timeScale == 1 && !Cursor.visible && G("HealthHUD").activeSelf);
        Assert.True(G("Satellite").GetComponent<Rigidbody2D>().velocity.y > 1);
    }
}
