// The start: does the engine's part for the game's scripts. It builds the four scenes (0 menu,
// 1 level, 2 death, 3 ending) from the real script classes, plays one line of standard input a
// frame and prints what a player would see. Art and sound are named blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game holds the scripts of the current scene that Status reports on. Build resets all four to
/// null on every scene load and sets only those the new scene has, so Play and Status test them
/// before use.
/// </summary>
public class Game
{
    public PlayerController player;
    public MenuController menu;
    public VerLogros logros;
    public FinalSeleccion finales;

    public Game()
    {
        // Engine.Start calls Build(0) at once, so a new Game begins at the menu, and Engine calls
        // Build again with the index of each scene that is loaded later.
        Engine.Start(Build);
    }

    static void Main()
    {
        Game game = new Game();
        string line;
        // The loop ends at the end of input or once a script calls Application.Quit, which sets
        // Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(game.Play(line));
        }
    }

    /// <summary>
    /// Plays one input line, N frames when it ends in *N, and returns the status line: axes as
    /// Name=value, buttons held by name, a MenuController method's name clicks that button, and
    /// dump lists the active objects first.
    /// </summary>
    public string Play(string line)
    {
        int frames = 1;
        int star = line.LastIndexOf('*');
        if (star >= 0)
        {
            // "Jump*5" gives five frames with Jump held. Text after the last star that is not an
            // integer makes int.Parse throw.
            frames = int.Parse(line[(star + 1)..]);
            line = line[..star];
        }
        Dictionary<string, float> axes = new Dictionary<string, float>();
        HashSet<string> held = new HashSet<string>();
        bool dump = false;
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = word.Split('=');
            // Only public instance methods that MenuController declares itself are found, so
            // inherited names such as print count as held buttons. A method name wins over the
            // Name=value form: "Foo=2=3" calls Foo(2, 3), and a wrong argument count makes Invoke
            // throw.
            MethodInfo button = typeof(MenuController).GetMethod(parts[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (word == "dump")
            {
                dump = true;
            }
            else if (button != null)
            {
                // Without a menu in the current scene, the click is dropped.
                if (menu) button.Invoke(menu, parts.Skip(1).Select(p => (object)int.Parse(p)).ToArray());
            }
            else if (parts.Length == 2)
            {
                // The invariant culture makes "0.5" parse the same whatever the machine's locale.
                // Only words with exactly one '=' reach here.
                axes[parts[0]] = float.Parse(parts[1], CultureInfo.InvariantCulture);
            }
            else
            {
                // Buttons not named on this line count as released for its frames.
                held.Add(word);
            }
        }
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            // Set runs every frame, so in "Jump*3" GetButtonDown("Jump") is true only in the first
            // frame. This holds when the previous line did not hold Jump; the next two frames see
            // it as already held.
            Input.Set(axes, held);
            Engine.Frame();
        }
        return (dump ? Dump() : "") + Status();
    }

    public string Status()
    {
        string status = "scene " + SceneManager.GetActiveScene().buildIndex;
        if (player)
        {
            status += $" | player {player.transform.position} {player.tag}"
                + $" | flores {player.florText.text} vida {player.pVidaText.text} fuego {player.pFuegoText.text}"
                + $" | {(player.vida2si.activeSelf ? "vida2si" : "vida2no")} | {(player.pausado ? "paused" : "playing")}";
        }
        if (logros)
        {
            // Build gives Logros exactly 20 children. A child is listed when its sprite's red is
            // exactly 1, which the white default also meets, e.g. "lit 0,3".
            status += " | lit " + string.Join(",", Enumerable.Range(0, 20).Where(i => logros.transform.GetChild(i).GetComponent<SpriteRenderer>().color.r == 1));
        }
        if (finales)
        {
            // Child 0 is "Final eficiente", because Build creates it first.
            status += " | final " + (finales.transform.GetChild(0).gameObject.activeSelf ? "eficiente" : "rapido");
        }
        return status;
    }

    static string Dump()
    {
        // Templates taken out by Engine.Prefab are not in Engine.objects, so they are not listed.
        // An object without a MeshRenderer shows as "shown".
        return string.Concat(Engine.objects.Where(o => o.activeInHierarchy)
            .Select(o => $"  {o.name} {o.transform.position} {(o.GetComponent<MeshRenderer>()?.enabled == false ? "hidden" : "shown")}\n"));
    }

    void Build(int scene)
    {
        player = null;
        finales = null;
        logros = null;
        menu = null;
        // Scene 1 gets only the level, scene 2 only the menu, and scenes 0 and 3 the menu and
        // twenty Logros. Any other index builds like scene 0.
        if (scene == 1)
        {
            Level();
            return;
        }
        menu = new GameObject("Menu").AddComponent<MenuController>();
        if (scene == 2) return;
        logros = new GameObject("Logros").AddComponent<VerLogros>();
        for (int i = 0; i < 20; i++)
        {
            // Child i sits at local x = i.
            Obj("Logro " + i, logros.gameObject, i, 0).AddComponent<SpriteRenderer>();
        }
        if (scene == 3)
        {
            finales = new GameObject("Finales").AddComponent<FinalSeleccion>();
            Obj("Final eficiente", finales.gameObject, 0, 0);
            Obj("Final rapido", finales.gameObject, 0, 0);
        }
    }

    /// <summary>
    /// The level runs along z at x = 0: zone 0 up to the door at z 40, zone 1 to the door at 85,
    /// zone 2 to the door at 130, then zone 3 and the Final at 150.
    /// </summary>
    void Level()
    {
        new GameObject("Cargando").AddComponent<Cargando>();

        // The player starts at the origin tagged Player, which the trigger scripts can check.
        GameObject p = Obj("Player", null, 0, 0, "Player");
        p.AddComponent<CharacterController>();
        p.AddComponent<AudioSource>();
        p.AddComponent<MeshRenderer>();
        player = p.AddComponent<PlayerController>();
        player.speed = 6;
        player.gravity = 30;
        player.jumpSpeed = 10;
        player.Anim = p.AddComponent<Animator>();
        player.sonidos = new[] { "pasos", "salto", "recoger", "golpe" }.Select(n => new AudioClip(n)).ToArray();
        player.audioFondo = new GameObject("Musica").AddComponent<AudioSource>();
        player.florText = new GameObject("Flores").AddComponent<TMP_Text>();
        player.pVidaText = new GameObject("Pociones vida").AddComponent<TMP_Text>();
        player.pFuegoText = new GameObject("Pociones fuego").AddComponent<TMP_Text>();
        player.vida2si = new GameObject("Vida2 si");
        player.vida2no = new GameObject("Vida2 no");
        player.menuPausa = new GameObject("Menu pausa");
        // Checkpoint i is at the i-th z of this list, e.g. Checkpoint 3 at z 92.
        player.CheckpointsTransforms = new float[] { 0, 47, 55, 92, 100, 137 }.Select((z, i) => Obj("Checkpoint " + i, null, 0, z).transform).ToArray();
        player.AtaqueFuego = new GameObject("Ataque fuego");
        Esfera(Obj("Llama", player.AtaqueFuego, 0, 2), 1, true).AddComponent<PocionFuego>();
        // Prefab takes AtaqueFuego and its Llama child out of the scene, so only Instantiate
        // copies of it run and collide.
        Engine.Prefab(player.AtaqueFuego);

        GameObject pivot = Obj("CameraPivot", null, 0, 0);
        // The camera sits at y 6, z -10, and carries a trigger of radius 10 tagged Escenario.
        GameObject camara = Esfera(Obj("Camara", null, 0, -10, "Escenario", 6), 10, true);
        CameraControl control = camara.AddComponent<CameraControl>();
        control.FollowSpeed = 5;
        control.RotationSpeed = 1;
        control.Target = p;
        control.CameraPivot = pivot;
        control.CameraPosition = Obj("CameraPosition", pivot, 0, -10, "Untagged", 6);
        control.TempRot = Obj("TempRot", camara, 0, 0);
        player.Camera = camara;
        Obj("Cartel", null, -3, 4, "Untagged", 3).AddComponent<CanvasControlller>().CameraPlayer = camara;
        // The Muro is solid, so CharacterController.Move stops the player against it. Its
        // MeshRenderer lets Dump show whether it is hidden.
        GameObject muro = Esfera(Obj("Muro", null, 9, 26), 1.5f, false);
        muro.AddComponent<MeshRenderer>();
        muro.AddComponent<OcultarEscenario>();

        float[] flores = { 5, 20, 50, 65, 95, 110, 140, 145 };
        for (int i = 0; i < flores.Length; i++)
        {
            // Flower i is a parent "Flor i" at z = flores[i] with a child tagged Flor that holds
            // the trigger; numFlor runs 0 to 7.
            GameObject flor = Esfera(Obj("Flor", Obj("Flor " + i, null, 0, flores[i]), 0, 0, "Flor"), 0.5f, true);
            flor.AddComponent<Coleccionables>().numFlor = i;
            flor.AddComponent<FloresQueRecoger>();
        }
        // Enemy A starts at x 9, z 15, and its route points are (9, 8), (9, 22) and (13, 15).
        Enemigo("Enemigo A", 9, 15, 9, 8, 9, 22, 13, 15);
        Enemigo("Enemigo B", -8, 26, -9, 29);
        Enemigo("Enemigo C", -6, 68, -7, 70);
        Esfera(Obj("Setas", null, 6, 15, "Setas"), 1.5f, true);
        Esfera(Obj("Trampa", null, -3, 8, "Trampa"), 0.8f, true);
        GameObject caldero = Esfera(Obj("Caldero", null, 0, 60, "Caldero"), 1.5f, true);
        caldero.AddComponent<CalderoInfo>().CalderoInt = 2;
        Obj("Fuego", caldero, 0, 0).SetActive(false);
        foreach (float z in new float[] { 40, 85, 130 })
        {
            // For the door at z 40, the chest stands at x 3, z 34, the blocking solid of radius 2
            // at z 40, and CerrarPuerta at z 43.5.
            Esfera(Obj("Cofre", Obj("Cofre " + z, null, 3, z - 6), 0, 0, "Cofre"), 0.8f, true);
            GameObject puerta = Esfera(Obj("Puerta " + z, null, 0, z, "Puerta"), 3, true);
            puerta.AddComponent<PuertaController>().puerta = Esfera(Obj("Bloqueo " + z, null, 0, z), 2, false);
            Esfera(Obj("CerrarPuerta " + z, null, 0, z + 3.5f, "CerrarPuerta"), 1.5f, true);
        }
        Esfera(Obj("Final", null, 0, 150, "Final"), 2, true);
    }

    /// <summary>
    /// An enemy as the scripts expect it: a parent, a child tagged Enemigo that holds the
    /// controller and a trigger, and a grandchild whose larger trigger is its sight; the route
    /// is given as x, z pairs.
    /// </summary>
    static void Enemigo(string name, float x, float z, params float[] ruta)
    {
        // The padre object is a root at the origin, so the enemy's local x, z equal its world
        // position.
        GameObject e = Esfera(Obj(name, new GameObject(name + " padre"), x, z, "Enemigo"), 1, true);
        e.AddComponent<CharacterController>();
        EnemyController c = e.AddComponent<EnemyController>();
        c.speed = 4;
        c.countDownRendirse = 2;
        c.Anim = e.AddComponent<Animator>();
        c.Points = new List<GameObject>();
        // An odd count of route numbers makes ruta[i + 1] throw.
        for (int i = 0; i < ruta.Length; i += 2)
        {
            c.Points.Add(Obj(name + " punto", null, ruta[i], ruta[i + 1]));
        }
        // As a child of the enemy, the sight moves with it and stays 6 ahead along its local z.
        Esfera(Obj(name + " vista", e, 0, 6), 5, true).AddComponent<DetectarPlayer>();
    }

    static GameObject Obj(string name, GameObject parent, float x, float z, string tag = "Untagged", float y = 0)
    {
        // With no parent the object is a root, so its local position is its world position. y
        // defaults to 0, the ground.
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    /// <summary>
    /// Gives the object a sphere collider, a trigger or a solid.
    /// </summary>
    static GameObject Esfera(GameObject o, float radius, bool trigger)
    {
        Collider c = o.AddComponent<Collider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return o;
    }
}
