/*
 * Holds the state of one asset bundle request, shared between a caller and the loading manager:
 * source names, checksum, progress, error text, the resulting bundle and a done flag that the
 * manager sets when its coroutine finishes. UnLoad releases the bundle and resets most fields so
 * the handle reads as not done.
 */
using UnityEngine;
using System;

public class AssetBundleHandle
{
    private string m_url;
    private string m_filename;

    /// <summary>
    /// AB
    /// </summary>
    private AssetBundle m_assetBundle;

    /// <summary>
    /// Only SetDone writes this; callers poll IsDone to learn when Bundle, Progress and Error are
    /// final.
    /// </summary>
    private bool m_isDone;
    private bool m_enableCache;
    private int m_version;
    private string m_crc;

    public AssetBundleHandle()
    {
        this.Bundle = null;
        this.EnableCache = false;
        this.Filename = string.Empty;
        this.Url = string.Empty;
        this.Version = 0;
        this.Crc = string.Empty;
        this.Progress = 0.0f;
        m_isDone = false;
        this.Error = null;
    }

    public AssetBundle Bundle { get; set;}
    
    public bool IsDone { get {return m_isDone;}}
    public void SetDone(bool isDone)
    {
        m_isDone = isDone;
    }

    public bool EnableCache  { get; set;} 
    public string Filename   { get; set;}
    public string Url        { get; set;}
    public int Version       { get; set;}
    public string Crc        { get; set;}
    public float Progress    { get; set;}
    public string Error      { get; set;}

    public void UnLoad(bool unloadAllLoadedObjects)
    {
        if(this.Bundle != null)
        {
            this.Bundle.Unload(unloadAllLoadedObjects);
        }

        m_isDone = false;

        this.Crc = string.Empty;
        this.Version = 0;
        this.Filename = string.Empty;
        this.Url = string.Empty;
        this.Progress = 0.0f;

        return ;
    }
}
