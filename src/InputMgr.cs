using UnityEngine;

/// <summary>
/// The player's controller, on the RaceCore object (added once the bikes exist). Each frame it
/// hands the HUD's steering and brake to the physics of the player's bike (object 0) through
/// PhysicsInterface.setVR: full throttle (the bike accelerates by itself), camber -1 (left) to 1
/// (right) from the steer buttons, or from tilting the device with the Rotation control, and
/// brake 0 or 1. In the air a new steer press spins the bike instead. The HUD's boost and shield
/// buttons arrive as the "OnClickBoost" and "OnClickProtectCover" messages. Input is ignored
/// until EventMgr's start signal sets Normal, and again once the race ends.
/// </summary>
public class InputMgr : MonoBehaviour
{
	public enum InputMgrStatus
	{
		Normal,
		Jump,
		End,
	}

	private InputMgrStatus m_status = InputMgrStatus.End;
	private int m_lastSteerDir = 0;

	void OnEnable()
	{
		Messenger.AddListener("OnClickBoost", OnClickBoost);
		Messenger.AddListener("OnClickProtectCover", OnClickProtectCover);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnClickBoost", OnClickBoost);
		Messenger.RemoveListener("OnClickProtectCover", OnClickProtectCover);
	}

	/// <summary>
	/// End also lets go of the controls.
	/// </summary>
	public void changeStatus(InputMgrStatus status)
	{
		m_status = status;
		if (status == InputMgrStatus.End)
		{
			PhysicsInterface.setVR(0.0f, 0.0f, 0.0f, false, 0, 0.0f, 0.0f);
		}
	}

	void Update()
	{
		if (m_status == InputMgrStatus.End)
		{
			return;
		}

		float steer = GetSteer();
		int steerDir = steer > 0.5f ? 1 : (steer < -0.5f ? -1 : 0);
		if (m_status == InputMgrStatus.Jump)
		{
			// Each new press left or right adds a spin in that direction.
			if (steerDir != 0 && steerDir != m_lastSteerDir)
			{
				GetComponent<EventMgr>().goJumpRotation(MotocyclePhysicsFlow.RotateType.Z, steerDir * SingletonClass<GameConfig>.Singleton.Effect.m_landingStuff.m_rotationVelocity);
			}
			PhysicsInterface.setVR(1.0f, 0.0f, 0.0f, false, 0, 0.0f, 0.0f);
		}
		else
		{
			bool brake = UIProxy.Inst.HUD_IsBrakesClicked();
			if (brake)
			{
				SingletonClass<RaceData>.Singleton.m_useBrake = true;
			}
			PhysicsInterface.setVR(1.0f, steer, brake ? 1.0f : 0.0f, false, 0, 0.0f, 0.0f);
		}
		m_lastSteerDir = steerDir;
	}

	private float GetSteer()
	{
		if (SingletonClass<PlayerData2>.Singleton.Ctrl == PlayerData2.CtrlType.Rotation && m_status == InputMgrStatus.Normal)
		{
			// Tilting the device by half a right angle gives full steering.
			return Mathf.Clamp(Input.acceleration.x * 2.0f, -1.0f, 1.0f);
		}
		return UIProxy.Inst.HUD_SteerState();
	}

	private void OnClickBoost()
	{
		SingletonClass<PlayerRunTimeData>.Singleton.m_IsPressBoostManual = true;
		PressBoost();
	}

	/// <summary>
	/// Spends one of the race's boosts, when boosting is allowed, one is left and none is running.
	/// </summary>
	public void PressBoost()
	{
		if (m_status != InputMgrStatus.Normal || !SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost)
		{
			return;
		}
		if (SingletonClass<PlayerData2>.Singleton.Item.BoostCount <= 0 || PhysicsInterface.getBoostUIState(0) == 2)
		{
			return;
		}
		SingletonClass<PlayerData2>.Singleton.Item.BoostCount -= 1;
		SingletonClass<RaceData>.Singleton.m_useBoost = true;
		SingletonClass<RaceData>.Singleton.m_usedBoostNum++;
		StartBoost();
	}

	/// <summary>
	/// A boost pickup: refills the boost and boosts again without spending one.
	/// </summary>
	public void EnforcedBoost()
	{
		PhysicsInterface.resetBoost(0);
		StartBoost();
	}

	/// <summary>
	/// For AutoTest: boosts when a boost can be spent and the bike leans less than range degrees.
	/// Returns false when no boost can be spent now (none left, one running, or not allowed).
	/// </summary>
	public bool AutoBoost(int range)
	{
		if (m_status != InputMgrStatus.Normal || !SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost || SingletonClass<PlayerData2>.Singleton.Item.BoostCount <= 0)
		{
			return false;
		}
		if (Mathf.Abs(PhysicsInterface.getCamber(0)) <= range)
		{
			PressBoost();
		}
		return true;
	}

	/// <summary>
	/// While boosting, the bike rams street cars (StreetCar) without losing speed; StreetCar ends
	/// this after the boost.
	/// </summary>
	private void StartBoost()
	{
		RaceData raceData = SingletonClass<RaceData>.Singleton;
		raceData.m_enableCrash = true;
		raceData.m_boostFreezed = false;
		PhysicsInterface.setReduceVelForCar(false, 0);
		PhysicsInterface.triggerBoost(true, 0);
	}

	/// <summary>
	/// The shield button (shown while no shield is on) uses one shield from the player's stock;
	/// with none left, or outside the running race, the button comes back and nothing happens.
	/// </summary>
	private void OnClickProtectCover()
	{
		if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover)
		{
			return;
		}
		if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum > 0 && SingletonMonoBehaviour<RaceCore>.Singleton.IsInRunState())
		{
			SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum -= 1;
			SingletonClass<RaceData>.Singleton.SwitchProtectiveCover(true);
		}
		else
		{
			UIProxy.Inst.HUD_ShowHideProtectiveCoverButton(true);
		}
	}
}
