/*
 * Builds the light pollution scene: a light manager and a router, four stars that share one
 * material, a light level slider, three lamps, two light post spots, and a moon with eight phase
 * assets. The router gets both the lamp manager and the post manager. Every lamp and post prefab
 * comes from Emitter with a matching emitter type and starting configuration. Each post kind and
 * each moon phase is an asset whose numbers set how much light it adds.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using static Host.Build;
using Config = LightManager.LightConfiguration;
using Type = LightEmitterRouter.LightEmitterType;

namespace Host.Scenes
{
    public static class LightPollutionScene
    {
        public const string Name = "LightPollution";

        public static void Build()
        {
            MainCamera();
            Go("LightManager", null, typeof(LightManager));
            var router = Add<LightEmitterRouter>(Go("LightEmitterRouter"));

            // Stars and the level slider subscribe in OnEnable, so LightManager comes before them.
            var starMaterial = new Material("Star");
            // One material instance is shared by all four stars, so a change to it shows on every
            // star.
            starMaterial.SetFloat("_Clip_Threshold", 1);
            starMaterial.SetFloat("_Brightness_Power", 4);
            starMaterial.SetFloat("_Brightness", 1);
            var stars = Go("Stars").transform;
            for (int i = 0; i < 4; i++)
            {
                var star = Add<Star>(Go("Star", stars));
                // Stars step 2.5 units to the right from x = -6 and alternate between y = 2 and y
                // = 3, giving (-6, 2), (-3.5, 3), (-1, 2) and (1.5, 3).
                star.transform.position = new Vector3(-6 + 2.5f * i, 2 + i % 2, 0);
                star.GetComponent<SpriteRenderer>().sharedMaterial = starMaterial;
            }
            var canvas = Canvas();
            Add<LightLevelSlider>(Slider("LightLevel", canvas, 0, 1, 0).gameObject);
            BackButton(canvas);

            // Lamps start with the white configuration, while the posts below start off.
            var lamps = Set(Set(Add<LightEmitterManager>(Go("Lamps")), "_lightConfig", Config.White), "_usesOrangeLight", true);
            var spots = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                spots[i] = Go("LampSpot" + (i + 1)).transform;
                // Spots sit at x = -6, -4 and -2 on y = -3. Each spot gets one lamp as a child,
                // and the manager keeps the list of spots.
                spots[i].position = new Vector3(-6 + 2 * i, -3, 0);
                Emitter("Lamp", spots[i], Type.Lamp, Config.White);
            }
            Set(lamps, "_lightEmitterPositions", spots);

            var posts = Set(Add<LightPostManager>(Go("LightPosts")), "_lightConfig", Config.Off);
            // Each post kind gets its own asset, its own sprite (post_default, post_uncovered or
            // post_covered) and its own prefab, with a light multiplier of 5, 15 or 0.
            foreach (var (field, type, multiplier) in new[] { ("_defaultLightPostSO", "Default", 5f), ("_uncoveredLightPostSO", "Uncovered", 15f), ("_coveredLightPostSO", "Covered", 0f) })
            {
                var so = Asset<LightPostSO>(type + "Post");
                so.sprite = Sprite("post_" + type.ToLower());
                so.lightMultiplier = multiplier;
                so.lightPostPrefab = Prefab(Emitter("LightPost", null, Type.LightPost, Config.Off)).GetComponent<LightEmitter>();
                // Emitter gave the prefab the lightpost sprite; this line replaces it with the
                // kind's own sprite.
                so.lightPostPrefab.GetComponent<SpriteRenderer>().sprite = so.sprite;
                Set(posts, field, so);
            }
            var postSpots = new[] { Go("PostSpot1").transform, Go("PostSpot2").transform };
            postSpots[0].position = new Vector3(1, -3, 0);
            postSpots[1].position = new Vector3(4, -3, 0);
            Set(posts, "_lightEmitterPositions", postSpots);
            Set(router, "_lampManager", lamps);
            Set(router, "_lightPostManager", posts);

            var cover = Go("StarCover", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            cover.sharedMaterial = new Material("StarCover");
            var moon = Go("Moon", null, typeof(SpriteRenderer), typeof(CircleCollider2D));
            moon.transform.position = new Vector3(6, 3, 0);
            var phases = new MoonPhaseSO[8];
            // Light per phase, indexed by the Moon.MoonPhases value. It falls from 30 at index 0
            // to 0 at index 4, then rises again symmetrically.
            float[] light = { 30, 22, 15, 8, 0, 8, 15, 22 };
            for (int i = 0; i < 8; i++)
            {
                var phase = (Moon.MoonPhases)i;
                phases[i] = Asset<MoonPhaseSO>(phase.ToString());
                phases[i].moonPhase = phase;
                phases[i].moonSprite = Sprite("moon_" + phase);
                phases[i].moonlightSprite = Sprite("moonlight_" + phase);
                phases[i].lightMultiplier = light[i];
                // The threshold grows with light: index 0 gives 0.01 + 30/30 = 1.01, index 2 gives
                // 0.51, and index 4 gives 0.01.
                phases[i].starCoverThreshold = 0.01f + light[i] / 30f;
            }
            // The moonlight and the hint are children of the moon, so they move with it.
            var m = Set(Set(Add<Moon>(moon), "_moonPhasesSO", phases), "_moonlight", Go("Moonlight", moon.transform, typeof(Light2D)).GetComponent<Light2D>());
            Set(Set(m, "_moonCover", cover), "_hint", Go("Hint", moon.transform, typeof(SpriteRenderer)));
        }

        // A clickable emitter with inner and outer lights and a hint.
        static GameObject Emitter(string name, Transform parent, Type type, Config config)
        {
            // The sprite name is the lower-cased object name, so lamps use lamp and posts use
            // lightpost. The method returns the object rather than the component, so callers can
            // pass it to Prefab.
            var go = Go(name, parent, typeof(SpriteRenderer), typeof(BoxCollider2D));
            go.GetComponent<SpriteRenderer>().sprite = Sprite(name.ToLower());
            var e = Set(Set(Add<LightEmitter>(go), "_lightEmitterType", type), "_lightConfiguration", config);
            Set(e, "_innerLight", Go("InnerLight", go.transform, typeof(Light2D)).GetComponent<Light2D>());
            Set(e, "_outerLight", Go("OuterLight", go.transform, typeof(Light2D)).GetComponent<Light2D>());
            Set(e, "_hint", Go("Hint", go.transform, typeof(SpriteRenderer)));
            return go;
        }
    }
}
