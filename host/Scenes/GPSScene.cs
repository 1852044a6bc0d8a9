/*
 * Builds the GPS demo scene. Three satellites sit around a receiver at the origin, each with a
 * sprite, a hidden time label and two signal sprites: a wireframe and a zone. A
 * GPSAnimationController gets the satellites, a map marker for each step and the location marker.
 * Previous and Next buttons step its animation.
 */
using UnityEngine;
using static Host.Build;

namespace Host.Scenes
{
    public static class GPSScene
    {
        public const string Name = "GPS";

        public static void Build()
        {
            MainCamera();
            // The receiver is at the origin; each satellite is 2 away, so its wireframe edge (radius 3, grown linearly)
            // reaches the receiver two thirds of the way through and the zone then grows to it.
            var sats = new[]
            {
                Satellite("Satellite1", new Vector3(0, 2), Color.red, 66),
                Satellite("Satellite2", new Vector3(-1.732f, -1), Color.green, 70),
                Satellite("Satellite3", new Vector3(1.732f, -1), Color.blue, 74)
            };
            var gps = Add<GPSAnimationController>(Go("GPSAnimationController"));
            // All three satellites lie 2 from the origin at 90°, 210° and 330°. For example,
            // √(1.732² + 1²) ≈ 2.
            Set(gps, "_gpsStallites", sats);
            Set(gps, "_firstStepMapMarker", Marker("FirstStepMarker", new Vector3(0, 2), 4));
            // Both second-step markers are 2 from Satellite1 and from Satellite2; for example,
            // (-1.732, 1) is √(3 + 1) = 2 from each. Satellite3 is 4 from (-1.732, 1), so only the
            // origin is 2 from all three satellites.
            Set(gps, "_secondStepMarkers", new[] { Marker("SecondStepMarker", Vector3.zero, 0.3f), Marker("SecondStepMarker", new Vector3(-1.732f, 1), 0.3f) });
            Set(gps, "_locationMapMarker", Marker("LocationMarker", Vector3.zero, 0.5f));

            var canvas = Canvas();
            var prev = Button("Previous", canvas, "previous_ui", gps.PreviousAnimation);
            prev.transform.localPosition = new Vector3(-6, -4);
            var next = Button("Next", canvas, "next_ui", gps.ShowNextAnimation);
            next.transform.localPosition = new Vector3(6, -4);
            // The controller gets selection handlers added to the buttons, not the buttons
            // themselves.
            Set(gps, "_prevBtn", Add<ButtonSelectionHandler>(prev.gameObject));
            Set(gps, "_nextBtn", Add<ButtonSelectionHandler>(next.gameObject));
            BackButton(canvas);
        }

        static GPSSatallite Satellite(string name, Vector3 position, Color color, float signalTime)
        {
            var go = Go(name);
            go.transform.position = position;
            var sprite = Go("Sprite", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            sprite.sprite = Sprite("satellite");
            // The label starts hidden and shows "00ns" until the satellite writes its time.
            var label = Ui("TimeLabel", go.transform, typeof(UnityEngine.UI.Image));
            label.transform.localPosition = new Vector3(0, 0.8f);
            var time = Text("Time", label.transform, "00ns");
            label.SetActive(false);
            var sat = Add<GPSSatallite>(go);
            Set(sat, "_signalColor", color);
            Set(sat, "_satelliteSprite", sprite);
            // The wireframe grows at scale 6 over 3 linearly. The zone grows at scale 4 over 1
            // with ease-out cubic, so its radius of 4 × 0.5 = 2 matches the receiver's distance.
            Set(sat, "_signalWireframe", Signal("Wireframe", go.transform, 6, 3, LeanTweenType.linear));
            Set(sat, "_signalZone", Signal("Zone", go.transform, 4, 1, LeanTweenType.easeOutCubic));
            Set(sat, "_timeLabel", label.transform);
            Set(sat, "_timeText", time);
            return Set(sat, "_signalTime", signalTime);
        }

        static GPSSatallite.GPSSignalInfo Signal(string name, Transform parent, float scale, float time, LeanTweenType ease)
        {
            var go = Go(name, parent, typeof(SpriteRenderer));
            go.transform.localScale = new Vector3(scale, scale, 1);
            var sr = go.GetComponent<SpriteRenderer>();
            sr.sprite = Sprite("signal_" + name.ToLower());
            var edge = Go("RadiusPoint", go.transform);
            // RadiusPoint is 0.5 along local x, so in world units it sits scale × 0.5 from the
            // centre: 3 for the wireframe and 2 for the zone.
            edge.transform.localPosition = new Vector3(0.5f, 0);
            // The signal stays visible for as long as its send tween lasts and then fades over 1.
            return new GPSSatallite.GPSSignalInfo
            {
                GameObject = go, RadiusPoint = edge.transform, Sprite = sr, SendSignalTweenTime = time,
                SendSignalTweenType = ease, TimeBeforeDisappear = time, DisappearingTime = 1
            };
        }

        static MapMarker Marker(string name, Vector3 position, float scale)
        {
            var go = Go(name, null, typeof(SpriteRenderer));
            go.transform.position = position;
            go.transform.localScale = new Vector3(scale, scale, 1);
            go.GetComponent<SpriteRenderer>().sprite = Sprite("marker");
            // Each Set returns the MapMarker, so the tween time and type are set in one chain.
            return Set(Set(Add<MapMarker>(go), "_tweenTime", 0.3f), "_tweenType", LeanTweenType.easeOutCubic);
        }
    }
}
