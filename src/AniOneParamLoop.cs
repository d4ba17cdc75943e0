/*
 * Loops one Animator bool: it stays false for delay seconds, then true for duration seconds, and
 * repeats, resetting the timer at each switch.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AniOneParamLoop : MonoBehaviour
{
    public string aniBoolParam;
    public float delay;
    public float duration;
    Animator animator;
    float timer;
    // Use this for initialization
    void Start()
    {
        animator = transform.GetComponent<Animator>();
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // With delay 2 and duration 1, the bool turns on about 2 s after turning off and turns off
        // again about 1 s later.
        timer += Time.deltaTime;
        if (animator.GetBool(aniBoolParam))
        {
            if (timer > duration)
            {
                timer = 0;
                animator.SetBool(aniBoolParam, false);
            }
        }
        else
        {
            if (timer > delay)
            {
                timer = 0;
                animator.SetBool(aniBoolParam, true);
            }
        }
    }
}
