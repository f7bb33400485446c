/*
 * Deactivates its own GameObject once the attached ParticleSystem has finished, which keeps the
 * object for reuse instead of destroying it.
 */
using UnityEngine;

public class AutoDestroyParticle : MonoBehaviour {

    private ParticleSystem particleSystem;

    void Start () {
        particleSystem = GetComponent<ParticleSystem>();
	}

    void Update()
    {
        if(!particleSystem.IsAlive()){
            gameObject.SetActive(false);   
        }
    }
}
