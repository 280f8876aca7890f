/*
 * Plays a looping ambience clip through _aus with timed fades. fadeTimer holds the state: it is
 * negative while fading in, positive while fading out, and zero when idle.
 */
using UnityEngine;

public class Lds_AtmoSpeaker : MonoBehaviour {

    [Header("Main Stats")]
    public AudioClip atmoClip;
    public float volume;
    public bool startWithFadeIn;

    [Header("Fade Settings")]
    public float fadeInSpeed;
    public float fadeOutSpeed;
    float fadeTimer;

    [Header("Shortcuts")]
    public AudioSource _aus;

    [Header("Debug")]
    public bool debug_fadeIn;
    public bool debug_fadeOut;

    void Start() {
        if (startWithFadeIn) {
            FadeIn();
        }
    }

    void Update() {

        if (fadeTimer < 0) {
            fadeTimer += Time.deltaTime;
            // During a fade-in the timer rises from -fadeInSpeed to 0, so volume climbs linearly
            // from 0 to volume. fadeInSpeed is a duration: a value of 2 gives a two-second fade.
            _aus.volume = volume * Mathf.InverseLerp(-fadeInSpeed, 0, fadeTimer);
            if (fadeTimer >= 0) {
                _aus.volume = volume;
                fadeTimer = 0;
            }
        }

        if (fadeTimer > 0) {
            fadeTimer -= Time.deltaTime;
            // Volume falls from full to 0 as the timer counts down from fadeOutSpeed, and then the
            // source stops. A FadeOut called mid fade-in restarts from full volume.
            _aus.volume = volume * Mathf.InverseLerp(0, fadeOutSpeed, fadeTimer);
            if (fadeTimer <= 0) {
                _aus.volume = 0;
                _aus.Stop();
                fadeTimer = 0;
            }
        }

    }

    void ResetStats() {
        _aus.clip = atmoClip;
        _aus.loop = true;
    }

    public void FadeIn() {
        ResetStats();
        _aus.volume = 0;
        fadeTimer = -fadeInSpeed;
        if (!_aus.isPlaying) {
            _aus.Play();
        }
    }

    public void FadeOut() {
        fadeTimer = fadeOutSpeed;
    }
}
