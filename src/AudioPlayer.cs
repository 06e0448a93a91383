/*
 * Creates one AudioSource per configured clip under child objects named "Sound" and "Music", then
 * plays, pauses, stops, destroys or rescales them by list index. Awake publishes the component as
 * the static instance and calls init whenever a source array is unset; init rebuilds both child
 * groups from the sounds and musics lists. Music is exclusive: curMusicId records the track
 * playMusic last started, so starting a different one stops it first. The source arrays stay
 * index-parallel to the lists, which the volume setters rely on.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AudioPlayer : MonoBehaviour
{
    [System.Serializable]
    public sealed class AudioSet
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1.0f;
        public float pitch = 1.0f;
        public bool playOnAwake;
        public AudioRolloffMode mode = AudioRolloffMode.Linear;
    }

    /// <summary>
    /// Awake sets this, so the last AudioPlayer to wake is the one Bomb and other callers reach
    /// through it.
    /// </summary>
    public static AudioPlayer instance = null;

    /// <summary>
    /// An entry's position in these lists is the id that every play, stop, destroy and volume
    /// method takes.
    /// </summary>
    public List<AudioSet> sounds;
    public List<AudioSet> musics;

    private AudioSource[] soundSrcs;
    private AudioSource[] musicSrcs;

    /// <summary>
    /// Index of the music playMusic last started, or -1 for none; only playMusic and destroyMusic
    /// change it.
    /// </summary>
    private int curMusicId = -1;

    void Awake()
    {
        // All the public methods are called directly, so they still work with the component
        // disabled.
        this.enabled = false;

        instance = this;

        // The arrays are private and not serialized, so they start out null after each load and
        // init rebuilds the children.
        if (soundSrcs == null || musicSrcs == null)
        {
            init();
        }

        if (sounds != null && soundSrcs == null)
        {
            soundSrcs = new AudioSource[sounds.Count];

            Transform parent = transform.Find("Sound");
            if (parent != null)
            {
                for (int i = sounds.Count - 1; i >= 0; i--)
                {
                    if (sounds[i].clip != null)
                    {
                        // Finds the source by the clip's name, which is the name init gives each
                        // child object.
                        soundSrcs[i] = parent.Find(sounds[i].clip.name).GetComponent<AudioSource>();
                    }
                }
            }
        }

        if (musics != null && musicSrcs == null)
        {
            musicSrcs = new AudioSource[musics.Count];

            Transform parent = transform.Find("Music");
            if (parent != null)
            {
                for (int i = musics.Count - 1; i >= 0; i--)
                {
                    if (musics[i].clip != null)
                    {
                        musicSrcs[i] = parent.Find(musics[i].clip.name).GetComponent<AudioSource>();
                    }
                }
            }
        }

        // Collects every playOnAwake music index and starts one at random; with ids 2 and 0
        // flagged the list is [2, 0] and Random.Range(0, 2) picks position 0 or 1.
        List<int> audio_autoids = new List<int>();
        for (int i = musics.Count - 1; i >= 0; i--)
        {
            if (musics[i].playOnAwake) audio_autoids.Add(i);
        }
        if (PlayerData.isSoundOn && audio_autoids.Count > 0) playMusic(audio_autoids[Random.Range(0, audio_autoids.Count)]);
    }

    private void init()
    {
        Transform trans = transform;
        // Deletes any earlier Sound child so repeated runs don't leave duplicate sources.
        if (trans.Find("Sound") != null)
        {
            // DestroyImmediate, as Destroy is not allowed in edit mode.
            DestroyImmediate(trans.Find("Sound").gameObject);
        }
        Transform soundTrans = new GameObject("Sound").transform;
        soundTrans.parent = trans;
        GameObject go = null;
        AudioSource src = null;
        AudioSet set = null;
        // Slots for entries with no clip stay null, which every caller checks before use.
        soundSrcs = new AudioSource[sounds.Count];
        if (sounds != null)
        {
            for (int i = sounds.Count - 1; i >= 0; i--)
            {
                set = sounds[i];
                if (set.clip != null)
                {
                    // Each child is named after its clip; two entries sharing a clip name get
                    // children with the same name.
                    go = new GameObject(set.clip.name);
                    go.transform.parent = soundTrans;
                    src = go.AddComponent<AudioSource>();
                    src.clip = set.clip;
                    src.volume = set.volume;
                    src.pitch = set.pitch;
                    src.playOnAwake = set.playOnAwake;
                    src.loop = set.loop;
                    src.rolloffMode = set.mode;
                    soundSrcs[i] = src;
                }
            }
        }

        if (trans.Find("Music") != null)
        {
            DestroyImmediate(trans.Find("Music").gameObject);
        }
        Transform musicTrans = new GameObject("Music").transform;
        musicTrans.parent = trans;
        musicSrcs = new AudioSource[musics.Count];
        if (musics != null)
        {
            for (int i = musics.Count - 1; i >= 0; i--)
            {
                set = musics[i];
                if (set.clip != null)
                {
                    go = new GameObject(set.clip.name);
                    go.transform.parent = musicTrans;
                    src = go.AddComponent<AudioSource>();
                    src.clip = set.clip;
                    src.volume = set.volume;
                    src.pitch = set.pitch;
                    src.playOnAwake = set.playOnAwake;
                    src.loop = set.loop;
                    src.rolloffMode = set.mode;
                    musicSrcs[i] = src;
                }
            }
        }
    }

    public void playSound(int soundId)
    {
        // Out-of-range ids and null slots are ignored; a playing one-shot restarts from the start,
        // while a playing loop is left running.
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            AudioSource src = soundSrcs[soundId];
            if (src != null)
            {
                if (src.isPlaying)
                {
                    if (!src.loop)
                    {
                        src.Stop();
                        src.Play();
                    }
                }
                else
                {
                    src.Play();
                }
            }
        }
    }

    public void playMusic(int musicId)
    {
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            // If the previous source was destroyed, its slot is null and the new track simply
            // starts.
            if (curMusicId >= 0 && curMusicId < musicSrcs.Length)
            {
                AudioSource src = musicSrcs[curMusicId];
                if (src != null)
                {
                    if (curMusicId == musicId)
                    {
                        // Asking for the current track only calls Play if it is not playing, and
                        // returns before touching curMusicId.
                        if (!src.isPlaying) src.Play();
                        return;
                    }
                    else
                    {
                        src.Stop();
                    }
                }
            }

            {
                AudioSource src = musicSrcs[musicId];
                if (src != null)
                {
                    src.Play();
                }
            }
            // Set even when the new slot is null, so a later call with another id finds nothing to
            // stop.
            curMusicId = musicId;
        }
    }

    public void pauseMusic(int musicId)
    {
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            // curMusicId is left unchanged, so a later playMusic with this id calls Play on it
            // again.
            AudioSource src = musicSrcs[musicId];
            if (src != null)
            {
                src.Pause();
            }
        }

    }

    public void stopMusic(int musicId)
    {
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            // Like pauseMusic, this leaves curMusicId alone.
            AudioSource src = musicSrcs[musicId];
            if (src != null)
            {
                src.Stop();
            }
        }
    }

    public void stopSound(int soundId)
    {
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            AudioSource src = soundSrcs[soundId];
            if (src != null)
            {
                src.Stop();
            }
        }
    }

    public void destroyMusic(int musicId)
    {
        if (musicId >= 0 && musicId < musicSrcs.Length)
        {
            AudioSource src = musicSrcs[musicId];
            if (src != null)
            {
                // curMusicId is reset only when the track was playing at the time.
                if (src.isPlaying)
                {
                    src.Stop();
                    curMusicId = -1;
                }
                musicSrcs[musicId] = null;
                // Clearing the clip also stops init from recreating this entry the next time it
                // runs.
                musics[musicId].clip = null;
                Destroy(src.gameObject);
            }
        }
    }

    public void destroySound(int soundId)
    {
        if (soundId >= 0 && soundId < soundSrcs.Length)
        {
            AudioSource src = soundSrcs[soundId];
            if (src != null)
            {
                if (src.isPlaying)
                {
                    src.Stop();
                }
                soundSrcs[soundId] = null;
                sounds[soundId].clip = null;
                Destroy(src.gameObject);
            }
        }
    }

    //设置声音的音量
    public void setSoundVolume(float volume)
    {
        AudioSource audio;
        for (int i = soundSrcs.Length - 1; i >= 0; --i)
        {
            audio = soundSrcs[i];
            if (audio != null)
            {
                // Scales from the entry's configured volume, so calls don't compound: base 0.8
                // with volume 0.5 gives 0.4 on every call.
                audio.volume = sounds[i].volume * volume;
            }
        }
    }

    //设置音乐的音量
    public void setMusicVolume(float volume)
    {
        AudioSource audio;
        for (int i = musicSrcs.Length - 1; i >= 0; --i)
        {
            audio = musicSrcs[i];
            if (audio != null)
            {
                // Same as setSoundVolume, using the musics list.
                audio.volume = musics[i].volume * volume;
            }
        }
    }
}
