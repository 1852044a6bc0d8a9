/*
 * Builds the solar alignment simulation: a sky, a sun on an arc that a slider moves, three panel
 * setups (fixed, algorithm and sensor) at one spot, an options menu to switch between them, a
 * stats drawer, and a lightbulb with output text. SolarAlignSimulationManager receives the
 * settings, slider, sky, bulb, output and drawer, and starts on the fixed setup. One slider feeds
 * both the manager and the sun, and only the sensor panel gets LookAtSun. At, Arc, Bulb and Btn
 * come from SolarAlignGameScene.
 */
using UnityEngine;
using UnityEngine.Splines;
using static Host.Build;
using static Host.Scenes.SolarAlignGameScene;
using Alignments = SolarAlignSimulationManager.Alignments;

namespace Host.Scenes
{
    public static class SolarAlignSimulationScene
    {
        public const string Name = "SolarAlignSimulation";

        public static void Build()
        {
            MainCamera();
            var canvas = Canvas();
            BackButton(canvas);
            var sky = Go("Sky", null, typeof(SpriteRenderer), typeof(SolarAlignSky));
            sky.GetComponent<SpriteRenderer>().sprite = Sprite("sky");
            sky.GetComponent<SpriteRenderer>().sortingOrder = -1;
            Set(sky.GetComponent<SolarAlignSky>(), "_skySpriteRenderer", sky.GetComponent<SpriteRenderer>());

            // The centre (0, -3.6) is where every panel is placed, so the arc is centred on the
            // panels and its top is at (0, 2.9).
            var spline = Arc(new Vector3(0, -3.6f), 6.5f);
            var sun = Go("Sun", null, typeof(SpriteRenderer), typeof(ControlableSun));
            sun.GetComponent<SpriteRenderer>().sprite = Sprite("sun");
            // Halfway along the spline. The knots are symmetric about 90 degrees, so this is the
            // top knot, matching the slider's start of 0.5.
            sun.transform.position = spline.GetComponent<SplineContainer>().EvaluatePosition(0.5f);
            Set(sun.GetComponent<ControlableSun>(), "_splineLine", spline.GetComponent<SunSplineLine>());

            var gm = Go("SimulationManager");
            var manager = Add<SolarAlignSimulationManager>(gm);
            var settings = new[]
            {
                Setting(Alignments.Fixed, 300, new[] { 0f, 0, 0.5f, 1, 1, 0 }, "Low price", "Few moving parts", "Least energy"),
                Setting(Alignments.Algorithm, 360, new[] { 0f, 0, 0.15f, 0.8f, 0.5f, 1, 0.85f, 0.8f, 1, 0 }, "Follows the sun's path", "No sensors to clean", "Motors use energy"),
                Setting(Alignments.Sensor, 380, new[] { 0f, 0, 0.1f, 0.85f, 0.5f, 1, 0.9f, 0.85f, 1, 0 }, "Most energy", "Follows the real sky", "Highest price")
            };
            // Index 2 is the sensor setting, the only panel that gets LookAtSun.
            Add<LookAtSun>(settings[2].SolarPanel.gameObject);
            Set(settings[2].SolarPanel.GetComponent<LookAtSun>(), "_sun", sun.GetComponent<ControlableSun>());

            var slider = Slider("SunSlider", canvas, 0, 1, 0.5f, manager.HandleSliderValue);
            // The same slider also moves the sun.
            Wire(slider.onValueChanged, sun.GetComponent<ControlableSun>().OnSunSliderChanged);
            slider.transform.localPosition = new Vector3(0, -4.5f);
            var output = Text("Output", canvas, "");
            output.transform.localPosition = new Vector3(5, -2);

            var drawer = Add<UIDrawerMenu>(Ui("Drawer", canvas));
            var content = Add<StatsDrawerContent>(Ui("Content", drawer.transform));
            var line = Prefab(Ui("StatsText", null, typeof(TMPro.TextMeshProUGUI), typeof(StatsText))).GetComponent<StatsText>();
            Set(content, "_statsTextPrefab", Set(Set(line, "_advantageColor", Color.green), "_disadvantageColor", Color.red));
            // The drawer sits at (6, -4) when closed and (6, 1) when open.
            foreach (var (field, value) in new (string, object)[] { ("_openPosition", new Vector3(6, 1)), ("_closedPosition", new Vector3(6, -4)),
                ("_header", Text("Header", drawer.transform, "")), ("_content", content) })
            {
                Set(drawer, field, value);
            }
            Btn("DrawerButton", drawer.transform, "details_ui", new Vector3(0, 3.5f), drawer.HandleDrawerInteraction);

            var options = Add<AlignmentOptionsHandler>(At(Ui("Options", canvas), new Vector3(-7, -3)));
            // The options button sits at the options panel's own position, (-7, -3).
            Btn("OptionsButton", canvas, "options_ui", new Vector3(-7, -3), options.HandleOptionsVisibility);
            UnityEngine.Events.UnityAction[] choose = { manager.ChangeToFixedConfiguration, manager.ChangeToAlgorithmConfiguration, manager.ChangeToSensorConfiguration };
            var buttons = new AlignmentButton[3];
            for (int i = 0; i < 3; i++)
            {
                // Button i is named after (Alignments)i and calls choose[i], so choose must list
                // the handlers in the enum's order. The buttons sit 1.2, 2.4 and 3.6 above the
                // panel.
                var b = Btn(((Alignments)i).ToString(), options.transform, ((Alignments)i).ToString(), new Vector3(0, 1.2f * (i + 1)), choose[i]);
                buttons[i] = Set(Add<AlignmentButton>(b.gameObject), "_animatedButtonComponent", b);
            }
            Set(options, "_alignmentButtonsArray", buttons);

            // Settings are passed in Fixed, Algorithm, Sensor order, and the manager starts on
            // Fixed.
            foreach (var (field, value) in new (string, object)[] { ("_alignmentSettings", settings), ("_selectedAlingmentConfiguration", Alignments.Fixed),
                ("_lightbulb", Bulb(canvas, new Vector3(5, -1))), ("_sunSlider", slider), ("_sky", sky.GetComponent<SolarAlignSky>()), ("_outputText", output),
                ("_drawerMenu", drawer) })
            {
                Set(manager, field, value);
            }
        }

        // curve: time, value pairs.
        static SolarAlignSimulationManager.AlignmentSetting Setting(Alignments alignment, float maxEnergy, float[] curve, string advantage1, string advantage2, string disadvantage)
        {
            // curve must have an even length: each pass reads curve[i] and curve[i + 1], and the
            // key array holds curve.Length / 2 entries, so 6 values give 3 keys.
            var so = Asset<SolarAlignmentSettingSO>(alignment.ToString());
            so.SettingName = alignment + " panel";
            so.MaxEnergy = maxEnergy;
            so.EnergyCurve = new AnimationCurve(new Keyframe[curve.Length / 2]);
            for (int i = 0; i < curve.Length; i += 2)
            {
                so.EnergyCurve.keys[i / 2] = new Keyframe(curve[i], curve[i + 1]);
            }
            so.Advantages = new LocalisedString[] { advantage1, advantage2 };
            so.Disadvantages = new LocalisedString[] { disadvantage };
            // Every panel is placed at (0, -3.6), the arc centre, so the three setups overlap.
            var panel = Go(alignment + "Panel", null, typeof(SpriteRenderer));
            panel.GetComponent<SpriteRenderer>().sprite = Sprite("solar_panel");
            panel.transform.position = new Vector3(0, -3.6f);
            return new SolarAlignSimulationManager.AlignmentSetting { Alignment = alignment, Setting = so, SolarPanel = panel.transform };
        }
    }
}
