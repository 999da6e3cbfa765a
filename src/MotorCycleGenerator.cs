// The game's bike builder (the bike counterpart of CharacterGenerator), missing from src; written from its callers in ModelGenerator.
using System.Collections;
using UnityEngine;

/// <summary>
/// Builds a bike from its asset bundle, GameDataModelPath + vehicle name + ".assetbundle". A bike
/// whose bundle cannot be loaded is a blank node of that name, so the model is still whole.
/// </summary>
public class MotorCycleGenerator : MonoBehaviour
{
	private GameObject m_motorNode;
	private GameObject m_seatNode;
	private bool m_isLoadComplete = true;

	public GameObject MotorNode { get { return m_motorNode; } }

	/// <summary>
	/// The node the rider sits on: the bike's "bone_seat", else the bike itself.
	/// </summary>
	public GameObject SeatNode { get { return m_seatNode; } }

	public bool IsLoadComplete { get { return m_isLoadComplete; } }

	public void Initialize()
	{
		m_motorNode = null;
		m_seatNode = null;
		m_isLoadComplete = true;
	}

	/// <summary>
	/// Builds the bike motorName. oldNode, when given, is the bike it replaces: it is destroyed once
	/// the new one is ready. lod and colorIdx are the callers' variant numbers (always 0 so far);
	/// the bundle holds a single bike.
	/// </summary>
	public IEnumerator GeneateMotorcycle(GameObject oldNode, string motorName, int lod, int colorIdx = 0)
	{
		m_isLoadComplete = false;
		GameObject motor = null;

		AssetBundleHandle abh = Singleton<AssetBundleManager>.Instance.Load(Common.GameDataModelPath + motorName + ".assetbundle");
		while (!abh.IsDone)
		{
			yield return null;
		}
		if (abh.Bundle != null && abh.Bundle.mainAsset != null)
		{
			motor = (GameObject)Object.Instantiate(abh.Bundle.mainAsset);
			abh.UnLoad(false);
		}
		else
		{
			Debuger.LogWarning("[MotorCycleGenerator] no bundle for " + motorName);
			motor = new GameObject(motorName);
			// A blank bike with the bones the race looks up.
			foreach (string bone in new string[] { "bone_seat", "bone_ftire", "bone_btire" })
			{
				new GameObject(bone).transform.parent = motor.transform;
			}
		}

		m_motorNode = motor;
		m_seatNode = Common.deepFind(motor, "bone_seat");
		if (m_seatNode == null)
		{
			m_seatNode = motor;
		}

		if (oldNode != null)
		{
			Destroy(oldNode);
		}
		m_isLoadComplete = true;
	}

	/// <summary>
	/// Sets a color property (such as "_Color" or "_Emission") on every material of the bike.
	/// </summary>
	public void ChangeColor(Color color, string property)
	{
		if (m_motorNode == null)
		{
			return;
		}
		foreach (Renderer r in m_motorNode.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material m in r.materials)
			{
				m.SetColor(property, color);
			}
		}
	}
}
