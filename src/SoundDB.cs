/*
 * Holds a serialized array of audio clips and finds them by clip name with a linear scan. It also
 * loads BGM files from disk on demand. GetBGMSound tries the game data folder, falls back to the
 * streaming data folder, and turns the path into a file URL. It then waits for WWW to finish, and
 * returns the clip, or null after logging the error. Awake deactivates the GameObject right after
 * base setup, but other code can still call its methods through the singleton.
 */
using UnityEngine;
using System;
using System.IO;

//@inherited from singletonMonobehaviour
public class SoundDB : SingletonMonoBehaviour<SoundDB>
{
    //@sound data
    [Serializable]
    public class SoundData : System.IComparable<SoundData>
    {
        public AudioClip m_sound = null;

        /// <summary>
        /// Compares by clip name. Both entries must have a clip, which Sort guarantees by removing
        /// null ones first.
        /// </summary>
        public int CompareTo(SoundData other)
        {
            return this.m_sound.name.CompareTo(other.m_sound.name);
        }
    };

    //@sound list
    public SoundData[] m_soundList = null;

    protected override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Makes two passes, counting and then compacting. For example, [a, null, c] gives num = 2 and
    /// a new array [a, c], which is then sorted by name.
    /// </summary>
    public void Sort()
    {
        int num = 0;
        foreach (SoundData g in m_soundList)
        {
            if (g.m_sound != null)
                ++num;
        }
        // The array is reallocated only when some entry has no clip.
        if (num != m_soundList.Length)
        {
            SoundDB.SoundData[] temp_array = new SoundDB.SoundData[num];
            int i = 0, j = 0;
            for (; i < this.m_soundList.Length; ++i)
            {
                if (this.m_soundList[i].m_sound != null)
                {
                    temp_array[j] = this.m_soundList[i];
                    ++j;
                }
            }
            this.m_soundList = temp_array;
        }
        Array.Sort(m_soundList);
    }

    //@get sound
    public AudioClip GetSound(string name)
    {
        // Returns the first clip whose name matches exactly. A missing name gives null.
        for (int id = 0; id < m_soundList.Length; id++)
        {
            AudioClip cs = m_soundList[id].m_sound;
            if (cs != null && name == cs.name)
                return cs;
        }

        return null;
    }

    public AudioClip GetBGMSound(string name)
    {
        string url = Common.GameDataPath + "Sound/" + name;

        // Only the first path is checked for existence. The fallback path is used as is.
        if (!File.Exists(url))
        {
            Debuger.Log("File not exist!!! " + url);
            url = Common.StreamingGameDataPath + "Sound/" + name;
        }

        if (!url.StartsWith("file:"))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                url = "file://" + url;
            }
            else
            {
                url = "file:///" + url;
            }
        }

        WWW www = new WWW(url);

        // Blocks the calling thread until the download finishes.
        while (!www.isDone)
        {
        }

        AudioClip clip = null;
        if (String.IsNullOrEmpty(www.error))
        {
            // The false argument requests a 2D clip.
            clip = www.GetAudioClip(false);
        }
        else
        {
            string error = "Cannot load BGM: " + name + " ; URL: " + url + " ; " + www.error;

            Debuger.LogError(error);
        }

        www = null;

        return clip;
    }
};
