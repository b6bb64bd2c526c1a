/*
 * A crate made of child rigidbody walls that stay kinematic, with their colliders off, until
 * Unlock is called. Unlock is ignored for 0.25 seconds after Awake and works once while locked is
 * true. It plays particles, a sound and a vibration, then lets the walls fly apart with an
 * explosion force and an upward impulse. After a one-second pause the walls fade out over one
 * second, and then the box is deactivated.
 */
using UnityEngine;

public class UnlockBox : MonoBehaviour {

    [SerializeField]
    private Transform explosionPosition;
    [SerializeField]
    private ParticleSystem explosionParticles;

    [SerializeField]
    private float explosionForce;
    [SerializeField]
    private float explosionRadius;
    [SerializeField]
    private float upForce;
    [SerializeField]
    private float vibrationAmount;

    [HideInInspector]
    public bool locked = true;

    private Rigidbody[] walls;
    private Renderer[] wallRenderers;
    private Collider[] colliders;
    /// <summary>
    /// Stays false until the delayed callback in Awake runs, so an early Unlock does nothing.
    /// </summary>
    private bool unlockable = false;

    private void Awake() {
        walls = GetComponentsInChildren<Rigidbody>();
        wallRenderers = GetComponentsInChildren<Renderer>();
        colliders = GetComponentsInChildren<Collider>();

        foreach (var rigid in walls) {
            rigid.isKinematic = true;
        }

        foreach(var col in colliders) {
            col.enabled = false;
        }

        CoroutineHelper.Delay(()=> {
            unlockable = true;
        }, 0.25f);
    }

    [ContextMenu("Unlock")]
    public void Unlock() {
        if(!unlockable) {
            return;
        }

        // locked turns false on the first unlock, so repeated calls don't replay the effects or
        // restart the coroutines.
        if(locked) {
            locked = false;

            explosionParticles.Play();
            Audio.Instance.PlayFMOD("UI/OpenCrate");
            VibrationManager.Instance.SetVibration(vibrationAmount, vibrationAmount, 0.7f);

            StartCoroutine(AddForce());
            StartCoroutine(FadeWalls());
        }
    }

    private System.Collections.IEnumerator FadeWalls() {
        // The one-second wait lets the walls scatter before they fade.
        yield return new WaitForSeconds(1.0f);

        float fadeTimer = 0;
        float fadeDuration = 1.0f;

        while (fadeTimer < fadeDuration) {
            fadeTimer += Time.deltaTime;
            float fade = 1f - (fadeTimer / fadeDuration);

            for (int i = 0; i < wallRenderers.Length; i++) {
                // Renderer.material gives each renderer its own material instance, so this fade
                // touches only this box's walls.
                wallRenderers[i].material.SetFloat("_Alpha", fade);
            }

            yield return null;
        }

        // Deactivation follows the end of the fade.
        RemoveBox();
    }

    private System.Collections.IEnumerator AddForce() {
        foreach (var rigid in walls) {
            rigid.isKinematic = false;
        }

        foreach(var col in colliders) {
            col.enabled = true;
        }

        // Forces are applied one frame after the bodies become non-kinematic and their colliders
        // are enabled.
        yield return null;

        foreach (var rigid in walls) {
            // A random offset inside a unit sphere shifts the explosion centre, so the walls
            // scatter differently each time.
            rigid.AddExplosionForce(explosionForce, explosionPosition.position + Random.insideUnitSphere, explosionRadius);
            rigid.AddForce(Vector3.up * upForce, ForceMode.Impulse);
        }
    }

    public void RemoveBox() {
        // Also stops FadeWalls and AddForce when this is called from outside before they finish.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
}
