/*
 * Keeps a shared name-to-UnityEngine.Object registry: RegLogic adds or replaces the entry for a
 * key, UnRegLogic removes it, and GetUi returns it or null when absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiMgr
{
    public UiMgr() { /* DoNothing */ }
    private static readonly UiMgr inst = new UiMgr();
    public static UiMgr Inst { get { return inst; } }

    private Dictionary<string, Object> logicMap_ = new Dictionary<string, Object>();

    /// <summary>
    /// /預備棄用，改用Prx
    /// </summary>
    public void Update()
    {

    }

    /// <summary>
    /// Registering an existing key overwrites it, so only the latest object for each key is kept.
    /// </summary>
    public void RegLogic(string _type, Object _obj)
    {
        if (logicMap_.ContainsKey(_type))
        {
            logicMap_[_type] = _obj;
        }
        else
        {
            logicMap_.Add(_type, _obj);
        }
    }
    /// <summary>
    ///UI不作為state mission 之類存在，只作為方法存在
    /// </summary>
    /// <param name="_type"></param>
    public void UnRegLogic(string _type)
    {
        if (logicMap_.ContainsKey(_type))
        {
            logicMap_.Remove(_type);
        }

    }

    public Object GetUi(string _type)
    {
        if (logicMap_.ContainsKey(_type))
        {
            return logicMap_[_type];
        }

        return null;
    }

}
