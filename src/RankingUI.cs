/*
 * MonoBehaviour with an empty constructor and no other members or behaviour.
 */
using UnityEngine;

public class RankingUI : MonoBehaviour {
	public RankingUI()
	{

	}
}
