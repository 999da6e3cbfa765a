// The game's component on every rider-and-bike model (nodes, flags and effects of the model that ModelGenerator builds), missing from src; written from its callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Added by ModelGenerator (and StreetCar) to the node of a model. It holds the parts of the
/// hierarchy the generators build and turns the bike's effects on and off.
/// </summary>
public class ModelGraphicsHandler : MonoBehaviour
{
	public enum CharaType
	{
		PLAYER,
		GHOST,
		NPC,
		STRRET_CAR
	}

	public enum ModelType
	{
		PLAYER,
		GHOST,
		NPC,
		STREET_CAR
	}

	/// <summary>
	/// Indexes the animation database: 0 female, 1 male.
	/// </summary>
	public enum CharaSex
	{
		CS_FEMALE,
		CS_MALE
	}

	public int RectID { get; set; }
	public int RiderID { get; set; }
	public int NpcID { get; set; }
	public CharaType Type { get; set; }
	public bool IsFemale { get; set; }
	public bool IsGhost { get; set; }
	public bool IsLoli { get; set; }
	public bool IsTruck { get; set; }
	public bool IsBoss { get; set; }
	public bool IsRoro { get; set; }
	/// <summary>
	/// Last distance to the player, kept by the story race for the NPC remarks.
	/// </summary>
	public float ToPlayerDistance { get; set; }

	public GameObject MotorRoot { get; set; }
	public GameObject MotorNode { get; set; }
	public GameObject RidderNode { get; set; }
	public GameObject SeatNode { get; set; }
	public GameObject BTireSkidNode { get; set; }
	public GameObject FTire { get; set; }
	public GameObject BTire { get; set; }
	public GameObject HeadIconDummy { get; set; }

	public GameObject CharaRootBone { get; set; }
	public GameObject BodyPart { get; set; }
	public GameObject FacePart { get; set; }
	public GameObject HeadPart { get; set; }
	public GameObject AttachPart { get; set; }
	public GameObject RiderLvMaxEffect { get; set; }

	public GameObject Spark { get; set; }
	public ParticleEmitter SparkEmit { get; set; }
	public GameObject SkidMark { get; set; }
	public GameObject WindLine { get; set; }
	public List<GameObject> BoostNodeList { get; set; }
	public Renderer FakeShodow { get; set; }
	public Material[] Materials { get; set; }
	public Matrix4x4 FTireInvDefaultTransform { get; set; }
	public Matrix4x4 BTireInvDefaultTransform { get; set; }

	/// <summary>
	/// Renderers of the boost field effect, by the side their object's name gives.
	/// </summary>
	public Renderer[] FieldFront { get; private set; }
	public Renderer[] FieldBack { get; private set; }
	public Renderer[] FieldRight { get; private set; }
	public Renderer[] FieldLeft { get; private set; }

	private GameObject m_driftEffect;
	private GameObject m_maxLevelEffect;
	private GameObject m_protectiveCover;
	private GameObject m_boostEndEffect;
	private GameObject m_levelUpEffect;
	private Transform m_fTire;
	private Transform m_bTire;
	private bool m_tireBlur;
	private Transform m_riderSeat;
	private float m_turnAngle;

	void Awake()
	{
		BoostNodeList = new List<GameObject>();
		FieldFront = new Renderer[0];
		FieldBack = new Renderer[0];
		FieldRight = new Renderer[0];
		FieldLeft = new Renderer[0];
	}

	/// <summary>
	/// Sets a color property (such as "_Color" or "_Emission") on the bike body's materials.
	/// </summary>
	public void ChangeMotorColor(Color color, string property)
	{
		if (Materials == null)
		{
			return;
		}
		foreach (Material m in Materials)
		{
			m.SetColor(property, color);
		}
	}

	public void SetMotorDriftEffect()
	{
		PlazaConfig.VehicleRegion region = GetRegion();
		if (region != null && region.DriftEffect != null)
		{
			m_driftEffect = AddEffect(region.DriftEffect, BTireSkidNode);
		}
	}

	public void ShowDriftEffect(bool show)
	{
		if (m_driftEffect)
		{
			m_driftEffect.SetActive(show);
		}
	}

	/// <summary>
	/// The bike's engine-fire effect shows while the bike motorIdx is at its top level, and on every
	/// bike in a global race that does not ask for one motor type (where all bikes race at top
	/// level).
	/// </summary>
	public void showMaxLevelEffect(int motorIdx)
	{
		PlazaConfig plaza = SingletonClass<GameConfig>.Singleton.Plaza;
		if (m_maxLevelEffect)
		{
			Destroy(m_maxLevelEffect);
		}
		m_maxLevelEffect = AddEffect(plaza.GetVehicle(motorIdx).effect, MotorNode);
		if (m_maxLevelEffect)
		{
			bool globalRaceAtTop = SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1
				&& SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_SpecificMotorType == 0;
			m_maxLevelEffect.SetActive(globalRaceAtTop
				|| SingletonClass<PlayerData2>.Singleton.Motors[motorIdx].LV >= plaza.GetMaxLVNumber());
		}
	}

	/// <summary>
	/// Adds the bike's protective cover (hidden until showProtectiveCover) and its boost field.
	/// </summary>
	public void addProtectiveCover(int motorIdx)
	{
		PlazaConfig.VehicleRegion region = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(motorIdx);
		m_protectiveCover = AddEffect(region.ProtectEffect, MotorNode);
		GameObject field = AddEffect(region.FieldEffect, MotorNode);
		if (field)
		{
			field.SetActive(true);
			FieldFront = FieldRenderers(field, "front");
			FieldBack = FieldRenderers(field, "back");
			FieldRight = FieldRenderers(field, "right");
			FieldLeft = FieldRenderers(field, "left");
		}
	}

	public void showProtectiveCover(bool isOn)
	{
		if (m_protectiveCover)
		{
			m_protectiveCover.SetActive(isOn);
		}
	}

	public void addWindLine(int motorIdx)
	{
		WindLine = AddEffect(SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(motorIdx).WindLineEffect, MotorNode);
		if (WindLine)
		{
			WindLine.SetActive(true);
		}
	}

	public void addBoostEndEffect()
	{
		m_boostEndEffect = AddEffect(SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.boostEndEffect, MotorNode);
	}

	public void stopBoostEndEffect()
	{
		if (m_boostEndEffect)
		{
			m_boostEndEffect.SetActive(false);
		}
	}

	/// <summary>
	/// Lights the flames on the bike's boost bones.
	/// </summary>
	public void StartBoost()
	{
		stopBoostEndEffect();
		foreach (GameObject node in BoostNodeList)
		{
			node.SetActive(true);
		}
	}

	/// <summary>
	/// Puts the flames out and plays the boost-end effect.
	/// </summary>
	public void StopBoost()
	{
		foreach (GameObject node in BoostNodeList)
		{
			node.SetActive(false);
		}
		if (m_boostEndEffect)
		{
			m_boostEndEffect.SetActive(false);
			m_boostEndEffect.SetActive(true);
		}
	}

	/// <summary>
	/// true throws the rider off the bike (the rider stays where it is in the world and no longer
	/// follows the bike); false seats the rider again.
	/// </summary>
	public void seperateMotoChar(bool isSeperate)
	{
		if (RidderNode == null || MotorRoot == null)
		{
			return;
		}
		if (isSeperate)
		{
			if (m_riderSeat == null)
			{
				m_riderSeat = RidderNode.transform.parent;
			}
			RidderNode.transform.parent = MotorRoot.transform.parent;
		}
		else if (m_riderSeat != null)
		{
			RidderNode.transform.parent = m_riderSeat;
			RidderNode.transform.localPosition = Vector3.zero;
			RidderNode.transform.localRotation = Quaternion.identity;
			m_riderSeat = null;
		}
	}

	/// <summary>
	/// Plays (or stops) the "beechar" tumble clip on the model's root.
	/// </summary>
	public void beenChar(bool isOn)
	{
		Animation anim = MotorRoot ? MotorRoot.GetComponent<Animation>() : null;
		if (anim == null)
		{
			return;
		}
		if (isOn)
		{
			anim.Play("beechar");
		}
		else
		{
			anim.Stop();
		}
	}

	public void VisibleFakeShadow(bool visible)
	{
		if (FakeShodow)
		{
			FakeShodow.enabled = visible;
		}
	}

	public void SetTireRotation(Transform fTire, Transform bTire)
	{
		m_fTire = fTire;
		m_bTire = bTire;
	}

	/// <summary>
	/// Applies the current blur choice to the tires set by SetTireRotation.
	/// </summary>
	public void SetTireBlurParam()
	{
		EnableTireBlur(m_tireBlur);
	}

	/// <summary>
	/// Shows the blurred tire instead of the sharp one (fast bikes): a tire's renderers whose name
	/// holds "blur" are its blurred look.
	/// </summary>
	public void EnableTireBlur(bool enable)
	{
		m_tireBlur = enable;
		foreach (Transform tire in new Transform[] { m_fTire, m_bTire })
		{
			if (tire == null)
			{
				continue;
			}
			foreach (Renderer r in tire.GetComponentsInChildren<Renderer>(true))
			{
				r.enabled = r.name.Contains("blur") == enable;
			}
		}
	}

	/// <summary>
	/// Keeps the rider's lean; canVitalSwitch is false while a special or crash clip plays.
	/// </summary>
	public void setCurrentTurnAngle(float angle, bool canVitalSwitch)
	{
		if (canVitalSwitch)
		{
			m_turnAngle = angle;
		}
	}

	/// <summary>
	/// Name of the rider's clip of that type and index, for this model's sex; empty when the
	/// database has no such clip.
	/// </summary>
	public string getAnimationName(AnimationCtrl.AnimationType type, int index, int rectID)
	{
		CharaSex sex = IsFemale ? CharaSex.CS_FEMALE : CharaSex.CS_MALE;
		if (index >= Singleton<CharacterCustomizeDatabase>.Instance.GetAnimCount(sex, type))
		{
			return string.Empty;
		}
		AnimationClip clip = Singleton<CharacterCustomizeDatabase>.Instance.GetAnimation(sex, type, index);
		return clip ? clip.name : string.Empty;
	}

	/// <summary>
	/// Plays a clip of the rider by name; false when the rider has no such clip.
	/// </summary>
	public bool PlayAnimation(string name)
	{
		Animation anim = RidderNode ? RidderNode.GetComponent<Animation>() : null;
		if (anim == null)
		{
			return false;
		}
		return anim.Play(name);
	}

	public bool IsPlaying(string name)
	{
		Animation anim = RidderNode ? RidderNode.GetComponent<Animation>() : null;
		return anim != null && anim.IsPlaying(name);
	}

	public void playLevelUpEffect()
	{
		PlayEffect("Prefabs/Effects/LevelUp");
	}

	public void playLevelUpMaxEffect()
	{
		PlayEffect("Prefabs/Effects/LevelUpMax");
	}

	/// <summary>
	/// A short effect on the bike; the one before it is removed. Nothing plays when the prefab is
	/// absent.
	/// </summary>
	private void PlayEffect(string path)
	{
		if (m_levelUpEffect)
		{
			Destroy(m_levelUpEffect);
		}
		m_levelUpEffect = AddEffect((GameObject)Resources.Load(path), MotorNode);
		if (m_levelUpEffect)
		{
			m_levelUpEffect.SetActive(true);
		}
	}

	/// <summary>
	/// An inactive copy of prefab at the origin of parent; null when either is missing.
	/// </summary>
	private GameObject AddEffect(GameObject prefab, GameObject parent)
	{
		if (prefab == null || parent == null)
		{
			return null;
		}
		GameObject effect = (GameObject)Object.Instantiate(prefab);
		effect.transform.parent = parent.transform;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localRotation = Quaternion.identity;
		effect.SetActive(false);
		return effect;
	}

	private Renderer[] FieldRenderers(GameObject field, string side)
	{
		List<Renderer> list = new List<Renderer>();
		foreach (Renderer r in field.GetComponentsInChildren<Renderer>(true))
		{
			if (r.name.ToLower().Contains(side))
			{
				list.Add(r);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// The vehicle entry of the bike on this model, found by the bike's name.
	/// </summary>
	private PlazaConfig.VehicleRegion GetRegion()
	{
		if (MotorNode == null)
		{
			return null;
		}
		string name = MotorNode.name.Replace("(Clone)", string.Empty);
		foreach (PlazaConfig.VehicleRegion region in SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region)
		{
			if (region.vehicleName == name)
			{
				return region;
			}
		}
		return null;
	}
}
