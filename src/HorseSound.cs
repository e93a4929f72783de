/*
 * Each frame reads the Animator's "Speed" float and sets the volume of exactly one of the four
 * gait sources (walk, trot, galop, fast) to 1 and the rest to 0, or mutes all four. The other two
 * sources are played only when play_crie or play_soufle is called.
 */
using UnityEngine;

public class HorseSound : MonoBehaviour {
   
    public AudioSource walk;
    public AudioSource galop;
    public AudioSource trot;
    public AudioSource fast;
    public AudioSource soufle;
    public AudioSource crie;
    public Animator meca;
    public float speed;
    // Start is called before the first frame update
    void Start() {

       // Replaces any Animator set in the Inspector. Update reads it every frame, so a null result
       // here makes Update throw.
       meca = GetComponentInChildren<Animator>();
    

    }
    public void play_crie() {
        crie.Play();
    }
    public void play_soufle() {
        soufle.Play();
    }
   
    // Update is called once per frame
    void Update() {
        speed = meca.GetFloat("Speed");
        // Negative speeds also pass this test and select walk. The next branch gives the same
        // result for [1,2).
        if (speed <=1 && speed !=0 )
        {
            walk.volume = 1;
            galop.volume = 0;
            trot.volume = 0;
            fast.volume = 0;
        }

        else if (speed >= 1 && speed < 2)
        {
          
            walk.volume = 1;
            galop.volume = 0;
            trot.volume = 0;
            fast.volume = 0;
        }
        else if (speed >= 2 && speed < 3)
        {
            
            // For example, speed 2.5 reaches this branch, so only trot is audible.
            walk.volume = 0;
            galop.volume = 0;
            trot.volume = 1;
            fast.volume = 0;
        }

        else if (speed >= 3 && speed < 4)
        {
           
            walk.volume = 0;
            galop.volume = 1;
            trot.volume = 0;
            fast.volume = 0;
        }

        else if (speed >= 4 )
        {

            walk.volume = 0;
            galop.volume = 0;
            trot.volume = 0;
            fast.volume = 1;
        }
        else
        {
            // Only exactly 0 (or NaN) gets here, because every other number matched a branch
            // above.
            walk.volume = 0;
            galop.volume = 0;
            trot.volume = 0;
            fast.volume = 0;
        }

    }
}
