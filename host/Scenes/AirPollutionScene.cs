/*
 * Builds the AirPollution scene, which Boot finds through the Name constant. Four action assets
 * with pollution points are given to an AirPollutionManager together with a card prefab, a grid
 * container and a text for the result. The card prefab's fields point at its own front, back and
 * icon parts. The back button comes last, bringing the scene controller and modal window with it.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host.Scenes
{
    public static class AirPollutionScene
    {
        public const string Name = "AirPollution";

        public static void Build()
        {
            MainCamera();
            var canvas = Canvas();
            // One shared label prefab, attached below only to the two actions with negative
            // points.
            var label = Prefab(Ui("Label", null, typeof(Image)));
            Text("Text", label.transform, "Sustainable choice");
            var actions = new[]
            {
                Action("Car", "Drive to school", "Cars burn fuel and release exhaust gases.", 3),
                Action("Bike", "Ride a bike", "Bikes move you without any exhaust.", -2, label),
                Action("Fire", "Burn garden waste", "Open fires release smoke and fine particles.", 2),
                Action("Trees", "Plant trees", "Trees take in carbon dioxide and catch dust.", -1, label)
            };
            var grid = Ui("Cards", canvas, typeof(FlexibleGridLayout));
            ((RectTransform)grid.transform).sizeDelta = new Vector2(12, 6);
            // The manager is a root object outside the canvas; the cards container is one of its
            // references.
            var am = Add<AirPollutionManager>(Go("AirPollutionManager"));
            Set(am, "_actions", actions);
            Set(am, "_actionCardPrefab", Card());
            Set(am, "_cardsContainer", grid.transform);
            Set(am, "_airPollutionText", Text("AirPollution", canvas, ""));
            // Built last, so the canvas already exists for the modal window that BackButton adds.
            BackButton(canvas);
        }

        static AirPollutionActionSO Action(string asset, string name, string description, int points, GameObject label = null)
        {
            // Name and Description go through Set, which reaches them by member name;
            // PollutionPoints and Label are assigned directly.
            var a = Set(Set(Asset<AirPollutionActionSO>(asset), "Name", name), "Description", description);
            a.PollutionPoints = points;
            a.Label = label;
            return a;
        }

        static AirPollutionActionCard Card()
        {
            var go = Prefab(Ui("ActionCard", null, typeof(Button)));
            var card = Add<AirPollutionActionCard>(go);
            // Toggle is wired straight to the card, which is a component, so no Relay is needed.
            Wire(go.GetComponent<Button>().onClick, card.Toggle);
            var border = Ui("Border", go.transform);
            var background = Ui("Background", border.transform, typeof(Image));
            var front = Ui("Front", border.transform);
            var back = Ui("Back", border.transform);
            // The back face starts hidden, so a new card shows its front.
            back.SetActive(false);
            Color paper = Color.white, ink = Color.black, on = new Color(0.2f, 0.6f, 0.3f);
            background.GetComponent<Image>().color = paper;
            // Each pair names a card field and its value, and Set converts each value to that
            // field's type.
            foreach (var (field, value) in new (string, object)[]
            {
                ("_cardBorder", border.transform), ("_cardBackground", background.transform), ("_cardFront", front.transform), ("_cardBack", back.transform),
                ("_sustainableIconPrefab", Icon("SustainableIcon")), ("_pollutionIconPrefab", Icon("PollutionIcon")),
                ("_actionNameFront", Text("Name", front.transform, "")), ("_pollutionPoints", Ui("Points", front.transform).transform),
                ("_actionNameBack", Text("Name", back.transform, "")), ("_actionDescription", Text("Description", back.transform, "")),
                ("_untoggledBackgroundColor", paper), ("_untoggledTextColor", ink), ("_toggledBackgroundColor", on), ("_toggledTextColor", Color.white)
            })
            {
                Set(card, field, value);
            }
            // true includes the hidden back face, so every card text starts in the ink colour.
            foreach (var t in go.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true))
            {
                t.color = ink;
            }
            return card;
        }

        static GameObject Icon(string name)
        {
            var icon = Prefab(Ui(name, null, typeof(Image)));
            // The sprite is named after the lower-cased icon name.
            icon.GetComponent<Image>().sprite = Sprite(name.ToLower());
            return icon;
        }
    }
}
