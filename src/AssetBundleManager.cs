/*
 * Loads and downloads asset bundles through coroutines and returns a handle at once, which the
 * caller polls until IsDone. Each public call starts a process coroutine that waits until
 * m_currentLoading is null, claims it, runs the worker coroutine, waits for the handle's done flag
 * and then releases it, so jobs run one at a time in the order they win the lock. Load resolves a
 * name to a URL and rebuilds the bundle from decrypted wrapper contents. Download saves remote
 * bytes to persistent storage unless a stored file already matches the checksum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class AssetBundleManager : Singleton<AssetBundleManager>
{
    /// <summary>
    /// Only Load adds handles here; Download results are never tracked.
    /// </summary>
    private List<AssetBundleHandle> m_loadedAssetBundles;
    /// <summary>
    /// One-job lock: non-null while a process coroutine owns the worker.
    /// </summary>
    private AssetBundleHandle       m_currentLoading;

    protected AssetBundleManager()
    {
    }

    public void StopCurrentJob()
    {
        // Stopping every coroutine here also ends queued jobs, whose handles then never become
        // done; clearing the lock lets new requests start.
        StopAllCoroutines();
        m_currentLoading = null;
    }

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        m_loadedAssetBundles = new List<AssetBundleHandle>();
        m_currentLoading     = null;
    }

    /// <summary>
    /// AB リ
    /// </summary>
    /// <param name="abHandle">AB ハンドル</param>
    IEnumerator loadAssetBundle(AssetBundleHandle abHandle)
    {
        // Names with an http, https or file scheme are used as they are; anything else is a
        // relative path made into a file URL.
        string url = string.Empty;
        if (abHandle.Filename.Contains("http://")  ||
            abHandle.Filename.Contains("https://")  )
        {
            url = abHandle.Filename;
        }
        else if(abHandle.Filename.Contains("file://"))
        {
            url = abHandle.Filename;
        }
        else
        {
            string tryName = string.Empty;
            if(abHandle.Filename[0] != '/')
            {
                tryName = Application.persistentDataPath + "/" + abHandle.Filename;
            }
            else
            {
                tryName = Application.persistentDataPath + abHandle.Filename;
            }

            Debuger.Log("ABH : "+tryName);

            // A persistent copy, such as one Download wrote, wins; otherwise the streaming assets
            // path is used without checking it. Example: "ui/a.ab" becomes persistentDataPath +
            // "/ui/a.ab", else streamingAssetsPath + "/ui/a.ab".
            if(!File.Exists(tryName))
            {
                if(abHandle.Filename[0] != '/')
                {
                    tryName = Application.streamingAssetsPath + "/" + abHandle.Filename;
                }
                else
                {
                    tryName = Application.streamingAssetsPath + abHandle.Filename;
                }
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                if(!tryName.Contains("file:"))
                {
                    if(tryName[0] != '/')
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

                Debuger.Log("URL : "+url);
            }
            else
            {
                if(!tryName.Contains("file:"))
                {
                    if(tryName[0] != '/')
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

                Debuger.Log("URL : "+url);
            }
        }


        using (WWW www = new WWW(url))
        {
            yield return www;

            // Cleared first, so any failure leaves the handle done with a null Bundle.
            abHandle.Bundle = null;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debuger.Log("[ERROR] AssetBundle load failed. " + www.error.ToString());
                Debuger.Log("[ERROR] AB url: " + url);
            }
            else
            {
                // The wrapper must hold a TextAsset named like the file name part of Filename;
                // anything else is logged as a failure.
                Object           textObject = www.assetBundle != null ? www.assetBundle.Load(Path.GetFileName(abHandle.Filename), typeof(Object)) : null;
                TextAsset        textAsset  = textObject as TextAsset;
                if(textAsset != null)
                {
                    var              encryptedData = textAsset.bytes;
                    byte[]           decryptedData = null;
                    DataCheck        dc = new DataCheck();
                    dc.Initialize();
                    // The asset's bytes go through DataCheck.Out with the key and IV from
                    // Initialize, and the output is read as a whole asset bundle.
                    decryptedData = DataCheck.Out(encryptedData, dc.Key, dc.IV);

                    // The wrapper and everything loaded from it are released before the real
                    // bundle is built; only the decrypted array is used afterwards.
                    www.assetBundle.Unload(true);

                    AssetBundleCreateRequest abcr = AssetBundle.CreateFromMemory(decryptedData);
                    // The done flag is set only after this wait, so IsDone never shows while the
                    // bundle is still being built.
                    while (!abcr.isDone)
                    {
                        yield return null;
                    }
                    AssetBundle             bundle = abcr.assetBundle;

                    abHandle.Bundle = bundle;
                }
                else
                {
                    Debuger.LogError("[CERROR] AssetBundle load failed, no TextAsset, url: "+url);
                }
            }

            abHandle.SetDone(true);
            www.Dispose();
        }
    }

    /// <summary>
    /// AB 取得
    /// </summary>
    /// <param name="abHandle">AB ハンドル</param>
    IEnumerator downloadAssetBundle(AssetBundleHandle abHandle)
    {
        // Download never sets EnableCache, so its handles skip this wait.
        if(abHandle.EnableCache)
        {
            while (Caching.enabled && !Caching.ready)
            {
                yield return null;
            }
        }

        // A stored file whose checksum equals Crc counts as current: the handle finishes at once
        // with Progress 1 and no request.
        if(false == string.IsNullOrEmpty(abHandle.Crc))
        {
            string tryName = string.Empty;
            if(!string.IsNullOrEmpty(abHandle.Filename) && abHandle.Filename[0] != '/')
            {
                tryName = Application.persistentDataPath + "/" + abHandle.Filename;
            }
            else
            {
                tryName = Application.persistentDataPath + abHandle.Filename;
            }

            if(File.Exists(tryName))
            {
                string crc = Common.GetFileCheckSum(tryName);
                if(crc == abHandle.Crc)
                {
                    abHandle.Bundle = null;
                    abHandle.Progress = 1;
                    abHandle.SetDone(true);
                    yield break;
                }                
            }
        }

        if (false == string.IsNullOrEmpty(abHandle.Url))
        {
            // Any other non-empty URL is only logged, and the handle finishes with no Error; an
            // empty URL skips fetching.
            if(abHandle.Url.Contains("http://") ||
               abHandle.Url.Contains("https://"))
            {
                using (WWW iwww = new WWW(abHandle.Url))
                {
                    // Progress follows the request once per frame until it completes.
                    while(!iwww.isDone)
                    {
                        abHandle.Progress = iwww.progress;
                        yield return null;
                    }


                    // Error is set for network failures and for a failed write below.
                    if(!string.IsNullOrEmpty(iwww.error))
                    {
                        abHandle.Error = iwww.error;
                        Debuger.Log("[ERROR] AssetBundle download from internet failed. " + iwww.error.ToString());
                        Debuger.Log("        AB url: " + abHandle.Url);
                    }
                    else
                    {
                        string savename = string.Empty;
                        // Saved where the checksum check and loadAssetBundle look first, so a
                        // later Load of this Filename reads the download.
                        if(abHandle.Filename[0] != '/')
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
                            if(!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            
                            File.WriteAllBytes(savename, buf);
                        }
                        catch(System.Exception ex)
                        {
                            // A failed write is reported through Error just like a network
                            // failure.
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
        
        abHandle.Bundle = null;
        abHandle.SetDone(true);

        yield break;
    }

    IEnumerator loadProcess(AssetBundleHandle abHandle)
    {
        // リ数リ  loading リ AB ハ False
        while(m_currentLoading != null)
        {
            yield return null;
        }

        m_currentLoading = abHandle;
        StartCoroutine(loadAssetBundle(abHandle));

        // AB リ込
        while(false == abHandle.IsDone)
        {
            yield return null;
        }
        // Added even when no bundle was created, so failed handles stay listed until Unload.
        m_loadedAssetBundles.Add(abHandle);

        m_currentLoading = null;
    }

    IEnumerator downloadProcess(AssetBundleHandle abHandle)
    {
        // リ数リ  loading リ AB ハ False
        while(m_currentLoading != null)
        {
            yield return null;
        }

        m_currentLoading = abHandle;
        StartCoroutine(downloadAssetBundle(abHandle));

        // AB DL完了待ち
        while(false == abHandle.IsDone)
        {
            yield return null;
        }

        m_currentLoading = null;
    }

    /// <summary>
    /// AB リ呼ノトリ   リメイク動恢復
    /// </summary>
    /// <param name="fileName">AB リ名</param>
    /// <returns>作成リ AB</returns>
    public AssetBundleHandle Load(string fileName)
    {
        AssetBundleHandle handle = new AssetBundleHandle();
        
        handle.Filename = fileName;

        // IsDone turns true only after earlier queued jobs and this load finish.
        StartCoroutine(loadProcess(handle));
        
        return handle;
    }

    /// <summary>
    /// AB 解制道   フ兼終定義解制
    /// ハンドル機見直れ脅ngameObjects - これだけリメイク動恢復
    /// </summary>
    /// <param name="handle">AB ハンドル</param>
    /// <param name="unloadAllLoadedObjects">unloadAllLoadedObjects</param>
    public void Unload(AssetBundleHandle handle, bool unloadAllLoadedObjects)
    {
        // Remove does nothing for an untracked handle, such as one from Download, but the handle
        // is still reset.
        m_loadedAssetBundles.Remove(handle);

        handle.UnLoad(unloadAllLoadedObjects);

        return ;
    }

    /// <summary>
    /// AB ダオトリ
    /// </summary>
    /// <param name="url">url</param>
    public AssetBundleHandle Download(string url, string filename, string crc = "")
    {
        AssetBundleHandle handle = new AssetBundleHandle();

        handle.Filename = filename;
        handle.Url      = url;
        handle.Crc      = crc;
        
        // With the default empty crc the stored-file check is skipped, so an http or https URL is
        // always fetched.
        StartCoroutine(downloadProcess(handle));

        return handle;
    }

}
