/*
 * Drives the GameManager singleton directly and checks that progress and achievements survive a
 * reload. Each test starts the static Engine with an empty save file at a fixed temp path. It then
 * calls setters and zone checks, and finally destroys the instance so the next frame's manager
 * reads only what was saved. Achievements are compared as the comma-joined indices of set flags
 * among the first twenty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rules that play rests on, through the real GameManager.Instance.
/// </summary>
public class GameManagerTests
{
    /// <summary>
    /// Output is silenced and the save file deleted before the engine starts, so no earlier test's
    /// progress leaks in; this depends on tests never running in parallel.
    /// </summary>
    public GameManagerTests()
    {
        Console.SetOut(TextWriter.Null);
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        File.Delete(PlayerPrefs.path);
        Engine.Start(null);
    }

    /// <summary>
    /// Destroying the instance and running one frame makes GameManager.Instance a new manager,
    /// whose state can then only come from what was saved.
    /// </summary>
    static GameManager Nuevo()
    {
        UnityEngine.Object.Destroy(GameManager.Instance.gameObject);
        Engine.Frame();
        return GameManager.Instance;
    }

    /// <summary>
    /// Lists the indices of set achievements among the first twenty; for example, flags 0, 4 and 8
    /// true give "0,4,8".
    /// </summary>
    static string Logros(GameManager gm) => string.Join(",", Enumerable.Range(0, 20).Where(i => gm.GetLogros()[i]));

    [Fact]
    public void ProgressWrittenThroughTheSettersIsReadBackByANewManager()
    {
        GameManager gm = GameManager.Instance;
        gm.SetFlores(3);
        gm.SetFloresRecogidas(5);
        gm.SetPocionesFuego(2);
        gm.SetPocionesVida(1);
        gm.SetHit();
        gm.SetVisto();
        gm.SetNoDeath();
        gm.SetZona();
        gm.SetEncenderHoguera(2);
        gm.SetHacerPocion();

        gm = Nuevo();

        Assert.Equal((3, 2, 1, 1, 2), (gm.GetFlores(), gm.GetPocionesFuego(), gm.GetPocionesVida(), gm.GetZona(), gm.GetRespawn()));
        // Flower 5 was marked collected, so it is no longer pending, while flower 4 still is.
        Assert.False(gm.GetFloresPorRecoger(5));
        Assert.True(gm.GetFloresPorRecoger(4));
        Assert.False(gm.GetNoHit() || gm.GetNoDeath());
        Assert.True(gm.GetVistoZona() && gm.GetVistoTotal());
        Assert.Equal("12,13", Logros(gm));
    }

    [Fact]
    public void AZoneGivesItsAchievementsAndMovesOn()
    {
        GameManager gm = GameManager.Instance;
        gm.SetEnemigosZona();
        gm.SetEnemigosZona();
        // Two kills with nothing seen give zone 0 its three achievements and move to zone 1 with
        // respawn 1.
        gm.ComprobarLogrosZonas();
        Assert.Equal("0,4,8", Logros(gm));
        Assert.Equal((1, 1), (gm.GetZona(), gm.GetRespawn()));

        // Seen, and one of the zone's enemies left: only the completion.
        gm.SetVisto();
        gm.SetEnemigosZona();
        gm.ComprobarLogrosZonas();
        Assert.Equal("0,1,4,8", Logros(gm));
        Assert.Equal((2, 3), (gm.GetZona(), gm.GetRespawn()));

        // A reload keeps the achievements, zone and respawn reached so far.
        gm = Nuevo();
        Assert.Equal("0,1,4,8", Logros(gm));
        Assert.Equal((2, 3), (gm.GetZona(), gm.GetRespawn()));

        // Reloaded: the sighting stayed in its zone, and the kills count toward the ending.
        for (int i = 0; i < 13; i++) gm.SetEnemigosZona();
        gm.ComprobarLogrosZonas();
        Assert.Equal("0,1,2,4,6,8", Logros(gm));
        gm = Nuevo();
        // Even after thirteen kills in zone 2, the reloaded manager's zone check must not report
        // the ending.
        gm.ComprobarLogrosZonas();
        Assert.False(gm.GetFinal());
    }

    [Fact]
    public void TheLastZoneGivesTheEndingAchievementsAndLoadsTheEnding()
    {
        // Saving zona before Nuevo makes the new manager start in zone 3, the last one.
        PlayerPrefs.SetInt("zona", 3);
        GameManager gm = Nuevo();
        for (int i = 0; i < 8; i++) gm.SetFloresRecogidas(i);
        gm.ComprobarLogrosZonas();
        // The ending scene load takes effect only on the next frame, which makes build index 3
        // active.
        Engine.Frame();
        Assert.Equal("3,7,14,16,17,18,19", Logros(gm));
        Assert.True(gm.GetFinal());
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(3, gm.GetZona());

        // Sixteen kills, a flower left, a death, a sighting and a hit: the fast ending alone.
        gm.EliminarLogros();
        // Saving seven collected flowers and reloading leaves one flower pending, which rules out
        // the all-flowers achievements.
        PlayerPrefs.SetInt("floresRecogidas", 7);
        gm.RecogerVariables();
        for (int i = 0; i < 16; i++) gm.SetEnemigosZona();
        gm.SetNoDeath();
        gm.SetVisto();
        gm.SetHit();
        gm.ComprobarLogrosZonas();
        Assert.Equal("3,15", Logros(gm));
        Assert.False(gm.GetFinal());
    }
}
