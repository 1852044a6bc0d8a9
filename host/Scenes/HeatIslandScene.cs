/*
 * Builds the heat-island scene. It sets up a thermometer slider with a temperature label and a
 * TemperatureManager whose levels asset maps the number of solutions to a temperature. Six
 * clickable spots each show their own visuals, and each spot's click event calls the manager's
 * matching handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static Host.Build;

namespace Host.Scenes
{
    public static class HeatIslandScene
    {
        public const string Name = "HeatIsland";

        public static void Build()
        {
            MainCamera();
            // The thermometer subscribes in OnEnable, before the manager's Start sends the temperature.
            var canvas = Canvas();
            var thermometer = Slider("Thermometer", canvas, 0, 1, 1);
            // The label starts at "35ºC", the level for zero solutions below.
            Set(Add<ThermometerSlider>(thermometer.gameObject), "_temperatureLabelText", Text("Temperature", thermometer.transform, "35ºC"));
            BackButton(canvas);

            var levels = Asset<TemperatureLevelsSO>("TemperatureLevels");
            var configs = new List<TemperatureLevelsSO.TemperatureConfig>();
            // There are seven levels, one for each solution count from 0 to 6. Each solution
            // lowers the temperature by 1, so 0 gives 35 and all six spots give 29.
            for (int i = 0; i <= 6; i++)
            {
                configs.Add(new TemperatureLevelsSO.TemperatureConfig { NumberOfSolutions = i, Temperature = 35 - i });
            }
            Set(levels, "temperatureConfigs", configs);
            var tm = Set(Add<TemperatureManager>(Go("TemperatureManager")), "_temperatureLevelsSO", levels);

            // Masked directions: 0 vertical, 1 horizontal; -1 a shrub.
            Spot("GreenRoofs", -7.5f, tm.HandleGreenRoofs, 1);
            // Each trailing number adds one visual, so UrbanForests gets two shrubs and each other
            // spot gets one visual.
            Spot("GreenFacades", -4.5f, tm.HandleGreenFacades, 0);
            Spot("RainGardens", -1.5f, tm.HandleRainGardens, -1);
            Spot("UrbanForests", 1.5f, tm.HandleUrbanForests, -1, -1);
            Spot("SlowMobility", 4.5f, tm.HandleSlowMobility, 1);
            Spot("CoolPavement", 7.5f, tm.HandleCoolPavement, 1);
        }

        /// <summary>
        /// visuals gives one entry per visual: a negative value makes a shrub, and anything else is
        /// a mask direction.
        /// </summary>
        static void Spot(string name, float x, UnityAction handle, params int[] visuals)
        {
            var spot = Go(name, null, typeof(BoxCollider2D));
            spot.transform.position = new Vector3(x, 0, 0);
            var array = new Transform[visuals.Length];
            for (int i = 0; i < visuals.Length; i++)
            {
                var v = Go(visuals[i] < 0 ? "Shrub" : "Visual", spot.transform, typeof(SpriteRenderer));
                // Visuals stack upward by 0.3 per index.
                v.transform.localPosition = new Vector3(0, 0.3f * i, 0);
                // Sprites are named after the spot in lower case plus the index. For example, the
                // second UrbanForests visual uses "urbanforests1".
                v.GetComponent<SpriteRenderer>().sprite = Sprite(name.ToLower() + i);
                if (visuals[i] < 0)
                {
                    Set(Add<GreenShrubVisuals>(v), "_appearTweenType", LeanTweenType.easeOutCubic);
                }
                else
                {
                    // Each masked visual gets its own child SpriteMask, and the entry's value is
                    // stored as its direction.
                    Set(Set(Add<MaskedVisuals>(v), "_mask", Go("Mask", v.transform, typeof(SpriteMask)).GetComponent<SpriteMask>()), "_maskDirection", visuals[i]);
                }
                array[i] = v.transform;
            }
            var nbs = Set(Add<NatureBasedSolutionInteractable>(spot), "_solutionVisualsArray", array);
            Set(nbs, "_hint", Go("Hint", spot.transform, typeof(SpriteRenderer)));
            // Get returns the spot's _onClick field, which is cast to UnityEvent so the manager
            // handler can be added.
            Wire((UnityEvent)Get(nbs, "_onClick"), handle);
        }
    }
}
