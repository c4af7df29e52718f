/*
 * Keeps game progress in one object that survives scene loads and saves most changes to
 * PlayerPrefs. The Instance property creates the object on first use, and its Awake loads saved
 * values through RecogerVariables. Gameplay code reports events such as flowers, potions, hits,
 * sightings, kills and bonfires through the Set methods. At the end of a zone,
 * ComprobarLogrosZonas awards achievements, totals the zone counters and either advances to the
 * next zone or loads the ending scene. Achievements and remaining flowers are stored as
 * comma-separated lists of boolean text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [SerializeField] private int flores;
    [SerializeField] private int pocionesFuego;
    [SerializeField] private int pocionesVida;
    [SerializeField] private int maxVidasPlayer;
    [SerializeField] private int zona;
    [SerializeField] private int enemigosZona;
    [SerializeField] private int enemigosTotal;
    /// <summary>
    /// Kills required in each zone (indices 0-3) for the zone's kill achievement; filled in
    /// RecogerVariables.
    /// </summary>
    private int[] enemigoZonasMax = new int[4];
    
    [SerializeField] private bool[] Logros = new bool[20];
    /*
    0-3 - Nivel Completado
    4-7 - No Ser Visto
    8-11 - Eliminar a todos los enemigos
    12 - Encender una Hoguera
    13 - Crear una Poción
    14 - Final Eficiente
    15 - Final Rapido
    16 - Explorador
    17 - Héroe Sin Muerte
    18 - Sigiloso
    19 - Invicto
    */
 
    [SerializeField] private bool[] floresPorRecoger = new bool[8];
    /// <summary>
    /// Number of flowers picked up; compared against floresPorRecoger.Length for achievement 16.
    /// </summary>
    [SerializeField] private int floresRecogidas;

    /// <summary>
    /// Respawn point index returned by GetRespawn; set by bonfires and by zone changes.
    /// </summary>
    [SerializeField] private int checkpoint;
    [SerializeField] private int logrosMax;

    /// <summary>
    /// These two durations are reset to 2 and 3 seconds in RecogerVariables, are only read through
    /// the countdown getters, and are never saved.
    /// </summary>
    private float pocionesTiempo;
    private float perderVidaTiempo;

    /// <summary>
    /// Stays true until SetHit is called; it is saved with a default of 1, so a fresh save counts
    /// as never hit.
    /// </summary>
    [SerializeField] private bool noHit;

    [SerializeField] private bool noDeath;
    [SerializeField] private bool vistoZona;
    [SerializeField] private bool vistoTotal;

    /// <summary>
    /// Selects the ending. It is set only in ComprobarLogrosZonas for zone 3, read by
    /// FinalSeleccion, and not saved.
    /// </summary>
    [SerializeField] private bool finalActual;

    private static GameManager _instance;

    void Awake ()
    {
        RecogerVariables();
    }

    /// <summary>
    /// Creates a Game Manager object when none is stored. AddComponent runs Awake, which loads the
    /// saved state, before the instance is assigned and returned.
    /// </summary>
    public static GameManager Instance
    {
        get 
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("Game Manager");
                _instance = go.AddComponent<GameManager>();
                // Keeps the counters alive through later SceneManager.LoadScene calls.
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Reloads the fields from PlayerPrefs, using defaults for a fresh save. Max lives, the two
    /// timers, the zone kill count and the per-zone kill targets are fixed values rather than saved
    /// ones.
    /// </summary>
    public void RecogerVariables(){
        this.flores = PlayerPrefs.GetInt("flores", 0);
        this.floresRecogidas = PlayerPrefs.GetInt("floresRecogidas", 0);
        this.pocionesFuego = PlayerPrefs.GetInt("pocionesFuego", 0);
        this.pocionesVida = PlayerPrefs.GetInt("pocionesVida", 0);
        this.maxVidasPlayer = 2;
        this.zona = PlayerPrefs.GetInt("zona", 0);
        this.enemigosZona = 0;
        this.enemigosTotal = PlayerPrefs.GetInt("enemigosTotal", 0);
        this.checkpoint = PlayerPrefs.GetInt("checkpoint", 0);
        this.logrosMax = this.Logros.Length;

        this.pocionesTiempo = 2f;
        this.perderVidaTiempo = 3f;

        // A default of 1 means not yet failed, and only a stored 1 reads as true.
        if(PlayerPrefs.GetInt("noHit", 1) == 1)
        {
            this.noHit = true;
        }else
        {
            this.noHit = false;
        }

        if(PlayerPrefs.GetInt("noDeath", 1) == 1){
            this.noDeath = true;
        }else {
            this.noDeath = false;
        }

        // For the seen flags, any nonzero stored value means seen.
        if(PlayerPrefs.GetInt("vistoZona", 0) == 0){
            this.vistoZona = false;
        }else{
            this.vistoZona = true;
        }

        if(PlayerPrefs.GetInt("vistoTotal", 0) == 0){
            this.vistoTotal = false;
        }else{
            this.vistoTotal = true;
        }
        this.enemigoZonasMax[0] = 2;
        this.enemigoZonasMax[1] = 8;
        this.enemigoZonasMax[2] = 15;
        this.enemigoZonasMax[3] = 25;

        // Splits the saved list and parses each entry. An entry that is not a valid bool becomes
        // false; for example, true,x,... gives Logros[1] = false.
        string[] n = PlayerPrefs.GetString("Logros","false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false").Split(',');

        for (int i = 0; i < Logros.Length; i++){
            if(System.Boolean.TryParse(n[i], out bool p)){
                this.Logros[i]= p;
            }else
            {
                this.Logros[i] = false;
            }
        }

        // Unparseable flower entries default to true, which means the flower is still to be
        // collected.
        string[] a = PlayerPrefs.GetString("FloresPorRecoger","true,true,true,true,true,true,true,true").Split(',');

        for (int i = 0; i < floresPorRecoger.Length; i++){
            if(System.Boolean.TryParse(a[i], out bool b)){
                this.floresPorRecoger[i] = b;
            }else{
                this.floresPorRecoger[i] = true;
            }
        }
    }
    public int GetFlores(){
        return flores;
    }

    /// <summary>
    /// True means flower x is still uncollected; FloresQueRecoger hides its collectible when this
    /// is false.
    /// </summary>
    public bool GetFloresPorRecoger(int x){
        return floresPorRecoger[x];
    }

    public int GetPocionesFuego(){
        return pocionesFuego;
    }

    public int GetPocionesVida(){
        return pocionesVida;
    }

    public int GetMaxVidasPlayer(){
        return maxVidasPlayer;
    }

    /// <summary>
    /// Returns the live array, so a caller's writes change the manager's state without being saved.
    /// </summary>
    public bool[] GetLogros(){
        return Logros;
    }

    public float GetPocionesCountDown(){
        return pocionesTiempo;
    }

    public float GetPerderVidaCountDown(){
        return perderVidaTiempo;
    }

    public bool GetNoHit(){
        return noHit;
    }

    public bool GetVistoZona(){
        return vistoZona;
    }

    public bool GetVistoTotal(){
        return vistoTotal;
    }

    public bool GetNoDeath(){
        return noDeath;
    }

    public bool GetFinal(){
        return finalActual;
    }

    public int GetZona(){
        return zona;
    }

    public int GetRespawn(){
        return checkpoint;
    }

    public void SetFlores(int x){
        this.flores = x;
        PlayerPrefs.SetInt("flores", x);
    }

    /// <summary>
    /// Increments the collected count whatever x is, marks flower x as collected and rewrites the
    /// whole list. For example, index 2 saves True,True,False,True,..., which reads back because
    /// Boolean.TryParse ignores case.
    /// </summary>
    public void SetFloresRecogidas(int x){
        this.floresRecogidas += 1;
        PlayerPrefs.SetInt("floresRecogidas", floresRecogidas);
        this.floresPorRecoger[x] = false;
        string a = "";
        for(int i = 0; i < floresPorRecoger.Length; i++){
            a += floresPorRecoger[i].ToString();
            if((i+1) != floresPorRecoger.Length){
                a += ",";
            }
        }
        PlayerPrefs.SetString("FloresPorRecoger", a);
    }

    public void SetPocionesFuego(int x){
        this.pocionesFuego = x;
        PlayerPrefs.SetInt("pocionesFuego", x);
    }

    public void SetPocionesVida(int x){
        this.pocionesVida = x;
        PlayerPrefs.SetInt("pocionesVida", x);
    }

    public void SetHit(){
        this.noHit = false;
        PlayerPrefs.SetInt("noHit", 0);
    }

    /// <summary>
    /// Sets both the zone flag and the run flag; ComprobarLogrosZonas clears the zone flag again.
    /// </summary>
    public void SetVisto(){
        this.vistoTotal = true;
        this.vistoZona = true;
        PlayerPrefs.SetInt("vistoTotal", 1);
        PlayerPrefs.SetInt("vistoZona", 1);
    }

    public void SetNoDeath(){
        this.noDeath = false;
        PlayerPrefs.SetInt("noDeath", 0);
    }
    
    /// <summary>
    /// Awards achievement 12 and rewrites the saved list only on the first lighting, but always
    /// moves the checkpoint to hogueraInt.
    /// </summary>
    public void SetEncenderHoguera(int hogueraInt){
        if(Logros[12] == false){
            Logros[12] = true;
            string a = "";
            for(int i = 0; i < Logros.Length; i++){
                a += Logros[i].ToString();
                if((i+1) != Logros.Length){
                    a += ",";
                }
            }
            PlayerPrefs.SetString("Logros", a);
        }

        SetCheckpoint(hogueraInt);
    }

    public void SetHacerPocion(){
        if(Logros[13] == false){
            Logros[13] = true;
            string a = "";
            for(int i = 0; i < Logros.Length; i++){
                a += Logros[i].ToString();
                if((i+1) != Logros.Length){
                    a += ",";
                }
            }
            PlayerPrefs.SetString("Logros", a);
        }
    }

    /// <summary>
    /// Advances the zone and then maps the new value to a starting checkpoint: zone 1 to 1, zone 2
    /// to 3, zone 3 to 5, and zone 4 to 0.
    /// </summary>
    public void SetZona(){
        this.zona += 1;
        PlayerPrefs.SetInt("zona", zona);
        if(zona == 0){
            SetCheckpoint(0);
        }else if(zona == 1){
            SetCheckpoint(1);
        }else if(zona == 2){
            SetCheckpoint(3);
        }else if(zona == 3){
            SetCheckpoint(5);
        }else if(zona == 4)
        {
            SetCheckpoint(0);
        }
    }

    /// <summary>
    /// Counts kills only in memory; the count is added to enemigosTotal and saved at the end of the
    /// zone.
    /// </summary>
    public void SetEnemigosZona(){
        this.enemigosZona += 1;
    }

    private void SetCheckpoint(int x){
        this.checkpoint = x;
        PlayerPrefs.SetInt("checkpoint", checkpoint);
    }

    /// <summary>
    /// Called when a zone ends. It awards up to three zone achievements found by offset from zona:
    /// completed at zona, unseen at zona+4 and all kills at zona+8. The flag p records whether
    /// anything changed, so the list is saved at most once.
    /// </summary>
    public void ComprobarLogrosZonas(){
        bool p = false;
        if(Logros[zona] == false){
            Logros[zona] = true;
            p = true;
        }

        if(Logros[zona + 4] == false && vistoZona == false){
            Logros[zona + 4] = true;
            p = true;
        }

        // Requires the exact kill target; for example, zone 1 needs enemigosZona to equal 8.
        if(Logros[zona + 8] == false && enemigosZona == enemigoZonasMax[zona]){
            Logros[zona + 8] = true;
            p = true;
        }

        // Per-zone kills and sightings are totalled, saved and reset here.
        this.enemigosTotal += enemigosZona;
        PlayerPrefs.SetInt("enemigosTotal", enemigosTotal);
        this.enemigosZona = 0;
        this.vistoZona = false;
        PlayerPrefs.SetInt("vistoZona", 0);

        // Comprobar ultimo logros antes de pasar a la escena final y mostrar logros
        if(this.zona == 3){
            // In the last zone, fewer than 16 total kills selects the first ending and achievement
            // 14; otherwise achievement 15 is awarded.
            this.finalActual = false;
            if(this.enemigosTotal < 16){
                this.finalActual = true;
                if(Logros[14] == false){
                    Logros[14] = true;
                    p = true;
                }
            }
            else if(Logros[15] == false){
                Logros[15] = true;
                p = true;
            }
            
            // The explorer achievement needs every flower in floresPorRecoger collected, which is
            // 8.
            if(Logros[16] == false && floresRecogidas == floresPorRecoger.Length){
                Logros[16] = true;
                p = true;
            }

            if(noDeath == true && Logros[17] == false){
                Logros[17] = true;
                p = true;
            }

            if(vistoTotal == false && Logros[18] == false){
                Logros[18] = true;
                p = true;
            }

            if(noHit == true && Logros[19] == false){
                Logros[19] = true;
                p = true;
            }
        }

        if(p == true){
            string a = "";
            for(int i = 0; i < Logros.Length; i++){
                a += Logros[i].ToString();
                if((i+1) != Logros.Length){
                    a += ",";
                }
            }
            PlayerPrefs.SetString("Logros", a);
        }

        // Zone 3 loads scene 3; any earlier zone moves on through SetZona, which also sets the
        // next checkpoint.
        if(this.zona == 3)
        {
            Instance.CambiarEscena(3);
        }else{
            SetZona();
        }
    }

    /// <summary>
    /// Loads a scene by its build index, replacing the current one.
    /// </summary>
    public void CambiarEscena(int sceneId)
    {
        SceneManager.LoadScene(sceneId);
    }

    /// <summary>
    /// Resets saved progress to a fresh game while leaving Logros untouched, then reloads the
    /// fields so memory matches storage.
    /// </summary>
    public void NuevaPartida(){
        PlayerPrefs.SetInt("flores", 0);
        PlayerPrefs.SetInt("floresRecogidas", 0);
        PlayerPrefs.SetInt("pocionesFuego", 0);
        PlayerPrefs.SetInt("pocionesVida", 0);
        PlayerPrefs.SetInt("zona", 0);
        this.enemigosZona = 0;
        PlayerPrefs.SetInt("enemigosTotal", 0);
        PlayerPrefs.SetInt("checkpoint", 0);
        PlayerPrefs.SetInt("noHit", 1);
        PlayerPrefs.SetInt("noDeath", 1);
        PlayerPrefs.SetInt("vistoZona", 0);
        PlayerPrefs.SetInt("vistoTotal", 0);
        PlayerPrefs.SetString("FloresPorRecoger", "true,true,true,true,true,true,true,true");
        RecogerVariables();
    }

    /// <summary>
    /// Clears all 20 achievements both in storage and in memory, leaving other progress as it was.
    /// </summary>
    public void EliminarLogros(){
        PlayerPrefs.SetString("Logros", "false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false,false");
        for(int i = 0; i < Logros.Length; i++){
            Logros[i] = false;
        }
    }
}
