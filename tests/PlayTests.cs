/*
 * Plays whole scenarios through Game.Play, one input line per call, and checks the returned status
 * text, objects looked up by name in Engine.objects, and the saved PlayerPrefs. Each test starts
 * from an empty save file and a new Game. Assigning a new Game mid-test begins a second session
 * over the same saved values, which is how persistence is checked. The helpers read positions and
 * achievements, and save a zone and checkpoint before continuing.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing a player can do, played through the example's scenes from input lines
/// as a player types them.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// Replaced mid-test to start another session against the PlayerPrefs already written.
    /// </summary>
    Game game;

    public PlayTests()
    {
        Console.SetOut(TextWriter.Null);
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        File.Delete(PlayerPrefs.path);
        game = new Game();
    }

    /// <summary>
    /// Feeds the lines in order and returns only the last line's status; with no lines it returns
    /// null.
    /// </summary>
    string Play(params string[] lines)
    {
        string status = null;
        foreach (string line in lines) status = game.Play(line);
        return status;
    }

    /// <summary>
    /// Returns null when no object has the name, which the tests use to check that an object was
    /// destroyed.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    static Vector3 At(string name) => Find(name).transform.position;

    static string Logros() => string.Join(",", Enumerable.Range(0, 20).Where(i => GameManager.Instance.GetLogros()[i]));

    /// <summary>
    /// Continues a saved game in the given zone, from the given checkpoint, before the first frame.
    /// </summary>
    string Continuar(int zona, int checkpoint)
    {
        // Both values must be saved before ContinuarPartida so that the continued game reads them.
        PlayerPrefs.SetInt("zona", zona);
        PlayerPrefs.SetInt("checkpoint", checkpoint);
        return Play("ContinuarPartida", "*2");
    }

    [Fact]
    public void MenuStartsContinuesAndDeletesAchievementsAndQuits()
    {
        PlayerPrefs.SetInt("flores", 3);
        PlayerPrefs.SetInt("checkpoint", 2);
        // Twenty comma-separated booleans with only the first set, so achievement 0 is expected to
        // show as lit.
        PlayerPrefs.SetString("Logros", "True,False,False,False,False,False,False,False,False,False,False,False,False,False,False,False,False,False,False,False");
        Assert.EndsWith("lit 0", Play("*2"));
        // Continuing uses checkpoint 2's position at z 55 and the three saved flowers.
        Assert.Contains("player (0.00, 0.00, 55.00) Player | flores 3", Play("ContinuarPartida", "*2"));

        game = new Game();
        // A new game resets the position and flowers and saves zone and checkpoint as 0, but
        // achievement 0 stays.
        Assert.Contains("player (0.00, 0.00, 0.00) Player | flores 0", Play("NuevaPartida", "*2"));
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("zona", -1), PlayerPrefs.GetInt("checkpoint", -1)));
        Assert.Equal("0", Logros());

        game = new Game();
        // One line carries two actions: the achievements are wiped and scene 0 is loaded, so the
        // lit list is empty.
        Assert.Equal("scene 0 | lit ", Play("EliminarLogros CambiarEscena=0", "*2"));
        Assert.Equal("", Logros());
        Play("QuitGame");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void PlayerWalksRelativeToTheCameraCrouchesAndJumps()
    {
        Assert.Contains("player (0.00, 0.00, 6.00)", Play("NuevaPartida", "*5", "Vertical=1*50"));
        // Turning the camera changes the direction of Vertical, so the next forward walk moves 6
        // units along minus x.
        Play("Horizontal2=-1*45");
        Assert.Contains("player (-6.00, 0.00, 6.00)", Play("Vertical=1*50"));
        Play("Fire1");
        // With Fire1 held, the same fifty forward inputs move the player 2 units instead of 6.
        Assert.Contains("player (-8.00, 0.00, 6.00)", Play("Fire1 Vertical=1*50"));
        Play("", "Jump", "*10");
        // Mid-jump the player is above y 1, and after landing x and z are unchanged.
        Assert.True(At("Player").y > 1);
        Assert.Contains("player (-8.00, 0.00, 6.00)", Play("*40"));
    }

    [Fact]
    public void CameraFollowsThePlayerAndTurns()
    {
        Play("NuevaPartida", "*5", "Vertical=1*100", "*100");
        Assert.Equal("(0.00, 6.00, 2.00)", At("Camara").ToString());
        Play("Horizontal2=1*45", "*100");
        Assert.Equal("(-10.00, 6.00, 12.00)", At("Camara").ToString());
    }

    [Fact]
    public void FlowerIsCountedSavedAndGoneAfterTheLevelReloads()
    {
        // Walking forward picks up the first flower; FloresPorRecoger saves flower 0 as False,
        // meaning no longer pending.
        Assert.Contains("flores 1 ", Play("NuevaPartida", "Vertical=1*50"));
        Assert.Equal(1, PlayerPrefs.GetInt("flores", 0));
        Assert.StartsWith("False,True", PlayerPrefs.GetString("FloresPorRecoger", ""));

        game = new Game();
        Assert.Contains("flores 1 ", Play("ContinuarPartida", "*2"));
        // After the reload the collected flower is inactive and the next one is still active.
        Assert.False(Find("Flor 0").activeSelf);
        Assert.True(Find("Flor 1").activeSelf);
    }

    [Fact]
    public void DoorOpensWithTheChestsKeyAndLocksBehindThePlayer()
    {
        // The player stops at z 37.5 in front of the closed door.
        Assert.Contains("player (0.00, 0.00, 37.50)", Play("NuevaPartida", "Vertical=1*400"));
        Play("Vertical=-1*30", "Horizontal=1*25", "Horizontal=-1*25");
        // Touching the chest removes it and gives the key.
        Assert.Null(Find("Cofre 40"));
        Play("Vertical=1*50");
        // With the key the barrier opens; walking through closes it again and disables the door's
        // controller.
        Assert.False(Find("Bloqueo 40").activeSelf);
        Play("Vertical=1*50");
        Assert.True(Find("Bloqueo 40").activeSelf);
        Assert.False(Find("Puerta 40").GetComponent<PuertaController>().enabled);
        // Passing the door completes zone 0 with only achievements 0 and 4, since no enemy was
        // killed, and moves to zone 1 with respawn 1.
        Assert.Equal("0,4", Logros());
        Assert.Equal((1, 1), (GameManager.Instance.GetZona(), GameManager.Instance.GetRespawn()));
    }

    [Fact]
    public void CauldronLightsRestoresLivesAndBrewsPotionsFromFlowers()
    {
        PlayerPrefs.SetInt("flores", 1);
        // Continues in zone 1 from checkpoint 1 with one saved flower, then takes a hit.
        Continuar(1, 1);
        game.player.damagePlayer();
        // A flower picked up on the way makes 2, and reaching the cauldron lights it, restores the
        // lost life and sets respawn 2.
        Assert.Contains("flores 2 vida 0 fuego 0 | vida2si", Play("*50", "Vertical=1*95"));
        Assert.True(Find("Fuego").activeSelf);
        Assert.Equal(2, GameManager.Instance.GetRespawn());
        // Fire2 brews a fire potion and Fire3 a life potion, each costing one flower; with no
        // flowers left, Fire2 makes nothing.
        Assert.Contains("flores 1 vida 0 fuego 1 ", Play("Fire2", "*110"));
        Assert.Contains("flores 0 vida 1 fuego 1 ", Play("Fire3", "*110"));
        Assert.Contains("flores 0 vida 1 fuego 1 ", Play("Fire2", "*110"));
        Assert.Equal("12,13", Logros());
        Play("Vertical=1*50");
        Assert.False(Find("Fuego").activeSelf);
    }

    [Fact]
    public void LifePotionHealsAHurtPlayerAndFireAttackKillsAnEnemy()
    {
        PlayerPrefs.SetInt("pocionesVida", 1);
        PlayerPrefs.SetInt("pocionesFuego", 1);
        Continuar(1, 2);
        // Fire3 at full health leaves the life potion unused.
        Assert.Contains("vida 1 fuego 1 | vida2si", Play("Fire3", "*10"));
        game.player.damagePlayer();
        // After damage, Fire3 drinks the potion: vida drops to 0 and the life comes back.
        Assert.Contains("vida 0 fuego 1 | vida2si", Play("*60", "Fire3"));

        Play("Horizontal=-1*60", "Vertical=1*93");
        // The fire attack kills Enemigo C at once, and its object is still there 99 frames later
        // but gone two frames after that.
        Assert.Contains("fuego 0 ", Play("Fire2"));
        Assert.Null(Find("Enemigo C"));
        Play("*99");
        Assert.NotNull(Find("Ataque fuego"));
        Play("*2");
        Assert.Null(Find("Ataque fuego"));
    }

    [Fact]
    public void EnemyPatrolsSpotsAVisiblePlayerChasesAndGivesUp()
    {
        Play("NuevaPartida");
        EnemyController enemigo = Find("Enemigo A").GetComponent<EnemyController>();
        // From its start at z 15 it walked to its first point at z 8 and turned back to the second.
        Play("Vertical=1*125");
        Assert.Equal("(9.00, 0.00, 10.96)", At("Enemigo A").ToString());
        Play("Fire1", "Fire1 Horizontal=1*150", "Fire1*400");
        // Holding Fire1 tags the player PlayerOculto, and walking past that way the enemy never
        // sees the player.
        Assert.Equal("PlayerOculto", game.player.tag);
        Assert.False(enemigo.Visto || GameManager.Instance.GetVistoTotal());

        game = new Game();
        Play("NuevaPartida");
        enemigo = Find("Enemigo A").GetComponent<EnemyController>();
        Play("Vertical=1*250", "Horizontal=1*75", "*250");
        // Standing in view is not enough at first; the enemy spots the player only after more
        // frames and then chases beyond z 22.
        Assert.False(enemigo.Visto);
        Play("*50");
        Assert.True(enemigo.Visto && GameManager.Instance.GetVistoTotal());
        Assert.True(At("Enemigo A").z > 22);
        // After the player moves away, the enemy keeps chasing for a while, then gives up and
        // returns to speed 4.
        Play("Vertical=1*70", "*50");
        Assert.True(enemigo.Visto);
        Play("*100");
        Assert.False(enemigo.Visto);
        Assert.Equal(4, enemigo.speed);
    }

    [Fact]
    public void TrapHurtsOncePerWindowAndTheLastLifeLoadsTheDeathScreen()
    {
        Play("NuevaPartida", "*5", "Horizontal=-1*25");
        // The first trap hit shows vida2no; staying on the trap 60 more frames takes the last life
        // and loads scene 2.
        Assert.Contains("vida2no", Play("Vertical=1*60", "*100"));
        Assert.Equal("scene 2", Play("*60"));
        // The death is saved by setting noDeath to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("noDeath", 1));
        // Continuing after the death restarts at the origin with nothing carried and vida2si shown
        // again.
        Assert.Contains("player (0.00, 0.00, 0.00) Player | flores 0 vida 0 fuego 0 | vida2si", Play("ContinuarPartida", "*2"));
    }

    [Fact]
    public void TouchingOrLandingOnAnEnemyKillsIt()
    {
        Play("NuevaPartida", "*5", "Horizontal=-1*75");
        // Walking into Enemigo B kills it but also hurts the player.
        Assert.Contains("vida2no", Play("Vertical=1*235"));
        Assert.True(Find("Enemigo B").GetComponent<EnemyController>().muerto);
        Play("Vertical=-1*30", "*125");
        // The dead enemy stays 125 frames later and is destroyed within the next 20.
        Assert.NotNull(Find("Enemigo B"));
        Play("*20");
        Assert.Null(Find("Enemigo B"));
        GameManager.Instance.SetEnemigosZona();
        // Zone 0 needs two kills for achievement 8, so one more kill is enough only if Enemigo B's
        // death was counted.
        GameManager.Instance.ComprobarLogrosZonas();
        Assert.Contains("8", Logros());

        game = new Game();
        Play("NuevaPartida", "*5", "Horizontal=-1*75", "Vertical=1*225");
        game.player.damagePlayer();
        // Still hurt, so touching does nothing: landing on it kills it.
        Assert.Contains("vida2no", Play("*50", "Jump Vertical=1", "Vertical=1*40"));
        Assert.True(Find("Enemigo B").GetComponent<EnemyController>().muerto);
        // Bouncing off it while it dies doesn't count it again.
        GameManager.Instance.EliminarLogros();
        GameManager.Instance.SetEnemigosZona();
        GameManager.Instance.ComprobarLogrosZonas();
        Assert.Contains("8", Logros());
    }

    [Fact]
    public void SubmitPausesAndResumes()
    {
        Play("NuevaPartida", "*5");
        // Submit pauses the game, freezing enemies and showing the pause menu, and pressing it
        // again resumes.
        Assert.Contains("| paused", Play("Submit"));
        Vector3 enemigo = At("Enemigo A");
        Play("*50");
        Assert.Equal(enemigo, At("Enemigo A"));
        Assert.True(Find("Menu pausa").activeSelf);
        Assert.Contains("| playing", Play("Submit"));
        Assert.NotEqual(enemigo, At("Enemigo A"));
    }

    [Fact]
    public void FinalGivesTheEndingAchievementsAndShowsTheEnding()
    {
        Continuar(3, 5);
        Play("Vertical=1*110");
        // Reaching the end from checkpoint 5 loads scene 3 with the ending achievements; 16 is not
        // among them.
        Assert.Equal("scene 3 | lit 3,7,14,17,18,19 | final eficiente", Play("*1"));
    }

    [Fact]
    public void LoadingScreenHidesSignBobsAndWallHidesBehindTheCamera()
    {
        Play("NuevaPartida", "*55");
        // The loading screen is still up after 55 frames and gone ten frames later.
        Assert.True(Find("Cargando").activeSelf);
        Play("*10");
        Assert.False(Find("Cargando").activeSelf);
        // Sampled over 150 frames, the sign's height bobs between about 2.5 and 3.5.
        float[] alturas = Enumerable.Range(0, 150).Select(i => { Play(""); return At("Cartel").y; }).ToArray();
        Assert.InRange(alturas.Min(), 2.48f, 2.5f);
        Assert.InRange(alturas.Max(), 3.5f, 3.52f);
        // The sign copies the camera's rotation.
        Assert.Equal(Find("Camara").transform.rotation, Find("Cartel").transform.rotation);

        Play("Vertical=1*290");
        // Far enough forward the wall's renderer turns off, and stepping back turns it on again.
        Assert.False(Find("Muro").GetComponent<MeshRenderer>().enabled);
        Play("Vertical=-1*150");
        Assert.True(Find("Muro").GetComponent<MeshRenderer>().enabled);
    }
}
