/*
 * Builds the main menu: a main panel with a grid of area cards, a hidden scene panel whose grid
 * lists scene cards, language buttons and a modal window. Clicking an area card stores that area
 * in SelectedArea, hides the main panel and shows the scene panel, and the scene panel's Menu
 * button calls the scene controller. Each area asset lists its scenes as card assets, and each
 * card points at its scene by name through SceneField.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host.Scenes
{
    public static class MainMenuScene
    {
        public const string Name = "MainMenu";

        public static void Build()
        {
            MainCamera();
            var controller = EnsureSceneController();
            Add<URLLoader>(Go("URLLoader"));
            Add<SelectedArea>(Go("SelectedArea"));
            var canvas = Canvas();

            var main = Ui("MainPanel", canvas);
            LocalisedText("Title", main.transform, "main_menu_title");
            LocalisedText("AreaTitle", main.transform, "select_area_title");
            var areas = Grid("Areas", main.transform);

            var panel = Ui("ScenePanel", canvas);
            var scenes = Grid("Scenes", panel.transform);
            LocalisedText("Title", scenes.transform, "select_scene_title");
            // The scene card prefab is built with no parent and no card data.
            Set(Add<SceneSelectionMenu>(scenes), "_uiCardPrefab", Prefab(Card("SceneCard", null, null).gameObject).GetComponent<UICard>());
            Button("Menu", panel.transform, "menu_ui", controller.ReturnToMainMenu);
            // The scene panel starts hidden and is shown only by an area card click.
            panel.SetActive(false);

            foreach (var area in new[]
            {
                Area("Space data", "area_space_title", "space", ("scene_asteroids_title", "AsteroidsMenu"), ("scene_kessler_title", "KesslerSyndrome"),
                    ("scene_gps_title", "GPS"), ("scene_boardgame_title", "BoardGame"), ("scene_quiz_title", "Quiz")),
                Area("Energy and environment", "area_energy_title", "energy", ("scene_solar_game_title", "SolarAlignGame"),
                    ("scene_solar_simulation_title", "SolarAlignSimulation"), ("scene_light_pollution_title", "LightPollution"),
                    ("scene_heat_island_title", "HeatIsland"), ("scene_thermal_comfort_title", "ThermalComfort"),
                    ("scene_air_pollution_title", "AirPollution"), ("scene_quiz_title", "Quiz"))
            })
            {
                // Three listeners are added to each card in order: select the area, then hide the
                // main panel and show the scene panel. SelectedArea.Instance is read when the card
                // is clicked, not while the scene is being built.
                var click = Card(area.name, areas.transform, area).GetComponent<Button>().onClick;
                Wire(click, () => SelectedArea.Instance.SelectArea(area));
                Wire(click, () => main.SetActive(false));
                Wire(click, () => panel.SetActive(true));
            }

            var languages = Add<LanguageSelectionToggle>(Ui("Languages", canvas));
            foreach (var (language, key) in new[] { (LocalisationSystem.Language.English, "language_en"), (LocalisationSystem.Language.Portuguese, "language_pt") })
            {
                var button = Button(language.ToString(), languages.transform, key);
                Add<ButtonSelectionHandler>(button.gameObject);
                Wire(button.onClick, Set(Add<LanguageSelection>(button.gameObject), "_language", language).SelectLanguage);
                // Each language button first selects its language, then refreshes the toggle's
                // button states.
                Wire(button.onClick, () => languages.UpdateButtonToggleState(true, true));
            }
            ModalWindow(canvas);
        }

        static GameObject Grid(string name, Transform parent)
        {
            var grid = Ui(name, parent, typeof(FlexibleGridLayout));
            ((RectTransform)grid.transform).sizeDelta = new Vector2(12, 6);
            return grid;
        }

        static UICard Card(string name, Transform parent, UICardSO data)
        {
            var go = Ui(name, parent, typeof(Image), typeof(Button), typeof(UICard), typeof(TweenHoverScale));
            var card = go.GetComponent<UICard>();
            Set(card, "button", go.GetComponent<Button>());
            Set(card, "cardSO", data);
            Set(card, "cardImage", Ui("Image", go.transform, typeof(Image)).GetComponent<Image>());
            Set(card, "cardTitle", LocalisedText("Title", go.transform, "").GetComponent<TextLocaliserUI>());
            // The masked title sits under its own Mask child, beside the plain title; both start
            // with empty keys.
            Set(card, "cardMaskedTitle", LocalisedText("MaskedTitle", Ui("Mask", go.transform).transform, "").GetComponent<TextLocaliserUI>());
            var overlay = Ui("DisabledOverlay", go.transform, typeof(Image));
            overlay.SetActive(false);
            return Set(card, "disabledOverlay", overlay.GetComponent<Image>());
        }

        static AreaInformationSO Area(string name, string title, string folder, params (string title, string scene)[] cards)
        {
            var area = Asset<AreaInformationSO>(name);
            area.title = title;
            area.quizzImagesFolder = folder;
            // The questions file is Questions/ plus the folder, for example Questions/space for
            // the space area.
            area.questionsFile = "Questions/" + folder;
            // Select is lazy, so the card assets are created when ToArray runs: one per (title
            // key, scene name) pair, in the order given.
            area.SceneUICardSOArray = cards.Select(c =>
            {
                var card = Asset<SceneUICardSO>(c.scene);
                card.title = c.title;
                card.Scene = SceneField(c.scene);
                return card;
            }).ToArray();
            return area;
        }
    }
}
