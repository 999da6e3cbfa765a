/*
 * Registers logging callbacks with Messenger in Awake: one receiving a GameObject for "turn left"
 * and two with no arguments for "turn right", so that message logs twice.
 */
using UnityEngine;

public class UILogicCallBackSimple : MonoBehaviour {
    void Awake()
    {
        Messenger.AddListener<GameObject>("turn left", ButtonClick1);
        Messenger.AddListener("turn right", ButtonClick2);
        Messenger.AddListener("turn right", ButtonClick3);
    }
    void Start () {
    
	}
	void Update () {
	
	}


    void ButtonClick1(GameObject button)
    {
        Debuger.Log("ButtonClick1 " + button.name);
    }

    void ButtonClick2()
    {
        Debuger.Log("ButtonClick2");
    }
    void ButtonClick3()
    {
        Debuger.Log("ButtonClick3");
    }
}
