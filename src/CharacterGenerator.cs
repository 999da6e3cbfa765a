/*
 * Builds a character from separate model parts (body, head, face and back attachment) and a
 * skeleton cloned from the shared customize database, and later swaps those parts. Initilize must
 * finish before anything else, because it is the only place m_database is assigned. GeneatePlayer
 * clones the parts, hands them to the node's ModelGraphicsHandler, rebinds the body's skinned mesh
 * to the skeleton, fills an Animation component and parents head, face and attachment to named
 * bones. ChangeCharacter, ChangeCharacterSuit and ChangePart then work through the handler,
 * replacing one slot at a time via ChangeModel. The string "null" marks an empty slot throughout.
 */
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CharacterGenerator : MonoBehaviour {
	/// <summary>
	/// GeneatePlayer names the container it creates with this value, and ChangeSex finds that
	/// container by the same name through GameObject.Find.
	/// </summary>
	private static string NODE_NAME = "Character";

	private GameObject m_model;

	/// <summary>
	/// GeneatePlayer sets these fields to the part clones it builds. ChangePart stores its
	/// replacements in the ModelGraphicsHandler instead, so it does not update them.
	/// </summary>
	private GameObject m_face_part;
	private GameObject m_body_part;
	private GameObject m_head_part;
	private GameObject m_attac_part;
	private GameObject m_root;
	private GameObject m_character_node;
	/// <summary>
	/// AttachRiderEffect sets this field, so it must run before ShowRiderMaxLvEffect reads it.
	/// </summary>
	private GameObject m_maxLvEffect;

	private bool m_is_initialize;
	/// <summary>
	/// Only the last line of GeneatePlayer sets this to true; nothing shown here resets it.
	/// </summary>
	private bool m_is_load_complete;

	private Animation m_anim;
	
	private CharacterCustomizeDatabase m_database;

	public GameObject BoneRootNode {
		get{ return m_root; }
	}

	public GameObject CharacterNode {
		get {
			return m_character_node;
		}
	}

	public bool IsInitialize {
		get {
			return m_is_initialize;
		}
	}

	public bool IsLoadComplete {
		get {
			return m_is_load_complete;
		}	
	}

	public CharacterCustomizeDatabase DataBase {
		get {
			return m_database;
		}
	}
	
	/// <summary>
	/// This is a coroutine. Callers should yield it before GeneatePlayer or ChangePart, since both
	/// read m_database.
	/// </summary>
	public IEnumerator Initilize() {
		m_database = Singleton<CharacterCustomizeDatabase>.Instance;
		yield return StartCoroutine(m_database.Initialize());
	}

	/// <summary>
	/// Rebinds a skinned mesh to another skeleton by bone name. For each name in SmrBoneRecord, in
	/// record order, the first transform under bone with that name is taken, so the bones array
	/// follows the record's order, which must line up with the mesh's bone indices. Names with no
	/// match are skipped, so the array can come out shorter than the record. The method does
	/// nothing when the record is empty or the object has no SkinnedMeshRenderer, and it leaves
	/// bones unchanged when nothing matched.
	/// </summary>
	public void ReAssignBoneWeight(GameObject animSkinObj, GameObject bone) {
		if (m_database.SmrBoneRecord.Count == 0)
			return;
		List<Transform> bones = new List<Transform>();
		SkinnedMeshRenderer renderer = animSkinObj.GetComponent<SkinnedMeshRenderer>();
		if (renderer != null) {
			renderer.rootBone = bone.transform;
			// GetComponentsInChildren includes bone's own transform, so the skeleton root can
			// match a recorded name too.
			Transform[] boneChildren = bone.transform.GetComponentsInChildren<Transform>();
			foreach (string s in m_database.SmrBoneRecord) {
				foreach (Transform child in boneChildren) {
					if (s == child.name) {
						bones.Add(child);
						break;
					}
				}
			}
			if (bones.Count != 0) 
				renderer.bones = bones.ToArray();
		}
	}

	/// <summary>
	/// Builds a new character under node and returns before creating anything if node has no
	/// ModelGraphicsHandler. A "null" head or attachment still gets a default clone (m000_head or
	/// w000_head, a000_back), which is hidden, so the bone parenting below and ChangePart always
	/// have an object to move. A "null" body or face stays null instead. sex is compared only with
	/// "Male" and "Female", so any other value gets the w000 head with the male skeleton.
	/// </summary>
	public void GeneatePlayer(GameObject node, String sex, String faceName, String bodyName, String attachmentName, String headName, GameObject maxLvEff = null) {
		ModelGraphicsHandler mgh = node.GetComponent<ModelGraphicsHandler>() as ModelGraphicsHandler;

		if (mgh == null) return;

		m_character_node = new GameObject(NODE_NAME);
		
		m_character_node.transform.parent = node.transform;
		m_character_node.transform.localRotation = Quaternion.identity;
		m_character_node.transform.localPosition = Vector3.zero;

		m_body_part = null;
		if (bodyName != "null") {
			m_body_part = GameObject.Instantiate(m_database.GetElement(sex, "body", bodyName)) as GameObject;
			Common.ShowHideModel(m_body_part, true);
		}

		if (headName != "null") {
			m_head_part = GameObject.Instantiate(m_database.GetElement(sex, "head", headName)) as GameObject;
			Common.ShowHideModel(m_head_part, true);
		} else {
			if (sex == "Male")
				m_head_part = GameObject.Instantiate(m_database.GetElement(sex, "head", "m000_head")) as GameObject;
			else
				m_head_part = GameObject.Instantiate(m_database.GetElement(sex, "head", "w000_head")) as GameObject;
			Common.ShowHideModel(m_head_part, false);
		}

		if (attachmentName != "null") {
			m_attac_part = GameObject.Instantiate(m_database.GetPartElement(attachmentName)) as GameObject;
			Common.ShowHideModel(m_attac_part, true);
		} else {
			m_attac_part = GameObject.Instantiate(m_database.GetPartElement("a000_back")) as GameObject;
			Common.ShowHideModel(m_attac_part, false);
		}

		if (faceName != "null"){
			m_face_part = GameObject.Instantiate(m_database.GetElement(sex, "face", faceName)) as GameObject;
			// A head whose clone name contains "w2" or "m2" leaves the face unshown here.
			if (!m_head_part.name.Contains("w2") && !m_head_part.name.Contains("m2"))
				Common.ShowHideModel(m_face_part, true);	
		}

		// Index 0 is the female skeleton and 1 the male. CharacterAnimData uses the same order
		// through mgh.IsFemale ? 0 : 1.
		if (sex == "Female") {
			m_root = GameObject.Instantiate(m_database.BoneRoot[0]) as GameObject;
		} else {
			m_root = GameObject.Instantiate(m_database.BoneRoot[1]) as GameObject;
		}
		m_root.name = m_root.name.Replace("(Clone)", string.Empty);

		mgh.BodyPart = m_body_part;
		mgh.FacePart = m_face_part;
		mgh.HeadPart = m_head_part;
		mgh.AttachPart = m_attac_part;
		mgh.CharaRootBone = m_root;

		// AttachRiderEffect finds the spine bone through mgh.CharaRootBone, so this call must come
		// after CharaRootBone is assigned above.
		if (maxLvEff != null) {
			AttachRiderEffect(node, maxLvEff);
		}
		
		// The body is rebound to the new skeleton before it is reparented; a null body skips both
		// steps.
		if (m_body_part != null) {
			ReAssignBoneWeight(m_body_part, m_root);

			m_body_part.transform.parent = m_character_node.transform;	
		}


		// m_character_node was created earlier in this call, so it has no Animation yet and the
		// clips below are always added.
		m_anim = m_character_node.GetComponent("Animation") as Animation;

		if (m_anim == null) {
			m_anim = m_character_node.AddComponent<Animation>() as Animation;
			
			// The outer loop covers both sexes, so the component holds every clip of both sets,
			// keyed by clip name. The clip chosen below depends on mgh.IsFemale, which this method
			// does not set.
			for (int i = 0; i < 2; i++) {
				for (int j = 0; j < AnimationCtrl.AnimTypeCount; j++) {
					for (int index = 0; index < m_database.CharacterAnimData[i][j].Count; index++) {
						AnimationClip clip = m_database.CharacterAnimData[i][j][index];
						m_anim.AddClip(clip, clip.name);
					}
				}
			}
		}

		// Turning automatic play off means only the explicit Play below starts a clip.
		m_anim.playAutomatically = false;

		// The menu state plays the first AT_Menu clip and any other state the first AT_Base clip,
		// so each of those lists needs at least one clip.
		if (SingletonClass<GameMgr>.Singleton.GameState == GameMgr.State.Menu)
		{
			m_anim.clip = m_database.CharacterAnimData[mgh.IsFemale ? 0 : 1][(int)AnimationCtrl.AnimationType.AT_Menu][0];
		}
		else
		{
			m_anim.clip = m_database.CharacterAnimData[mgh.IsFemale ? 0 : 1][(int)AnimationCtrl.AnimationType.AT_Base][0];
		}
		m_anim.Play(m_anim.clip.name);

		// Head and face hang off bip01_head, and the back accessory off bip01_spine2. Position is
		// reset to each bone's origin. A face that was never built (faceName "null") is skipped.
		Transform[] model_transform = m_root.GetComponentsInChildren<Transform>();
		foreach (Transform child in model_transform) {
			if (child.name == "bip01_head") {
				if (m_face_part != null) {
					m_face_part.transform.parent = child;
					m_face_part.transform.localPosition = Vector3.zero;
				}
				m_head_part.transform.parent = child;
				m_head_part.transform.localPosition = Vector3.zero;
			}
			else if (child.name == "bip01_spine2") {
				m_attac_part.transform.parent = child;
				m_attac_part.transform.localPosition = Vector3.zero;
			}
		}
		
		// The skeleton goes under the container only after the parts are hung on its bones,
		// rotated 270 degrees about X.
		m_root.transform.parent = m_character_node.transform;
		m_root.transform.localPosition = Vector3.zero;
		m_root.transform.localEulerAngles = new Vector3(270, 0, 0);

		m_is_load_complete = true;
	}

	public void AssignAnimation() {

	}

	/// <summary>
	/// Moves the current parts and skeleton back under the database node and hides them. It then
	/// shows the database's own part objects, not clones. The skeleton indexes here are the same
	/// as in GeneatePlayer (Female takes [0]). The node is looked up by the name "Character".
	/// </summary>
	public void ChangeSex(String sex, String faceName, String bodyName, String attachmentName, String headName) {

		GameObject model = GameObject.Find(NODE_NAME);
		if (model == null) return;

		// All five fields must be set here; a face never built by GeneatePlayer is still null.
		m_body_part.transform.parent = m_database.DataBaseNode;
		m_face_part.transform.parent = m_database.DataBaseNode;
		m_head_part.transform.parent = m_database.DataBaseNode;
		m_attac_part.transform.parent = m_database.DataBaseNode;
		m_root.transform.parent = m_database.DataBaseNode;

		Common.ShowHideModel(m_face_part, false);
		Common.ShowHideModel(m_body_part, false);
		Common.ShowHideModel(m_head_part, false);
		Common.ShowHideModel(m_attac_part, false);

		Animation anim = model.GetComponent<Animation>();
		if (anim != null) {
			foreach (AnimationState clip in anim) {
				anim.RemoveClip(clip.name);
			}

			for (int i = 0; i < AnimationCtrl.AnimSexCount; i++) {
				for (int j = 0; j < AnimationCtrl.AnimTypeCount; j++) {
					for (int index = 0; index < m_database.CharacterAnimData[i][j].Count; index++) {
						AnimationClip clip = m_database.CharacterAnimData[i][j][index];
						m_anim.AddClip(clip, clip.name);
					}
				}
			}

		} else {
			anim = model.AddComponent<Animation>();
		}
		// Starts the first clip of the first type in set 0, which GeneatePlayer treats as the
		// female set.
		m_anim.clip = m_database.CharacterAnimData[0][0][0];
		m_anim.Play();

		m_face_part = m_database.GetElement(sex, "face", faceName);
		m_body_part = m_database.GetElement(sex, "body", bodyName);
		m_head_part = m_database.GetElement(sex, "head", headName);
		m_attac_part = m_database.GetPartElement(attachmentName);
		if (sex == "Female") {
			m_root = m_database.BoneRoot[0];
		} else {
			m_root = m_database.BoneRoot[1];
		}

		Common.ShowHideModel(m_face_part, true);
		Common.ShowHideModel(m_body_part, true);
		Common.ShowHideModel(m_head_part, true);
		Common.ShowHideModel(m_attac_part, true);

		m_body_part.transform.parent = model.transform;
		m_root.transform.parent = model.transform;

		Transform[] model_transform = m_root.GetComponentsInChildren<Transform>();
		foreach (Transform child in model_transform) {
			if (child.name == "bip01_head") {
				m_face_part.transform.parent = child;
				m_face_part.transform.localPosition = Vector3.zero;
				// Unlike GeneatePlayer, this hangs the head from the face rather than from the
				// bone.
				m_head_part.transform.parent = m_face_part.transform;
				m_head_part.transform.localPosition = Vector3.zero;
			}
			else if (child.name == "bip01_spine2") {
				m_attac_part.transform.parent = child;
				m_attac_part.transform.localPosition = Vector3.zero;
			}
		}

	}
	
	/// <summary>
	/// Swaps the rider on go to riderID's face plus the back, body and head wear saved in
	/// PlayerData2. The rider node is raised 1000 units on Y during the swaps and reset to zero
	/// after the last one. IsFemale is set before the face swap because a face with a different
	/// first letter makes ChangePart rebuild the skeleton for that sex. The face goes before the
	/// head, since the head case reads the current face name.
	/// </summary>
	public IEnumerator ChangeCharacter(GameObject go, Int32 rectID, Int32 riderID) {
		ModelGraphicsHandler mgh = go.GetComponent<ModelGraphicsHandler>() as ModelGraphicsHandler;
		PlazaConfig plazaConfig = SingletonClass<GameConfig> .GetSingleton().Plaza;
		
		mgh.RidderNode.transform.localPosition = Vector3.zero;

		String facename = plazaConfig.GetRider(riderID).partName;
		Vector3 tempPos = mgh.RidderNode.transform.localPosition;
		mgh.RidderNode.transform.localPosition = new Vector3 (tempPos.x, tempPos.y + 1000f, tempPos.z);

		mgh.IsFemale = plazaConfig.GetRider(riderID).isFemale;

		ChangePart(go, rectID, "face", facename);
		ChangePart(go, rectID, "attachment", plazaConfig.GetAccessoryPart(TypeOfAccessoryRegion.Back, riderID, SingletonClass<PlayerData2>.Singleton.Chars[riderID].CurBackWear));
		ChangePart(go, rectID, "body", plazaConfig.GetAccessoryPart(TypeOfAccessoryRegion.Body, riderID, SingletonClass<PlayerData2>.Singleton.Chars[riderID].CurBodyWear));
		
		// Each call clones a new effect. AttachRiderEffect first destroys any earlier
		// "RiderMaxPowerEffect" under the spine bone.
		GameObject EffGo = GameObject.Instantiate(plazaConfig.suits[riderID].MaxLvEffect) as GameObject;
		
		AttachRiderEffect (go, EffGo);

		// The effect shows from one level below MaxLv, only when MaxLv is positive. With MaxLv 5,
		// for example, it shows from level 4 upward.
		ShowRiderMaxLvEffect (SingletonClass<PlayerData2>.Singleton.SuitsLv[riderID] >= plazaConfig.suits[riderID].MaxLv - 1 && plazaConfig.suits[riderID].MaxLv > 0);
		
		yield return new WaitForSeconds(0.1f);
		
		ChangePart(go, rectID, "head", plazaConfig.GetAccessoryPart(TypeOfAccessoryRegion.Head, riderID, SingletonClass<PlayerData2>.Singleton.Chars[riderID].CurHeadWear));

		mgh.RidderNode.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Follows the same sequence as ChangeCharacter, but takes every part from the suit:
	/// accessory[0] is the body, [1] the head and [2] the back attachment.
	/// </summary>
	public IEnumerator ChangeCharacterSuit(GameObject go, Int32 rectID, Int32 suitID) {

		ModelGraphicsHandler mgh = go.GetComponent<ModelGraphicsHandler>() as ModelGraphicsHandler;
		PlazaConfig plazaConfig = SingletonClass<GameConfig> .GetSingleton().Plaza;

		mgh.RidderNode.transform.localPosition = Vector3.zero;

		String facename = plazaConfig.suits[suitID].riderPartName;
		Vector3 tempPos = mgh.RidderNode.transform.localPosition;
		mgh.RidderNode.transform.localPosition = new Vector3 (tempPos.x, tempPos.y + 1000f, tempPos.z);

		mgh.IsFemale = plazaConfig.suits[suitID].isFemale;

		ChangePart(go, rectID, "face", facename);
		ChangePart(go, rectID, "attachment", plazaConfig.suits[suitID].accessory[2].partName);
		ChangePart(go, rectID, "body", plazaConfig.suits[suitID].accessory[0].partName);

		GameObject EffGo = GameObject.Instantiate(plazaConfig.suits[suitID].MaxLvEffect) as GameObject;

		AttachRiderEffect (go, EffGo);

		ShowRiderMaxLvEffect (SingletonClass<PlayerData2>.Singleton.SuitsLv[suitID] >= plazaConfig.suits[suitID].MaxLv - 1 && plazaConfig.suits[suitID].MaxLv > 0);

		yield return new WaitForSeconds(0.1f);

		ChangePart(go, rectID, "head", plazaConfig.suits[suitID].accessory[1].partName);
		
		mgh.RidderNode.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Renames EffObj, records it in both the handler and m_maxLvEffect, and parents it with zero
	/// offset under each bip01_spine2 transform below CharaRootBone. If no such bone exists, the
	/// effect is still recorded but stays where it was.
	/// </summary>
	public void AttachRiderEffect(GameObject go, GameObject EffObj) {
		EffObj.name = "RiderMaxPowerEffect";
		ModelGraphicsHandler mgh = go.GetComponent<ModelGraphicsHandler>() as ModelGraphicsHandler;
		
		mgh.RiderLvMaxEffect = m_maxLvEffect = EffObj;
		Transform[] model_transform = mgh.CharaRootBone.GetComponentsInChildren<Transform>();
		
		foreach (Transform child in model_transform) {
			
			if (child.name == "bip01_spine2") {

				if (child.transform.FindChild(EffObj.name) != null) {
					Destroy(child.transform.FindChild(EffObj.name).gameObject);
				}

				EffObj.transform.parent = child;
				EffObj.transform.localPosition = Vector3.zero;
			}
		}
	}
	
	/// <summary>
	/// Replaces one slot ("face", "head", "body" or "attachment") on go's handler with part_name;
	/// any other part value only reaches the final body show. Returns at once if go has no
	/// ModelGraphicsHandler.
	/// </summary>
	public void ChangePart(GameObject go, Int32 rectID, String part, String part_name) {
		ModelGraphicsHandler mgh = go.GetComponent<ModelGraphicsHandler>() as ModelGraphicsHandler;
		
		GameObject model_part = null;
		String position = String.Empty;
		
		if (mgh == null) return;
		
		// When the current face and the new name start with different letters (a face named "m…"
		// replaced by one named "w…", say), a fresh skeleton for mgh.IsFemale takes the old one's
		// parent and local pose. Face, head and attachment move onto its bones, keeping their
		// local offsets, and the body is rebound to it. FacePart must exist, and both names must
		// be non-empty for Substring.
		if (part == "face" && mgh.FacePart.name.Substring(0,1) != part_name.Substring(0,1)) {
			GameObject tempObj = mgh.CharaRootBone;
			Vector3 currentPos = mgh.CharaRootBone.transform.localPosition;
			Quaternion currentRot = mgh.CharaRootBone.transform.localRotation;

			mgh.CharaRootBone = GameObject.Instantiate(Singleton<CharacterCustomizeDatabase>.Instance.BoneRoot[mgh.IsFemale ? 0 : 1]) as GameObject;
			mgh.CharaRootBone.name = mgh.CharaRootBone.name.Replace("(Clone)", string.Empty);
			mgh.CharaRootBone.transform.parent = tempObj.transform.parent;
			mgh.CharaRootBone.transform.localPosition = currentPos;
			mgh.CharaRootBone.transform.localRotation = currentRot;
			
			Transform[] model_transform = mgh.CharaRootBone.GetComponentsInChildren<Transform>();
			
			foreach (Transform child in model_transform) {
				if (child.name == "bip01_head") {
					
					Vector3 currentPartPos = mgh.FacePart.transform.localPosition;
					Quaternion currentPartRot = mgh.FacePart.transform.localRotation;
					
					mgh.FacePart.transform.parent = child;
					mgh.FacePart.transform.localPosition = currentPartPos;
					mgh.FacePart.transform.localRotation = currentPartRot;
					
					currentPartPos = mgh.HeadPart.transform.localPosition;
					currentPartRot = mgh.HeadPart.transform.localRotation;
					
					mgh.HeadPart.transform.parent = child;
					mgh.HeadPart.transform.localPosition = currentPartPos;
					mgh.HeadPart.transform.localRotation = currentPartRot;
					
				}
				else if (child.name == "bip01_spine2") {
					
					Vector3 currentPartPos = mgh.AttachPart.transform.localPosition;
					Quaternion currentPartRot = mgh.AttachPart.transform.localRotation;
					
					mgh.AttachPart.transform.parent = child;
					mgh.AttachPart.transform.localPosition = currentPartPos;
					mgh.AttachPart.transform.localRotation = currentPartRot;
					
				}
			}
			
			ReAssignBoneWeight(mgh.BodyPart, mgh.CharaRootBone);
			
			// The old skeleton is destroyed only after every part has moved off it; otherwise the
			// parts would be destroyed along with it as children.
			Destroy(tempObj);
		}
		if (mgh.IsFemale) {
			position = "Female";
		} else {
			position = "Male";
		}
		
		switch (part) {
		case "face":
			model_part = mgh.FacePart;
			ChangeModel(ref model_part, position, part, part_name);
			mgh.FacePart = model_part;
			break;
		case "head":
			model_part = mgh.HeadPart;
			ChangeModel(ref model_part, position, part, part_name);
			mgh.HeadPart = model_part;
			break;
		case "body":
			model_part = mgh.BodyPart;
			ChangeModel(ref model_part, position, part, part_name);
			mgh.BodyPart = model_part;

			break;
		case "attachment":
			model_part = mgh.AttachPart;
			ChangeModel(ref model_part, position, part, part_name);
			mgh.AttachPart = model_part;
			break;
		}
		// A new body must be rebound to the current skeleton, and the animation restarts from clip
		// 0 of AT_Menu or AT_Base. The handler's object needs an AnimationCtrl for this.
		if (part == "body") {
			ReAssignBoneWeight(mgh.BodyPart, mgh.CharaRootBone);
			if ((int)SingletonClass<GameMgr>.Singleton.GameState == (int)GameMgr.State.Menu){
				mgh.gameObject.GetComponent<AnimationCtrl>().playAnimation(AnimationCtrl.AnimationType.AT_Menu, 0);
			} else{
				mgh.gameObject.GetComponent<AnimationCtrl>().playAnimation(AnimationCtrl.AnimationType.AT_Base, 0);
			}
				
		}
		// prefix is the first letter of the current face name. A "null" head swaps the face for
		// the name whose second character is "0". Every occurrence of the first two characters is
		// replaced, so "m312" becomes "m012".
		if (part == "head") {
			String prefix = mgh.FacePart.name.Substring (0, 1);

			if (part_name == "null") {
				model_part = mgh.FacePart;
				model_part.name = model_part.name.Replace ("(Clone)", string.Empty);
				String changeColor = model_part.name.Replace (model_part.name.Substring (0, 2), model_part.name.Substring (0, 1) + "0");
				ChangeModel (ref model_part, position, "face", changeColor);
				mgh.FacePart = model_part;
				Common.ShowHideModel (mgh.FacePart, true);
			}
			// A real head without prefix + "2" gives its first two characters to the face: head
			// "m1hat" with face "m3face" yields "m1face". A head that does contain it hides the
			// face instead.
			if (!mgh.HeadPart.name.Contains (prefix + "2") && part_name != "null") {
				model_part = mgh.FacePart;
				model_part.name = model_part.name.Replace ("(Clone)", string.Empty);
				String headPrefix = mgh.HeadPart.name.Substring (0, 2);//ex : m2
				String facePrefix = mgh.FacePart.name.Substring (0, 2);
				String changeStr = model_part.name.Replace (facePrefix, headPrefix);

				if (part_name == "null") {
					changeStr = changeStr.Replace (changeStr.Substring (0, 2), changeStr.Substring (0, 1) + "0");
				}
				ChangeModel (ref model_part, position, "face", changeStr);
				
				mgh.FacePart = model_part;
				Common.ShowHideModel (mgh.FacePart, true);
				
			}
			else if (mgh.HeadPart.name.Contains (prefix + "2") && part_name != "null") {

				Common.ShowHideModel (mgh.FacePart, false);
			}
		}

		// Runs for every slot, so the body is shown whatever part was changed.
		Common.ShowHideModel(mgh.BodyPart, true);
		
	}
	
	/// <summary>
	/// Does the same face renaming as ChangePart's head case, on names only. A null or "null" head
	/// turns the first two characters of face into its first letter plus "0". A head without
	/// sexPrefix + "2" lends its first two characters, so head "w1x" with face "w3y" gives "w1y".
	/// Otherwise face is left unchanged. face must be at least two characters long.
	/// </summary>
	public void CheckHeadPart(String head, ref String face, String sexPrefix) {
		if (head == "null" || head == null) {
			face = face.Replace(face.Substring(0, 2), face.Substring(0, 1) + "0");
			return;
		}
		if (!head.Contains(sexPrefix + "2")) {
			
			
			String headPrefix = head.Substring(0, 2);//ex : m2
			String facePrefix = face.Substring(0, 2);
			
			face = face.Replace(facePrefix, headPrefix);

			if (head == "null") {
				face = face.Replace(face.Substring(0, 2), face.Substring(0, 1) + "0");
			}
			
		}
	}
	
	/// <summary>
	/// "null" only hides the part and keeps it. Any other name shows the part; if its name without
	/// "(Clone)" differs from part_name, a database clone takes the old part's parent and local
	/// pose and the old part is destroyed. Attachments come from GetPartElement and the other slots
	/// by sex and part. The ref parameter hands the new object back for the caller to store. A new
	/// body is not shown here; ChangePart shows it at the end.
	/// </summary>
	private void ChangeModel(ref GameObject model_part, String sex, String part, String part_name) {
		if (part_name == "null") {
			
			Common.ShowHideModel(model_part, false);
		} else {
			
			Common.ShowHideModel(model_part, true);
			
			if (model_part.name.Replace("(Clone)", string.Empty) != part_name) {
				GameObject temp = model_part;
				if(part != "attachment")
					model_part = GameObject.Instantiate(m_database.GetElement(sex, part, part_name)) as GameObject;
				else
					model_part = GameObject.Instantiate(m_database.GetPartElement(part_name)) as GameObject;				
				
				model_part.transform.parent = temp.transform.parent;

				model_part.transform.localPosition = temp.transform.localPosition;
				model_part.transform.localRotation = temp.transform.localRotation;
				
				Destroy(temp);
				
				if (part != "body")
					Common.ShowHideModel(model_part, true);
				
			}

		}
	}

	/// <summary>
	/// This and PlayCurrentAnimtion do nothing until GeneatePlayer has built m_anim.
	/// </summary>
	public void PlayAnimtion(String anim_name) {
		if (m_anim == null) return;

		m_anim.clip = m_anim.GetClip(anim_name);
		m_anim.Play();
	}

	public void PlayCurrentAnimtion() {
		if (m_anim == null) return;

		m_anim.Play();
	}

	/// <summary>
	/// SetActive is called only when the state actually changes; AttachRiderEffect must have run
	/// first.
	/// </summary>
	public void ShowRiderMaxLvEffect(Boolean isShow) {
		if (m_maxLvEffect.activeSelf != isShow) {
			m_maxLvEffect.SetActive(isShow);
		}
	}
}
