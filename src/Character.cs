/*
 * Assembles a character's head from swappable parts: a body rig, a shared face base mesh, loose
 * face objects and helmets. initialize creates a parking root and two helper nodes, and
 * setCharBase must follow it to hang them off the rig's head bone. Every part that is shown gets
 * parented under that bone, and every part that is dropped is hidden and moved under the parking
 * root. setCurHelmetType sets a mode that changeFace, changeHead and removeHelmet read to decide
 * whether a face is drawn directly, copied into the face base, looked up by name in the rig, or
 * left hidden.
 */
using UnityEngine;
using System; 


public class Character : MonoBehaviour
{

#region member variables
	public enum CharacterPartType
	{
		PT_Face, 
		PT_Body, 
		PT_Helmet, 
	};
	
	//emisive color
    public Color m_FaceEmissive = new Color(0.15f, 0.15f, 0.15f);
   	public Color m_BodyEmissive = new Color(0.15f, 0.15f, 0.15f);
    public Color m_HelmetEmissive = new Color(0.15f, 0.15f, 0.15f);

	// dummy node which indicates head position 
	private GameObject m_faceNode = null;
	/// <summary>
	/// Head bone found by name in setCharBase; every visible face and helmet is parented here.
	/// </summary>
	private GameObject m_headNode = null;
	private GameObject m_faceBaseNode = null;
	
	// this is body
	private GameObject m_charBase = null;
	
	// this is face part
	private GameObject m_faceBase = null;
	
	// not used node. 
	private GameObject m_notUseNodeRoot = null;

	/// <summary>
	/// Face now shown, or the parked object whose mesh was copied into the face base; null when
	/// mode 1 finds no rig face or mode 2 hides it.
	/// </summary>
	private GameObject m_lastFace = null;
	private GameObject m_lastHead = null;

	// current helmet type : 0, 1 or 2
	private int m_curHelmetType = 0;
	
	// out character animation
	private Animation m_animation;
#endregion
#region member functions

	/// <summary>
	/// Only the three objects made in initialize are destroyed; parts parked under m_notUseNodeRoot
	/// go with it as its children, while the rig and face base are only released.
	/// </summary>
	void OnDestroy(){
		m_headNode = null;
		m_charBase = null;
		m_faceBase = null;
		UnityEngine.Object.Destroy(m_faceNode);
		UnityEngine.Object.Destroy(m_faceBaseNode);
		UnityEngine.Object.Destroy(m_notUseNodeRoot);
		m_lastFace = null;
		m_lastHead = null;
		m_animation = null;
	}
	
	/// <summary>
	/// Needs initialize first, as it reparents the nodes made there. The head bone is the first
	/// active transform whose name contains "bip01_head"; if none exists, the .gameObject access
	/// throws. Assigning parent keeps world pose, so m_faceNode's local rotation becomes whatever
	/// cancels the head's current rotation, and faces attached later copy it.
	/// </summary>
	public void setCharBase(GameObject _obj)
	{
		m_charBase = _obj; 
		m_headNode = deepfindTransfom(m_charBase,"bip01_head").gameObject; 
		m_faceNode.transform.parent = m_headNode.transform; 
		m_faceNode.transform.localPosition = Vector3.zero; 
		// With the parking root under the rig, a search of m_charBase that includes inactive
		// objects can still reach parked parts.
		m_notUseNodeRoot.transform.parent = m_charBase.transform; 
		m_faceBaseNode.transform.parent = m_headNode.transform; 
		m_faceBaseNode.transform.localRotation = m_faceNode.transform.localRotation;
	}
	
	/// <summary>
	/// Ignores null and any object named like the current base; the old base is hidden but stays
	/// where it is. The new base sits at a fixed offset from the head bone instead of at its origin
	/// like other parts.
	/// </summary>
	public void setFaceBase(GameObject _obj)
	{
		if (_obj == null)
		{
			return; 
		} 
	    if (m_faceBase != null) 
	    { 
		    if (_obj.name == m_faceBase.name)
    			return; 
	    	setDeepHide(m_faceBase,false); 
	    } 
	    m_faceBase = _obj; 
	    m_faceBase.transform.parent = m_headNode.transform; 
	    m_faceBase.transform.localRotation = m_faceBaseNode.transform.localRotation; 
	    m_faceBase.transform.localPosition = new Vector3(1.526825f,0.3099236f,0);

		
		SkinnedMeshRenderer pSMR = m_faceBase.GetComponentInChildren<SkinnedMeshRenderer>();
		if(pSMR)
			setEmissive(CharacterPartType.PT_Face,pSMR.sharedMaterial);


	}
	
	public GameObject getFaceBase() {
        return m_faceBase;
    }

	public void setAnimation(Animation _anim)
	{
		m_animation = _anim; 
	}
	
	/// <summary>
	/// Must run before setCharBase; the parking root's name carries the rect ID, e.g. 3 gives
	/// "Player3NotUse".
	/// </summary>
	public void initialize(int _rectID)
	{
		m_notUseNodeRoot = new GameObject("Player"+_rectID.ToString()+"NotUse");
		m_faceNode = new GameObject("faceDumyNode"); 
		m_faceBaseNode = new GameObject("faceBaseDumyNode"); 
	}

	/// <summary>
	/// Hides the previous face and face base, then places _obj by helmet mode. Mode 0 copies a
	/// skinned face's mesh and material into the face base when one exists, otherwise attaches _obj
	/// to the head. Mode 1 swaps _obj for the rig part named _sex+"10"+_faceName, and mode 2 hides
	/// _obj and shows no face.
	/// </summary>
	public void changeFace(GameObject _obj, string _sex, string _faceName)
	{
	    if (_obj == null)
	    { 
	        return; 
	    } 
		if(m_lastFace != null)
		{
			// The first letter of each name picks the clip: only a change of it restarts the
			// animation, "w" picks the w clip and any other letter the m clip. Both names need at
			// least one character.
			if(_obj.name.Substring(0,1) != m_lastFace.name.Substring(0,1) && m_animation != null)
			{
				string anmName = string.Empty;
				if(_obj.name.Substring(0,1) == "w")
				{
	                anmName = "w_anim300";
				}
				else
				{
                    anmName = "m_anim300";
				}
                if (m_animation[anmName])
                {
                    m_animation.CrossFade(anmName);
                    m_animation[anmName].wrapMode = WrapMode.PingPong;
                }
			}
		}

		if(m_lastFace)
		{
			setDeepHide(m_lastFace,false); 
			m_lastFace.transform.parent = m_notUseNodeRoot.transform; 
		}
		if(m_faceBase)
		{
			setDeepHide(m_faceBase,false); 
		}

	    // Activated first because GetComponentInChildren below skips inactive objects and would
	    // find no renderer.
	    setDeepHide(_obj,true);
		
		bool foundSM = false;
		if(_obj.GetComponentInChildren<SkinnedMeshRenderer>())
		{
	    	foundSM = true;
		}

		switch (m_curHelmetType)
	    { 
		    case 0: 

			    if (foundSM && m_faceBase != null) 
			    { 
				    setDeepHide(m_faceBase, true); 
				    SkinnedMeshRenderer t_Src = _obj.GetComponentInChildren<SkinnedMeshRenderer>(); 
				    SkinnedMeshRenderer t_Dst = m_faceBase.GetComponentInChildren<SkinnedMeshRenderer>(); 
	
				    // Shared assets are assigned, so the emission set next changes that material
				    // for every renderer using it.
				    t_Dst.sharedMaterial = t_Src.sharedMaterial; 
				    t_Dst.sharedMesh = t_Src.sharedMesh; 
	
				    setEmissive(CharacterPartType.PT_Face, t_Dst.sharedMaterial); 

				    setDeepHide(_obj,false); 
	                _obj.transform.parent = m_notUseNodeRoot.transform; 
			    } 
			    else 
			    { 
				    _obj.transform.parent = m_headNode.transform; 
				    _obj.transform.localPosition = Vector3.zero; 
		            _obj.transform.localRotation = m_faceNode.transform.localRotation;

					SkinnedMeshRenderer pSMR = _obj.GetComponentInChildren<SkinnedMeshRenderer>();
					if(pSMR)
						setEmissive(CharacterPartType.PT_Face, pSMR.sharedMaterial);
					
					Renderer pR = _obj.GetComponentInChildren<Renderer>();
					if(pR)
						setEmissive(CharacterPartType.PT_Face, pR.sharedMaterial);
			    } 
			    this.m_lastFace = _obj; 
			    break; 
		    case 1:
			    setDeepHide(_obj,false); 
			    _obj.transform.parent = m_notUseNodeRoot.transform; 
	
			    // Includes inactive objects, so a face parked earlier under the parking root can
			    // match; any name containing the built string counts.
			    var fface = deepfindTransfom(m_charBase, _sex+"10"+_faceName,true); 
	
			    if(fface != null) { 
				    setDeepHide(fface.gameObject, true); 
				    fface.parent = m_headNode.transform; 
				    fface.localRotation = m_faceNode.transform.localRotation; 
		            fface.localPosition = Vector3.zero;
				    this.m_lastFace = fface.gameObject; 
					
					SkinnedMeshRenderer pSMR = fface.GetComponentInChildren<SkinnedMeshRenderer>();
					if(pSMR)
						setEmissive(CharacterPartType.PT_Face, pSMR.sharedMaterial);
					
					Renderer pR = fface.GetComponentInChildren<Renderer>();
					if(pR)
						setEmissive(CharacterPartType.PT_Face, pR.sharedMaterial);
			    } 
			    else {
			    	this.m_lastFace = null;
				}
		    break;
			case 2:
                setDeepHide(_obj,false); 
                _obj.transform.parent = m_notUseNodeRoot.transform;
			break;
			// setCurHelmetType only stores 0, 1 or 2, so this branch is not taken.
			default:

			break; 
	    } 
	}

	/// <summary>
	/// Hides and parks the previous helmet, then attaches the new one with the face rotation and
	/// helmet emission. In mode 2 the face and face base are hidden too, so setCurHelmetType must
	/// be called first.
	/// </summary>
	public void changeHead(GameObject _obj)
	{
		if (_obj == null) 
        { 
            return; 
        }
		
		if (m_lastHead) 
		{ 
		    setDeepHide(m_lastHead,false); 
		    m_lastHead.transform.parent = m_notUseNodeRoot.transform;
		} 
		setDeepHide(_obj,true); 
		
		this.m_lastHead = _obj; 
		_obj.transform.parent = m_headNode.transform; 
		_obj.transform.localRotation = m_faceNode.transform.localRotation; 
		_obj.transform.localPosition = Vector3.zero;

		SkinnedMeshRenderer pSMR = _obj.GetComponentInChildren<SkinnedMeshRenderer>();
		if(pSMR)
			setEmissive(CharacterPartType.PT_Helmet, pSMR.sharedMaterial);
		
		MeshRenderer pMR = _obj.GetComponentInChildren<MeshRenderer>();
		if(pMR)
			setEmissive(CharacterPartType.PT_Helmet, pMR.sharedMaterial);
		

		if(m_curHelmetType == 2)
		{
			if(m_lastFace)
			{
				setDeepHide(m_lastFace,false); 
				m_lastFace.transform.parent = m_notUseNodeRoot.transform; 
				m_lastFace = null;
			}
			if(m_faceBase)
			{
				setDeepHide(m_faceBase,false); 
			}
		}

	}

	/// <summary>
    /// 脱下头盔
    /// </summary>
    public void removeHelmet(string _sex, string _faceName)
    {

        if (m_lastHead) {
            setDeepHide(m_lastHead,false); 
            m_lastHead.transform.parent = m_notUseNodeRoot.transform;
        }

        // Only the parking root is searched, inactive objects included; if nothing matches, only
        // the helmet comes off and the mode is still reset.
        var fface = deepfindTransfom(m_notUseNodeRoot, _sex + "00" + _faceName,true); 

        if (fface) {
            setDeepHide(fface.gameObject, true);

            // A skinned bare face is not shown itself: the face base is revealed with whatever
            // mesh it last received, and the face object and old face are hidden.
            if(fface.gameObject.GetComponentInChildren<SkinnedMeshRenderer>()){

                setDeepHide(m_faceBase, true);
                setDeepHide(fface.gameObject, false);
                if(m_lastFace)
                {
                    setDeepHide(m_lastFace,false);
                    m_lastFace.transform.parent = m_notUseNodeRoot.transform;
                }
            }
            else{
                // The type is reset before this call, so changeFace places the bare face.
                m_curHelmetType = 0;
                changeFace(fface.gameObject, _sex,_faceName);
            }
        }

        m_curHelmetType = 0;
    }

	public void keepOriginalFace(GameObject _obj)
	{
		_obj.transform.parent = m_notUseNodeRoot.transform; 
		setDeepHide(_obj,false); 
	}
	
	public void removeBack()
	{
	}

	/// <summary>
	/// Reads the second character: "0", "1" and "2" give those modes, and "none" or anything else
	/// gives 0, e.g. "x2abc" gives 2. Null leaves the mode unchanged; any other one-character name
	/// makes Substring throw.
	/// </summary>
	public void setCurHelmetType(string _obj)
	{
		if (_obj == null)
        {
            return;
        } 
        if (_obj == "none")
        { 
            m_curHelmetType = 0; 
            return;
        } 
        string _newName = _obj.Substring(1, 1);
        switch (_newName)
        {
            case "0":
                m_curHelmetType = 0; 
                break;
            case "1":
                m_curHelmetType = 1; 
                break;
            case "2":
                m_curHelmetType = 2; 
                break;
            default:
                m_curHelmetType = 0; 
                break;
        }
	}


    /// <summary>
    /// Callers pass shared materials, so every renderer using the material gets the new "_Emission"
    /// colour.
    /// </summary>
    public void setEmissive(CharacterPartType _t, Material _m)
    {
        switch (_t)
        {
            case CharacterPartType.PT_Face:
                _m.SetColor("_Emission", m_FaceEmissive);
                break;
            case CharacterPartType.PT_Body:
                _m.SetColor("_Emission", m_BodyEmissive);
                break;
            case CharacterPartType.PT_Helmet:
                _m.SetColor("_Emission", m_HelmetEmissive);
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Sets the active state of _o and every descendant, inactive ones included, so showing a part
	/// also reactivates children that were hidden one by one. Null is ignored.
	/// </summary>
	public void setDeepHide(GameObject _o,bool _enable)
	{
		if(_o != null){
			Transform[] _ts = _o.GetComponentsInChildren<Transform>(true); 
		    foreach(Transform _t in _ts) 
            { 
                _t.gameObject.SetActive(_enable);
			} 
		}
	}

    /// <summary>
    /// Returns the first transform, starting with _obj itself, whose name contains _name, or null
    /// when _obj is null or destroyed or nothing matches. Inactive objects count only when
    /// _includeInactive is set.
    /// </summary>
    private Transform deepfindTransfom(GameObject _obj, string _name, bool _includeInactive = false)
    { 
        if (!_obj) 
        { 
            return null; 
        } 
        Transform result = null; 
        Transform[] ts = _obj.GetComponentsInChildren<Transform>(_includeInactive); 
        
        foreach (Transform t in ts) 
        { 
            if (t.name.Contains(_name))
            {
                result = t; 
                break; 
            } 
            
        } 
        return result; 
    }
#endregion
}
