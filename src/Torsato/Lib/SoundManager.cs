/*
 * Plays background music, short sound effects and voice clips through AudioSource components that
 * Awake adds to this GameObject. One looping source carries the music. Effects and voices each use
 * a fixed pool of sources, handed out in turn by a rotating index, so several clips can overlap
 * until the pool wraps and reuses its oldest source. Clips are loaded from Resources once in Awake
 * and chosen by enum in the Play methods, while the volume setters apply one level to the music
 * source or to a whole pool. Awake must run before any Play or volume call, because the pools hold
 * no sources until then.
 */
namespace Torsato.Lib
{
    using UnityEngine;

    public class SoundManager : MonoBehaviour
    {
        #region param
        public enum eBgm
        {
            None = 0,

            /// <summary>
            /// ゲームBGM
            /// </summary>
            GameBgm,
        }

        public enum eSe
        {
            None = 0,

            /// <summary>
            /// 決定
            /// </summary>
            Decide,

            /// <summary>
            /// キャンセル
            /// </summary>
            Cancel,
        }

        public enum eVoice
        {
            None = 0,
        }

        /// <summary>
        /// unitごと
        /// </summary>
        public enum eUnitType
        {
            Kaji,
        }

        /// <summary>
        /// Size of the effect pool: at most this many effects sound at once, and the next effect
        /// after that reuses the oldest source.
        /// </summary>
        private const int SE_MAX_CNT = 10;

        private const int VOICE_MAX_CNT = 10;
        #endregion

        #region member
        private AudioSource m_pBgm;
        private AudioSource[] m_pSe = new AudioSource[SE_MAX_CNT];
        private AudioSource[] m_pVoice = new AudioSource[VOICE_MAX_CNT];

        private AudioClip m_pGameBgm;

        private AudioClip m_pSeBtnDecide;
        private AudioClip m_pSeBtnCancel;

        /// <summary>
        /// Next effect slot to use; the wrap in PlaySe keeps it within 0..SE_MAX_CNT-1.
        /// </summary>
        private int m_pSeIndex = 0;
        /// <summary>
        /// Next voice slot, shared by both PlayVoice overloads, so they draw from one rotation.
        /// </summary>
        private int m_pVoiceIndex = 0;
        #endregion

        #region public method
        private void Awake()
        {
            // Every clip type gets its own sources on this GameObject, so a new effect never
            // interrupts the music and effects overlap until their pool wraps.
            m_pBgm = gameObject.AddComponent<AudioSource>();
            for (int i = 0; i < SE_MAX_CNT; i++)
            {
                m_pSe[i] = gameObject.AddComponent<AudioSource>();
            }
            for (int i = 0; i < VOICE_MAX_CNT; i++)
            {
                m_pVoice[i] = gameObject.AddComponent<AudioSource>();
            }

            // A missing asset, or one that is not audio, makes the as cast yield null, which the
            // Play methods report with a warning instead of playing.
            m_pGameBgm = Resources.Load("Sounds/Bgm/main_theme") as AudioClip;

            m_pSeBtnDecide = Resources.Load("Sounds/Se/ok") as AudioClip;
            m_pSeBtnCancel = Resources.Load("Sounds/Se/cancel") as AudioClip;
        }

        public void PlayBgm(eBgm type)
        {
            if (m_pBgm == null)
            {
                Debug.LogWarning("bgm audio source is null...");
                return;
            }

            AudioClip cl = null;

            switch(type)
            {
                case eBgm.GameBgm:
                    cl = m_pGameBgm;
                    break;
            }

            if (cl == null)
            {
                Debug.LogWarning(string.Format("clip {0} is undefind...", type));
                return;
            }
            // Stopping first makes the new track start from its beginning; requesting the track
            // already playing also restarts it.
            m_pBgm.Stop();
            m_pBgm.clip = cl;
            m_pBgm.loop = true;
            m_pBgm.Play();
        }

        public void PlaySe(eSe type)
        {
            AudioClip cl = null;
            switch(type)
            {
                case eSe.Decide:
                    cl = m_pSeBtnDecide;
                    break;
                case eSe.Cancel:
                    cl = m_pSeBtnCancel;
                    break;
            }

            if (cl == null)
            {
                Debug.LogWarning(string.Format("clip {0} is undefind...", type));
                return;
            }
            // If this slot holds no source, nothing plays and the index does not advance.
            if (m_pSe[m_pSeIndex] != null)
            {
                m_pSe[m_pSeIndex].clip = cl;
                m_pSe[m_pSeIndex].loop = false;
                m_pSe[m_pSeIndex++].Play();

                // Example: with the index at 9, the post-increment plays source 9 and leaves 10,
                // which is reset here to 0, so the eleventh effect reuses source 0 and cuts off
                // whatever it was still playing.
                if (m_pSeIndex > SE_MAX_CNT - 1)
                {
                    m_pSeIndex = 0;
                }
            }
        }

        public void PlayVoice(eVoice type)
        {
            AudioClip cl = null;

            if (cl == null)
            {
                Debug.LogWarning(string.Format("clip {0} is undefind...", type));
                return;
            }

            if (m_pVoice[m_pVoiceIndex] != null)
            {
                m_pVoice[m_pVoiceIndex].clip = cl;
                m_pVoice[m_pVoiceIndex].loop = false;
                m_pVoice[m_pVoiceIndex++].Play();

                if (m_pVoiceIndex > VOICE_MAX_CNT - 1)
                {
                    m_pVoiceIndex = 0;
                }
            }
        }

        public void PlayVoice(eUnitType type, int talkIndex)
        {
            string path = "Sounds/Voice/";
            AudioClip cl = Resources.Load(path) as AudioClip;

            if (cl == null)
            {
                Debug.LogWarning(string.Format("voice file {0} is undefind....", path));
                return;
            }

            if (m_pVoice[m_pVoiceIndex] != null)
            {
                m_pVoice[m_pVoiceIndex].clip = cl;
                m_pVoice[m_pVoiceIndex].loop = false;
                m_pVoice[m_pVoiceIndex++].Play();

                if (m_pVoiceIndex > VOICE_MAX_CNT - 1)
                {
                    m_pVoiceIndex = 0;
                }
            }
        }

        public void SetBgmVolume(float volume)
        {
            if (m_pBgm != null)
            {
                // Unity keeps AudioSource volume within 0..1.
                m_pBgm.volume = volume;
            }
        }

        public void SetSeVolume(float volume)
        {
            if (m_pSe != null)
            {
                // Every pooled source gets the level, including ones still playing; this relies on
                // Awake having filled every slot, since a null element would throw here.
                foreach (AudioSource se in m_pSe)
                {
                    se.volume = volume;
                }
            }
        }

        public void SetVoiceVolume(float volume)
        {
            if (m_pVoice != null)
            {
                foreach (AudioSource voice in m_pVoice)
                {
                    voice.volume = volume;
                }
            }
        }
        #endregion
    }
}
