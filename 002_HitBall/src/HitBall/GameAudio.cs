/*
 * Manages game audio through one lazily created instance. One-shot sounds go through a single
 * shared AudioSource, while each named clip played with Play gets its own AudioSource on the
 * attach object and is tracked in audioList. Separate on/off flags and volume scales for sounds
 * and music are pushed to the tracked sources when they change. Mute forces every volume to 0
 * until it is lifted. The static helpers forward to inst, and SetAttachTo chooses which object
 * later named clips are added to.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public enum AudioType { Sound, Music }

    /// <summary>
    /// Describes one tracked named clip; volume is the clip's own scale, multiplied by the music or
    /// sound scale whenever UpdateSoundVolume runs.
    /// </summary>
    public class AudioInfo
    {
        public AudioType type;
        public string url = "";
        public AudioSource audio;
        public bool loop;
        public float volume = 1;

        public AudioInfo(AudioType _type, string _url, AudioSource _audioRes, bool _loop, float _vol)
        {
            type = _type;
            url = _url;
            audio = _audioRes;
            loop = _loop;
            volume = _vol;
        }
    }

    public class GameAudio
    {
        private bool _isMute = false;
        private GameObject attachTo;
        private AudioSource audio;

        private float _volumeScale = 1;

        private float _volumeSoundScale = 1;

        private bool _isPlaySound = true;

        private bool _isPlayMusic = true;

        List<AudioInfo> audioList = new List<AudioInfo>();

        /// <summary>
        /// Starts on the FairyGUI stage object and takes whatever AudioSource that object already
        /// has, which may be none until SetAttachTo adds one.
        /// </summary>
        GameAudio()
        {
            attachTo = Stage.inst.gameObject;
            audio = Stage.inst.gameObject.GetComponent<AudioSource>();
        }

        static GameAudio _inst = null;

        public static GameAudio inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new GameAudio();
                }

                return _inst;
            }
        }

        /// <summary>
        /// A null object is ignored. Only later Play calls use the new object; sources already in
        /// audioList stay where they are.
        /// </summary>
        public void SetAttachTo(GameObject obj)
        {
            if (obj != null)
            {
                attachTo = obj;
                audio = obj.GetComponent<AudioSource>();
                if (audio == null)
                {
                    audio = obj.AddComponent<AudioSource>();
                }
            }
        }

        /// <summary>
        /// This is the music volume scale, and volumeSoundScale is its sound counterpart. Setting
        /// either one reapplies every tracked volume unless audio is muted.
        /// </summary>
        public float volumeScale
        {
            get { return _volumeScale; }
            set
            {
                _volumeScale = value;
                UpdateSoundVolume();
            }
        }

        public float volumeSoundScale
        {
            get { return _volumeSoundScale; }
            set
            {
                _volumeSoundScale = value;
                UpdateSoundVolume();
            }
        }

        public bool isPlaySound
        {
            get { return _isPlaySound; }
            set
            {
                _isPlaySound = value;
                foreach (var info in audioList)
                {
                    if (info.type == AudioType.Sound)
                    {
                        if (_isPlaySound)
                        {
                            // Only looping clips restart; a one-shot sound that has ended stays
                            // silent.
                            if (info.loop)
                                info.audio.Play();
                        }
                        else
                        {
                            info.audio.Stop();
                        }
                    }
                }
            }
        }

        public bool isPlayMusic
        {
            get { return _isPlayMusic; }
            set
            {
                _isPlayMusic = value;
                foreach (var info in audioList)
                {
                    if (info.type == AudioType.Music)
                    {
                        // Music restarts on enable whether or not it loops, and AudioSource.Play
                        // starts the clip from the beginning.
                        if (_isPlayMusic)
                        {
                            info.audio.Play();
                        }
                        else
                        {
                            // Turning a flag off only stops the sources; they stay in audioList
                            // and keep their settings.
                            info.audio.Stop();
                        }
                    }
                }
            }
        }

        public bool isMute
        {
            get { return _isMute; }
            set
            {
                _isMute = value;
                if (_isMute)
                {
                    audio.volume = 0;
                    foreach (var info in audioList)
                    {
                        info.audio.volume = 0;
                    }
                }
                else
                {
                    // The shared one-shot source returns to the sound scale, and the tracked
                    // sources get their volumes from UpdateSoundVolume.
                    audio.volume = volumeSoundScale;

                    UpdateSoundVolume();
                }
            }
        }

        public void PlayOneShotSound(AudioClip sound, float volScale = 1)
        {
            if (isPlaySound && sound != null)
            {
                // PlayOneShot multiplies this value by the shared source's volume. For example,
                // after an unmute has left that source at a volumeSoundScale of 0.5, a volScale of
                // 1 plays at 0.25.
                float volume = _isMute ? 0f : volumeSoundScale * volScale;

                audio.PlayOneShot(sound, volume);
            }
        }

        public void PlayMusic(string audioName, AudioClip clip, bool isLoop = true, float volScale = 1)
        {
            this.Play(AudioType.Music, audioName, clip, isLoop, volScale);
        }

        public void PlaySound(string audioName, AudioClip clip, bool isLoop = false, float volScale = 1)
        {
            this.Play(AudioType.Sound, audioName, clip, isLoop, volScale);
        }

        public void Play(AudioType type, string audioName, AudioClip clip, bool isLoop = false, float volScale = 1)
        {
            if (string.IsNullOrEmpty(audioName) || clip == null)
            {
                return;
            }

            AudioSource audio = null;

            // Names are the identity: a second Play with an existing name reuses its source and
            // ignores the clip passed in. It also keeps the type and volume stored the first time.
            AudioInfo find = audioList.Find(o => { return o.url == audioName; });
            if (find != null)
            {
                audio = find.audio;
            }
            else
            {
                audio = attachTo.AddComponent<AudioSource>();
                audio.playOnAwake = true;
                audio.clip = clip;

                audioList.Add(new AudioInfo(type, audioName, audio, isLoop, volScale));
            }

            // These settings apply to new and reused sources alike. A new volScale takes effect
            // now, but the next UpdateSoundVolume goes back to the stored one: a clip first played
            // at 0.5 and again at 1 stays at 1 until a scale change resets it to 0.5 times the
            // scale.
            audio.loop = isLoop;
            var canPlay = false;
            switch (type)
            {
                case AudioType.Sound:
                    canPlay = isPlaySound;
                    audio.volume = volScale * volumeSoundScale;
                    break;
                case AudioType.Music:
                    canPlay = isPlayMusic;
                    audio.volume = volScale * volumeScale;
                    break;
            }

            if (_isMute)
            {
                audio.volume = 0;
            }

            // A source that is already playing is not restarted. When the flag is off the source
            // is still created and tracked, so turning the flag on later can start it (sounds only
            // if they loop).
            if (canPlay && !audio.isPlaying)
            {
                audio.Play();
            }
        }

        /// <summary>
        /// Removes only the first entry with this name and destroys its AudioSource component, not
        /// the GameObject.
        /// </summary>
        public void Stop(string audioName)
        {
            for (int i = 0; i < audioList.Count; i++)
            {
                if (audioList[i].url == audioName)
                {
                    audioList[i].audio.Stop();
                    GameObject.Destroy(audioList[i].audio);
                    audioList.RemoveAt(i);
                    break;
                }
            }
        }

        public void StopAll(AudioType type)
        {
            // Walks backwards so that RemoveAt does not shift entries that have not been visited
            // yet.
            for (int i = audioList.Count - 1; i >= 0; i--)
            {
                AudioInfo info = audioList[i];
                if (info.type == type)
                {
                    info.audio.Stop();
                    GameObject.Destroy(info.audio);
                    audioList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// While muted the sources stay at 0; unmuting applies the stored scales.
        /// </summary>
        void UpdateSoundVolume()
        {
            if (_isMute)
                return;
            foreach (var info in audioList)
            {
                if (info.type == AudioType.Music)
                {
                    info.audio.volume = info.volume * volumeScale;
                }
                else if (info.type == AudioType.Sound)
                {
                    info.audio.volume = info.volume * volumeSoundScale;
                }
            }
        }


        static string _resourcePath = "";

        /// <summary>
        /// Normalizes the path to end in a slash: audio becomes audio/, and null or empty becomes
        /// empty.
        /// </summary>
        public static string resourcePath
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _resourcePath = "";
                    return;
                }

                if (!value.EndsWith("/"))
                {
                    _resourcePath = value + "/";
                }
                else
                {
                    _resourcePath = value;
                }
            }
            get { return _resourcePath; }
        }

        public static void PlayShortSound(AudioClip clip)
        {
            inst.PlayOneShotSound(clip, 1);
        }

        //increasing-music
        public static void PlayMusic(string resName, AudioClip clip)
        {
            inst.PlayMusic(resName, clip);
        }

        /// <summary>
        /// StopMusic and StopSound both stop by name, regardless of the clip's type.
        /// </summary>
        public static void StopMusic(string resName)
        {
            inst.Stop(resName);
        }

        public static void StopAllMusic()
        {
            inst.StopAll(AudioType.Music);
        }

        public static void PlaySound(string resName, AudioClip clip)
        {
            inst.PlaySound(resName, clip);
        }

        public static void StopSound(string resName)
        {
            inst.Stop(resName);
        }

        public static void StopAllSound()
        {
            inst.StopAll(AudioType.Sound);
        }

        public static void StopAll()
        {
            inst.StopAll(AudioType.Music);
            inst.StopAll(AudioType.Sound);
        }
    }
}
