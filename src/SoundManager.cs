/*
 * Keeps one persistent audio player for each configured Sound, looked up by name, and starts the
 * background track on Start.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public Sound[] sounds;

    public static SoundManager _soundManager;

    void Awake() {
        // Only the first instance survives; later copies, such as one from a reloaded scene,
        // destroy themselves before creating any sources.
        if (_soundManager == null) {
            _soundManager = this;
        } else {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        foreach (Sound s in sounds) {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    public void play(string name) {
        // The name must match an entry; otherwise Find returns null and the call throws.
        Sound s = Array.Find(sounds, sound => sound.name == name);
        s.source.Play();
    }
    public void stop(string name) {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        s.source.Stop();
    }
    void Start()
    {
        play("BG");
    }
}
