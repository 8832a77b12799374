/*
 * Hides the bug model on Awake, plays its spawn particles, and reveals the model after half the
 * particles' start lifetime. SetAnimId passes an integer to the Animator's ID parameter.
 */
using UnityEngine;
using System.Collections;

public class BugAnimationController : MonoBehaviour {
    
    Animator animator;
    ParticleSystem spawnParticles;
    SkinnedMeshRenderer model;

    private void Awake() {
        animator = (Animator)GetComponent(typeof(Animator));
        spawnParticles = (ParticleSystem)transform.FindChild("SpawnEffect").GetComponent(typeof (ParticleSystem));
        model = (SkinnedMeshRenderer)transform.FindChild("Bug").GetComponent(typeof(SkinnedMeshRenderer));
        model.renderer.enabled = false;
        
        StartCoroutine(spawn());
    }

    void Start () {
    }
	
	void Update () {
	
	}
    
    public void SetAnimId(int id) {
        animator.SetInteger("ID", id);
    }

    IEnumerator spawn() {
        spawnParticles.Play();
        // For a start lifetime of 2 s, the model appears after 1 s.
        yield return new WaitForSeconds(spawnParticles.startLifetime * 0.5f);
        model.renderer.enabled = true;
    }
}
