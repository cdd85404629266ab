/*
 * Pulses the object's size each frame, scaling it uniformly between 1 and 1 + 2·am, with one cycle
 * every duration seconds.
 */
using UnityEngine;

public class Pulsation : MonoBehaviour {

    public float duration;
    public float am;

    void Start()
    {
    }

    void Update()
    {
        float period = 2 * Mathf.PI / duration;        
        float koof = Mathf.Cos(Time.time * period) * am + am + 1;
        transform.localScale = new Vector3(koof, koof, koof);
    }
}
