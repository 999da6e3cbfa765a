/*
 * Shows or hides the scene object named "LensFlare" by the player's distance around the lap. Start
 * fills a table of distance windows per scene, selects the current scene's windows, then finds the
 * object and hides it. Update asks isLensFlareVisible each frame using race distance and lap
 * length, and toggles the object only when the answer changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class LensFlareManager : SingletonMonoBehaviour<LensFlareManager>
{
    /// <summary>
    /// One window of lap distance; isLensFlareVisible treats both ends as exclusive.
    /// </summary>
    private struct LensFlareAppearRange
    {
        public float inPoint;
        public float outPoint;

        public LensFlareAppearRange(float _in, float _out)
        {
            inPoint = _in;
            outPoint = _out;
        }
    }

    /// <summary>
    /// Maps scene name to its windows; a scene without an entry never shows the flare.
    /// </summary>
    private Dictionary<string, List<LensFlareAppearRange>> mLF_Scene_Map = new Dictionary<string, List<LensFlareAppearRange>>();

    private List<LensFlareAppearRange> mCurrentRange;

    private RaceData m_raceDataRef;
    private GameObject m_flare;
    /// <summary>
    /// Starts false, matching the object being hidden in Start, so the first visible frame
    /// activates it.
    /// </summary>
    private bool       m_lastVisibility;


    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        //flare
        mLF_Scene_Map["GreatDam"] = new List<LensFlareAppearRange>();
        mLF_Scene_Map["GreatDamA"] = new List<LensFlareAppearRange>();
        mLF_Scene_Map["HeyLong"] = new List<LensFlareAppearRange>();
        mLF_Scene_Map["HeyLongA"] = new List<LensFlareAppearRange>();

        mLF_Scene_Map["HeyLong"].Add(new LensFlareAppearRange(0, 680));
        mLF_Scene_Map["HeyLong"].Add(new LensFlareAppearRange(2700, 3900));
        mLF_Scene_Map["HeyLong"].Add(new LensFlareAppearRange(4200, 4800));
        mLF_Scene_Map["HeyLong"].Add(new LensFlareAppearRange(7600, 8000));

        mLF_Scene_Map["HeyLongA"].Add(new LensFlareAppearRange(260, 960));
        mLF_Scene_Map["HeyLongA"].Add(new LensFlareAppearRange(1660, 1960));
        mLF_Scene_Map["HeyLongA"].Add(new LensFlareAppearRange(3180, 3440));
        mLF_Scene_Map["HeyLongA"].Add(new LensFlareAppearRange(4500, 5600));
        mLF_Scene_Map["HeyLongA"].Add(new LensFlareAppearRange(7800, 8500));

        mLF_Scene_Map["GreatDam"].Add(new LensFlareAppearRange(1000, 1200));
        mLF_Scene_Map["GreatDam"].Add(new LensFlareAppearRange(1530, 2050));
        mLF_Scene_Map["GreatDam"].Add(new LensFlareAppearRange(4200, 4300));
        mLF_Scene_Map["GreatDam"].Add(new LensFlareAppearRange(4670, 5250));
        mLF_Scene_Map["GreatDam"].Add(new LensFlareAppearRange(7200, 7450));
        mLF_Scene_Map["GreatDam"].Add(new LensFlareAppearRange(7700, 8300));

        // With the strict comparison, starting just below zero puts a wrapped distance of exactly
        // 0 inside this window, which a start of 0 would not.
        mLF_Scene_Map["GreatDamA"].Add(new LensFlareAppearRange(0 - 0.123379f, 425));
        mLF_Scene_Map["GreatDamA"].Add(new LensFlareAppearRange(2980, 3380));
        mLF_Scene_Map["GreatDamA"].Add(new LensFlareAppearRange(5985, 6370));

        m_raceDataRef = RaceData.Singleton;
        // Must run after the table is filled, since it looks the scene up once and keeps that
        // list.
        setCurrentScene(StageData.Singleton.CurScene.m_name);

        m_flare = GameObject.Find("LensFlare");
        if(m_flare != null)
        {
            m_flare.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_flare != null)
        {
            bool visible = isLensFlareVisible(m_raceDataRef.m_dis, m_raceDataRef.m_oneLapDis);
            if (visible != m_lastVisibility)
            {
                m_flare.SetActive(visible);
                m_lastVisibility = visible;
            }
        }
    }

    public void setCurrentScene(string _sceneName)
    {
        if (mLF_Scene_Map.ContainsKey(_sceneName))
        {
            mCurrentRange = mLF_Scene_Map[_sceneName];
        }
        else
        {
            mCurrentRange = null;
        }
    }

    public bool isLensFlareVisible(float _curDistance, float _totalDistance)
    {
        if (mCurrentRange != null)
        {
            // Distance is wrapped into the current lap. Example on HeyLong with a lap of 8000:
            // 10900 wraps to 2900, which lies in (2700, 3900), so the flare shows, while exactly
            // 2700 does not. A lap length of 0 gives NaN, so no window matches.
            _curDistance %= _totalDistance;
            foreach(LensFlareAppearRange range in mCurrentRange)
            {
                if(_curDistance > range.inPoint && _curDistance < range.outPoint)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
