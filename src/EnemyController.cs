/*
 * Drives an enemy that patrols waypoints until it sees the player, then charges at the player
 * until it gives up. A trigger calls EnemigoHaVistoPlayer to start the chase and Viendo to reset
 * the countdown while the player stays in range. When countDownActual passes countDownRendirse,
 * Rendirse restores patrol at speed 4. The speed value also picks which animator bool is set each
 * frame, and muerto stops all movement.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// Waypoints visited in list order; Start and Rendirse read Points[0], so at least one entry is
    /// needed.
    /// </summary>
    public List<GameObject> Points;
    [SerializeField] public float speed;
    private GameObject Player;
    private Vector3[] PointsPos;
    /// <summary>
    /// Index of the waypoint being walked to; it wraps back to 0 after the last one.
    /// </summary>
    private int CurrentPoint;
    private CharacterController control;
    private Vector3 MoveDir = Vector3.zero;
    public bool Visto;
    public bool caminando;
    public bool idle;

    public bool muerto;

    public bool atacar;

    /// <summary>
    /// Seconds since the player was last in range during a chase; compared against
    /// countDownRendirse.
    /// </summary>
    [SerializeField] public float countDownActual;
    [SerializeField] public float countDownRendirse;

    public Animator Anim;
    // Start is called before the first frame update
    void Start()
    {   
        control = GetComponent<CharacterController>();
        transform.rotation = Quaternion.LookRotation(Points[0].transform.position - transform.position);
        PointsPos = new Vector3[0];
    }

    // Update is called once per frame
    void Update()
    {   
        if(muerto)
        {
            for(int i = 0; i > PointsPos.Length;i++)
            {
                PointsPos[i] = transform.position;
            }
            Anim.SetBool("idle", false);
            Anim.SetBool("caminando", false);
            Anim.SetBool("atacar", false);
            Anim.SetBool("muerto", true);
        }else  
        {   
            // Speed bands pick the animation: up to 3 is idle, above 3 up to 15 is walking, and
            // above 15 is attacking. For example, patrol speed 4 walks and chase speed 20 attacks.
            if(speed <= 3){
                idle = true;
                caminando = false;
                atacar = false;
            }else if(speed > 3 && speed <= 15){
                idle = false;
                caminando = true;
                atacar = false;
            }else if(speed > 15){
                idle = false;
                caminando = false;
                atacar = true;
            }
            Anim.SetBool("idle",idle);
            Anim.SetBool("caminando", caminando);
            Anim.SetBool("atacar", atacar);
        } 
        print("idle " + Anim.GetBool("idle") + " caminando " + Anim.GetBool("caminando") + " atacar " + Anim.GetBool("atacar") + " muerto " + Anim.GetBool("muerto"));
        
        
        if(!Visto && !muerto){
            // With fewer than two waypoints, the enemy walks to the single point and then sets
            // speed to 0, which also switches its animation to idle.
            if(Points.Count < 2)
            {
                // Only x and z are compared and targeted, so the enemy keeps its own height while
                // moving.
                if(transform.position.x != Points[CurrentPoint].transform.position.x || transform.position.z != Points[CurrentPoint].transform.position.z)
                {
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(Points[CurrentPoint].transform.position.x,transform.position.y,Points[CurrentPoint].transform.position.z), speed * Time.deltaTime);
                }else
                {
                    speed = 0;
                }
            }else{
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(Points[CurrentPoint].transform.position.x,transform.position.y,Points[CurrentPoint].transform.position.z), speed * Time.deltaTime);
                transform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y - 90, transform.rotation.z);
                transform.rotation = Quaternion.LookRotation(new Vector3(Points[CurrentPoint].transform.position.x,transform.position.y,Points[CurrentPoint].transform.position.z) - transform.position);
                // Exact equality can hold because MoveTowards returns the target itself once the
                // remaining distance fits in one step.
                if(transform.position.x == Points[CurrentPoint].transform.position.x && transform.position.z == Points[CurrentPoint].transform.position.z)
                {
                    CurrentPoint++;
                    if(CurrentPoint >= Points.Count)
                    {
                        CurrentPoint = 0;
                    }
                }
            }
        }else if(!muerto){
            // Forward speed ends up as speed squared over 30 along local z; at chase speed 20 that
            // is 20/30*20, about 13.3 units per second.
            MoveDir = new Vector3(0, 0, speed/30);
            MoveDir = transform.TransformDirection(MoveDir);
            MoveDir *= speed;
            // A downward component is added so CharacterController.Move presses the enemy toward
            // the ground.
            MoveDir.y -= 50 * Time.deltaTime;
            control.Move(MoveDir * Time.deltaTime);
            countDownActual += Time.deltaTime;
            // Faces the player on the horizontal plane only, using the enemy's own height.
            transform.rotation = Quaternion.LookRotation(new Vector3(Player.transform.position.x,transform.position.y,Player.transform.position.z) - transform.position);

            if(countDownActual > countDownRendirse){
                Rendirse();
            }
        }
    }

    /// <summary>
    /// Called from the trigger on first contact: marks the zone and the run as seen in GameManager,
    /// then starts the chase at attack speed.
    /// </summary>
    public void EnemigoHaVistoPlayer(GameObject other){
        GameManager.Instance.SetVisto();
        Visto = true;
        speed = 20f;
        this.Player = other;
    }

    /// <summary>
    /// Ends the chase. Speed 4 puts the animator back into walking, and the enemy turns toward
    /// Points[0] while CurrentPoint is left unchanged.
    /// </summary>
    void Rendirse(){
        Visto = false;
        speed = 4f;
        countDownActual = 0;
        transform.rotation = Quaternion.LookRotation(Points[0].transform.position - transform.position);
    }

    public void Viendo(){
        countDownActual = 0;
    }
}
