using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Utility class for playing sounds.
/// </summary>
public class SFXManager : MonoBehaviour
{
    /// <summary>
    /// Size of the fixed pool: every AudioSource is created once in Initialize, so no more than
    /// this many sounds ever play at once.
    /// </summary>
    public const int maxActiveSounds = 10;
    protected static Dictionary<string, SoundEffect> _organizedSounds;
    protected static LinkedList<PlayingSound> _active;
    protected static LinkedList<PlayingSound> _inactive;
    protected static SFXManager _instance;
    protected static int _currentId;
    protected static Dictionary<string, PlayingSound> _limitedAmountSounds;

    /// <summary>
    /// Initialize the sfxmanager system.
    /// </summary>
    public static void Initialize()
    {
        // A second call returns here, so the pool and registered sounds are never rebuilt or
        // duplicated.
        if (_instance != null) return;

        // initialize the active and inactive sound lists
        _active = new LinkedList<PlayingSound>();
        _inactive = new LinkedList<PlayingSound>();

        // initialize sfx manager object
        _instance = new GameObject("_SFXManager").AddComponent<SFXManager>();
        // The pool object outlives scene loads, so pooled sources and the end-of-sound coroutines
        // keep running.
        DontDestroyOnLoad(_instance.gameObject);

        for (int i = 0; i < maxActiveSounds; i++)
        {
            // create audio objects
            var audioObj = _instance.gameObject.AddComponent<AudioSource>();

            // hook up a playing sound object to the audio object
            var node = new LinkedListNode<PlayingSound>(null);
            // The node is built first with a null value because each PlayingSound keeps its own
            // node, which lets StopSound move it between lists without searching.
            node.Value = new PlayingSound(audioObj, node);

            // then store that item in our inactive list, ready to be played later.
            _inactive.AddFirst(node);
        }

        _organizedSounds = new Dictionary<string, SoundEffect>(20);
        _limitedAmountSounds = new Dictionary<string, PlayingSound>(20);
        // Ids count down from int.MaxValue, one per sound that gets a source; a limited sound
        // routed to its playing instance takes no new id.
        _currentId = int.MaxValue;
    }

    /// <summary>
    /// Add a dictionary of sounds to play later.
    /// </summary>
    public static void AddSounds(SoundEffect[] sounds)
    {
        // Before Initialize, registration is silently ignored.
        if (_organizedSounds == null) return;

        for (int i = 0; i < sounds.Length; i++)
        {
            // The first sound registered under a name wins; later ones with the same name are
            // skipped.
            if (_organizedSounds.ContainsKey(sounds[i].name)) continue;
            _organizedSounds.Add(sounds[i].name, sounds[i]);
        }
    }

    /// <summary>
    /// Remove a dictionnary of sounds.
    /// </summary>
    public static void RemoveSounds(SoundEffect[] sounds)
    {
        if (_organizedSounds == null) return;

        for (int i = 0; i < sounds.Length; i++)
        {
            // Names that were never registered are skipped. Instances already playing are left
            // untouched.
            if (!_organizedSounds.ContainsKey(sounds[i].name)) continue;
            _organizedSounds.Remove(sounds[i].name);
        }
    }
    
    /// <summary>
    /// Start playing a sound from settings
    /// </summary>
    public static SoundReference PlaySound(string name, SerializedSoundSettings settings)
    {
        return PlaySound(name, settings.loop, settings.delay, settings.pitch, settings.pitchRange, settings.force, settings.volumeMultiplier);
    }

    /// <summary>
    /// Start playing the sound with the specified name, adjusting it's pitch.
    /// </summary>
    /// <param name="name">Sfx name.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    /// <param name="pitchRange">Pitch range.</param>
    /// <param name="force">If set to <c>true</c> force if there are no available sounds.</param>
    public static SoundReference PlaySound(string name, bool loop = false, float delay = 0, float pitch = 1,
                                                float pitchRange = 0, bool force = true, float volumeMultiplier = 1)
    {
        // Before Initialize, or for an unknown name, a default SoundReference comes back instead
        // of an exception.
        if (_organizedSounds == null) return default(SoundReference);
        if (!_organizedSounds.ContainsKey(name)) return default(SoundReference);
        return PlaySound(_organizedSounds[name], loop, delay, pitch, pitchRange, force, volumeMultiplier);
    }

    /// <summary>
    /// Given a sound effect, play it
    /// </summary>
    public static SoundReference PlaySound(SoundEffect s, bool loop = false, float delay = 0, float pitch = 1, 
                                                float pitchRange = 0, bool force = true, float volumeMultiplier = 1)
    {
        if (_instance == null) return default(SoundReference);
        // A sound effect without a clip plays nothing and gets a default reference.
        if (s.sound == null) return default(SoundReference);

        // route all limited sounds to playing the same instance, and increase the count on that same sound
        if (_limitedAmountSounds.ContainsKey(s.name))
        {
            // A limited sound reuses its one playing instance, so this call's loop, pitch, delay
            // and volume are not applied, and the returned reference carries the existing id.
            _limitedAmountSounds[s.name].Play();

            // also return a sound-reference object that the caller can use to reference that instance
            return new SoundReference(_limitedAmountSounds[s.name].id, _limitedAmountSounds[s.name]);
        }

        LinkedListNode<PlayingSound> node;
        if (_inactive.Count != 0) // if we have any room left,
        {
            // pull from our inactive pool
            node = _inactive.First;
            _inactive.RemoveFirst();
            // New sounds go to the end, so the active list runs from oldest to newest.
            _active.AddLast(node);
        }
        else
        {
            // Without force, a full pool never steals a playing source.
            if (!force)
            {
                Debug.Log("out of sounds");
                return default(SoundReference);
            }

            // if not, we're at max audio sources.
            // Sort through playing sounds until we find one that isn't looping.
            node = _active.First;
            // Scanning from the front steals the oldest sound that isn't looping.
            while (node != null)
            {
                if (!node.Value.looping) break;
                node = node.Next;
            }
            if (node == null)
            {
                Debug.Log("all sounds looping");
                // if all audio sources are already looping, we have no sounds we can safely use, so just exit.
                return default(SoundReference);
            }

            // since we're stealing this audio source from another sound, stop that sound, remove it from wherever it was, and put it at the end of the list
            node.Value.FullStop();
            // The stolen source's limited entry is dropped, so the next play of that name gets a
            // fresh source instead of restarting one now used for another sound.
            if (_limitedAmountSounds.ContainsKey(node.Value.name))
                _limitedAmountSounds.Remove(node.Value.name);
            _active.Remove(node);
            // Moving the stolen node to the end marks it as newest, so it is the last candidate
            // for the next steal.
            _active.AddLast(node);
        }

        // mutate the pitch by our given pitch range
        pitch += Random.Range(-pitchRange, pitchRange);

        // get a new id for the sound (ids just go backwards down from maxint
        // so they should never overlap unless someone is clever enough to play
        // the same time of sound 2 billion times).
        int id = _currentId;
        // A fresh id on every reuse lets WaitForSoundEnd tell whether its node has since been
        // handed to a different sound.
        _currentId--;

        // play the sound
        node.Value.Play(s, pitch, loop, id, delay, volumeMultiplier);

        // branch on our useage limited list
        if (s.limitAmount)
            _limitedAmountSounds.Add(s.name, node.Value);

        // if we can't predict the end of a non-looping clip, use a coroutine to let it stop itself know when it's done
        if (!loop)
            _instance.StartCoroutine(WaitForSoundEnd(node, id, delay + s.sound.length / Mathf.Abs(pitch)));

        // return the index of our new sound so that it can be modified or stopped
        return new SoundReference(id, node.Value);
    }

    /// <summary>
    /// Given an identifier for a sound, stop that sound from playing immediately.
    /// </summary>
    public static void StopSound(PlayingSound s)
    {
        if (_organizedSounds == null) return;
        if (_instance == null) return;
        // Only sounds whose node is in the active list are handled; one already returned to the
        // pool is ignored.
        if (s.node.List != _active) return;

        // if it was loaded, stop it and put it on the unused list
        s.Stop();

        // A limited sound whose playCount is still above zero after Stop keeps its source.
        if (s.playCount > 0) return;

        _active.Remove(s.node);
        _inactive.AddLast(s.node);

        // remove from the limited amount stuff
        if (_limitedAmountSounds.ContainsKey(s.name))
            _limitedAmountSounds.Remove(s.name);
    }

    /// <summary>
    /// Pauses all sounds.
    /// </summary>
    public static void PauseAll()
    {
        if (_organizedSounds == null) return;
        if (_instance == null) return;

        // Only sources in the active list are paused; pooled ones are left alone.
        var node = _active.First;
        while (node != null)
        {
            node.Value.Pause();
            node = node.Next;
        }
    }

    /// <summary>
    /// Plays all sounds.
    /// </summary>
    public static void PlayAll()
    {
        if (_organizedSounds == null) return;
        if (_instance == null) return;

        var node = _active.First;
        while (node != null)
        {
            node.Value.Resume();
            node = node.Next;
        }
    }

    /// <summary>
    /// Stops all.
    /// </summary>
    public static void StopAll()
    {
        if (_organizedSounds == null) return;
        if (_instance == null) return;

        var node = _active.First;
        while (node != null)
        {
            // we store the next item here because this node is removed from the collection below.
            var next = node.Next;
            node.Value.FullStop();
            _active.Remove(node);
            _inactive.AddLast(node);
            // remove from the limited amount stuff
            if (_limitedAmountSounds.ContainsKey(node.Value.name))
                _limitedAmountSounds.Remove(node.Value.name);
            node = next;
        }
    }
    
    /// <summary>
    /// Coroutine that stops a sound after it's played, so that it can be used by other scripts.
    /// </summary>
    /// <returns>The sound end.</returns>
    private static IEnumerator WaitForSoundEnd(LinkedListNode<PlayingSound> n, int id, float duration)
    {
        // wait for the delay and the clip length at its pitch, plus some arbitrary time to make sure the sound was over.
        yield return new WaitForSeconds(duration + 0.1f);
        // The wait is the delay plus clip length divided by the absolute pitch, plus 0.1 s. For
        // example, a 2 s clip at pitch 2 after a 0.5 s delay is released after 1.6 s. A changed id
        // means the node was stolen and restarted in the meantime.
        if (n.Value.id != id) yield break;
        // The id check alone misses nodes that StopSound or StopAll already returned to the pool,
        // since those keep their id.
        if (n.List != _active) yield break;

        // then if it was loaded, stop it and put it on the unused list
        n.Value.Stop();
        // Another play of a limited sound may still hold this source.
        if (n.Value.playCount > 0) yield break;

        _active.Remove(n);
        _inactive.AddLast(n);
        // remove from the limited amount stuff
        if (_limitedAmountSounds.ContainsKey(n.Value.name))
            _limitedAmountSounds.Remove(n.Value.name);
    }
}
