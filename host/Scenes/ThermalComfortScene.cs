/*
 * Builds the thermal comfort scene in code: three level parents, each holding two sprite objects
 * and a ComfortLevelManager, and a canvas with a 1-to-3 slider whose handle carries an icon and a
 * SliderVisuals. SliderVisuals gets one colour and icon per comfort level. A ComfortManager gets
 * the level list, the slider and a start level of 2. Both listen to the slider's value-changed
 * event, so each move reaches the manager and the handle visuals.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host.Scenes
{
    public static class ThermalComfortScene
    {
        public const string Name = "ThermalComfort";

        public static void Build()
        {
            MainCamera();
            var levels = new[] { Level(1, "Heater", "Scarf"), Level(2, "Plant", "OpenWindow"), Level(3, "Fan", "Sun") };
            var canvas = Canvas();
            // Built at 1 so the manager's start value (2) reaches the slider's listeners.
            var slider = Slider("ComfortSlider", canvas, 1, 3, 1);
            var handle = Ui("Handle", slider.transform, typeof(Image)).GetComponent<Image>();
            var visuals = Add<SliderVisuals>(slider.gameObject);
            Set(visuals, "_sliderHandle", handle);
            Set(visuals, "_icon", Ui("Icon", handle.transform, typeof(Image)).GetComponent<Image>());
            var colours = new[] { new Color(0.2f, 0.4f, 1), Color.green, Color.red };
            var handles = new SliderVisuals.HandleVisualConfigurations[3];
            for (int i = 0; i < 3; i++)
            {
                // Entry i serves comfort level i + 1, matching the slider's 1-to-3 range; level 1
                // is blue, 2 green and 3 red.
                handles[i] = new SliderVisuals.HandleVisualConfigurations { ComfortLevel = i + 1, HandleColor = colours[i], IconSprite = Sprite("comfort_icon" + (i + 1)) };
            }
            Set(visuals, "_handleVisualConfigurations", handles);

            var cm = Add<ComfortManager>(Go("ComfortManager"));
            Set(cm, "_comfortLevels", levels);
            Set(cm, "_slider", slider);
            Set(cm, "_startingComfortLevel", 2);
            Wire(slider.onValueChanged, cm.OnSliderValueChanged);
            Wire(slider.onValueChanged, visuals.OnSliderUpdate);
            BackButton(canvas);
        }

        static ComfortManager.ComfortLevelConfiguration Level(int level, params string[] things)
        {
            var go = Go("Level" + level);
            for (int i = 0; i < things.Length; i++)
            {
                var thing = Go(things[i], go.transform, typeof(SpriteRenderer), typeof(GameObjectVisualManager));
                // Spaces the two objects 3 units apart around the parent: i = 0 gives x = -1.5,
                // and i = 1 gives x = 1.5.
                thing.transform.localPosition = new Vector3(3 * i - 1.5f, 0);
                thing.GetComponent<SpriteRenderer>().sprite = Sprite(things[i].ToLower());
            }
            return new ComfortManager.ComfortLevelConfiguration { ComfortLevel = level, ComfortLevelManager = Add<ComfortLevelManager>(go) };
        }
    }
}
