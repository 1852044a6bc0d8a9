/*
 * Builds the Kessler syndrome scene: a camera, a stretched space background, an Earth sprite, two
 * debris orbits around the Earth that point at each other, a debris prefab with its pool, and a
 * spawner and a manager wired to both orbits. The UI slider reaches the spawner through a
 * CustomSlider added to the slider's object, and the Start and Stop buttons call the manager
 * directly. Set returns its target, so calls chain, and each object must exist before it is passed
 * to Set.
 */
using UnityEngine;
using static Host.Build;

namespace Host.Scenes
{
    public static class KesslerSyndromeScene
    {
        public const string Name = "KesslerSyndrome";
        /// <summary>
        /// Bit masks for physics layers 6 and 7, which are 64 and 128. Debris is put on layer 6, so
        /// FrontMask matches the debris's own layer.
        /// </summary>
        const int FrontMask = 1 << 6, BackMask = 1 << 7;

        public static void Build()
        {
            MainCamera();
            var background = Go("Background", null, typeof(SpriteRenderer), typeof(StretchToCameraView)).GetComponent<SpriteRenderer>();
            background.sprite = Sprite("space_background");
            background.sortingOrder = -1;
            var earth = Go("Earth", null, typeof(SpriteRenderer));
            earth.GetComponent<SpriteRenderer>().sprite = Sprite("earth");
            earth.GetComponent<SpriteRenderer>().sortingOrder = 1;

            var front = Orbit("FrontOrbit", earth.transform);
            var back = Orbit("BackOrbit", earth.transform);
            // The two orbits reference each other, so both are created before either link is set.
            Set(front, "_otherLayerDebrisOrbit", back);
            Set(back, "_otherLayerDebrisOrbit", front);

            var debris = Go("Debris", null, typeof(SpriteRenderer), typeof(Debris));
            debris.layer = 6;
            var visuals = debris.GetComponent<SpriteRenderer>();
            visuals.sprite = Sprite("debris");
            visuals.sprite.size = new Vector2(0.7f, 0.7f);
            visuals.sortingOrder = 2;
            var box = debris.GetComponent<BoxCollider2D>();
            // These are layer overrides on the collider itself: contacts with the front layer are
            // included and contacts with the back layer are excluded.
            box.includeLayers = FrontMask;
            box.excludeLayers = BackMask;
            // The collider fits the sprite, so the largest pieces (0.45) placed 0.5 apart do not touch.
            box.size = visuals.sprite.size;
            var d = debris.GetComponent<Debris>();
            // The orbit range of 4 repeats the range Orbit gives each DebrisOrbit. Spawn sizes run
            // from 0.25 to 0.45, and the two masks are the same constants the collider uses.
            foreach (var (field, value) in new (string, object)[] { ("_visuals", visuals), ("_orbitRange", 4f), ("_minSpeed", 20f), ("_maxSpeed", 50f),
                ("_minSpawnSize", 0.25f), ("_maxSpawnSize", 0.45f), ("_minSize", 0.1f), ("_backLayerMask", BackMask), ("_frontLayerMask", FrontMask) })
            {
                Set(d, field, value);
            }
            Prefab(debris);
            Set(Set(Add<ObjectPool>(Go("DebrisPool")), "_objectPrefab", debris), "_initialPoolSize", 50);

            var canvas = Canvas();
            // The range is 1 to 30 and starts at 1; whole numbers keep the debris count an
            // integer.
            var slider = Slider("DebrisSlider", canvas, 1, 30, 1);
            slider.wholeNumbers = true;
            LocalisedText("DebrisLabel", slider.transform, "debris_ui");

            var spawner = Go("DebrisSpawner", null, typeof(CircleCollider2D));
            spawner.GetComponent<CircleCollider2D>().radius = 2.5f;
            var ds = Add<DebrisSpawner>(spawner);
            Set(ds, "_earth", earth.transform);
            Set(ds, "_debrisPrefab", d);
            Set(ds, "_debrisSlider", Add<CustomSlider>(slider.gameObject));
            Set(ds, "_spawnArea", spawner.GetComponent<CircleCollider2D>());
            Set(ds, "_frontOrbit", front);
            Set(ds, "_backOrbit", back);

            var km = Set(Set(Add<KesslerManager>(Go("KesslerManager")), "_frontOrbit", front), "_backOrbit", back);
            Button("Start", canvas, "start_ui", km.StartSimulation);
            Button("Stop", canvas, "stop_ui", km.StopSimulation);
            BackButton(canvas);
        }

        static DebrisOrbit Orbit(string name, Transform earth)
        {
            var orbit = Go(name, null, typeof(ParticleSystem), typeof(DebrisOrbit)).GetComponent<DebrisOrbit>();
            orbit.Earth = earth;
            orbit.OrbitRange = 4;
            return orbit;
        }
    }
}
