/*
 * Loads the male and female base character bundles and a back-part bundle. It clones each part
 * under this object's GameObject as a hidden template and indexes body, face and head parts by
 * sex, part and name. Animation clips are sorted into a per-sex grid of four groups, and one
 * cloned bone root is kept for each sex. Initialize is a coroutine and must run to completion
 * before any getter; IsInitiailize turns true at its end. Most collections are static, so every
 * instance shares them, and DeleteAll empties the part and animation stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton access gives callers one shared database; the static stores below outlive any single
/// instance.
/// </summary>
public class CharacterCustomizeDatabase : Singleton<CharacterCustomizeDatabase>
{
    /// <summary>
    /// Set to true only as the last step of Initialize, after both character bundles and the
    /// back-part bundle are processed.
    /// </summary>
    private bool m_is_initialize = false;
    /// <summary>
    /// Outer keys of m_charaDatabase.
    /// </summary>
    public static string FEMALE = "Female";
    public static string MALE = "Male";
    /// <summary>
    /// Inner keys of m_charaDatabase, also matched as substrings of child object names to pick a
    /// part's category.
    /// </summary>
    public static string BODY = "body";
    public static string FACE = "face";
    public static string HEAD = "head"; 
    public static string ATTACHMENT = "attachment";
    /// <summary>
    /// Name of the child whose clone becomes the per-sex bone root.
    /// </summary>
    protected static string ROOT_NAME = "bone_center";
    protected static string SKINNED_MESH_ROOT_NAME = "bip01_pelvis";
    /// <summary>
    /// Bundle file names, also matched as substrings of the instantiated object's name to decide
    /// which sex is being read.
    /// </summary>
    protected static string MALE_MESH_NAME = "m_base";
    protected static string FEMALE_MESH_NAME = "w_base";
    protected static string BACK_PART_MESH_NAME = "back_base";
    /// <summary>
    /// Parent of every hidden clone and bone root; assigned in Initialize, so DataBaseNode and
    /// AddToDatabase depend on that having run.
    /// </summary>
    UnityEngine.GameObject m_databaseNode;

    #region Data Record

    /// <summary>
    /// Sex, then part, then part name, mapped to a hidden clone; the SortedDictionary keeps names
    /// ordered so GetElement by index is stable.
    /// </summary>
    private static Dictionary<string, Dictionary<string, SortedDictionary<string, GameObject>>> m_charaDatabase =
        new Dictionary<string, Dictionary<string, SortedDictionary<string, GameObject>>>();
    /// <summary>
    /// Back part name mapped to a hidden object; never cleared, so entries persist across
    /// Initialize and DeleteAll.
    /// </summary>
    private static Dictionary<string, GameObject> m_backPartDataBase = new Dictionary<string, GameObject>();
    /// <summary>
    /// Bone names taken from the first body part that has a SkinnedMeshRenderer; filled only once
    /// because AddToDatabase checks for an empty list.
    /// </summary>
    private List<string> m_smrBonesName = new List<string>();    

    /// <summary>
    /// Indexed [sex][group]: index 0 holds female clips and 1 male, matching m_boneRoots; groups 0
    /// to 3 come from the digit after "w_anim" or "m_anim".
    /// </summary>
    private static List<List<List<AnimationClip>>> m_animDatabase = new List<List<List<AnimationClip>>>();
    /// <summary>
    /// Slot 0 female, slot 1 male; a slot stays null until that bundle has been read.
    /// </summary>
    private static GameObject[] m_boneRoots = new GameObject[2];
    #endregion

    /// <summary>
    /// Clearing first matters because the Add calls below throw on a key that already exists, so a
    /// second Initialize would otherwise fail.
    /// </summary>
    public IEnumerator Initialize()
    {
        m_charaDatabase.Clear();
        m_animDatabase.Clear();
        m_databaseNode = this.gameObject;

        // Build list which is need to load and create mesh at initialize.
        List<string> meshList = new List<string>();

        //Modify the path for mobile game if needed
        string androidPeroject = "";
        // Both branches leave the prefix empty, so the bundle paths are the same on every
        // platform.
        if (Application.platform == RuntimePlatform.Android)
        {
            androidPeroject = "";
        }
        else
        {
            androidPeroject = "";
        }

        // The male bundle is queued before the female one, so the bone-name list is taken from a
        // male body part when it has a SkinnedMeshRenderer.
        meshList.Add(androidPeroject + Common.GameDataModelPath + MALE_MESH_NAME + ".assetbundle");
        meshList.Add(androidPeroject + Common.GameDataModelPath + FEMALE_MESH_NAME + ".assetbundle");

        // The sex and part keys must exist before loading, since AddToDatabase silently drops any
        // part whose keys are missing.
        m_charaDatabase.Add(FEMALE, new Dictionary<string, SortedDictionary<string, GameObject>>());
        m_charaDatabase.Add(MALE, new Dictionary<string, SortedDictionary<string, GameObject>>());

        m_charaDatabase[FEMALE].Add(BODY, new SortedDictionary<string, GameObject>());
        m_charaDatabase[FEMALE].Add(FACE, new SortedDictionary<string, GameObject>());
        m_charaDatabase[FEMALE].Add(HEAD, new SortedDictionary<string, GameObject>());

        m_charaDatabase[MALE].Add(BODY, new SortedDictionary<string, GameObject>());
        m_charaDatabase[MALE].Add(FACE, new SortedDictionary<string, GameObject>());
        m_charaDatabase[MALE].Add(HEAD, new SortedDictionary<string, GameObject>());

        // Builds a 2 by 4 grid of empty clip lists so the fixed indices used below never go out of
        // range.
        for (int i = 0; i < 2; i++)
        {
            m_animDatabase.Add(new List<List<AnimationClip>>());
            for (int j = 0; j < 4; j++)
            {
                m_animDatabase[i].Add(new List<AnimationClip>());
            }
        }

        for (int i = 0; i < meshList.Count; i++)
        {
            string mesh_name = meshList[i];

            // Polls once per frame until the bundle handle reports done, keeping the main thread
            // free while loading.
            AssetBundleHandle abh = Singleton<AssetBundleManager>.Instance.Load(mesh_name);
            while (!abh.IsDone)
            {
                yield return null;
            }

            GameObject go = GameObject.Instantiate(abh.Bundle.mainAsset) as GameObject;
            // Stops the template's animation so the temporary instance does not play while its
            // parts and clips are read.
            go.animation.Stop();

            // The bone root is cloned because the instantiated model is destroyed at the end of
            // this iteration.
            GameObject boneRoot = GameObject.Instantiate(go.transform.FindChild(ROOT_NAME).gameObject) as GameObject;
            // Unity appends "(Clone)" to instantiated names, for example "bone_center(Clone)"
            // becomes "bone_center".
            boneRoot.name = boneRoot.name.Replace("(Clone)", string.Empty);
            boneRoot.transform.parent = m_databaseNode.transform;

            if (go.name.Contains(FEMALE_MESH_NAME))
            {
                m_boneRoots[0] = boneRoot;
                // Children are tested for body, then head, then face; a name containing several of
                // these goes to the first match, and one with none is skipped.
                foreach (Transform t in go.transform)
                {
                    if (t.name.Contains(BODY))
                    {
                        AddToDatabase(FEMALE, BODY, t.name, t);
                    }
                    else if (t.name.Contains(HEAD))
                    {
                        AddToDatabase(FEMALE, HEAD, t.name, t);
                    }
                    else if (t.name.Contains(FACE))
                    {

                        AddToDatabase(FEMALE, FACE, t.name, t);
                    }
                }

                // Copy animation.
                foreach (AnimationState anims in go.animation)
                {
                    // Sets looping on the clip itself, so it applies wherever that clip is later
                    // played.
                    if (anims.name.Contains("anim300"))
                    {
                        anims.clip.wrapMode = WrapMode.Loop;
                    }

                    // Matching is by substring in order, so "w_anim25" lands in group 2 and
                    // "w_anim10" in group 1; clips matching no group are not stored.
                    if (anims.name.Contains("w_anim0"))
                    {
                        m_animDatabase[0][0].Add(go.animation[anims.name].clip);
                    }
                    else if (anims.name.Contains("w_anim1"))
                    {
                        m_animDatabase[0][1].Add(go.animation[anims.name].clip);
                    }
                    else if (anims.name.Contains("w_anim2"))
                    {
                        m_animDatabase[0][2].Add(go.animation[anims.name].clip);
                    }
                    else if (anims.name.Contains("w_anim3"))
                    {
                        m_animDatabase[0][3].Add(go.animation[anims.name].clip);
                    }
                }
            }
            else if (go.name.Contains(MALE_MESH_NAME))
            {
                m_boneRoots[1] = boneRoot;
                foreach (Transform t in go.transform)
                {
                    if (t.name.Contains(BODY))
                    {
                        AddToDatabase(MALE, BODY, t.name, t);
                    }
                    else if (t.name.Contains(HEAD))
                    {
                        AddToDatabase(MALE, HEAD, t.name, t);
                    }
                    else if (t.name.Contains(FACE))
                    {
                        AddToDatabase(MALE, FACE, t.name, t);
                    }
                }

                // Copy animation.
                foreach (AnimationState anims in go.animation)
                {
                    if (anims.name.Contains("anim300"))
                    {
                        anims.clip.wrapMode = WrapMode.Loop;
                    }

                    if (anims.name.Contains("m_anim0"))
                    {
                        m_animDatabase[1][0].Add(go.animation[anims.name].clip);
                    }
                    else if (anims.name.Contains("m_anim1"))
                    {
                        m_animDatabase[1][1].Add(go.animation[anims.name].clip);
                    }
                    else if (anims.name.Contains("m_anim2"))
                    {
                        m_animDatabase[1][2].Add(go.animation[anims.name].clip);
                    }
                    else if (anims.name.Contains("m_anim3"))
                    {
                        m_animDatabase[1][3].Add(go.animation[anims.name].clip);
                    }

                }
            }

            // The model is hidden and then destroyed once its parts and bone root have been cloned
            // out; the stored clones and clips stay.
            go.SetActive(false);
            GameObject.Destroy(go);
            abh.UnLoad(false);

        }

        // Load back parts from bundle

        #region Back Part
        string meshPath = Common.GameDataModelPath + BACK_PART_MESH_NAME + ".assetbundle";

        // The back-part bundle is read only after both character bundles are done.
        AssetBundleHandle abh2 = Singleton<AssetBundleManager>.Instance.Load(meshPath);
        while (!abh2.IsDone)
        {
            yield return null;
        }

        GameObject backPart = GameObject.Instantiate(abh2.Bundle.mainAsset) as GameObject;
        foreach (Transform t in backPart.transform)
        {
            // Each child of the back-part model becomes a hidden clone under the database node;
            // when two children share a name, the first one is kept.
            GameObject go = GameObject.Instantiate(t.gameObject) as GameObject;
            go.transform.parent = m_databaseNode.transform;
            go.name = go.name.Replace("(Clone)", string.Empty);
            Common.ShowHideModel(go, false);
            if (!m_backPartDataBase.ContainsKey(t.name))
            {
                m_backPartDataBase.Add(go.name, go);
            }
        }

        backPart.SetActive(false);
        GameObject.Destroy(backPart);
        abh2.UnLoad(false);

        #endregion
        m_is_initialize = true;
        if (m_is_initialize)
        {

            Debuger.Log(this.GetType().Name + " has initializing successfully.");
        }
    }
    
    /// <summary>
    /// Repeats one iteration of Initialize's bundle loop for a single bundle, without setting loop
    /// mode on "anim300" clips; it needs the dictionaries, animation grid and node set up by
    /// Initialize first.
    /// </summary>
    private IEnumerator CreateCharacterMesh(string mesh_name)
    {   
        AssetBundleHandle abh = Singleton<AssetBundleManager>.Instance.Load(mesh_name);
        while (!abh.IsDone)
        {
            yield return null;
        }

        GameObject go = GameObject.Instantiate(abh.Bundle.mainAsset) as GameObject;
        go.animation.Stop();

        GameObject boneRoot = GameObject.Instantiate(go.transform.FindChild(ROOT_NAME).gameObject) as GameObject;
        boneRoot.name = boneRoot.name.Replace("(Clone)", string.Empty);
        boneRoot.transform.parent = m_databaseNode.transform;               

        if (go.name.Contains(FEMALE_MESH_NAME))
        {
            m_boneRoots[0] = boneRoot;
            foreach (Transform t in go.transform)
            {
                if (t.name.Contains(BODY))
                {
                    AddToDatabase(FEMALE, BODY, t.name, t);
                }                                
                else if (t.name.Contains(HEAD))
                {
                    AddToDatabase(FEMALE, HEAD, t.name, t);
                }
                else if (t.name.Contains(FACE))
                {
                    
                    AddToDatabase(FEMALE, FACE, t.name, t);
                }
            }

            // Copy animation.
            foreach (AnimationState anims in go.animation)
            {                
                if (anims.name.Contains("w_anim0"))
                {
                    m_animDatabase[0][0].Add(go.animation[anims.name].clip);
                }
                else if (anims.name.Contains("w_anim1"))
                {
                    m_animDatabase[0][1].Add(go.animation[anims.name].clip);
                }
                else if (anims.name.Contains("w_anim2"))
                {
                    m_animDatabase[0][2].Add(go.animation[anims.name].clip);
                }
                else if (anims.name.Contains("w_anim3"))
                {
                    m_animDatabase[0][3].Add(go.animation[anims.name].clip);
                }                
            }            
        }
        else if (go.name.Contains(MALE_MESH_NAME))
        {
            m_boneRoots[1] = boneRoot;
            foreach (Transform t in go.transform)
            {
                if (t.name.Contains(BODY))
                {
                    AddToDatabase(MALE, BODY, t.name, t);
                }                                
                else if (t.name.Contains(HEAD))
                {
                    AddToDatabase(MALE, HEAD, t.name, t);
                }
                else if (t.name.Contains(FACE))
                {
                    AddToDatabase(MALE, FACE, t.name, t);
                }
            }

            // Copy animation.
            foreach (AnimationState anims in go.animation)
            {                
                if (anims.name.Contains("m_anim0"))
                {
                    m_animDatabase[1][0].Add(go.animation[anims.name].clip);
                }
                else if (anims.name.Contains("m_anim1"))
                {
                    m_animDatabase[1][1].Add(go.animation[anims.name].clip);
                }
                else if (anims.name.Contains("m_anim2"))
                {
                    m_animDatabase[1][2].Add(go.animation[anims.name].clip);
                }
                else if (anims.name.Contains("m_anim3"))
                {
                    m_animDatabase[1][3].Add(go.animation[anims.name].clip);
                }
                
            }
        }

        
        go.SetActive(false);
        GameObject.Destroy(go); 
        abh.UnLoad(false);
    }

    /// <summary>
    /// Loads the back-part bundle and places a hidden clone of each child under the database node,
    /// keyed by name, and then destroys the temporary model.
    /// </summary>
    private IEnumerator CreateBackPart()
    {
        string meshPath = Common.GameDataModelPath + BACK_PART_MESH_NAME + ".assetbundle";

        AssetBundleHandle abh = Singleton<AssetBundleManager>.Instance.Load(meshPath);
        while (!abh.IsDone)
        {
            yield return null;
        }

        GameObject backPart = GameObject.Instantiate(abh.Bundle.mainAsset) as GameObject;
        foreach (Transform t in backPart.transform)
        {
            GameObject go = GameObject.Instantiate(t.gameObject) as GameObject;
            go.transform.parent = m_databaseNode.transform;
            go.name = go.name.Replace("(Clone)", string.Empty);
            Common.ShowHideModel(go, false);
            if (!m_backPartDataBase.ContainsKey(t.name))
            {
                m_backPartDataBase.Add(t.name, t.gameObject);
            }
        }

        backPart.SetActive(false);
        GameObject.Destroy(backPart);
        abh.UnLoad(false);
    }

    /// <summary>
    /// Appends names in the order of the renderer's bones array, so indices line up with that
    /// array.
    /// </summary>
    private void RecordSmrBone(SkinnedMeshRenderer smr)
    {
        foreach (Transform t in smr.bones)
        {
            m_smrBonesName.Add(t.name);
        }
    }

    /// <summary>
    /// Clones the part under the database node and hides it; when a part name already exists, the
    /// first entry stays in the dictionary.
    /// </summary>
    private void AddToDatabase(string sex, string part, string part_name, Transform t)
    {
        if (part == BODY && m_smrBonesName.Count == 0)
        {
            SkinnedMeshRenderer smr = t.gameObject.GetComponent<SkinnedMeshRenderer>();
            if (smr != null)
            {
                RecordSmrBone(smr);
            }
        }

        if (m_charaDatabase.ContainsKey(sex))
        {
            if (m_charaDatabase[sex].ContainsKey(part))
            {
                GameObject go = GameObject.Instantiate(t.gameObject) as GameObject;
                go.transform.parent = m_databaseNode.transform;
                go.name = go.name.Replace("(Clone)", string.Empty);
                Common.ShowHideModel(go, false);
                if (!m_charaDatabase[sex][part].ContainsKey(part_name))
                {
                    m_charaDatabase[sex][part].Add(part_name, go);
                }
            }
        }
    }

    public GameObject GetCharacter(string face_name, string body_name, string head_name, string attachment_name)
    {
        return null;
    }

    /// <summary>
    /// Throws KeyNotFoundException when the sex, part or name is not present.
    /// </summary>
    public GameObject GetElement(string sex ,string part, string part_name)
    {
        return m_charaDatabase[sex][part][part_name];
    }

    /// <summary>
    /// Copies the values in sorted key order, so with keys "body01", "body02" and "body10", index 2
    /// returns the "body10" clone; an index outside the range throws.
    /// </summary>
    public GameObject GetElement(string sex, string part, int index)
    {
        int count = (int)m_charaDatabase[sex][part].Count;
        GameObject[] temp = new GameObject[count];
        m_charaDatabase[sex][part].Values.CopyTo(temp, 0);

        return temp[index];      
    }

    public GameObject GetPartElement(string part_name)
    {
        return m_backPartDataBase[part_name];
    }
    /// <summary>
    /// The enum values are used directly as list indices, so sex must map to 0 or 1 and type to 0
    /// to 3; index selects a clip within that group.
    /// </summary>
    public AnimationClip GetAnimation(ModelGraphicsHandler.CharaSex sex, AnimationCtrl.AnimationType type ,int index)
    {
        return m_animDatabase[(int)sex][(int)type][index];
    }

    public int GetCount(string sex ,string part)
    {
        return m_charaDatabase[sex][part].Count;
    }

    /// <summary>
    /// Returns the number of sexes: 2 after Initialize and 0 after DeleteAll.
    /// </summary>
    public int GetAnimCount()
    {
        return m_animDatabase.Count;
    }
    public int GetAnimCount(ModelGraphicsHandler.CharaSex sex)
    {
        return m_animDatabase[(int)sex].Count;
    }

    public int GetAnimCount(ModelGraphicsHandler.CharaSex sex, AnimationCtrl.AnimationType animType)
    {
        return m_animDatabase[(int)sex][(int)animType].Count;
    }

    /// <summary>
    /// Only the part and animation stores are emptied; hidden clones, back parts, bone roots, bone
    /// names and the initialize flag remain, and indexed getters throw until Initialize runs again.
    /// </summary>
    public void DeleteAll()
    {
        m_charaDatabase.Clear();
        m_animDatabase.Clear();
    }

    #region Get Function

    /// <summary>
    /// Returns the live static dictionary, so any change a caller makes affects every user of the
    /// database.
    /// </summary>
    public Dictionary<string, Dictionary<string, SortedDictionary<string, GameObject>>> CharacterDatabase
    {
        get { return m_charaDatabase; }
    }

    public List<List<List<AnimationClip>>> CharacterAnimData
    {
        get { return m_animDatabase; }
    }

    /// <summary>
    /// Returns the shared array itself; slot 0 is female and slot 1 male.
    /// </summary>
    public GameObject[] BoneRoot
    {
        get { return m_boneRoots; }
    }

    public List<string> SmrBoneRecord
    {
        get { return m_smrBonesName; }
    }

    /// <summary>
    /// Throws if read before Initialize has assigned the node.
    /// </summary>
    public Transform DataBaseNode
    {
        get { return m_databaseNode.transform; }
    }
    public bool IsInitiailize
    {
        get { return m_is_initialize; }
    }
    #endregion Get Function
}
