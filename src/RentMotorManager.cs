using UnityEngine;
using System;

/// <summary>
/// Rental time-out, enabled while the garage is open: a rented motor whose deadline has passed
/// goes back to NeedBuy. While m_IsShowTime is set, the viewed motor's remaining time is shown.
/// </summary>
public class RentMotorManager : MonoBehaviour
{
	public bool m_IsShowTime;

	void Update()
	{
		PlayerMotor[] motors = SingletonClass<PlayerData2>.Singleton.Motors;
		bool expired = false;
		for (int i = 0; i < motors.Length; ++i)
		{
			if (motors[i].Status == PlayerMotor.State.InRenting && motors[i].RentDeadLine <= DateTime.Now)
			{
				motors[i].Status = PlayerMotor.State.NeedBuy;
				expired = true;
			}
		}
		if (expired)
		{
			SingletonClass<PlayerData2>.Singleton.Save();
			Messenger.Broadcast("ChangeRentBtnUIs");
		}

		int viewing = SingletonClass<PlayerRunTimeData>.Singleton.m_currViewingMotor;
		if (m_IsShowTime && viewing >= 0 && viewing < motors.Length && motors[viewing].Status == PlayerMotor.State.InRenting)
		{
			TimeSpan remain = motors[viewing].RentDeadLine - DateTime.Now;
			UIProxy.Inst.PLAZA_ShowRemainRentTime((int)remain.TotalHours, remain.Minutes, remain.Seconds);
		}
	}
}
