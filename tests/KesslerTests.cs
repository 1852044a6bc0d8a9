/*
 * Exercises the KesslerSyndrome scene, where a slider sets how many debris pieces are placed, and
 * Start and Stop run and halt them. Boot seeds the random source, loads the scene, sets the slider
 * and waits a second for placement. Pieces counts only active objects with a Debris component, so
 * pieces returned to the pool drop out. Orbit reads the named particle systems.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class KesslerTests
{
    static Program Boot(int pieces)
    {
        Engine.Seed(3);
        var p = Program.Boot("KesslerSyndrome");
        p.Do("slide DebrisSlider " + pieces);
        p.Do("wait 1");
        return p;
    }

    static List<Debris> Pieces()
    {
        return Engine.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Debris>()).Where(d => d != null).ToList();
    }

    static ParticleSystem Orbit(string name)
    {
        return Engine.SceneObjects.First(g => g.name == name).GetComponent<ParticleSystem>();
    }

    [Fact]
    public void SliderPlacesPiecesApartInTheCircleAndTakesThemBack()
    {
        // Twelve pieces lie within radius 2.5, each at least 0.25 in scale and 0.5 from every
        // other.
        var p = Boot(12);
        var pieces = Pieces();
        Assert.Equal(12, pieces.Count);
        Assert.All(pieces, d => Assert.True(d.transform.position.magnitude <= 2.5f && d.transform.localScale.x >= 0.25f));
        Assert.All(pieces, d => Assert.All(pieces.Where(o => o != d), o => Assert.True(Vector3.Distance(o.transform.position, d.transform.position) >= 0.5f)));
        // Lowering the slider takes pieces back over time: still 12 right away, 4 a second later,
        // with the other 8 inactive at zero scale.
        p.Do("slide DebrisSlider 4");
        Assert.Equal(12, Pieces().Count);
        p.Do("wait 1");
        Assert.Equal(4, Pieces().Count);
        Assert.Equal(8, pieces.Count(d => !d.gameObject.activeSelf && d.transform.localScale == Vector3.zero));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void StartMovesPiecesInTheRangeAndCollisionsBreakThem()
    {
        var p = Boot(12);
        p.Do("click Start");
        Assert.True(Orbit("FrontOrbit").isPlaying && Orbit("BackOrbit").isPlaying);
        var seen = new HashSet<int>();
        int front = 0, back = 0;
        // Over 20 s of running, every piece moves and stays inside radius 4.3. Its sorting order
        // is 0 or 2, and its collider may be on only at 2; collisions must raise the count above
        // 12 and emit particles on both orbits.
        for (int i = 0; i < 40; i++)
        {
            p.Do("wait 0.5");
            front = System.Math.Max(front, Orbit("FrontOrbit").particleCount);
            back = System.Math.Max(back, Orbit("BackOrbit").particleCount);
            foreach (var d in Pieces())
            {
                Assert.True(d.IsMoving);
                Assert.True(d.transform.position.magnitude < 4.3f);
                int order = d.GetComponent<SpriteRenderer>().sortingOrder;
                seen.Add(order);
                Assert.True(order == 2 || !d.GetComponent<BoxCollider2D>().enabled);
            }
        }
        Assert.Equal(new[] { 0, 2 }, seen.OrderBy(o => o));
        Assert.True(Pieces().Count > 12);
        Assert.True(front > 0 && back > 0);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EachStopPlacesTheSlidersNumberOfStillPiecesAndEachRunStillSplits()
    {
        var p = Boot(30);
        // Four rounds: each run splits pieces. Each Stop leaves exactly the slider's 30 still
        // pieces at fixed positions and empties the particles.
        for (int round = 0; round < 4; round++)
        {
            p.Do("click Start");
            p.Do("wait 4");
            Assert.True(Pieces().Count > 30 && Orbit("FrontOrbit").particleCount + Orbit("BackOrbit").particleCount > 0);
            p.Do("click Stop");
            p.Do("wait 1");
            var pieces = Pieces();
            Assert.Equal(30, pieces.Count);
            p.Do("wait 2");
            Assert.All(pieces, d => Assert.False(d.IsMoving));
            Assert.Equal(pieces.Select(d => d.transform.position), Pieces().Select(d => d.transform.position));
            Assert.True(Orbit("FrontOrbit").particleCount == 0 && !Orbit("FrontOrbit").isPlaying && Orbit("BackOrbit").particleCount == 0);
        }
        // Pieces taken back by the slider during a run (some already split into the pool), then two quick Stops:
        // each piece goes back to the pool once.
        p.Do("click Start");
        p.Do("wait 4");
        p.Do("slide DebrisSlider 5");
        p.Do("click Stop");
        p.Do("click Stop");
        p.Do("wait 1");
        Assert.Equal(5, Pieces().Count);
        // The pool's private count must equal the number of inactive Debris objects, so no piece
        // is pooled twice.
        Assert.Equal(Engine.SceneObjects.Count(g => !g.activeSelf && g.GetComponent<Debris>() != null), int.Parse(p.Do("get DebrisPool ObjectPool._pool.Count")));
    }

    [Fact]
    public void PieceAtMinimumSizeMakesNoSplits()
    {
        // Splits are drawn between the minimum size 0.1 and their piece's size, so a split's 0.15 splits no more.
        var p = Boot(4);
        var pieces = Pieces();
        // Piece 0 at the minimum size is put on piece 1 at 0.15, and piece 3 on piece 2, forcing
        // two collisions in the next frames.
        pieces[0].transform.localScale = Vector3.one * 0.1f;
        pieces[1].transform.localScale = Vector3.one * 0.15f;
        pieces[0].transform.position = pieces[1].transform.position;
        pieces[3].transform.position = pieces[2].transform.position;
        p.Do("wait 0.1");
        Assert.Equal(6, Pieces().Count);
        Assert.Equal(160, Orbit("FrontOrbit").particleCount);
    }

    [Fact]
    public void CountFollowsTheSliderBothWays()
    {
        // Counts going up and down in turn must each be matched a second after the slider moves.
        var p = Boot(1);
        foreach (int n in new[] { 9, 2, 20, 5, 30 })
        {
            p.Do("slide DebrisSlider " + n);
            p.Do("wait 1");
            Assert.Equal(n, Pieces().Count);
        }
    }
}
