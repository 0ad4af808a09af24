/*
 * Freezes particles inside a trigger zone and shortens their lives so they fade out, also running
 * in edit mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode()]
public class FadeOutParticleOnCollision : MonoBehaviour {

    private ParticleSystem ps;
    List<ParticleSystem.Particle> enter = new List<ParticleSystem.Particle>();
    List<ParticleSystem.Particle> exit = new List<ParticleSystem.Particle>();

    private void OnEnable()
    {
        ps = GetComponent<ParticleSystem>();
    }

    private void OnParticleTrigger()
    {
        // get
        int numEnter = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Inside, enter);

        // iterate
        for (int i = 0; i < numEnter; i++)
        {
            ParticleSystem.Particle p = enter[i];
            // Caps remaining life at one second, so 3.5 becomes 1 while 0.4 is kept. Particle is a
            // struct, so each edited copy is written back into the list and then to the system.
            p.remainingLifetime = Mathf.Min(p.remainingLifetime, 1);
            p.velocity = Vector3.zero;
            p.angularVelocity = 0;
            p.angularVelocity3D = Vector3.zero;
            enter[i] = p;
        }

        // set
        ps.SetTriggerParticles(ParticleSystemTriggerEventType.Inside, enter);
    }
}
