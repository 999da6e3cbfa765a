/*
 * Builds the in-race models for player, ghost replay and NPC riders, each a rider seated on a
 * motorcycle under a fixed transform chain; street cars only get their type set. Initialize must
 * finish first: it creates the character and motorcycle generators and caches the NPC table.
 * GenerateModel then attaches a ModelGraphicsHandler to the target node and runs one builder
 * coroutine. Each builder calls initHierarchy, loads the rider and motorcycle, seats the rider,
 * hangs the motorcycle under the flip node, adds effects, and finishes with gameUpdate, which
 * realigns the chain to the tires. The hierarchy nodes and the handler are fields that each new
 * generation overwrites, and isComplete lets callers poll for the end of a build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// load and generate game model
/// include rider,motorcycle,NPC...etc
/// </summary>
public class ModelGenerator : Singleton<ModelGenerator>
{
	/// <summary>
	/// This parameter control the position of flip node,
	/// If character can not standing normally,
	/// try to ajust this variable.
	/// </summary>
	public float flipNodeOffset = 0.7f;
	
	private NPCConfig m_npc_config = null;
	private CharacterGenerator m_character_geneator = null;
	private MotorCycleGenerator m_motorcycle_generator = null;
	/// <summary>
	/// Node the most recent model was built under; GeneateNPC, GeneateGhost and GeneatePlayer set
	/// it after initHierarchy.
	/// </summary>
	private GameObject m_node = null;
	/// <summary>
	/// m_root through m_flip form the chain initHierarchy creates: root &gt; rise &gt; drift &gt;
	/// motor &gt; flipNode, plus drift_shadow under root and bTireSkid under drift.
	/// </summary>
	private GameObject m_root = null;
	private GameObject m_rise = null;
	private GameObject m_drift = null;
	private GameObject m_drift_shadow = null;
	private GameObject m_motor = null;
	private GameObject m_bTireSkidNode = null;
	private GameObject m_flip = null;
	private GameObject m_fakeShadow = null;
	private GameObject m_fakeShadowMesh = null;
	private GameObject m_spark = null;
	private GameObject m_bSkid = null;
	/// <summary>
	/// Particle emitter of the spark effect; CreateMotorEffects switches it off and hands it to the
	/// handler.
	/// </summary>
	private ParticleEmitter m_sparkEmit = null;
	private GameObject m_brakeLight = null;
	private GameObject m_motorEffect = null;
	private GameObject m_headUpSignDumy = null;
	/// <summary>
	/// Animation component on m_root that setupBeeCharAnime creates and loads with the "beechar"
	/// clip.
	/// </summary>
	private Animation m_motoAnimation = null;
	
	/// <summary>
	/// Handler of the model currently being built; GenerateModel replaces it each call, and
	/// initHierarchy and CreateMotorEffects write into it.
	/// </summary>
	private ModelGraphicsHandler m_modelGraphicsHandler = null;
	
	/// <summary>
	/// Rows read by loadFile and searched by getPlayerAssetName.
	/// </summary>
	private CSVLoader m_playerAssetNames = new CSVLoader();
	
	private PartType m_curPartType;
	
	/// <summary>
	/// Cleared at the start of GenerateModel and ChangeMotorCycle and set when they end, so other
	/// code can poll it across frames.
	/// </summary>
	public bool isComplete = false;
	
	private int m_rectID;
	
    /// <summary>
    /// Swaps the shader of every skinned and plain mesh renderer under node to a ghost shader.
    /// Using rend.material gives each renderer its own material instance in Unity, so shared
    /// material assets are not changed, and only that first material of a renderer is touched. A
    /// material named "moto_shell_red" gets the motorcycle shader, while "moto_body" lacks "shell"
    /// and gets the character shader.
    /// </summary>
    private void beGhost(GameObject node)
    {	
        Shader characterShader = (Shader)Resources.Load("Shaders/SR_character_vertexlit_ghost");
        Shader motoShader	   = (Shader)Resources.Load("Shaders/SR_moto_Reflect_Glossy_ghost");
        
        SkinnedMeshRenderer[] renders = node.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach(SkinnedMeshRenderer rend in renders)
        {
            if(rend.material.name.Contains("moto") && rend.material.name.Contains("shell"))
            {
                rend.material.shader = motoShader;
            }
            else
            {
                rend.material.shader = characterShader;
            }
        }
		
        // Same rule for plain MeshRenderers, which the SkinnedMeshRenderer search above does not
        // return.
        MeshRenderer[] mr = node.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer rend in mr)
        {
            if(rend.material.name.Contains("moto") && rend.material.name.Contains("shell"))
            {
                rend.material.shader = motoShader;
            }
            else
            {
                rend.material.shader = characterShader;
            }
        }
		
    }

    public int RectID {
        get { return m_rectID; }
        set { m_rectID = value; }
    }

    public GameObject Node
    {
        get{ return m_node; }
        set{ m_node = value;}
    }

    public CharacterGenerator CG
    {
        get{ return m_character_geneator;}
    }

    /// <summary>
    /// Adds both generators as components on this object, then waits on the character generator's
    /// asset load before initializing the motorcycle generator synchronously. The NPC table is
    /// cached last for GeneateNPC. Any GenerateModel call before this finishes would use null
    /// generators.
    /// </summary>
    public IEnumerator Initialize ()
    {
        m_character_geneator = gameObject.AddComponent <CharacterGenerator>();
        m_motorcycle_generator = gameObject.AddComponent <MotorCycleGenerator>();
		// load assets of character
        yield return StartCoroutine(m_character_geneator.Initilize());
        
        m_motorcycle_generator.Initialize();
        
        m_npc_config = SingletonClass<GameConfig>.GetSingleton().NPC;
    }

    public void LoadModel (int rectID)
    {
        
    }

    /// <summary>
    /// rectID is a 1-based slot: ghost mode reads ghostHeaderDataURLs[rectID-1], so slot 1 maps to
    /// the first URL.
    /// </summary>
    public IEnumerator GenerateModel(int rectID, int riderID, GameObject node, ObjInitData objData)
    {
        string objType = objData.m_type;
               
        isComplete = false;
        m_rectID = rectID;
        m_modelGraphicsHandler = node.AddComponent <ModelGraphicsHandler>();
        m_modelGraphicsHandler.RectID = rectID;
        m_modelGraphicsHandler.RiderID = riderID;
        // Set before the switch because GeneatePlayer reads IsFemale to choose the sex strings;
        // GeneateGhost and GeneateNPC overwrite it from their own data.
        m_modelGraphicsHandler.IsFemale = SingletonClass<GameConfig>.Singleton.Plaza.GetRider(riderID).isFemale;

        string ghost_path = string.Empty;
        // The ghost file name is the last segment of the slot's header URL. A URL whose path ends
        // in /data/g1.bin yields "g1.bin", which is appended to Common.GhostDownloadDataPath.
        if(SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs.Count > 0 && 
           objType == "Ghost")
        {
            Uri lv2_header_dl_url = new Uri(SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs[rectID-1]);
            ghost_path = lv2_header_dl_url.Segments[lv2_header_dl_url.Segments.Length-1];
        }
        
        switch (objType)
        {
        case "Player":
            {   
				m_modelGraphicsHandler.Type = ModelGraphicsHandler.CharaType.PLAYER;
                yield return StartCoroutine(GeneatePlayer(node));
                int SuitIdx = SingletonClass<PlayerData2>.Singleton.CurSuit;
                // Turns on the rider max-level effect when the current suit's level is at least
                // MaxLv - 1 and MaxLv is positive. With MaxLv 5, levels 4 and up show it; with
                // MaxLv 0 it never shows.
                Singleton<ModelGenerator>.Instance.CG.ShowRiderMaxLvEffect(SingletonClass<PlayerData2>.Singleton.SuitsLv[SuitIdx] >= SingletonClass<GameConfig>.Singleton.Plaza.suits[SuitIdx].MaxLv - 1
                    && SingletonClass<GameConfig>.Singleton.Plaza.suits[SuitIdx].MaxLv > 0);
            }
            break;
        case "Ghost":
            {      
				m_modelGraphicsHandler.Type = ModelGraphicsHandler.CharaType.GHOST;
                yield return StartCoroutine(GeneateGhost(node, Common.GhostDownloadDataPath + ghost_path, rectID));
            }
            break;
        case "NPCMotor":
            {
				m_modelGraphicsHandler.Type = ModelGraphicsHandler.CharaType.NPC;
                yield return StartCoroutine(GeneateNPC(node, objData.m_name));
            }
            break;
        // Street cars only get their type here; no model is built for them.
        case "NPCCar":
            {
				m_modelGraphicsHandler.Type = ModelGraphicsHandler.CharaType.STRRET_CAR;
            }
            break;
        default:
            break;
        }
		
		// Set even when the builder ended early, such as on a missing ghost file or an unknown NPC
		// name, so a poller sees completion rather than waiting forever.
		isComplete = true;
    }
    
    string GetMotorName(int rectID)
    {
    	return string.Empty;
    }
    
    /// <summary>
    /// Starts the character swap without waiting; the caller gets no completion signal and
    /// isComplete is not changed.
    /// </summary>
    public void ChangeCharacter(GameObject go, int rectID, int riderID)
    {
        StartCoroutine(m_character_geneator.ChangeCharacter(go, rectID, riderID));
    }

    public void ChangeCharacterSuit(GameObject go, int rectID, int suitID)
    {
        StartCoroutine(m_character_geneator.ChangeCharacterSuit(go, rectID, suitID));
    }

    /// <summary>
    /// Swaps the motorcycle under an already built model in go while keeping the rider, position
    /// and scale. The names are compared after removing the "(Clone)" suffix that Unity adds to
    /// instantiated objects, so choosing the bike already shown ends at once. The motorcycle's name
    /// comes from region[curMotor] of the vehicle config.
    /// </summary>
    public IEnumerator ChangeMotorCycle(GameObject go, int curMotor)
    {
		string name = SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[curMotor].vehicleName;
		isComplete = false;
		ModelGraphicsHandler mgh = go.GetComponent <ModelGraphicsHandler>();
		if(mgh == null)
		{
			Debuger.LogError("[ChangeMotorCycle] ModelGraphicsHandler is null");
			yield break;
		}
		
		Debuger.Log("[Motor name] : " + mgh.MotorNode.name);
		
		if(mgh.MotorNode.name.Replace("(Clone)", string.Empty) == name)
		{
			isComplete = true;
			yield break;
		}
		
		// Moves the rider up to the motorcycle's parent first, so it is no longer under the node
		// handed to GeneateMotorcycle.
		Transform motorParent = mgh.MotorNode.transform.parent;
		mgh.RidderNode.transform.parent = motorParent;

		// The old motorcycle's local position and scale are saved here and put back on the new one
		// below, so it takes the same place in the chain.
		Vector3 tempPos = mgh.MotorNode.transform.localPosition;
		Vector3 tempScale = mgh.MotorNode.transform.localScale;
        yield return StartCoroutine(m_motorcycle_generator.GeneateMotorcycle(mgh.MotorNode, name, 0, 0));
		// Keeps waiting until the generator itself reports completion, covering loading that goes
		// on after its coroutine returns.
		while(!m_motorcycle_generator.IsLoadComplete)
		{
			yield return null;
		}
		
		mgh.MotorNode = m_motorcycle_generator.MotorNode;
		mgh.MotorNode.transform.parent = motorParent;
		SetPlayerToMotorSeat(mgh.RidderNode.transform, m_motorcycle_generator.SeatNode.transform);
		
		// Seating changes only position, so both rotations are reset here.
		mgh.MotorNode.transform.localRotation = Quaternion.identity;
		mgh.RidderNode.transform.localRotation = Quaternion.identity;
		
		mgh.MotorNode.transform.localScale = tempScale;
		mgh.MotorNode.transform.localPosition = tempPos;
		
		// m_fakeShadowMesh and m_modelGraphicsHandler are the ones from the last model generated.
		m_fakeShadowMesh.transform.localScale =	SingletonClass<GameConfig>.Singleton.
				Plaza.vehicleStuffs.region[curMotor].shadowScale;
        m_modelGraphicsHandler.showMaxLevelEffect(curMotor);
		isComplete = true;
    }
    
    /// <summary>
    /// Parents player under seat at local origin; rotation is left as it was and callers reset it.
    /// </summary>
    private void SetPlayerToMotorSeat(Transform player, Transform seat)
    {
        player.parent = seat;
        player.localPosition = Vector3.zero;
        player.transform.localPosition = Vector3.zero;
    }
    
    /// <summary>
    /// Loads a vehicle with no rider, marks the handler as a truck with a male rider, and places
    /// the vehicle at the origin of m_motor when that node exists.
    /// </summary>
    IEnumerator GeneateJohnson(GameObject node, string truckName)
    {
        yield return StartCoroutine(m_motorcycle_generator.GeneateMotorcycle(null, truckName, 0));
        
        m_modelGraphicsHandler.MotorNode = m_motorcycle_generator.MotorNode;
        m_modelGraphicsHandler.RidderNode = null;
        m_modelGraphicsHandler.BTireSkidNode = m_bTireSkidNode;
        m_modelGraphicsHandler.MotorRoot = m_root;
        m_modelGraphicsHandler.RidderNode = null;
        m_modelGraphicsHandler.IsFemale = false;
		m_modelGraphicsHandler.IsTruck = true;
		
        if(m_motor != null)
        {
            m_motorcycle_generator.MotorNode.transform.parent = m_motor.transform;
            m_motorcycle_generator.MotorNode.transform.localPosition = Vector3.zero;
            m_motorcycle_generator.MotorNode.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Builds an NPC rider from the NPC config entry whose npcName matches; a linear scan takes the
    /// first match, and its index becomes NpcID. An empty or unknown name ends the coroutine after
    /// initHierarchy, leaving an empty chain under node. A found entry waits for the asset bundle,
    /// prepares the rider's animation, loads the motorcycle named in the entry, tints it, and seats
    /// the rider.
    /// </summary>
    public IEnumerator GeneateNPC(GameObject node, string npcName)
    {
        string filename = string.Empty;
        NPCConfig.NPC npcData = null;

        initHierarchy();
        m_root.transform.parent = node.transform;
        m_root.transform.localPosition = Vector3.zero;
        m_root.transform.localRotation = Quaternion.identity;
        m_node = node;
        for (int i=0; i<m_npc_config.npc.Length; i++)
        {
            if ( npcName == m_npc_config.npc[i].npcName )
            {
                npcData = m_npc_config.npc[i];
                filename = Common.GameDataModelPath + npcData.npcFileName+".assetbundle";
                m_modelGraphicsHandler.NpcID = i;
                break;
            }
        }
        if ( npcName == string.Empty || filename == string.Empty || npcData == null)
        {
            yield break;
        }

		// Polls the bundle handle once per frame until loading ends, whether or not a bundle was
		// produced.
		AssetBundleHandle abh = Singleton<AssetBundleManager>.Instance.Load(filename);
        while(!abh.IsDone)
        {
            yield return null;
        }
        
        m_modelGraphicsHandler.IsLoli = npcData.isLoli;
		m_modelGraphicsHandler.IsTruck = npcData.isTruck;
        
        // Without the NPC's bundle (absent on this device) the rider is an empty node.
        bool hasBundle = abh.Bundle != null;
        UnityEngine.GameObject character = hasBundle ? (UnityEngine.GameObject)GameObject.Instantiate(abh.Bundle.mainAsset) : new GameObject(npcData.npcFileName);
        if (!hasBundle) new GameObject("bone_center").transform.parent = character.transform;
        // Trucks get no Animation; every other NPC gets one, added if the prefab lacks it.
        Animation anim = character.GetComponent<Animation>();
        if (anim == null && npcData.isTruck == false)
            anim = character.AddComponent<Animation>();
        if (npcData.isTruck == false)
        {
            // Male and female riders get every clip for their sex before the idle clip plays; the
            // other branch plays x_anim023 without adding clips, so that clip must already be on
            // the instantiated prefab.
            if (npcData.isLoli == false)
            {
                if ( npcData.isFemale == false)
                {
                    setupAnimation( anim , Sex.MALE );
                    anim.Play( "m_anim020" );
                }
                else
                {
                    setupAnimation( anim , Sex.FEMALE );
                    anim.Play( "w_anim020" );
                }
            }
            else
            {
                anim.Play( "x_anim023" );
            }
        }

		// Unloading with false frees the bundle but keeps the objects already instantiated from
		// it.
		if (hasBundle) abh.UnLoad(false);

        yield return StartCoroutine(m_motorcycle_generator.GeneateMotorcycle(null, npcData.motorName, 0));
        
        m_modelGraphicsHandler.MotorNode = m_motorcycle_generator.MotorNode;
        m_modelGraphicsHandler.RidderNode = m_character_geneator.CharacterNode;
        m_modelGraphicsHandler.BTireSkidNode = m_bTireSkidNode;
        m_modelGraphicsHandler.MotorRoot = m_root;
        m_modelGraphicsHandler.IsBoss = npcData.isBoss;
        // Replaces the character generator's node set two lines up with this NPC's own rider.
        m_modelGraphicsHandler.RidderNode = character;
        m_modelGraphicsHandler.IsFemale = npcData.isFemale;
        m_modelGraphicsHandler.ChangeMotorColor(npcData.motorColor, "_Color");
        
        // Every non-boss NPC is flagged IsRoro.
        if (m_modelGraphicsHandler.IsBoss == false )
        {
            m_modelGraphicsHandler.IsRoro = true;
        }

        if(m_motor != null)
        {
            m_motorcycle_generator.MotorNode.transform.parent = m_motor.transform;
            m_motorcycle_generator.MotorNode.transform.localPosition = Vector3.zero;
            m_motorcycle_generator.MotorNode.transform.localRotation = Quaternion.identity;
        }
        
        character.transform.parent = m_motorcycle_generator.SeatNode.transform;
        character.transform.localPosition = Vector3.zero;
        character.transform.localRotation = Quaternion.identity;
        // Both branches above guarantee a bone_center child, so this lookup does not come back
        // null.
        character.transform.FindChild("bone_center").localPosition = Vector3.zero;

        m_modelGraphicsHandler.SeatNode = m_motorcycle_generator.SeatNode;
        
        m_motorcycle_generator.MotorNode.transform.parent = m_flip.transform;
        m_motorcycle_generator.MotorNode.transform.localPosition = new Vector3(0, -flipNodeOffset, 0);
        m_motorcycle_generator.MotorNode.transform.localRotation = Quaternion.identity;
        
        // false makes CreateMotorEffects add a fake shadow for this NPC.
        CreateMotorEffects(false);
        gameUpdate();
    }

    /// <summary>
    /// Rebuilds a recorded ghost from the file at filePath. A missing file hides node and ends the
    /// coroutine. The file is loaded whole, and its entry id - 1 supplies the rider, parts,
    /// motorcycle type and color index, so slot 1 reads entry 0.
    /// </summary>
    public IEnumerator GeneateGhost(GameObject node, string filePath, int id)
    {
        if (!File.Exists(filePath))
        {
            Debuger.LogError("Ghost Data not exist!!!!\n path : " + filePath);
            node.SetActive(false);
            yield break;
        }
        
        string attach = null;
        string body   = null;
        string head   = null;
        string face   = null;
        string sex    = null;
        string sex_prefix = null;
        string motor  = null;
        GhostSys.getInstance().load(filePath);
        GhostData ghost_data = GhostSys.getInstance().getGhostData(id - 1);
		
        // The face comes from the rider's own part name; body, head and back are picked by their
        // recorded accessory indices for that rider.
        face = SingletonClass<GameConfig>.GetSingleton().Plaza.accessoryStuffs.riders[ghost_data.RiderID].partName;
        body     = getPlayerPartName(ghost_data.RiderID, TypeOfAccessoryRegion.Body, ghost_data.CharBody);
        head     = getPlayerPartName(ghost_data.RiderID, TypeOfAccessoryRegion.Head, ghost_data.CharHead);
        attach   = getPlayerPartName(ghost_data.RiderID, TypeOfAccessoryRegion.Back, ghost_data.CharBack);
        motor    = SingletonClass<GameConfig>.GetSingleton().Plaza.GetVehiclePart(ghost_data.MotoType);
        
        m_modelGraphicsHandler.IsFemale = SingletonClass<GameConfig>.GetSingleton().Plaza.accessoryStuffs.riders[ghost_data.RiderID].isFemale;
        m_modelGraphicsHandler.IsGhost = true;
        
        Debuger.LogWarning( "*** GHOST : " + sex + " " + body + " " + face + " " + head + " " + attach + " " + motor + " ***");
        
        if( m_modelGraphicsHandler.IsFemale )
        {
            sex = "Female";
            sex_prefix = "w";
            Debuger.LogWarning("Female%%%");
        }
        else
        {
            sex = "Male";
            sex_prefix = "m";
            Debuger.LogWarning("Male%%%");
        }

        // CheckHeadPart receives face by ref and may replace it to suit the chosen head and sex
        // prefix.
        m_character_geneator.CheckHeadPart(head, ref face, sex_prefix);
        
        Debuger.LogWarning("*** " + sex + " " + body + " " + face + " " + head + " " + attach);
        GameObject motorcycle = null;
        initHierarchy();
        m_root.transform.parent = node.transform;
        m_root.transform.localPosition = Vector3.zero;
        m_root.transform.localRotation = Quaternion.identity;
        m_node = node;
        
        m_character_geneator.GeneatePlayer(node, sex, face, body, attach, head);
        yield return StartCoroutine(m_motorcycle_generator.GeneateMotorcycle(null, motor, 0));
        
        m_modelGraphicsHandler.MotorNode = m_motorcycle_generator.MotorNode;
        m_modelGraphicsHandler.RidderNode = m_character_geneator.CharacterNode;
        m_modelGraphicsHandler.BTireSkidNode = m_bTireSkidNode;
        m_modelGraphicsHandler.MotorRoot = m_root;
        
        motorcycle = m_motorcycle_generator.MotorNode;
        
        if(m_motor != null)
        {
            motorcycle.transform.parent = m_motor.transform;
            motorcycle.transform.localPosition = Vector3.zero;
            motorcycle.transform.localRotation = Quaternion.identity;
        }
        
        m_character_geneator.CharacterNode.transform.parent = m_motorcycle_generator.SeatNode.transform;
        m_character_geneator.CharacterNode.transform.localPosition = Vector3.zero;
        m_character_geneator.CharacterNode.transform.localRotation = Quaternion.identity;
        
        m_motorcycle_generator.MotorNode.transform.parent = m_flip.transform;
        m_motorcycle_generator.MotorNode.transform.localPosition = new Vector3(0, -flipNodeOffset, 0);
        m_motorcycle_generator.MotorNode.transform.localRotation = Quaternion.identity;
        
        // Runs after m_root is under node and the motorcycle is under m_flip, so both rider and
        // motorcycle get ghost shaders.
        beGhost(node);
        
        int motorType = ghost_data.MotoType;
        int colorIdx = ghost_data.ColorIndex;
        // Body and emission colors are read from item colorIdx of itemRegion[1] for the ghost's
        // motorcycle type.
        Color color = SingletonClass<GameConfig>.Singleton.
               Plaza.vehicleStuffs.region[motorType].itemRegion[1].item[colorIdx].color;
        Color emi_color = SingletonClass<GameConfig>.Singleton.
               Plaza.vehicleStuffs.region[motorType].itemRegion[1].item[colorIdx].colorEmi;
        
        m_motorcycle_generator.ChangeColor(color, "_Color");
        m_motorcycle_generator.ChangeColor(emi_color, "_Emission");
        
        // true skips the fake shadow mesh for ghosts.
        CreateMotorEffects(true);
        gameUpdate();
    }

    /// <summary>
    /// Builds the local player from the current suit, where accessory slots 0, 1 and 2 give body,
    /// head and back, and from the current motorcycle. The suit's max-level effect is instantiated
    /// here and passed to the character generator; GenerateModel later decides whether it shows.
    /// IsFemale must already be set on the handler, as GenerateModel does.
    /// </summary>
    public IEnumerator GeneatePlayer(GameObject node)
    {
        string attach = null;
        string body   = null;
        string head   = null;
        string face   = null;
        string sex    = null;
        string sex_prefix = null;
        string motor  = null;
		GameObject maxLvEffect = null;
		
        face   = SingletonClass<GameConfig>.Singleton.Plaza.suits[SingletonClass<PlayerData2>.Singleton.CurSuit].riderPartName;
        body   = SingletonClass<GameConfig>.Singleton.Plaza.suits[SingletonClass<PlayerData2>.Singleton.CurSuit].accessory[0].partName;
        head   = SingletonClass<GameConfig>.Singleton.Plaza.suits[SingletonClass<PlayerData2>.Singleton.CurSuit].accessory[1].partName;
        attach = SingletonClass<GameConfig>.Singleton.Plaza.suits[SingletonClass<PlayerData2>.Singleton.CurSuit].accessory[2].partName;
        motor  = SingletonClass<GameConfig>.GetSingleton().Plaza.GetVehiclePart(SingletonClass<PlayerData2>.GetSingleton().CurMotor);
		maxLvEffect = UnityEngine.Object.Instantiate(SingletonClass<GameConfig>.Singleton.Plaza.suits[SingletonClass<PlayerData2>.Singleton.CurSuit].MaxLvEffect) as GameObject;
		maxLvEffect.name = "RiderMaxPowerEffect";
        if( m_modelGraphicsHandler.IsFemale )
        {
            sex = "Female";
            sex_prefix = "w";
        }
        else
        {
            sex = "Male";
            sex_prefix = "m";
        }

        m_character_geneator.CheckHeadPart(head, ref face, sex_prefix);
        GameObject motorcycle = null;
        initHierarchy();
        m_root.transform.parent = node.transform;
        m_root.transform.localPosition = Vector3.zero;
        m_root.transform.localRotation = Quaternion.identity;
        m_node = node;
        
        m_character_geneator.GeneatePlayer(node, sex, face, body, attach, head, maxLvEffect);
        yield return StartCoroutine(m_motorcycle_generator.GeneateMotorcycle(null, motor, 0));
        
        m_modelGraphicsHandler.MotorNode = m_motorcycle_generator.MotorNode;
        m_modelGraphicsHandler.RidderNode = m_character_geneator.CharacterNode;
        m_modelGraphicsHandler.BTireSkidNode = m_bTireSkidNode;
        
        m_modelGraphicsHandler.MotorRoot = m_root;
        
        motorcycle = m_motorcycle_generator.MotorNode;
        
        if(m_motor != null)
        {
            motorcycle.transform.parent = m_motor.transform;
            motorcycle.transform.localPosition = Vector3.zero;
            motorcycle.transform.localRotation = Quaternion.identity;
        }
        m_character_geneator.CharacterNode.transform.parent = m_motorcycle_generator.SeatNode.transform;
        m_character_geneator.CharacterNode.transform.localPosition = Vector3.zero;
        m_character_geneator.CharacterNode.transform.localRotation = Quaternion.identity;
        
        m_motorcycle_generator.MotorNode.transform.parent = m_flip.transform;
        m_motorcycle_generator.MotorNode.transform.localPosition = new Vector3(0, -flipNodeOffset, 0);
        m_motorcycle_generator.MotorNode.transform.localRotation = Quaternion.identity;
        CreateMotorEffects(false);
        gameUpdate();
    }
    
    /// <summary>
    /// Adds every clip stored for this sex, across all AnimTypeCount animation types, under its own
    /// clip name, so later Play calls can use names such as "m_anim020".
    /// </summary>
    private void setupAnimation(Animation anim, Sex sex)
    {
        for( int animType = 0 ; animType < AnimationCtrl.AnimTypeCount ; animType ++)
        {
            for( int animIndex = 0 ; animIndex < Singleton<CharacterCustomizeDatabase>.Instance.CharacterAnimData[(int)sex][animType].Count ; animIndex ++ )
            {
                    AnimationClip clip = Singleton<CharacterCustomizeDatabase>.Instance.CharacterAnimData[(int)sex][animType][animIndex];
                    anim.AddClip( clip , clip.name);
            }
        }
    }
    
    /// <summary>
    /// Creates an Animation on m_root that does not play on start. If the "animation/beechar"
    /// resource is missing, the component stays empty; otherwise a copy of the clip is added as
    /// "beechar" and held stopped.
    /// </summary>
    private void setupBeeCharAnime()
    {
        m_motoAnimation = m_root.AddComponent<Animation>();
        m_motoAnimation.playAutomatically = false;
        
        UnityEngine.Object tmpObj3 = Resources.Load("animation/beechar");
        if(tmpObj3 == null)
            return;
        AnimationClip Anim3 = (AnimationClip)UnityEngine.Object.Instantiate(tmpObj3);
        m_motoAnimation.AddClip(Anim3, "beechar");
        m_motoAnimation.Stop();
    }
    
    /// <summary>
    /// Builds a fresh node chain and stores it in the fields. The root starts under this generator
    /// and each builder then moves it under its target node. drift_shadow hangs off root, so the
    /// shadow ignores the rise and drift offsets that gameUpdate sets. headUpDummy sits 2 units
    /// above the motor node, and viewNode sits 0.4 up under root. The handler must exist first,
    /// because its HeadIconDummy is assigned here.
    /// </summary>
    private void initHierarchy()
    {
        m_root = new GameObject("root");
        
        setupBeeCharAnime();
        
        m_rise  = new GameObject ("rise");
        m_drift = new GameObject ("drift");
        m_drift_shadow = new GameObject ("drift_shadow");
        m_motor = new GameObject ("motor");
        
        m_bTireSkidNode = new GameObject("bTireSkid");
        
        m_root.transform.parent = this.transform;
        m_root.transform.localPosition = Vector3.zero;
        m_root.transform.localRotation = Quaternion.identity;
        
        m_rise.transform.parent = m_root.transform;
        m_rise.transform.localPosition = Vector3.zero;
        m_rise.transform.localRotation = Quaternion.identity;
        
        m_drift.transform.parent = m_rise.transform;
        m_drift.transform.localPosition = Vector3.zero;
        m_drift.transform.localRotation = Quaternion.identity;
        
        m_drift_shadow.transform.parent = m_root.transform;
        m_drift_shadow.transform.localPosition = Vector3.zero;
        m_drift_shadow.transform.localRotation = Quaternion.identity;
        
        m_motor.transform.parent = m_drift.transform;
        m_motor.transform.localPosition = Vector3.zero;
        m_motor.transform.localRotation = Quaternion.identity;
        
        m_bTireSkidNode.transform.parent = m_drift.transform;
        m_bTireSkidNode.transform.localPosition = Vector3.zero;
        m_bTireSkidNode.transform.localRotation = Quaternion.identity;
        
        m_flip = new GameObject("flipNode");
        m_flip.transform.parent = m_motor.transform;
        m_flip.transform.localPosition = new Vector3(0, +flipNodeOffset, 0);
        m_flip.transform.localRotation = Quaternion.identity;
        
        m_headUpSignDumy = new GameObject("headUpDummy");
        m_headUpSignDumy.transform.parent = m_motor.transform;
        m_headUpSignDumy.transform.localPosition = new Vector3(0, 2, 0);
        m_headUpSignDumy.transform.localRotation = Quaternion.identity;
        m_modelGraphicsHandler.HeadIconDummy = m_headUpSignDumy;
        GameObject viewNode = new GameObject("viewNode");
        viewNode.transform.parent = m_root.transform;
        viewNode.transform.localPosition = Vector3.zero;
        viewNode.transform.localRotation = Quaternion.identity;
        viewNode.transform.localPosition = new Vector3(0f, 0.4f, 0f);
    }
    
    /// <summary>
    /// Adds the per-model effects, with isGhost true skipping the fake shadow mesh. The shadow is
    /// scaled by the shadowScale of the current player motorcycle. Drift effect, sparks, boost
    /// flames and skid marks are added for every model; max-level, protective cover, boost-end and
    /// (if acceleration is enhanced) wind-line effects only for the player. MotorNode must already
    /// be set on the handler, since boost bones are found under it.
    /// </summary>
    private void CreateMotorEffects(bool isGhost)
    {
        if(!isGhost)
        {
            m_fakeShadowMesh = (GameObject)UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/fake_shadow_mesh"));
            m_fakeShadowMesh.transform.parent = m_drift_shadow.transform;
            m_fakeShadowMesh.transform.localRotation = Quaternion.identity;
            m_fakeShadowMesh.transform.localPosition = Vector3.zero;
            m_fakeShadowMesh.transform.localScale =	SingletonClass<GameConfig>.Singleton.
                Plaza.vehicleStuffs.region[SingletonClass<PlayerData2>.Singleton.CurMotor].shadowScale;
            Renderer render = m_fakeShadowMesh.GetComponent<Renderer>();
            if ( render )
                m_modelGraphicsHandler.FakeShodow = render;
        }
        
        m_modelGraphicsHandler.SetMotorDriftEffect();
        
        if( m_modelGraphicsHandler.Type == ModelGraphicsHandler.CharaType.PLAYER )
        {
            m_modelGraphicsHandler.showMaxLevelEffect(SingletonClass<PlayerData2>.GetSingleton().CurMotor);
            m_modelGraphicsHandler.addProtectiveCover(SingletonClass<PlayerData2>.GetSingleton().CurMotor);
            if(SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced)
            {
                m_modelGraphicsHandler.addWindLine(SingletonClass<PlayerData2>.GetSingleton().CurMotor);
            }
            m_modelGraphicsHandler.addBoostEndEffect();
        }
        
        m_spark = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effects/Sparks"));
        m_sparkEmit = m_spark.GetComponentInChildren<ParticleEmitter>();
        // Sparks start with emission off; the handler receives both the object and the emitter.
        m_sparkEmit.emit = false;
        
        m_modelGraphicsHandler.Spark = m_spark;
        m_modelGraphicsHandler.SparkEmit = m_sparkEmit;
        
        List<GameObject> boostNodeList = new List<GameObject>();
        
        Transform[] bones = m_modelGraphicsHandler.MotorNode .GetComponentsInChildren<Transform>();
        foreach(Transform obj in bones)
        {
            // Substring match, so every bone whose name contains "bone_boost" gets a flame.
            if(obj.name.Contains("bone_boost"))
            {
                boostNodeList.Add(obj.gameObject);
            }
        }
        
        m_modelGraphicsHandler.BoostNodeList = boostNodeList;
        
        foreach(GameObject node in boostNodeList)
        {
            // Setting parent keeps the world transform, which changes localScale, so the prefab's
            // own scale is saved before and restored after.
            GameObject effect = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/SR_boost"));
            Vector3 temp = effect.transform.localScale;
            effect.transform.parent = node.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localRotation = Quaternion.identity;
            effect.transform.localScale = temp;
            // Boost bones are left inactive, which hides their flames.
            node.SetActive(false);
        }

        m_bSkid = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Skidmarks"));
        m_modelGraphicsHandler.SkidMark = m_bSkid;
        // In game mode 1 the skid smoke child shows only when ghosts are set to be shown.
        if(SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1)
        {
            m_modelGraphicsHandler.SkidMark.transform.FindChild("SkidSmoke").gameObject.SetActive(SingletonClass<PlayerData2>.Singleton.IsShowGhost);
        }
    }
    
    /// <summary>
    /// Finds the tire bones under m_motor and passes them to the handler. If an object whose name
    /// has both "moto" and "_body" exists, its materials, the tires' inverse default matrices,
    /// rotation and blur settings are set, with blur off. It then re-centres the chain on the tires
    /// and always returns true.
    /// </summary>
    private bool gameUpdate()
    {
        GameObject tireFront = Common.deepFind(m_motor, "bone_ftire");
        GameObject tireBack  = Common.deepFind(m_motor, "bone_btire");
                                               
        m_modelGraphicsHandler.BTire = tireBack;
        m_modelGraphicsHandler.FTire = tireFront;
        
        string[] tags = {"moto", "_body"};
        GameObject col = Common.deepFindAnd(m_motor, tags);
        if(col != null)
        {
            m_modelGraphicsHandler.Materials = col.renderer.materials;
            
            m_modelGraphicsHandler.FTireInvDefaultTransform = tireFront.transform.localToWorldMatrix.inverse;
            m_modelGraphicsHandler.BTireInvDefaultTransform = tireBack.transform.localToWorldMatrix.inverse;
        
            m_modelGraphicsHandler.SetTireRotation(tireFront.transform, tireBack.transform);
            m_modelGraphicsHandler.SetTireBlurParam();
            m_modelGraphicsHandler.EnableTireBlur(false);
        }
        
        // The tire world positions, flattened to y = 0, are used directly as local offsets. Back
        // tire at (0,0,-1) and front at (0,0,1) give rise (0,0,-1), drift (0,0,2) and motor
        // (0,0,-1), which sum to zero, so the bike stays put while rise pivots at the back tire
        // and drift at the front. bTireSkid at (0,0,-2) brings the skid node back to the back
        // tire.
        if(tireFront != null && tireBack != null)
        {
            
            Vector3 fWorldPos = tireBack.transform.TransformPoint(Vector3.zero); // local to world
            Vector3 bWorldPos = tireFront.transform.TransformPoint(Vector3.zero);
            
            fWorldPos.y = 0;
            bWorldPos.y = 0;
            
            m_rise.transform.localPosition = fWorldPos;
            m_drift.transform.localPosition = -fWorldPos + bWorldPos;
            m_motor.transform.localPosition = -bWorldPos;
            m_bTireSkidNode.transform.localPosition = -m_drift.transform.localPosition;
        }
        
        return true;
    }
    
    /// <summary>
    /// Classifies a slot by asking StageData in order player, ghost, NPC, with street car as the
    /// fallback; with no StageData every slot counts as player.
    /// </summary>
    public static ModelGraphicsHandler.ModelType getModelType(int _rectID)
    {
        if(SingletonClass<StageData>.GetSingleton() == null) return ModelGraphicsHandler.ModelType.PLAYER;
        if(SingletonClass<StageData>.GetSingleton().isPlayer(_rectID)) return ModelGraphicsHandler.ModelType.PLAYER;
        else if(SingletonClass<StageData>.GetSingleton().isGhost(_rectID)) return ModelGraphicsHandler.ModelType.GHOST;
        else if(SingletonClass<StageData>.GetSingleton().isNpc(_rectID)) return ModelGraphicsHandler.ModelType.NPC;
        else return ModelGraphicsHandler.ModelType.STREET_CAR;
    }
    
    private void getModelType()
    {}
    
    /// <summary>
    /// Picks the asset-name CSV by language; any other language leaves FN empty, so the path is
    /// just the data directory. The file in Common.GameDataPath is used if present, else the
    /// streaming copy, and its MD5 is checked before loading.
    /// </summary>
    public void loadFile()
    {
        string FN = string.Empty;
        if(Common.m_language == Common.Language.Japanese)
        {
                FN = "Script/game/PitlaneAsset.csv";
        }
        else if(Common.m_language == Common.Language.Chs)
        {
            FN = "Script/game/PitlaneAssetCH.csv";
        }
        
        string relPath = Common.GameDataPath + FN;
        if (!File.Exists(relPath))
        {
            Debuger.Log("File not exist!!! " + relPath);
            relPath = Common.StreamingGameDataPath + FN;
        } 
        SRGSInterface.checkMd5("Game", relPath);
        m_playerAssetNames.load(relPath, true);
    }
    
    public enum AnimType
    {
        AT_Base = 0,
        AT_Special,
        AT_Crash,
        AT_Menu,
    };
    
    private string getPlayerPartName(int riderID, TypeOfAccessoryRegion type, int index)
    {
        return SingletonClass<GameConfig>.GetSingleton().Plaza.GetAccessoryPart( type, riderID, index );
    }
    
    /// <summary>
    /// Builds the key from sex and part and, if the loader finds it, returns getString(index);
    /// otherwise returns an empty string.
    /// </summary>
    private string getPlayerAssetName(string sexStr, PartType type, int index)
    {
        string key = getKeyStr(sexStr, type);
        if (m_playerAssetNames.searchKey(key))
        {
            string name = m_playerAssetNames.getString(index);
            Debuger.Log("[getPlayerAssetName] " + name);
            return name;
        }
        return string.Empty;
    }

    /// <summary>
    /// "m" with PT_CHAR_HEAD gives "m_head"; the attach part ignores sex and is always "back".
    /// </summary>
    private string getKeyStr(string sexStr, PartType type)
    {
        switch(type)
        {
        case PartType.PT_CHAR_FACE:
            return sexStr + "_face";
        case PartType.PT_CHAR_BODY:
            return sexStr + "_body";
        case PartType.PT_CHAR_HEAD:
            return sexStr + "_head";
        case PartType.PT_CHAR_ATTACH:
            return "back";
        default:
            break;
        }
        return string.Empty;
    }
    
    public enum PartType
    {
        PT_CHAR_BODY = 0,
        PT_CHAR_HEAD,
        PT_CHAR_ATTACH,
        PT_CHAR_FACE,
    };

    static Dictionary<string,int> gv=null;
}
