/*
 * Plays the BoardGame scene through the shared GameBoardState, mixing UI commands sent to the
 * Program with direct calls on its pending-action queue, decks and players. Player 0 is the human.
 * Land drives the human as a roll would, queuing a move and processing it so the reached space
 * acts. Put moves a piece and then clears the queue so the space does nothing. Seeding fixes the
 * die so a roll shows Face, and waits of 30 s let the three other players finish their turns. Many
 * tests end by requiring Engine.ExceptionCount to be zero, so any error during play fails them.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class BoardGameTests
{
    // With this seed the human's roll shows 5 (an empty space).
    const int Seed = 1, Face = 5;
    // Then the second player's roll shows 6.
    const int SecondFace = 6;

    /// <summary>
    /// Reads the singleton on every use, so after a scene reload it gives the new board and not one
    /// captured earlier.
    /// </summary>
    static GameBoardState S => GameBoardState.Instance;

    static SpaceDataPlayer P(int i) => S.Players[i];

    static Program Boot()
    {
        var p = Program.Boot("BoardGame");
        // A second of waiting lets the board finish starting before a test acts.
        p.Do("wait 1");
        return p;
    }

    /// <summary>
    /// Throws if no object has the name, so missing UI fails the test here.
    /// </summary>
    static T Find<T>(string name) => Engine.SceneObjects.First(g => g.name == name).GetComponent<T>();

    /// <summary>
    /// An offer counts as open while TakeCardDisplay is active.
    /// </summary>
    static bool Offer() => Find<Transform>("TakeCardDisplay").gameObject.activeSelf;

    /// <summary>
    /// A deck's cards are its PlayingCard children, so a card moved elsewhere no longer counts.
    /// </summary>
    static PlayingCard[] Cards(string deck) => Find<Deck>(deck).GetComponentsInChildren<PlayingCard>();

    // Sets a piece on its way without running the space it reaches.
    static void Put(int id, int steps)
    {
        // Apply moves the piece at once; Clear then drops whatever it queued, such as the reached
        // space's action.
        new MovePlayer(id, steps).Apply(S);
        S.PendingActions.Clear();
    }

    // The human moves and lands as after a roll.
    static void Land(Program p, int steps)
    {
        // Queuing and then processing lets the reached space act; the one-second wait lets offers
        // and animations settle.
        S.PendingActions.Enqueue(new MovePlayer(0, steps));
        S.ProcessPendingActions();
        p.Do("wait 1");
    }

    /// <summary>
    /// Finds the chance card by its title key and runs its ability with the human as both caster
    /// and target; First throws once the deck no longer holds that card.
    /// </summary>
    static void Use(string card) => Cards("ChanceDeck").First(c => c.CardSO.Title.key == card).CardSO.UseAbility(new CardAbilityContext { CastingPlayer = P(0), TargetPlayer = P(0) });

    [Fact]
    public void StartPutsEveryPieceOnSpaceZeroWithTwentyCredits()
    {
        var show = Boot().Do("show");
        // Every player starts on space 0 with 20 credits, and the HUD shows those values.
        Assert.All(S.Players, pl => Assert.Equal((0, 20), (pl.PositionIdx, pl.Credits)));
        Assert.Contains("Info3/Credits: 20\n", show);
        Assert.Contains("Info0/Cards: 0\n", show);
        Assert.Contains("Info0/Orders: 0\n", show);
        Assert.Contains("Canvas/Roll/Label", show);
    }

    [Fact]
    public void RollThrowsTheDieAndMovesByItsTopFace()
    {
        var p = Boot();
        // Seeding after Boot and before the click fixes the throw so the die settles on Face. Six
        // seconds cover the throw, the move and the removal of the die, after which Pass is
        // offered.
        Engine.Seed(Seed);
        p.Do("click Roll");
        Assert.NotNull(Find<Dice>("Dice(Clone)"));
        p.Do("wait 6");
        Assert.Equal(Face, P(0).PositionIdx);
        Assert.Contains("Canvas/Pass/Label", p.Do("show"));
        Assert.DoesNotContain(Engine.SceneObjects, g => g.name == "Dice(Clone)");
    }

    [Fact]
    public void ASecondGameStartsAfreshAndPlays()
    {
        var p = Boot();
        Land(p, 1);
        // One round is played and the scene reloaded; the new board must have four fresh players
        // and play a full turn without errors, the others ending between 1 and 6.
        p.Run("click TakeCardDisplay/Confirm", "click Pass", "wait 30", "click Roll", "wait 6", "scene BoardGame", "wait 1");
        Assert.Equal(4, S.Players.Count);
        Engine.Seed(Seed);
        p.Run("click Roll", "wait 6", "click Pass", "wait 30");
        Assert.Equal(0, S.CurrentPlayerIndex);
        Assert.Equal(Face, P(0).PositionIdx);
        Assert.All(S.Players.Skip(1), pl => Assert.InRange(pl.PositionIdx, 1, 6));
        Assert.Contains("Canvas/Roll/Label", p.Do("show"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SpacesOfferOrdersGiveActionsAndRunChances()
    {
        var p = Boot();
        // Space 1 offers an order; confirming gives one order and puts a card under HiddenCards.
        Land(p, 1);
        p.Do("click TakeCardDisplay/Confirm");
        p.Do("wait 1");
        Assert.Equal(1, P(0).OrdersAmount());
        Assert.Equal(1, Find<Transform>("HiddenCards").childCount);
        // Space 6 offers another order; denying it leaves 5 cards in OrdersDeck.
        Land(p, 5);
        p.Do("click DenyGroup/Deny");
        Assert.Equal(5, Cards("OrdersDeck").Length);
        // Space 8 puts an action card straight into the hand.
        Land(p, 2);
        Assert.Equal(1, P(0).CardHand().CardAmount());
        // Space 9 offers a chance card. Once confirmed, it goes back under ChanceDeck and its
        // effect moves the piece off 9.
        Land(p, 1);
        var chance = Find<Transform>("OfferSlot").GetComponentInChildren<PlayingCard>();
        p.Do("click TakeCardDisplay/Confirm");
        p.Do("wait 6");
        Assert.Equal("ChanceDeck", chance.transform.parent.name);
        Assert.NotEqual(9, P(0).PositionIdx);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PassLetsTheOthersPlayThenTheRoundStepsOrdersAndPaysThem()
    {
        var p = Boot();
        Land(p, 1);
        var order = Find<Transform>("OfferSlot").GetComponentInChildren<PlayingCard>();
        p.Do("click TakeCardDisplay/Confirm");
        // Pass hands the turn to player 1; 30 s later the computer players have moved and the turn
        // is back with player 0.
        p.Do("click Pass");
        Assert.Equal(1, S.CurrentPlayerIndex);
        p.Do("wait 30");
        Assert.Equal(0, S.CurrentPlayerIndex);
        Assert.All(S.Players.Skip(1), pl => Assert.InRange(pl.PositionIdx, 1, 6));
        Assert.Equal(new[] { 0, 1 }, P(0).LogisticChain().GetLogisticBoxInfo(LogisticStep.Supplier).Value.AmountOfOrdersPerDay);
        Assert.Contains("Canvas/Roll/Label", p.Do("show"));
        // With the action context cleared, four steps of the chain by hand complete the order: it
        // pays its Cost on top of the 20 credits and the card returns to OrdersDeck.
        S.CurrentActionContext = null;
        for (int i = 0; i < 4; i++)
        {
            P(0).LogisticChain().StepAllOrdersForward();
        }
        Assert.Equal(20 + order.CardSO.Cost, P(0).Credits);
        Assert.Equal("OrdersDeck", order.transform.parent.name);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheRoundStepStartsTheFirstTurnOnce()
    {
        var p = Boot();
        Engine.Seed(Seed);
        p.Run("click Roll", "wait 6");
        BoardGameActionContext started = null;
        // Keeps only the first WaitingForDiceRollContext seen when pending actions finish; ??=
        // stops later events replacing it. The same instance still being current at the end shows
        // the round started the human's turn once.
        S.OnFinishedPendingActions += done => started ??= S.CurrentActionContext as WaitingForDiceRollContext;
        p.Run("click Pass", "wait 30");
        Assert.NotNull(started);
        Assert.Same(started, S.CurrentActionContext);
    }

    [Fact]
    public void ChainPointsFollowTheDaysWhenSeveralGoAtOnce()
    {
        var p = Boot();
        var box = Find<LogisticChainBoxVisual>("Supplier");
        // Two point counts are set back to back; after the wait only the last count, 1, may be
        // shown, so the earlier count must leave no extra points.
        box.SetOrderPoints(4);
        box.SetOrderPoints(1);
        p.Do("wait 1");
        Assert.Equal("1\n", p.Do("get Chain0/Supplier/Points Transform.childCount"));
    }

    [Fact]
    public void TabsSwitchScreensShowingChainsAndBoughtData()
    {
        var p = Boot();
        // Space 1 offers an order and space 2 a data card; both are taken.
        Land(p, 1);
        p.Do("click TakeCardDisplay/Confirm");
        Land(p, 1);
        p.Do("click TakeCardDisplay/Confirm");
        p.Do("click ChainTab/Tab");
        var show = p.Do("show");
        Assert.Contains("camera ChainCamera", show);
        Assert.Contains("Chain0/Supplier/Points/Point(Clone)/Count: 1x", show);
        // The Supplier box shows one point per day to complete.
        Assert.Equal(P(0).LogisticChain().GetLogisticBoxInfo(LogisticStep.Supplier).Value.DaysToComplete + "\n", p.Do("get Chain0/Supplier/Points Transform.childCount"));
        Assert.Contains("camera DataCamera", p.Do("click DataTab/Tab") + p.Do("show"));
        var card = P(0).SatelliteData().Single();
        Assert.Equal("DataSlot0", card.transform.parent.name);
        // The card is renamed so the hover command can find it; hovering a bought data card leaves
        // its visual at scale 1.
        card.name = "Bought";
        p.Do("hover Bought");
        p.Do("wait 1");
        Assert.Equal(1f, card.CardVisual.transform.localScale.x, 2);
        Assert.Contains("camera MainCamera", p.Do("click MainTab/Tab") + p.Do("show"));
    }

    [Fact]
    public void HandCardsEnlargeSwapAndPlay()
    {
        var p = Boot();
        // Spaces 3 and 8 each give an action card.
        Land(p, 3);
        Land(p, 5);
        Assert.Contains("Info0/Cards: 2\n", p.Do("show"));
        var cards = P(0).CardHand().GetComponentsInChildren<PlayingCard>();
        cards[0].name = "A";
        cards[1].name = "B";
        // Hovering enlarges the card to 1.5 and makes it the last sibling so it draws on top,
        // while the hand rises to y -3.5.
        p.Run("hover Hand0", "hover A", "wait 1");
        var visual = cards[0].CardVisual.transform;
        Assert.Equal(1.5f, visual.localScale.x, 2);
        Assert.Equal(visual.parent.childCount - 1, visual.GetSiblingIndex());
        Assert.Equal(-3.5f, Find<Transform>("Hand0").position.y, 2);
        // Dragging A past B's x swaps their places in the hand.
        p.Run("leave A", "leave Hand0", $"drag A {cards[1].transform.position.x + 1} -4");
        Assert.Equal(1, cards[0].ParentIndex());
        // While a WaitingForPlayerInputContext is set, a dragged card snaps back. With no context,
        // dragging A up plays it to ActionsDeck and leaves one card in the hand.
        S.CurrentActionContext = new WaitingForPlayerInputContext(0);
        p.Run("drag B 0 1", "wait 1");
        Assert.Equal(Vector3.zero, cards[1].transform.localPosition);
        S.CurrentActionContext = null;
        p.Run("drag A 0 1", "wait 1");
        Assert.Equal("ActionsDeck", cards[0].transform.parent.name);
        Assert.Equal(1, P(0).CardHand().CardAmount());
        Assert.Equal("1\n", p.Do("get Hand0 Transform.childCount"));
        Assert.Contains("Info0/Cards: 1\n", p.Do("show"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AnOpponentsCardStaysHidden()
    {
        var p = Boot();
        var card = S.ActionsDeck.PopTopCard();
        P(1).AddCardToHand(card);
        p.Do("wait 1");
        // A card in another player's hand keeps a zero-scale visual.
        Assert.Equal(Vector3.zero, card.CardVisual.transform.localScale);
    }

    [Fact]
    public void ChanceAbilitiesMoveThePlayerAndRunTheSpace()
    {
        var p = Boot();
        // From space 1, Move 5 reaches 6, an order space, so an offer opens; Back 5 returns to 1.
        Put(0, 1);
        Use("Move 5");
        Assert.True(Offer());
        p.Do("click DenyGroup/Deny");
        Use("Back 5");
        Assert.Equal(1, P(0).PositionIdx);
        p.Do("click DenyGroup/Deny");
        // With player 1 on 10, To next player moves the human there.
        Put(1, 10);
        Use("To next player");
        Assert.Equal(10, P(0).PositionIdx);
        // Roll again throws the seeded die, so the piece goes to (10 + 5) % 15 = 0.
        Engine.Seed(Seed);
        Use("Roll again");
        p.Do("wait 6");
        Assert.Equal((10 + Face) % 15, P(0).PositionIdx);
    }

    [Fact]
    public void PassivesHoldWhileTheDataCardIsHeld()
    {
        var p = Boot();
        // Supplier days are 2 without the reducing card and 1 while it is held.
        int Days() => P(0).LogisticChain().GetLogisticBoxInfo(LogisticStep.Supplier).Value.DaysToComplete;
        var reduce = Cards("SatelliteDataDeck").First(c => c.CardSO.Passive is ReduceLogisticStepTimeSO);
        P(0).GiveSatteliteData(reduce);
        Assert.Equal(1, Days());
        P(0).RemoveSatteliteData(reduce);
        Assert.Equal(2, Days());
        // Two step cards are given and one removed; the one left still adds a step, so the seeded
        // roll ends on Face + 1 = 6.
        var steps = Cards("SatelliteDataDeck").Where(c => c.CardSO.Passive is MoveStepAfterRollSO).ToArray();
        P(0).GiveSatteliteData(steps[0]);
        P(0).GiveSatteliteData(steps[1]);
        P(0).RemoveSatteliteData(steps[0]);
        Engine.Seed(Seed);
        p.Run("click Roll", "wait 6");
        Assert.Equal(Face + 1, P(0).PositionIdx);
        // The extra step lands on an order space: the turn waits for its offer.
        Assert.True(Offer());
        Assert.DoesNotContain("Canvas/Pass/Label", p.Do("show"));
        p.Do("click DenyGroup/Deny");
        Assert.Contains("Canvas/Pass/Label", p.Do("show"));
        P(0).RemoveSatteliteData(steps[1]);
        // Removing the last card leaves no passive actions registered.
        Assert.Empty(S.PassiveActions);
        // A computer holder steps on in its own turn.
        P(1).GiveSatteliteData(steps[1]);
        p.Run("click Pass", "wait 30");
        // Player 1's seeded roll of 6 plus the extra step ends on 7.
        Assert.Equal(SecondFace + 1, P(1).PositionIdx);
    }

    [Fact]
    public void AFifthOrderIsOfferedOnlyOnceOneIsPaid()
    {
        var p = Boot();
        // With four orders held, space 1 opens no offer and passing is allowed.
        for (int i = 0; i < 4; i++)
        {
            P(0).GiveOrder(S.OrdersDeck.PopTopCard());
        }
        Land(p, 1);
        Assert.False(Offer());
        Assert.Equal(4, P(0).OrdersAmount());
        Assert.True(S.CanCurrentPlayerPassTurn());
        // Five chain steps pay off every order, so the HUD shows 0 and space 6 offers again.
        for (int i = 0; i < 5; i++)
        {
            P(0).LogisticChain().StepAllOrdersForward();
        }
        p.Do("wait 1");
        Assert.Contains("Info0/Orders: 0\n", p.Do("show"));
        Land(p, 5);
        Assert.True(Offer());
    }

    [Fact]
    public void TooFewCreditsKeepTheDataOfferOpen()
    {
        var p = Boot();
        // With 0 credits, confirming the data offer buys nothing and the offer stays; with 20
        // credits it buys, and the card's Cost is paid.
        P(0).RemoveCredits(20);
        Land(p, 2);
        p.Do("click TakeCardDisplay/Confirm");
        Assert.True(Offer());
        Assert.Empty(P(0).SatelliteData());
        P(0).GiveCredits(20);
        p.Do("click TakeCardDisplay/Confirm");
        Assert.False(Offer());
        Assert.Equal(20 - P(0).SatelliteData().Single().CardSO.Cost, P(0).Credits);
    }

    [Fact]
    public void ForwardToNextPlayerWrapsAndPassingTheStartPays()
    {
        Boot();
        // Players 2 and 3 stay on 0, so the nearest piece forward from 10 is on 0 after wrapping;
        // passing the start adds 10 credits, 20 becoming 30.
        Put(0, 10);
        Put(1, 5);
        Use("To next player");
        Assert.Equal((0, 30), (P(0).PositionIdx, P(0).Credits));
    }

    [Fact]
    public void BackwardToNextPlayerWithAndWithoutWrapping()
    {
        Boot();
        // Going back from 10 the nearest piece is on 5, and from 5 it is on 0. From 0 the move
        // wraps back to 5; crossing the start backward pays nothing, so credits stay 20.
        Put(0, 10);
        Put(1, 5);
        Use("Back to next player");
        Assert.Equal(5, P(0).PositionIdx);
        Use("Back to next player");
        Assert.Equal(0, P(0).PositionIdx);
        Use("Back to next player");
        Assert.Equal(5, P(0).PositionIdx);
        Assert.Equal(20, P(0).Credits);
    }

    [Fact]
    public void AnEmptyDeckGivesNoCardAndTheTurnGoesOn()
    {
        var p = Boot();
        // The pops happen in the condition. || short-circuits, so each deck is drained before the
        // next is tried, and the loop ends only when all three return null.
        while (S.ActionsDeck.PopTopCard() != null || S.SatelliteDataDeck.PopTopCard() != null || S.OrdersDeck.PopTopCard() != null)
        {
        }
        // Space 3 then gives no card and Pass is still offered; spaces 7 and 11 open no offer.
        Land(p, 3);
        Assert.Equal(0, P(0).CardHand().CardAmount());
        Assert.Contains("Canvas/Pass/Label", p.Do("show"));
        Land(p, 4);
        Assert.False(Offer());
        Land(p, 4);
        Assert.False(Offer());
        // The other players still finish their turns with empty decks.
        p.Run("click Pass", "wait 30");
        Assert.Equal(0, S.CurrentPlayerIndex);
        Assert.Contains("Canvas/Roll/Label", p.Do("show"));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
