/*
 * Drives the player character each frame: it reads input, moves a CharacterController relative to
 * the camera with gravity and a speed cap, and plays walk, jump and hurt sounds. Trigger callbacks
 * handle hiding in Setas, cauldrons that refill lives and enable brewing, flower and key pickups,
 * doors, enemies, traps and the level end. Flower and potion counters live in GameManager.Instance
 * and are read back after each change to refresh the TMP_Text labels. Two countdowns gate actions:
 * pocionesCountDown blocks potion use and brewing until it drops below zero, and
 * perderVidaCountDown gives brief invulnerability after a hit.
 */
using UnityEngine;
using TMPro;

public class PlayerController : MonoBehaviour
{
    public float speed;
    public float gravity;
    public float jumpSpeed;

    public float HorizontalMove;
    public float VerticalMove;

    public float groundDistance;

    private Vector3 MoveDir = Vector3.zero;

    /// <summary>
    /// Cooldown in seconds shared by drinking, throwing and brewing potions; while it is zero or
    /// above, Fire2 and Fire3 are not read at all.
    /// </summary>
    public float pocionesCountDown;
    /// <summary>
    /// Invulnerability timer set on each non-fatal hit; damage is only applied while it is below
    /// zero.
    /// </summary>
    public float perderVidaCountDown;

    /// <summary>
    /// Overwritten in Start with GameManager's maximum, so the inspector value does not last.
    /// </summary>
    [SerializeField] private int vidaPlayer = 2;

    public GameObject Camera;
    public GameObject AtaqueFuego;

    public GameObject vida2si;
    public GameObject vida2no;

    public GameObject menuPausa;

    public TMP_Text florText;
    public TMP_Text pVidaText;
    public TMP_Text pFuegoText;

    RaycastHit HitEnemigo;
    /// <summary>
    /// Spawn points indexed by GameManager.Instance.GetRespawn(); that index must be inside this
    /// array.
    /// </summary>
    public Transform[] CheckpointsTransforms;

    public bool isgrounded;
    public bool agachado;
    /// <summary>
    /// Set by a Cofre pickup, used to open any Puerta entered, and cleared once the player leaves a
    /// door from the CerrarPuerta side.
    /// </summary>
    public bool llave;
    public bool oculto;
    public bool crearPociones;
    public bool saliendoPuerta;
    public bool pausado;

    /// <summary>
    /// Last door entered; OnTriggerExit always acts on this one, not on the collider being exited.
    /// </summary>
    GameObject puertaActual;
    int Checkpoint;

    private CharacterController control;

    /// <summary>
    /// Index 0 is the walk clip whose pitch follows speed, 1 the jump, 2 pickups and potions, 3 the
    /// hurt sound.
    /// </summary>
    public AudioClip[] sonidos;
    public AudioSource audioFondo;
    AudioSource audio;

    public Animator Anim;


    void Start()
    {
        // This runs before audio is fetched, which works only because the false branch of pausar
        // never touches audio; it also sets Time.timeScale back to 1.
        pausar(false);
        audio = GetComponent<AudioSource>();
        audio.clip = sonidos[0];

        vida2no.SetActive(false);
        control = GetComponent<CharacterController>();
        vidaPlayer = GameManager.Instance.GetMaxVidasPlayer();

        florText.SetText(GameManager.Instance.GetFlores().ToString(), true);
        pVidaText.SetText(GameManager.Instance.GetPocionesVida().ToString(), true);
        pFuegoText.SetText(GameManager.Instance.GetPocionesFuego().ToString(), true);
        Checkpoint = GameManager.Instance.GetRespawn();
        // Moves the player to the saved checkpoint before the first Update.
        transform.position = CheckpointsTransforms[Checkpoint].position;
       
    }

    void Update()
    {
        // Checked before the pause test so Submit can also unpause; Update keeps running at
        // timeScale 0.
        if(Input.GetButtonDown("Submit"))
        {
            pausar(!pausado);
        }

        if(!pausado) 
        { 

            //Control de sigilo
            if(oculto) 
            {
                // The tag changes while hidden, so code that looks for the "Player" tag no longer
                // matches.
                this.gameObject.tag = "PlayerOculto";
            } 
            else 
            {
                this.gameObject.tag = "Player";
            }

            //Detectar enemigo debajo al tocar o dejar el suelo
            if (isgrounded != control.isGrounded)
            {
                // The cached flag differs from isGrounded only on the frame the player lands or
                // leaves the ground; a 3-unit downward ray then looks for an enemy underneath to
                // stomp.
                isgrounded = control.isGrounded;
                if (Physics.Raycast(transform.position, Vector3.down, out HitEnemigo, 3) && HitEnemigo.collider.gameObject.tag == "Enemigo")
                {
                    enemigoGolpeaPlayer(HitEnemigo.collider.gameObject);
                }
            }

            //Contador
            if(pocionesCountDown >= 0)
            {
                // No potion input is read while this runs; for example, a 1.5 s cooldown blocks
                // about 90 frames at 60 fps.
                pocionesCountDown -= Time.deltaTime;
            }
            else 
            {
                // Inside a cauldron trigger the buttons brew potions from flowers; elsewhere Fire2
                // throws fire and Fire3 heals.
                if(Input.GetButtonDown("Fire2")) 
                {
                    if(crearPociones)
                    {
                        crearPocionFuego();
                    } 
                    else 
                    {
                        ataqueFuego();
                    }
                }
                if(Input.GetButtonDown("Fire3")) 
                {   
                    print("fire3");
                    if(crearPociones)
                    {
                        crearPocionVida();
                    } 
                    else 
                    {
                        curarSalud();
                    }
                }
            }

            if(perderVidaCountDown >= 0)
            {
                // Exact equality holds only on the first frame after damagePlayer stored the full
                // value, before any deltaTime is subtracted, so the half-transparent tint is
                // applied once.
                if(perderVidaCountDown == GameManager.Instance.GetPerderVidaCountDown()) {
                    gameObject.GetComponent<MeshRenderer>().material.color = new Color(gameObject.GetComponent<MeshRenderer>().material.color.r, gameObject.GetComponent<MeshRenderer>().material.color.g, gameObject.GetComponent<MeshRenderer>().material.color.b, 0.5f);
                }
                perderVidaCountDown -= Time.deltaTime;
                if(perderVidaCountDown < 0) {
                    // Alpha returns to opaque on the frame the timer crosses zero.
                    gameObject.GetComponent<MeshRenderer>().material.color = new Color(gameObject.GetComponent<MeshRenderer>().material.color.r, gameObject.GetComponent<MeshRenderer>().material.color.g, gameObject.GetComponent<MeshRenderer>().material.color.b, 1);
                }
            }

            //Controles
            if(Input.GetAxis("Horizontal") > 0.2f || Input.GetAxis("Horizontal") < -0.2f) {
                // Axis values within ±0.2 count as zero, so 0.15 gives no movement while 0.5 is
                // kept as is.
                HorizontalMove = Input.GetAxis("Horizontal");
            } else {
                HorizontalMove = 0;
            }
            if(Input.GetAxis("Vertical") > 0.2f || Input.GetAxis("Vertical") < -0.2f) {
                VerticalMove = Input.GetAxis("Vertical");
            } else {
                VerticalMove = 0;
            }

            //Movimiento
            if(isgrounded)
            {
                if(!agachado) 
                    {
                        // Grounded movement rebuilds MoveDir with y = 0 each frame, dropping any
                        // leftover vertical speed.
                        MoveDir = new Vector3(HorizontalMove, 0, VerticalMove);
                        MoveDir *= speed;

                        if(Input.GetButtonDown("Fire1")) 
                        {
                            // The crouch press is only checked while standing, and the release
                            // only while crouched.
                            agachado = true;
                            Anim.SetBool("sneak", true);
                        }

                        if (Input.GetButtonDown("Jump"))
                        {
                            MoveDir.y = jumpSpeed;
                            Anim.SetBool("jump", true);
                            audio.clip = sonidos[1];
                            audio.Play();
                        } else
                        {
                            Anim.SetBool("jump", false);
                        }

                    } 
                    else 
                    {
                        // Crouched speed is a third of normal: with speed 6 and full input, each
                        // axis gets 2.
                        MoveDir = new Vector3(HorizontalMove / 3, 0, VerticalMove / 3);
                        MoveDir *= speed;

                        if(Input.GetButtonUp("Fire1")) 
                        {
                            agachado = false;
                            Anim.SetBool("sneak", false);
                        }
                    }
            } 
            else 
            {
                // Airborne steering uses 75% speed but keeps MoveDir.y, so jump speed and gravity
                // build up across frames.
                MoveDir = new Vector3(HorizontalMove * (speed * 0.75f), MoveDir.y, VerticalMove * (speed * 0.75f));
            }

            // Rotates the whole vector, y included, by the camera's orientation, so forward input
            // means away from the camera.
            MoveDir = Camera.transform.TransformDirection(MoveDir);

            //Sonidos
            Vector3 auxMoveDir = MoveDir;
            // Only horizontal motion decides whether the walk clip plays and which way the player
            // faces.
            auxMoveDir.y = 0;
            if(auxMoveDir != Vector3.zero)
            {
                if(!audio.isPlaying)
                {
                    // The walk clip starts only when nothing is playing, so a jump or pickup sound
                    // is not cut off.
                    audio.clip = sonidos[0];
                    audio.Play();
                }
                
                if(MoveDir.x != 0 || MoveDir.z != 0) {
                    transform.rotation = Quaternion.LookRotation(auxMoveDir);
                }
            } 
            else 
            {
                // Stops only the walk clip; other sounds play to the end.
                if(audio.clip == sonidos[0])
                {
                    audio.Stop();
                }
            }

            //Gravedad
            MoveDir.y -= gravity * Time.deltaTime;
            
            // Absolute x and z are summed and compared with 11 to cap horizontal speed.
            float auxMoveDirx = 0;
            if(MoveDir.x < 0)
            {
                auxMoveDirx = MoveDir.x * -1;
            } else 
            {
                auxMoveDirx = MoveDir.x;
            }

            float auxMoveDirz = 0;
            if(MoveDir.z < 0)
            {
                auxMoveDirz = MoveDir.z * -1;
            } else 
            {
                auxMoveDirz = MoveDir.z;
            }

            // With (8, 0, 8) the sum 16 triggers the cap and normalized*10 gives about (7.07, 0,
            // 7.07); since normalized includes y, a large vertical speed shrinks the horizontal
            // part further.
            if(auxMoveDirx + auxMoveDirz >= 11)
            {
                MoveDir = new Vector3((MoveDir.normalized * 10).x, MoveDir.y, (MoveDir.normalized * 10).z);
            }

            // The animator gets the |x|+|z| sum, not the true length.
            Anim.SetFloat("Speed", Mathf.Abs(MoveDir.x) + Mathf.Abs(MoveDir.z));

            //Pitch sonido efecto caminar
            if(audio.clip == sonidos[0])
            {
                // Pitch is the |x|+|z| sum over 10, held between 0.5 and 1: a sum of 3 gives 0.5,
                // 8 gives 0.8, 12 gives 1.
                audio.pitch = Mathf.Clamp((Mathf.Abs(MoveDir.x) + Mathf.Abs(MoveDir.z)) / 10, 0.5f, 1);
            } else 
            {
                audio.pitch = 1;
            }

            //Volumen sonido caminar
            if(agachado)
            {
                // Halves the volume of whatever clip is playing while crouched, not only
                // footsteps.
                audio.volume = 0.5f;
            } else 
            {
                audio.volume = 1;
            }

            //Move
            control.Move(MoveDir * Time.deltaTime);
        }
    }

    private void OnTriggerEnter(Collider other) 
    {
        //Choques con objeto
        if(other.tag == "Setas" && agachado)
        {
            // Setas hide the player only when entered while crouched; entering while standing
            // clears oculto.
            oculto = true;
        } else if(other.tag == "Setas") 
        {
            oculto = false;
        }
        if (other.tag == "Caldero")
        {
                // A cauldron enables brewing, lights the bonfire for the CalderoInfo number, shows
                // its first child and refills lives to the maximum.
                crearPociones = true;
            GameManager.Instance.SetEncenderHoguera(other.GetComponent<CalderoInfo>().getInt());
            other.transform.GetChild(0).gameObject.SetActive(true);
               vida2si.SetActive(true);
            vida2no.SetActive(false);

            vidaPlayer = GameManager.Instance.GetMaxVidasPlayer();
        }

        //Choques de objeto que pueda ser borrado
        if (other.tag == "Flor")
        {
            // Counts the flower, records its number as collected, removes its parent object and
            // refreshes the label.
            GameManager.Instance.SetFlores(GameManager.Instance.GetFlores() + 1);
            GameManager.Instance.SetFloresRecogidas(other.GetComponent<Coleccionables>().numFlor);
            Destroy(other.transform.parent.gameObject);
            florText.SetText(GameManager.Instance.GetFlores().ToString(), true);
        }
        else if(other.tag == "Cofre")
        {
            // The chest gives the key and plays the pickup sound before its parent object is
            // removed.
            llave = true;
            audio.clip = sonidos[2];
            audio.Play();
            Destroy(other.transform.parent.gameObject);
            
        }
        else if(other.tag == "Enemigo" || other.tag == "Trampa")
        {
            // Damage and the stomp both need the timer below zero, so an enemy touched while the
            // player is still invulnerable is left alive.
            if(perderVidaCountDown < 0)
            {
                damagePlayer();
                if(other.tag == "Enemigo") 
                {
                    enemigoGolpeaPlayer(other.gameObject);
                }
            }
        }
        if(other.tag == "Puerta")
        {
            puertaActual = other.gameObject;
            // Without the key the door is only recorded, and the exit later still calls
            // CerrarPuerta on it.
            if(llave)
            {
                puertaActual.GetComponent<PuertaController>().AbrirPuerta();
            }
        }
        if (other.tag == "CerrarPuerta")
        {
            // Marks that the player has reached the far side of a door.
            saliendoPuerta = true;
        }

        if(other.tag == "Final") 
        {
            print("EJECUTANDO_FINAL");
            // Reaching the end trigger asks GameManager to check the zone achievements.
            GameManager.Instance.ComprobarLogrosZonas();
        }
    }

    private void OnTriggerStay(Collider other) {
        //Control de ocultacion
        if(other.tag == "Setas" && agachado)
        {
            // Rechecked every physics step, so crouching or standing up inside Setas toggles
            // hiding without leaving the trigger.
            oculto = true;
        } else if(other.tag == "Setas") 
        {
            oculto = false;
        }

        if(other.tag == "Enemigo" || other.tag == "Trampa")
        {
            if(perderVidaCountDown < 0)
            {
                // Standing in an enemy or trap deals another hit each time the invulnerability
                // timer runs out.
                damagePlayer();
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        //Salida de triggers
        if(other.tag == "Setas")
        {
            oculto = false;
        }
        if(other.tag == "Caldero")
        {
            // Leaving the cauldron ends brewing and hides its first child; lives are left as they
            // are.
            crearPociones = false;
                       other.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (other.tag == "CerrarPuerta")
        {
            saliendoPuerta = false;
        }
        if(other.tag == "Puerta")
        {
            // Having crossed CerrarPuerta means the player went through: the door is shut for
            // good, its controller disabled, the key used up and achievements checked. Otherwise
            // the door just closes behind a player who backed out.
            if(saliendoPuerta)
            {
                puertaActual.GetComponent<PuertaController>().CerrarPuerta();
                puertaActual.GetComponent<PuertaController>().enabled = false;
                llave = false;
                GameManager.Instance.ComprobarLogrosZonas();
            } else 
            {
                puertaActual.GetComponent<PuertaController>().CerrarPuerta();
            }
        }
    }
   
    public void damagePlayer()
    {
        // Every hit is reported to GameManager, including the fatal one.
        GameManager.Instance.SetHit();
        vidaPlayer --;
        // Zero or fewer lives ends the run at once, without the hurt sound or icon change.
        if(vidaPlayer <= 0) {
            muertePlayer();
        }
        else {

            audio.clip = sonidos[3];
            audio.pitch = 1;
            audio.Play();

            // Starts invulnerability with the full value, which the equality test in Update relies
            // on for the tint.
            perderVidaCountDown = GameManager.Instance.GetPerderVidaCountDown();

            // One immediate upward step of jumpSpeed × deltaTime; MoveDir is replaced, so
            // horizontal motion is dropped.
            MoveDir = new Vector3(0, jumpSpeed, 0);
            control.Move(MoveDir * Time.deltaTime);

            // The icons show the second life as lost until healing or a cauldron restores it.
            vida2si.SetActive(false);
            vida2no.SetActive(true);
        }
    }

    private void muertePlayer()
    {
        GameManager.Instance.SetNoDeath();
        // Records the death with GameManager and loads scene index 2.
        GameManager.Instance.CambiarEscena(2);
    }

    public void curarSalud()
    {
        // Healing needs the cooldown expired, at least one life potion and a missing life;
        // otherwise nothing is spent.
        if(pocionesCountDown < 0 && GameManager.Instance.GetPocionesVida() > 0 && vidaPlayer < GameManager.Instance.GetMaxVidasPlayer())
        {
            vidaPlayer ++;
            GameManager.Instance.SetPocionesVida(GameManager.Instance.GetPocionesVida() - 1);
            pocionesCountDown = GameManager.Instance.GetPocionesCountDown();
            vida2si.SetActive(true);
            vida2no.SetActive(false);
            pVidaText.SetText(GameManager.Instance.GetPocionesVida().ToString(), true);
            audio.clip = sonidos[2];
            audio.Play();
        }
    }

    public void ataqueFuego()
    {
        if(pocionesCountDown < 0 && GameManager.Instance.GetPocionesFuego() > 0)
        {
            // The attack prefab spawns at the player's position, facing the player's direction.
            Instantiate(AtaqueFuego, transform.position, transform.rotation);
            GameManager.Instance.SetPocionesFuego(GameManager.Instance.GetPocionesFuego() - 1);
            pocionesCountDown = GameManager.Instance.GetPocionesCountDown();
            pFuegoText.SetText(GameManager.Instance.GetPocionesFuego().ToString(), true);
            audio.clip = sonidos[2];
            audio.Play();
        }
    }

    public void crearPocionVida(){
        // One flower makes one potion, and brewing restarts the shared cooldown, so the next
        // action must wait.
        if(GameManager.Instance.GetFlores() > 0)
        {
            GameManager.Instance.SetPocionesVida(GameManager.Instance.GetPocionesVida() + 1);
            GameManager.Instance.SetFlores(GameManager.Instance.GetFlores() - 1);
            GameManager.Instance.SetHacerPocion();
            pocionesCountDown = GameManager.Instance.GetPocionesCountDown();
            florText.SetText(GameManager.Instance.GetFlores().ToString(), true);
            pVidaText.SetText(GameManager.Instance.GetPocionesVida().ToString(), true);
            audio.clip = sonidos[2];
            audio.Play();
        }
        
    }

    public void crearPocionFuego(){
        if(GameManager.Instance.GetFlores() > 0)
        {
            // Same exchange as crearPocionVida, but the flower goes into a fire potion.
            GameManager.Instance.SetPocionesFuego(GameManager.Instance.GetPocionesFuego() + 1);
            GameManager.Instance.SetFlores(GameManager.Instance.GetFlores() - 1);
            GameManager.Instance.SetHacerPocion();
            pocionesCountDown = GameManager.Instance.GetPocionesCountDown();
            florText.SetText(GameManager.Instance.GetFlores().ToString(), true);
            pFuegoText.SetText(GameManager.Instance.GetPocionesFuego().ToString(), true);
            audio.clip = sonidos[2];
            audio.Play();
        }
        
    }

    //Metodo para cuando golpea a un enemigo el player
    public void enemigoGolpeaPlayer(GameObject other)
    {
        // The hit object must carry an EnemyController.
        EnemyController enemigo = other.GetComponent<EnemyController>();
        // An enemy already dying is not defeated or counted again.
        if(!enemigo.muerto)
        {
            // Only the first hit marks the enemy dead, counts it for the zone and destroys its
            // parent object 3.5 s later.
            enemigo.muerto = true;
            Destroy(other.transform.parent.gameObject, 3.5f);
            GameManager.Instance.SetEnemigosZona();
        }
        // The upward bounce of half jumpSpeed is set whether or not the enemy was already dead.
        MoveDir.y = jumpSpeed / 2;
    }

    //Metodo que pausa el juego
    public void pausar(bool x)
    {
        // Time.timeScale 0 freezes all deltaTime-driven movement and timers; unpausing resumes the
        // background track and time, but the player's own clip stays stopped.
        if(x) 
        {
            pausado = true;
            audioFondo.Pause();
            audio.Stop();
            Time.timeScale = 0;
        } else 
        {
            audioFondo.Play();
            pausado = false;
            Time.timeScale = 1;
        }
        // The pause menu is shown exactly while pausado is true.
        menuPausa.SetActive(pausado);
    }
    
}
