/*
 * Builds the board game scene in one pass. It creates settings for four players, three screens
 * each with a virtual camera, card and dice prefabs, card assets in four decks, and an offer
 * display. It then lays out a 15-space board on an ellipse and, for each player, a hand, an info
 * card, a pawn and a logistic chain row, plus a satellite-data screen. A BoardGameController and a
 * UI controller get all of these, and the tabs come last. Most fields are private, so they are set
 * by name through S, which passes name/value pairs to Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Build;

namespace Host.Scenes
{
    public static class BoardGameScene
    {
        public const string Name = "BoardGame";

        public static void Build()
        {
            MainCamera(5);
            var canvas = Canvas();
            ModalWindow(canvas);
            BackButton(canvas);
            // Enum.GetValues returns the steps in order of their values. The same order is used
            // for the starting info and for each chain's boxes.
            var steps = (LogisticStep[])Enum.GetValues(typeof(LogisticStep));
            var settings = Add<BoardGameSettings>(Go("Settings"));
            settings.PlayerAmount = 4;
            // Supplier starts at 2 days and every other step at 1. The "Faster supplier" passive
            // below targets Supplier with 1 day.
            settings.LogisticChainStartingInfo = steps.Select(s => new LogisticBoxStartingInfo { LogisticStep = s, DaysToComplete = s == LogisticStep.Supplier ? 2 : 1 }).ToArray();
            // In Unity, setting a tag that is not defined in the project throws, so these tags
            // must exist there.
            Ui("CardVisuals", canvas).tag = "PlayingCardsVisuals";
            Ui("HiddenCards", canvas).tag = "HiddenCardsSlot";

            var ui = Add<BoardGameUIController>(Go("BoardUI"));
            // These arrays run in parallel by screen index: 0 is main, 1 is logistic chain and 2
            // is satellite data.
            string[] names = { "Main", "Chain", "Data" }, tabKeys = { "main_tab_ui", "chain_tab_ui", "data_tab_ui" }, cams = { "_mainScreenCamera", "_logisticChainCamera", "_satelliteDataCamera" }, screenFields = { "_mainScreen", "_logisticChainScreen", "_spaceDataScreen" };
            var screens = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                var cam = Add<CinemachineVirtualCamera>(Go(names[i] + "Camera"));
                // Cinemachine makes the highest-priority virtual camera live, so the main camera
                // at 10 is shown first, ahead of the others at 5.
                cam.Priority = i == 0 ? 10 : 5;
                screens.Add(Ui(names[i] + "Screen", canvas));
                S(ui, cams[i], cam, screenFields[i], screens[i].transform);
            }

            var visual = Prefab(Ui("CardVisual", null, typeof(PlayingCardVisual))).GetComponent<PlayingCardVisual>();
            var front = Ui("Front", visual.transform).transform;
            var back = Ui("Back", visual.transform, typeof(Image));
            var credits = Ui("Credits", back.transform).transform;
            // One visual config is made per CardType, with its backside sprite named after the
            // enum, for example Chance becomes "ChanceBack".
            S(visual, "_front", front, "_titleText", Text("Title", front, ""), "_descriptionText", Text("Description", front, ""), "_costText", Text("Cost", front, ""),
                "_back", back.transform, "_cardTypeText", Text("Type", back.transform, ""), "_backsideImage", back.GetComponent<Image>(),
                "_backCreditsContainer", credits, "_backCreditsText", Text("Amount", credits, ""), "_positionInterpolationRatio", 30f,
                "_cardVisualConfigurations", ((CardType[])Enum.GetValues(typeof(CardType))).Select(t => new PlayingCardVisual.CardVisualConfig { CardType = t, BacksideSprite = Sprite(t + "Back") }).ToArray());
            var card = Prefab(Ui("Card", null, typeof(Image), typeof(PlayingCard))).GetComponent<PlayingCard>();
            ((RectTransform)card.transform).sizeDelta = new Vector2(1.2f, 1.7f);
            S(card, "_cardVisualPrefab", visual);
            var slot = Prefab(Ui("CardSlot", null));
            slot.tag = "CardSlot";
            // Each slot prefab carries a placeholder PlayingCard child.
            Ui("Placeholder", slot.transform, typeof(PlayingCard));

            var dice = Prefab(Go("Dice", null, typeof(Rigidbody), typeof(Dice))).GetComponent<Dice>();
            // Face points are named Face1 to Face6 in this order, each half a unit from the
            // centre, on the faces of a unit cube. Opposite faces add to 7: back 1 and forward 6,
            // up 2 and down 5, right 3 and left 4.
            Vector3[] faces = { Vector3.back, Vector3.up, Vector3.right, Vector3.left, Vector3.down, Vector3.forward };
            S(dice, "_diceFacePoints", faces.Select((f, i) => At(Go("Face" + (i + 1), dice.transform), f * 0.5f)).ToArray());

            var moveStep = Asset<MoveStepAfterRollSO>("MoveStepAfterRoll");
            // S on an asset returns the asset, so each card gets its ability set up inline. A
            // movementAmount of -5 moves the player back.
            CardSO[] chance =
            {
                Card(CardType.Chance, "Move 5", 0, S(Asset<MovePlayerAmountAbilitySO>("Move5"), "movementAmount", 5)),
                Card(CardType.Chance, "Back 5", 0, S(Asset<MovePlayerAmountAbilitySO>("Back5"), "movementAmount", -5)),
                Card(CardType.Chance, "To next player", 0, Asset<MovePlayerForwardToClosestSO>("ForwardToNextPlayer")),
                Card(CardType.Chance, "Back to next player", 0, Asset<MovePlayerBackwardToNextPlayerSO>("BackwardToNextPlayer")),
                Card(CardType.Chance, "Roll again", 0, S(Asset<DoubleRollSO>("DoubleRoll"), "_dicePrefab", dice)),
            };
            // Each inner array is one deck's (card, copies) pairs, in the order of deckNames and
            // deckFields. This gives 6 Orders, 6 SatelliteData, 4 Actions and 5 Chance cards.
            var deckCards = new[]
            {
                new[] { (Card(CardType.Order, "Order 5", 5), 2), (Card(CardType.Order, "Order 8", 8), 2), (Card(CardType.Order, "Order 12", 12), 2) },
                new[] { (Card(CardType.SatelliteData, "Faster supplier", 5, null, S(Asset<ReduceLogisticStepTimeSO>("ReduceSupplier"), "_targetLogisticStep", LogisticStep.Supplier, "_daysToComplete", 1)), 2),
                    (Card(CardType.SatelliteData, "Extra step", 8, null, moveStep), 2), (Card(CardType.SatelliteData, "Weather data", 3), 2) },
                new[] { (Card(CardType.Action, "Action", 0), 4) },
                chance.Select(c => (c, 1)).ToArray(),
            };
            string[] deckNames = { "Orders", "SatelliteData", "Actions", "Chance" }, deckFields = { "_ordersDeck", "_satelliteDataDeck", "_actionsDeck", "_chanceDeck" };
            var decks = new Deck[4];
            // DeckCardInfo is a non-public nested type, so the array and each element are made
            // through reflection. GetNestedType returns null if that name is missing, and the
            // calls below then fail. S sets the two fields on the element it returns, and that
            // element is stored.
            var info = typeof(Deck).GetNestedType("DeckCardInfo", BindingFlags.NonPublic);
            for (int k = 0; k < 4; k++)
            {
                var infos = Array.CreateInstance(info, deckCards[k].Length);
                for (int i = 0; i < infos.Length; i++)
                {
                    infos.SetValue(S(Activator.CreateInstance(info), "CardSO", deckCards[k][i].Item1, "NumberOfCopies", deckCards[k][i].Item2), i);
                }
                // Decks stack at x 7.5, at y 3, 1.5, 0 and -1.5 for k from 0 to 3.
                decks[k] = Add<Deck>(At(Ui(deckNames[k] + "Deck", canvas), new Vector3(7.5f, 3 - 1.5f * k)).gameObject);
                // Only the SatelliteData deck (k = 1) is dealt face up.
                S(decks[k], "_cardPrefab", card, "_cardScale", Vector3.one * 0.5f, "_facedUp", k == 1, "_deckCardVisualContainer", decks[k].transform, "_cardInfoArray", infos);
            }

            var display = Add<TakeCardDisplay>(At(Ui("TakeCardDisplay", canvas), new Vector3(0, 1)).gameObject);
            // One confirm and one cancel string are shared by all five message fields.
            var yes = new LocalisedString("confirm_ui");
            var no = new LocalisedString("cancel_ui");
            S(display, "_cardSlot", Ui("OfferSlot", display.transform).transform, "_confirmBtn", CardButton("Confirm", display.transform, "confirm_ui", 1.2f),
                "_denyBtn", CardButton("Deny", Ui("DenyGroup", display.transform).transform, "cancel_ui", -1.2f),
                "_confirmDataMessage", yes, "_denyDataMessage", no, "_confirmMessage", yes, "_acceptOrderMessage", yes, "_refuseOrderMessage", no);
            // The display starts hidden, and the non-empty board spaces get it as
            // _takeCardDisplay.
            display.gameObject.SetActive(false);

            var board = Add<Board>(Go("Board", screens[0].transform));
            board.BoardSpaces = new List<BoardSpace>();
            Type[] kinds = { typeof(EmptyBoardSpace), typeof(OrderBoardSpace), typeof(SatelliteDataBoardSpace), typeof(ActionBoardSpace), typeof(ChanceBoardSpace) };
            for (int i = 0; i < 15; i++)
            {
                // Spaces are 24° apart on an ellipse centred at y 1.2, with radii 5 and 2.6. For
                // example, i = 0 gives angle π at (-5, 1.2). i = 4 gives about 0.467π, at about
                // (0.52, 3.79). Angles go down as i goes up, so the path runs clockwise from the
                // left over the top.
                float a = MathF.PI * (1 - i / 7.5f);
                // Space kinds repeat in the order Empty, Order, SatelliteData, Action, Chance. For
                // example, i = 6 makes "Order6" with an OrderBoardSpace.
                var go = At(Go(kinds[i % 5].Name.Replace("BoardSpace", "") + i, board.transform, kinds[i % 5]), new Vector3(5 * MathF.Cos(a), 1.2f + 2.6f * MathF.Sin(a))).gameObject;
                // Four pawn points sit in a 2×2 grid ±0.15 around the space, one per player. For
                // example, j = 0 is at (-0.15, -0.15) and j = 3 at (0.15, 0.15). They use go's
                // position after At has moved it.
                var space = S(go.GetComponent<BoardSpace>(), "_positionArray", Enumerable.Range(0, 4).Select(j => At(Go("P" + j, go.transform), go.transform.position + new Vector3(j % 2 * 0.3f - 0.15f, j / 2 * 0.3f - 0.15f))).ToArray());
                if (i % 5 > 0)
                {
                    // For a kind index of 1 to 4, i % 5 - 1 picks the matching deck and the field
                    // that names it. For example, an Order space gets _ordersDeck and the Orders
                    // deck.
                    S(space, "_takeCardDisplay", display, deckFields[i % 5 - 1], decks[i % 5 - 1]);
                }
                board.BoardSpaces.Add(space);
            }

            var point = Prefab(Ui("Point", null, typeof(Image), typeof(Selectable), typeof(OrderPointVisual))).GetComponent<OrderPointVisual>();
            S(point, "_orderPoint", point.GetComponent<Image>(), "_marker", Ui("Marker", point.transform, typeof(Image)).GetComponent<Image>(),
                "_orderAmountText", Text("Count", point.transform, ""), "_selectableComponent", point.GetComponent<Selectable>());
            var players = new SpaceDataPlayer[4];
            var chains = new LogisticChainVisual[4];
            for (int i = 0; i < 4; i++)
            {
                // Player 0 is the local player. Its hand is 8 wide at x 0, while the other hands
                // are 1 wide at x -7.5.
                var hand = Add<CardHand>(At(Ui("Hand" + i, canvas, typeof(FlexibleGridLayout)), new Vector3(i == 0 ? 0 : -7.5f, -4)).gameObject);
                ((RectTransform)hand.transform).sizeDelta = new Vector2(i == 0 ? 8 : 1, 1.8f);
                S(hand, "_cardSlotPrefab", slot, "_isPlayer", i == 0, "_initialCards", 0, "_moveAmount", 0.5f, "_handHoveredScaleAmount", 1.1f, "_handBaseScaleAmount", 1f, "_hoveredCardScaleAmount", 1.5f);
                S(hand.GetComponent<FlexibleGridLayout>(), "fitType", FlexibleGridLayout.FitType.FixedRows, "rows", 1, "fitColumns", true, "fitRows", true);
                // Info cards run down from y 3.5 in steps of 1.2.
                var infoCard = Add<PlayerInfoCard>(At(Ui("Info" + i, canvas), new Vector3(-7.5f, 3.5f - 1.2f * i)).gameObject);
                var turn = Ui("Turn", infoCard.transform).transform;
                var label = Ui("Label", turn);
                ((RectTransform)label.transform).sizeDelta = new Vector2(1.5f, 0.3f);
                LocalisedText("Text", label.transform, "turn_ui");
                S(infoCard, "_isMainPlayer", i == 0, "_playerTurn", turn, "_mapPointIcon", Ui("Icon", turn, typeof(Image)).transform, "_turnLabelBackground", label.transform,
                    "_cardAmountText", Text("Cards", infoCard.transform, "0"), "_orderAmountText", Text("Orders", infoCard.transform, "0"), "_creditAmountText", Text("Credits", infoCard.transform, "0"));
                // S returns the SpaceDataPlayer, so it goes straight into the array.
                players[i] = S(Add<SpaceDataPlayer>(Go("Player" + i)), "_isPlayer", i == 0, "_positionInterpolationRatio", 10f, "_cardHand", hand, "_infoCard", infoCard,
                    "_playerPawnVisuals", Go("Pawn" + i, screens[0].transform).transform);

                // Chain rows stack on the chain screen at y 3, 1.2, -0.6 and -2.4.
                var chain = At(Ui("Chain" + i, screens[1].transform, typeof(LogisticChainController), typeof(LogisticChainVisual)), new Vector3(0, 3 - 1.8f * i)).gameObject;
                // The controller reads the LogisticChain from the player object with the same
                // index.
                S(chain.GetComponent<LogisticChainController>(), "_logisticChain", players[i].GetComponent<LogisticChain>());
                chains[i] = S(chain.GetComponent<LogisticChainVisual>(), "_controller", chain.GetComponent<LogisticChainController>(), "_boxInfoArray", steps.Select(s =>
                {
                    // Boxes are placed by the step's enum value: value 0 sits 4.5 left of the row,
                    // and each next value is 3 further right.
                    var box = Add<LogisticChainBoxVisual>(At(Ui(s.ToString(), chain.transform, typeof(Image)), chain.transform.position + new Vector3(3 * (int)s - 4.5f, 0)).gameObject);
                    S(box, "_color", Color.white, "_dashedBorder", box.GetComponent<Image>(), "_orderPointPrefab", point, "_orderPoints", Ui("Points", box.transform).transform);
                    return new LogisticChainVisual.BoxVisualStep { LogisticStep = s, BoxVisual = box };
                }).ToArray());
            }

            var data = Ui("DataCards", screens[2].transform, typeof(SatelliteDataController), typeof(SatelliteDataVisual));
            var dataSlots = Ui("Slots", data.transform).transform;
            for (int j = 0; j < 4; j++)
            {
                // The four data slots sit at x -3, -1, 1 and 3.
                At(Ui("DataSlot" + j, dataSlots), new Vector3(2 * j - 3, 0.5f));
            }
            // The satellite-data screen is tied only to player 0.
            S(data.GetComponent<SatelliteDataController>(), "_player", players[0]);
            S(data.GetComponent<SatelliteDataVisual>(), "_controller", data.GetComponent<SatelliteDataController>(), "_cardSlots", dataSlots, "_cardsVisualsContainer", Ui("DataVisuals", data.transform).transform);

            var game = S(Add<BoardGameController>(Go("GameController")), "_spaceDataPlayers", players, "_board", board, "_uiController", ui, "_dicePrefab", dice);
            for (int k = 0; k < 4; k++)
            {
                S(game, deckFields[k], decks[k]);
            }
            var roll = At(Button("Roll", canvas, "roll_ui", game.OnRollDiceButtonPressed).gameObject, new Vector3(6, -3.5f));
            var pass = At(Button("Pass", canvas, "pass_ui", game.PassTurn).gameObject, new Vector3(6, -4.4f));
            // Pass starts hidden. The UI controller gets both Roll and Pass below.
            pass.gameObject.SetActive(false);
            S(ui, "_logisticChainVisualsArray", chains, "_satelliteDataVisualsArray", new[] { data.GetComponent<SatelliteDataVisual>() }, "_rollDiceButton", roll, "_passTurnButton", pass, "_players", players);

            // Tabs last: the first Start of a tab hides the other screens.
            var group = S(Add<TabGroup>(At(Ui("Tabs", canvas), new Vector3(0, 4.6f)).gameObject), "_objectsToSwap", screens,
                "_nonSelectedTabColor", Color.gray, "_hoveredTabColor", new Color(0.8f, 0.8f, 0.8f), "_selectedTabColor", Color.white,
                "_nonSelectedIconColor", Color.white, "_hoveredIconColor", Color.white, "_selectedIconColor", Color.black,
                "_nonSelectedSize", new Vector2(2f, 0.6f), "_hoveredSize", new Vector2(2.2f, 0.7f), "_selectedSize", new Vector2(2.4f, 0.8f));
            // These actions follow the names order, so tab i switches to screen i.
            UnityAction[] change = { ui.ChangeToMainScreen, ui.ChangeToLogisticChainScreen, ui.ChangeToSpaceDataScreen };
            for (int i = 0; i < 3; i++)
            {
                // Tabs are placed at x -2.5, 0 and 2.5.
                var tab = Add<CustomTabButton>(Button("Tab", At(Ui(names[i] + "Tab", group.transform), new Vector3(2.5f * i - 2.5f, 4.6f)), tabKeys[i], change[i]).gameObject);
                tab.TabGroup = group;
                tab.Icon = Ui("Icon", tab.transform, typeof(Image)).GetComponent<Image>();
                // Only the main tab is selected by default.
                S(tab, "_defaultSelected", i == 0);
            }
        }

        /// <summary>
        /// fieldValues alternates a field name and its value. An odd count runs past the end on the
        /// last name, and a name that is not a string fails the cast. The target is returned so the
        /// call can be chained or assigned.
        /// </summary>
        static T S<T>(T target, params object[] fieldValues)
        {
            for (int i = 0; i < fieldValues.Length; i += 2)
            {
                Set(target, (string)fieldValues[i], fieldValues[i + 1]);
            }
            return target;
        }

        /// <summary>
        /// At returns the transform, so callers add .gameObject when they need the object.
        /// </summary>
        static Transform At(GameObject go, Vector3 position)
        {
            go.transform.position = position;
            return go.transform;
        }

        /// <summary>
        /// The title is also the asset name passed to Asset, and it is copied into Description. The
        /// backside title is the CardType's enum name.
        /// </summary>
        static CardSO Card(CardType type, string title, int cost, CardAbility ability = null, CardPassive passive = null)
        {
            var c = Asset<CardSO>(title);
            c.Type = type;
            c.Title = c.Description = title;
            c.BacksideTitle = type.ToString();
            c.Cost = cost;
            c.Ability = ability;
            c.Passive = passive;
            return c;
        }

        /// <summary>
        /// The button gets no click action here. x shifts it sideways from its parent, and y is
        /// always 1.4 below it.
        /// </summary>
        static CustomAnimatedButton CardButton(string name, Transform parent, string key, float x)
        {
            var b = Button<CustomAnimatedButton>(name, parent, key, null);
            b.transform.localPosition = new Vector3(x, -1.4f, 0);
            return b;
        }
    }
}
