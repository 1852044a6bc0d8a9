/*
 * Builds the Asteroids menu scene: a camera, a canvas and one preferences system, then a main
 * panel and a controls panel that switch with button clicks. Play changes to the gameplay scene,
 * Controls hides the main panel and shows the controls panel, and Confirm switches them back. The
 * controls panel holds two scheme cards made by Schemes, which the gameplay scene's pause panel
 * also calls. An AsteroidsMenu component gets the preferences system and both panel transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using static Host.Build;

namespace Host.Scenes
{
    public static class AsteroidsMenuScene
    {
        public const string Name = "AsteroidsMenu";

        public static void Build()
        {
            MainCamera();
            var canvas = Canvas();
            // Only one preferences system is created, and both the scheme cards and the
            // AsteroidsMenu component get this same instance.
            var prefs = Add<AsteroidsPreferencesSystem>(Go("Preferences"));
            var main = Ui("MainMenu", canvas);
            var controls = Ui("ControlsMenu", canvas);
            LocalisedText("Title", main.transform, "scene_asteroids_title");
            var scenes = EnsureSceneController();
            // The scene name "Asteroids" matches AsteroidsScene.Name.
            Button("Play", main.transform, "play_ui", () => scenes.ChangeToScene("Asteroids"));
            var open = Button("Controls", main.transform, "controls_ui");
            // One click on Controls runs two listeners, hiding the main panel and showing the
            // controls panel. Confirm below reverses both steps.
            Wire(open.onClick, () => main.SetActive(false));
            Wire(open.onClick, () => controls.SetActive(true));
            LocalisedText("Title", controls.transform, "controls_ui");
            Schemes(controls.transform, prefs);
            var done = Button("Confirm", controls.transform, "confirm_ui");
            Wire(done.onClick, () => controls.SetActive(false));
            Wire(done.onClick, () => main.SetActive(true));
            var menu = Add<AsteroidsMenu>(Go("AsteroidsMenu"));
            Set(menu, "_preferencesSystem", prefs);
            Set(menu, "_mainMenu", main.transform);
            Set(menu, "_controlsMenu", controls.transform);
            BackButton(canvas);
        }

        // Two scheme cards whose buttons save their scheme and refresh the cards (also used by the pause panel).
        public static void Schemes(Transform parent, AsteroidsPreferencesSystem prefs)
        {
            // The manager sits on its own UI object under the given parent, and the card buttons
            // are made as its children.
            var manager = Add<ControlSchemesManager>(Ui("ControlSchemes", parent));
            Set(manager, "_asteroidsPreferences", prefs);
            Set(manager, "_controlSchemeCards", new List<ControlSchemeCard>
            {
                Card(manager, "Directional", "directional_ui", AsteroidsPreferencesSystem.ControlSchemes.DirectionalMovement, prefs.ChangeToDirectionalControlScheme),
                Card(manager, "Dynamic", "dynamic_ui", AsteroidsPreferencesSystem.ControlSchemes.DynamicManeuvering, prefs.ChangeToDynamicControlScheme)
            });
        }

        /// <summary>
        /// The scheme's save action goes to Button, and the refresh listener is wired on the same
        /// onClick afterwards, so a click changes the scheme and then redraws the cards.
        /// </summary>
        static ControlSchemeCard Card(ControlSchemesManager manager, string name, string key, AsteroidsPreferencesSystem.ControlSchemes scheme, UnityEngine.Events.UnityAction choose)
        {
            var button = Button(name, manager.transform, key, choose);
            Wire(button.onClick, () => manager.UpdateControlSchemeUICards(true));
            // The card is made with new, not added as a component. It only records its scheme and
            // the selection handler that Add puts on the button's object.
            var card = new ControlSchemeCard();
            Set(card, "_controlScheme", scheme);
            // Set returns the card it was given, so the finished card is returned here.
            return Set(card, "_cardSelectionHandler", Add<ButtonSelectionHandler>(button.gameObject));
        }
    }
}
