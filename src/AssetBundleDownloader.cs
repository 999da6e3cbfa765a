/*
 * Loads and downloads Unity asset bundles through coroutines on a single component, handing
 * callers an AssetBundleHandle that they poll for completion. Load and Download each start a
 * wrapper process that waits until m_currentLoading is free, claims it, runs the worker coroutine
 * and releases it once the handle reports done, so at most one load or download runs at a time.
 * Loading resolves a file name to a URL and reads a wrapped TextAsset. It then turns that asset's
 * transformed bytes into the real bundle. Downloading writes the fetched bytes to persistent
 * storage, optionally verified against a checksum. Loaded handles are kept in a list until Unload
 * removes them.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleDownloader : Singleton<AssetBundleDownloader>
{
    /// <summary>
    /// Handles whose load finished, kept until Unload is called for them; download handles are
    /// never added.
    /// </summary>
    private List<AssetBundleHandle> m_loadedAssetBundles;
    /// <summary>
    /// The handle currently holding the single load/download slot, or null when the slot is free;
    /// both wrapper processes poll this each frame.
    /// </summary>
    private AssetBundleHandle m_currentLoading;

    protected AssetBundleDownloader()
    {
    }

    public void StopCurrentJob()
    {
        // Stops every coroutine on this component, including wrappers still waiting for the slot,
        // and frees the slot; handles that were stopped mid-run are not marked done here.
        StopAllCoroutines();
        m_currentLoading = null;
    }

    #region Mono

    void Awake()
    {
        // Created in Awake, so Load and Unload rely on Awake having run first.
        m_loadedAssetBundles = new List<AssetBundleHandle>();
        m_currentLoading = null;
    }

    #endregion	

    #region internal process

    /// <summary>
    /// Filename must be non-empty, because indexing [0] below throws on an empty string.
    /// </summary>
    IEnumerator loadAssetBundle(AssetBundleHandle abHandle)
    {
        string url = string.Empty;
        // Names that already contain a scheme are used unchanged as the URL.
        if (abHandle.Filename.Contains("http://") ||
            abHandle.Filename.Contains("https://"))
        {
            url = abHandle.Filename;
        }
        else if (abHandle.Filename.Contains("file://"))
        {
            url = abHandle.Filename;
        }
        else
        {
            string tryName = string.Empty;
            // Relative and rooted names both map to the same path, e.g. "data/a.ab" and
            // "/data/a.ab" both become persistentDataPath + "/data/a.ab".
            if (abHandle.Filename[0] != '/')
            {
                tryName = Application.persistentDataPath + "/" + abHandle.Filename;
            }
            else
            {
                tryName = Application.persistentDataPath + abHandle.Filename;
            }
            Debuger.Log("ABH : " + tryName);
            // Falls back to the streaming assets path when no copy exists in persistent storage;
            // that fallback path is not checked for existence.
            if (File.Exists(tryName) == false)
            {
                if (abHandle.Filename[0] != '/')
                {
                    tryName = Application.streamingAssetsPath + "/" + abHandle.Filename;
                }
                else
                {
                    tryName = Application.streamingAssetsPath + abHandle.Filename;
                }
            }

            // Both platform branches build the URL the same way.
            if (Application.platform == RuntimePlatform.Android)
            {
                if(tryName.Contains("file:") == false)
                {
                    if (tryName[0] != '/')
                    {
                        url = "file:///" + tryName;
                    }
                    else
                    {
                        url = "file://" + tryName;
                    }
                }
                else
                {
                    url = tryName;
                }

                Debuger.Log("URL : " + url);
            }
            else
            {
                if (tryName.Contains("file:") == false)
                {
                    if (tryName[0] != '/')
                    {
                        url = "file:///" + tryName;
                    }
                    else
                    {
                        url = "file://" + tryName;
                    }
                }
                else
                {
                    url = tryName;
                }

                Debuger.Log("URL : " + url);
            }
        }

        using (WWW www = new WWW(url))
        {
            yield return www;
            // Cleared before the outcome is known, so any failure path leaves Bundle null; load
            // failures are only logged and do not set Error.
            abHandle.Bundle = null;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debuger.Log("[ERROR] AssetBundle load failed. " + www.error.ToString());
                Debuger.Log("[ERROR] AB url: " + url);
            }
            else
            {
                // The outer bundle must hold an asset named after the last part of Filename, e.g.
                // "bundles/ui.unity3d" looks up "ui.unity3d"; a missing bundle or asset yields
                // null.
                UnityEngine.Object textObject = www.assetBundle != null ? www.assetBundle.Load(Path.GetFileName(abHandle.Filename), typeof(UnityEngine.Object)) : null;
                TextAsset textAsset = textObject as TextAsset;
                if (textAsset != null)
                {
                    byte[] encryptedData = textAsset.bytes;

                    DataCheck dc = new DataCheck();
                    dc.Initialize();
                    // The TextAsset bytes are run through DataCheck.Out with the key and IV of a
                    // freshly initialized DataCheck, and the result is what gets built into the
                    // bundle.
                    byte[] decryptedData = DataCheck.Out(encryptedData, dc.Key, dc.IV);

                    // The wrapper text asset is released from the outer bundle once its bytes have
                    // been copied out.
                    www.assetBundle.Unload(textAsset);
                    AssetBundleCreateRequest abcr = AssetBundle.CreateFromMemory(decryptedData);
                    while (!abcr.isDone) yield return null;

                    AssetBundle bundle = abcr.assetBundle;
                    abHandle.Bundle = bundle;
                }
                else
                {
                    Debuger.LogError("[CERROR] AssetBundle load failed, no TextAsset, url: " + url);
                }
            }
            // Marks the handle done on success and failure alike; loadProcess waits on this flag
            // to release the slot.
            abHandle.SetDone(true);
            www.Dispose();
        }
    }

    IEnumerator downloadAssetBundle(AssetBundleHandle abHandle)
    {
        // wait for caching system is ready
        if (abHandle.EnableCache)
        {
            // Waits only while caching is enabled and not yet ready.
            while (Caching.enabled &&
                   Caching.ready == false)
            {
                yield return null;
            }
        }

        // With a checksum given, an existing file in persistent storage whose checksum matches
        // skips the network entirely and completes with Progress 1.
        if (string.IsNullOrEmpty(abHandle.Crc) == false) // check if already downloaded
        {
            string tryName = string.Empty;
            if (abHandle.Filename[0] != '/')
            {
                tryName = Application.persistentDataPath + "/" + abHandle.Filename;
            }
            else
            {
                tryName = Application.persistentDataPath + abHandle.Filename;
            }
            if (File.Exists(tryName) == true)
            {
                string crc = Common.GetFileCheckSum(tryName);
                if (crc == abHandle.Crc)
                {
                    abHandle.Bundle = null;
                    abHandle.Progress = 1.0f;
                    abHandle.SetDone(true);
                    yield break;
                }
            }
        }

        // cache don't have this asset or need update, should download from internet
        if (!string.IsNullOrEmpty(abHandle.Url))
        {
            // Only http or https URLs are fetched; an empty URL or another scheme skips the fetch
            // and completes with Bundle null and no Error set.
            if (abHandle.Url.Contains("http://") ||
                abHandle.Url.Contains("https://"))
            {
                using (WWW iwww = new WWW(abHandle.Url)) // download from WebServer
                {
                    while (!iwww.isDone)
                    {
                        // Progress mirrors the request's progress each frame while the request
                        // runs.
                        abHandle.Progress = iwww.progress;
                        yield return null;
                    }

                    if (!string.IsNullOrEmpty(iwww.error))
                    {
                        abHandle.Error = iwww.error;
                        Debuger.Log("[ERROR] AssetBundle download from internet failed. " + iwww.error.ToString());
                        Debuger.Log("        AB url: " + abHandle.Url);
                    }
                    else
                    {
                        string savename = string.Empty;
                        if (abHandle.Filename[0] != '/')
                        {
                            savename = Application.persistentDataPath + "/" + abHandle.Filename;
                        }
                        else
                        {
                            savename = Application.persistentDataPath + abHandle.Filename;
                        }

                        byte[] buf = iwww.bytes;
                        try
                        {
                            string path = Path.GetDirectoryName(savename);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }

                            // The raw downloaded bytes are saved as-is; transformation happens
                            // only when the file is later loaded.
                            File.WriteAllBytes(savename, buf);
                            if (string.IsNullOrEmpty(abHandle.Crc) == false)
                            {
                                string savedCrc = Common.GetFileCheckSum(savename);
                                // On a mismatch the written file is deleted, so a later checksum
                                // pre-check cannot accept it.
                                if (savedCrc != abHandle.Crc)
                                {
                                    File.Delete(savename);
                                    abHandle.Error = "AssetBundle checksum mismatch";
                                    Debuger.LogError("[CERROR] AssetBundle checksum mismatch, AB url: " + abHandle.Url);
                                }
                            }
                            // no need to decrypt here 
                            // will decrypt when load from memory
                            // won't decrypt the downloaded file
                        }
                        catch (Exception ex)
                        {
                            // Directory creation, write, checksum and delete failures all land
                            // here and are reported through Error.
                            abHandle.Error = ex.Message;
                            Debuger.Log("[ERROR] AssetBundle save AB to disk failed: " + ex);
                        }
                    }
                    iwww.Dispose();
                }
            }
            else
            {
                Debuger.LogError("[CERROR] AB Url must contain http:// or https://");
            }
        }
        // Every path that reaches here marks the handle done; download handles never carry a
        // bundle.
        abHandle.Bundle = null;
        abHandle.SetDone(true);
    }

    IEnumerator loadProcess(AssetBundleHandle abHandle)
    {
        // wait for limitation of max AB loading at same time
        while (m_currentLoading != null)
            yield return null;

        m_currentLoading = abHandle;

        // start coroutine for load
        StartCoroutine(loadAssetBundle(abHandle));

        // wait for coroutine done
        while (!abHandle.IsDone)
        {
            yield return null;
        }

        // record this AB for clean
        m_loadedAssetBundles.Add(abHandle);

        // release limitation
        m_currentLoading = null;
    }

    IEnumerator downloadProcess(AssetBundleHandle abHandle)
    {
        // wait for limitation of max AB loading at same time
        while (m_currentLoading != null)
            yield return null;

        m_currentLoading = abHandle;

        // start coroutine for download
        StartCoroutine(downloadAssetBundle(abHandle));

        // wait for coroutine done
        while (!abHandle.IsDone)
        {
            yield return null;
        }

        // release limitation
        m_currentLoading = null;
    }

    #endregion

    #region public interface

    /// <summary>
    /// Returns at once; callers poll IsDone and then read Bundle.
    /// </summary>
    public AssetBundleHandle Load(string fileName)
    {
        AssetBundleHandle abh = new AssetBundleHandle();
        abh.Filename = fileName;
        StartCoroutine(loadProcess(abh));
        return abh;
    }

    public void Unload(AssetBundleHandle handle, bool unloadAllLoadedObjects)
    {
        // The handle is unloaded even if it was not in the list.
        m_loadedAssetBundles.Remove(handle);
        handle.UnLoad(unloadAllLoadedObjects);
    }

    /// <summary>
    /// An empty crc disables both the pre-download check and the post-save verification.
    /// </summary>
    public AssetBundleHandle Download(string url, string filename, string crc = "")
    {
        AssetBundleHandle abh = new AssetBundleHandle();
        abh.Filename = filename;
        abh.Url = url;
        abh.Crc = crc;
        StartCoroutine(downloadProcess(abh));
        return abh;
    }

    #endregion
}
