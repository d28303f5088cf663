/*
 * Plays background music and sound effects through AudioSource components created under a given
 * transform. Init builds a looping music source and an empty holder object, then loads every clip
 * listed in the sound table into a dictionary keyed by AudioType. Play2DSound takes the first
 * source that is not playing, adding a new one when all are busy, so the pool only grows. Both
 * play methods do nothing while the player's local voice setting is off.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 声音管理类
/// </summary>
public class SoundMgr
{
    #region 单例
    /// <summary>
    /// Created lazily by GetInstance; Init must be called on it before any play, stop or volume
    /// call, since the music source and holder object are made there.
    /// </summary>
    private static SoundMgr g_Instance = null;
    const string cfg_BGMusicName = "BGMusic";
    const string cfg_SoundMusicName = "SoundMusic";
    #endregion

    /// <summary>
    /// 声音源对象
    /// </summary>
    private GameObject m_SourceObj;
    /// <summary>
    /// Holds the source used by the most recent Play2DSound; playing sources live in SourceList.
    /// </summary>
    private AudioSource m_Source;
    private AudioSource m_BGMusic;
    private List<AudioSource> SourceList = new List<AudioSource>();
    /// <summary>
    /// 音效表
    /// </summary>
    private Dictionary<AudioType, AudioClip> m_SoundDict = new Dictionary<AudioType, AudioClip>();
    
    #region 外部接口
    /// <summary>
    /// 构造函数
    /// </summary>
    public SoundMgr() { }
    /// <summary>
    /// 获得声音管理器对象
    /// </summary>
    public static SoundMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new SoundMgr();
        }
        return g_Instance;
    }

    /// <summary>
    /// Both child objects sit at the parent's origin; the music source is 2D (spatialBlend 0) and
    /// loops. Sound effect sources are added to the second object later, on demand.
    /// </summary>
    public void Init( Transform AudioTrans )
    {
        //背景音乐
        GameObject bgMusic = new GameObject(cfg_BGMusicName);
        bgMusic.transform.parent = AudioTrans;
        bgMusic.transform.localPosition = Vector3.zero;
        // AddMissingComponent is used on a freshly made object, so it adds one AudioSource here.
        m_BGMusic = NGUITools.AddMissingComponent<AudioSource>(bgMusic);
        m_BGMusic.loop = true;
        m_BGMusic.spatialBlend = 0.0f;

        //音效
        GameObject sound = new GameObject(cfg_SoundMusicName);
        sound.transform.parent = AudioTrans;
        sound.transform.localPosition = Vector3.zero;
        // Kept so GetFreeSource can add new effect sources to this object.
        m_SourceObj = sound;
        LoadMusic();
    }

    /// <summary>
    /// 播放背景声音
    /// </summary>
    /// <param name="eType">播放类型</param>
    public void PlayBGMusic(AudioType eType)
    {
        // Checked on every call, so turning voice off stops new music but leaves any playing track
        // running.
        if (!ServerDataSystem.GetInstance().PlayerLocalData.VoiceOpen)
        {
            return;
        }

        AudioClip clip = null;
        // An unknown type or a clip that failed to load (stored as null) plays nothing.
        if (m_SoundDict.TryGetValue(eType, out clip))
        {
            if (clip != null)
            {
                m_BGMusic.clip = clip;
                m_BGMusic.Play();
            }
        }
    }

    /// <summary>
    /// 播放2D音效
    /// </summary>
    public void Play2DSound(AudioType eType, bool loop = false, float pitch = 1)
    {
        // Same voice check as PlayBGMusic; the loop and pitch arguments are applied to whichever
        // free source is chosen.
        if (!ServerDataSystem.GetInstance().PlayerLocalData.VoiceOpen)
        {
            return;
        }

        AudioClip clip = null;
        if (m_SoundDict.TryGetValue(eType, out clip))
        {
            if (clip != null)
            {
                //获得空闲的声源
                m_Source = GetFreeSource();
                // GetFreeSource always returns a source, reusing an idle one or adding a new one.
                if (m_Source != null)
                {
                    m_Source.clip = clip;
                    m_Source.loop = loop;
                    m_Source.pitch = pitch;
                    m_Source.spatialBlend = 0.0f;
                    m_Source.Play();
                }
            }
        }
    }

    /// <summary>
    /// 停止音效
    /// </summary>
    public void StopSound(AudioType eType)
    {
        AudioClip clip = null;
        if (m_SoundDict.TryGetValue(eType, out clip))
        {
            if (clip != null)
            {
                // Stops only the first playing source with this clip; the same effect playing on
                // several sources leaves the others running.
                AudioSource Source = SourceList.Find(p => p.clip == clip && p.isPlaying == true);
                if (Source != null)
                {
                    Source.Stop();
                }
            }
        }
    }

    /// <summary>
    /// 停止全部音效
    /// </summary>
    public void StopSound()
    {
        // Stops every effect source but not the background music.
        if (SourceList.Count > 0)
        {
            foreach (AudioSource item in SourceList)
            {
                item.Stop();
            }
        }
    }

    public void StopBGMusic()
    {
        // Only the music source is stopped; effect sources keep playing.
        m_BGMusic.Stop();
    }

    public void SetVoice(float vol)
    {
        foreach (AudioSource item in SourceList)
        {
            // Sources added later by GetFreeSource take the music's volume, set below.
            item.volume = vol;
        }

        m_BGMusic.volume = vol;
    }
    #endregion

    #region 内部方法
    /// <summary>
    /// 加载音乐
    /// </summary>
    private void LoadMusic()
    {
        // Every entry loads Audio/ plus its Name from Resources; entries that share an eType
        // overwrite each other, so the last one wins.
        List<SoundDesc> list = Game.TableMgr.GetInstance().GetSoundDescList();
        if (list != null && list.Count > 0)
        {
            AudioClip clip = null;
            foreach (SoundDesc item in list)
            {
                //加载音效
                clip = Resources.Load<AudioClip>("Audio/" + item.Name);
                // A missing clip is still stored as null, and the play methods check for this.
                m_SoundDict[item.eType] = clip;
            }
        }
    }

    /// <summary>
    /// 轮询音频源
    /// </summary>
    private AudioSource GetFreeSource()
    {
        // Reuses the first idle source so the list grows only when every existing source is busy.
        AudioSource Source = SourceList.Find(p => p.isPlaying == false);
        if (Source == null)
        {
            // New sources go on the shared holder object and start at the music's volume, so a
            // SetVoice value carries over to them.
            Source = m_SourceObj.AddComponent<AudioSource>();
            Source.volume = m_BGMusic.volume;
            SourceList.Add(Source);
        }
        return Source;
    }
    #endregion
}
