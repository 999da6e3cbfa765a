/*
 * Waits one second after starting, then switches the game manager's state to Race.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Restart : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1.0f);
        SingletonClass<GameMgr>.Singleton.GameState = GameMgr.State.Race;
    }
}
