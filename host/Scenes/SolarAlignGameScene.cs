/*
 * Builds the solar alignment game: a sun arc, a shoebox with two covers, side walls and a solar
 * panel, a lightbulb with a watt readout, four box sliders, a 20-second countdown, score texts and
 * a game manager. The Shoebox takes the covers, their light points and the panel. SolarPanel gets
 * the box, bulb and output text. The game manager receives all of these plus the sun prefab,
 * spline, timer, sliders and buttons, and its hero window offers restart or a return to the menu.
 * At, Arc, Bulb and Btn are internal so SolarAlignSimulationScene can reuse them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;
using UnityEngine.UI;
using static Host.Build;

namespace Host.Scenes
{
    public static class SolarAlignGameScene
    {
        public const string Name = "SolarAlignGame";

        public static void Build()
        {
            MainCamera();
            var canvas = Canvas();
            ModalWindow(canvas);
            BackButton(canvas);

            // A centre of (0, -2.3) and a radius of 6.5 put the top knot at (0, 4.2).
            var spline = Arc(new Vector3(0, -2.3f), 6.5f);
            var line = Go("Line", spline.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
            // The line renderer is a child of the spline and is handed to SunSplineLine by field.
            Set(spline.GetComponent<SunSplineLine>(), "_lineRenderer", line);

            // The shoebox: thin covers on top (light points just inside the hole), side walls, the panel on the floor.
            var box = Add<Shoebox>(At(Go("Shoebox"), new Vector3(0, -3.3f)));
            var left = Cover("LeftCover", box.transform, -2, 1);
            var right = Cover("RightCover", box.transform, 2, -1);
            Wall("LeftWall", box.transform, -2.05f);
            Wall("RightWall", box.transform, 2.05f);
            // The panel holder sits 0.9 below the box centre, just above the walls' bottom at -1.
            var holder = At(Go("Panel", box.transform), new Vector3(0, -0.9f));
            var panel = Go("SolarPanel", holder.transform, typeof(SpriteMask), typeof(BoxCollider2D));
            panel.tag = "Player";
            // 3 units wide, matching LeftPoint and RightPoint at x = ±1.5 below.
            panel.GetComponent<BoxCollider2D>().size = new Vector2(3, 0.1f);
            Set(box, "_leftCover", left);
            Set(box, "_rightCover", right);
            // GetChild(0) is the LightPoint that Cover created, which is each cover's only child.
            Set(box, "LeftCoverLightPoint", left.transform.GetChild(0));
            Set(box, "RightCoverLightPoint", right.transform.GetChild(0));
            Set(box, "_solarPanelMask", panel);
            Set(box, "_solarPanel", holder);

            var bulb = Bulb(canvas, new Vector3(5, -2));
            var output = Text("Output", canvas, "0W");
            output.transform.localPosition = new Vector3(5, -3);
            var sp = Add<SolarPanel>(panel);
            Set(sp, "_lightbulb", bulb);
            Set(sp, "_outputDisplay", output);
            Set(sp, "_shoeBox", box);
            Set(sp, "_solarPanelMask", panel.GetComponent<SpriteMask>());
            Set(sp, "_leftPoint", At(Go("LeftPoint", panel.transform), new Vector3(-1.5f, 0)).transform);
            Set(sp, "_rightPoint", At(Go("RightPoint", panel.transform), new Vector3(1.5f, 0)).transform);

            var sun = Prefab(Go("Sun", null, typeof(SpriteRenderer), typeof(Sun))).GetComponent<Sun>();
            sun.GetComponent<SpriteRenderer>().sprite = Sprite("sun");
            Set(sun, "_spriteRenderer", sun.GetComponent<SpriteRenderer>());
            // A Vector3 is copied, so the sun keeps the panel's position at build time; the box
            // and holder offsets add to (0, -4.2).
            sun.SolarPanelPosition = panel.transform.position;
            // The sun faces the panel (turned half round), so its left edge sits at local +x.
            sun.LeftLightPoint = At(Go("LeftLightPoint", sun.transform), new Vector3(0.5f, 0)).transform;
            sun.RightLightPoint = At(Go("RightLightPoint", sun.transform), new Vector3(-0.5f, 0)).transform;

            var sliders = new[]
            {
                Slider("BoxRotation", canvas, 0, 1, 0.5f, box.HandleBoxRotation),
                Slider("HoleSize", canvas, 0, 1, 0.5f, box.HandleHoleSize),
                Slider("PanelSize", canvas, 0, 1, 1, box.HandleSolarPanelSize),
                Slider("PanelPosition", canvas, -1, 1, 0, box.HandleSolarPanelMovement)
            };
            for (int i = 0; i < sliders.Length; i++)
            {
                // The sliders are stacked one unit apart at x = -7, at y = -1.5, -2.5, -3.5 and
                // -4.5.
                sliders[i].transform.localPosition = new Vector3(-7, -1.5f - i);
            }

            var timerText = Text("TimerText", canvas, "00:20");
            timerText.transform.localPosition = new Vector3(7, 4.5f);
            // A countdown whose starting text, 00:20, matches _startingTime of 20.
            var timer = Add<Timer>(Go("Timer"));
            Set(timer, "_timerText", timerText);
            Set(timer, "_countdownTimer", true);
            Set(timer, "_startingTime", 20f);
            var score = Text("Score", canvas, "0");
            score.transform.localPosition = new Vector3(-7, 4.5f);
            var added = Text("AddedScore", canvas, "");
            added.transform.localPosition = new Vector3(-7, 3.5f);
            added.gameObject.SetActive(false);

            var gm = Go("GameManager", null, typeof(HeroWindowTrigger), typeof(SolarAlignGameManager));
            var manager = gm.GetComponent<SolarAlignGameManager>();
            var guess = Btn("Guess", canvas, "guess_ui", new Vector3(7, -3), manager.MakeAGuess);
            Add<ButtonSelectionHandler>(guess.gameObject);
            var next = Btn("NextRound", canvas, "next_round", new Vector3(7, -4), manager.NextRound);
            // Next round calls the manager and then hides itself through TweenAppear; it starts
            // inactive.
            Wire(next.onClick, Add<TweenAppear>(next.gameObject).TweenHide);
            next.gameObject.SetActive(false);
            var hero = gm.GetComponent<HeroWindowTrigger>();
            hero.title = "game_over_title";
            hero.message = "final_score_message";
            hero.confirmText = "restart_ui";
            hero.declineText = "menu_ui";
            Wire(hero.onConfirmEvent, manager.RestartGame);
            Wire(hero.onDeclineEvent, EnsureSceneController().ReturnToMainMenu);
            // Five rounds with the timer on; every value here is an object built above.
            foreach (var (field, value) in new (string, object)[] { ("_solarPanel", sp), ("_sunPrefab", sun), ("_sunSpline", spline.GetComponent<SunSplineLine>()),
                ("_gameTimer", timer), ("_sliders", sliders), ("_heroWindowTrigger", hero), ("_scoreText", score), ("_addedScoreText", added),
                ("_timerText", timerText), ("_nextRoundBtn", next), ("_guessBtn", guess), ("_useTimer", true), ("_numberOfTotalRounds", 5) })
            {
                Set(manager, field, value);
            }
        }

        internal static GameObject At(GameObject go, Vector3 local)
        {
            go.transform.localPosition = local;
            return go;
        }

        /// <summary>A spline (with SunSplineLine) along an arc above centre, from 170 to 10 degrees.</summary>
        internal static GameObject Arc(Vector3 centre, float radius)
        {
            // Knots run from 170 down to 10 degrees in steps of 10, 17 knots in all. Each knot is
            // radius × (cos a, sin a) from the centre, so a = 90 gives (0, radius).
            var go = At(Go("SunSpline", null, typeof(SplineContainer)), centre);
            var container = go.GetComponent<SplineContainer>();
            for (int a = 170; a >= 10; a -= 10)
            {
                container.Spline.Add(new BezierKnot(new Vector3(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)) * radius));
            }
            Add<SunSplineLine>(go);
            return go;
        }

        internal static Lightbulb Bulb(Transform canvas, Vector3 at)
        {
            var bulb = Add<Lightbulb>(At(Ui("Lightbulb", canvas), at));
            var effect = Ui("LightEffect", bulb.transform, typeof(Image)).GetComponent<Image>();
            // Each bulb gets its own LightEffect material instance.
            effect.material = new Material("LightEffect");
            return Set(bulb, "_lightEffect", effect);
        }

        internal static CustomAnimatedButton Btn(string name, Transform parent, string label, Vector3 at, UnityAction onClick)
        {
            // Wraps the generic Button builder, then moves the object to a local position.
            var b = Button<CustomAnimatedButton>(name, parent, label, onClick);
            At(b.gameObject, at);
            return b;
        }

        // Scaled in x by the hole slider (0.015 to 0.06 gives 0.45 to 1.8 units); the light point is just past its inner end.
        static GameObject Cover(string name, Transform box, float x, float inward)
        {
            // Covers sit at the walls' top, y = 1, and at x = ±2, the walls' inner faces.
            var cover = At(Go(name, box, typeof(BoxCollider2D)), new Vector3(x, 1));
            // 0.0375 is midway between 0.015 and 0.06. 30 × 0.0375 gives 1.125 units, so the
            // default covers end at ±0.875 and leave a hole 1.75 units wide.
            cover.transform.localScale = new Vector3(0.0375f, 1, 1);
            var c = cover.GetComponent<BoxCollider2D>();
            c.size = new Vector2(30, 0.02f);
            // The 15 × inward offset moves the 30-wide collider so it runs from the cover's pivot
            // toward the centre: 0 to +30 local for the left cover, 0 to -30 for the right.
            c.offset = new Vector2(15 * inward, 0);
            // 32 local units is 1.2 world units at the default scale, just past the collider's end
            // at 1.125.
            At(Go("LightPoint", cover.transform), new Vector3(32 * inward, 0));
            return cover;
        }

        static void Wall(string name, Transform box, float x)
        {
            // Each wall is 0.1 wide and 2 tall, centred on y = 0, so it reaches the covers at y =
            // 1 and has its inner face at ±2.
            At(Go(name, box, typeof(BoxCollider2D)), new Vector3(x, 0)).GetComponent<BoxCollider2D>().size = new Vector2(0.1f, 2);
        }
    }
}
