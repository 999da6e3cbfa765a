/*
 * Moves a virtual cursor with the arrow keys and turns a MenuEnter press into a click on
 * registered buttons. Each frame, Update nudges the stored screen point by a step that grows over
 * the first second a key is held. It writes the point back through cursorPoint, which clamps it to
 * the screen and moves the CursorInMsg sprite. On MenuEnter it builds a ray from whichever camera
 * matches the visible UI, and Click sends OnClick to one button in buttonList hit by it. Init sets
 * the step size; until then additionWidth is 0 and the arrow keys do not move the cursor.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One shared instance through Inst; its state is the cursor point, the held-key timing and the
/// registered button list.
/// </summary>
public class UIManagerTV
{
    public UIManagerTV() {/* DoNothing */}
    private static readonly UIManagerTV inst = new UIManagerTV();
    public static UIManagerTV Inst { get { return inst; } }

    #region cursor funtion
    public enum CameraType
    {
        MENU_UI = 0,
        HUD = 1,
        PAUSE = 2,
        PROMPT_MSG = 3,

    }

    /// <summary>
    /// Read only through CurIndex, which clamps it again to buttonList's range.
    /// </summary>
    private int curIndex;
    /// <summary>
    /// Per-frame step at full speed, set by Init to Screen.width / 50 with integer division, so a
    /// 1920-wide screen gives 38, not 38.4.
    /// </summary>
    private float additionWidth;
    /// <summary>
    /// Set when an arrow key changed tempPos this frame, so the write-back through cursorPoint,
    /// with its clamping and idle reset, happens only on movement.
    /// </summary>
    private bool isDirty;

    ///share
    public List<GameObject> buttonList = new List<GameObject>();

    private Vector2 cursorPoint_;
    public Vector2 cursorPoint
    {
        // The stored point is refreshed from CursorInMsg's world position through MsgCamera only
        // when both cursor sprites and the menu unit's UI camera exist; otherwise the last stored
        // value is returned.
        get
        {
            if (SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg != null && SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInUI != null && SingletonMonoBehaviour<UIMenuUnit>.Singleton != null && SingletonMonoBehaviour<UIMenuUnit>.Singleton.UICamera != null)
            {
                Vector3 screenPos = SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgCamera.WorldToScreenPoint(SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.transform.position);
                cursorPoint_.x = screenPos.x;
                cursorPoint_.y = screenPos.y;

            }
            return cursorPoint_;
        }
        set
        {
            // Clamps x to 0..Screen.width−10 and y to 10..Screen.height; on a 1920×1080 screen,
            // (2000, 5) becomes (1910, 10). Every set also counts as activity for the idle hide.
            cursorPoint_.x = value.x < 0f ? 0f : value.x;
            cursorPoint_.x = cursorPoint_.x > Screen.width - 10 ? Screen.width - 10 : cursorPoint_.x;
            cursorPoint_.y = value.y < 10f ? 10f : value.y;
            cursorPoint_.y = cursorPoint_.y > Screen.height ? Screen.height : cursorPoint_.y;
            if (SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg != null)
            {
                SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.transform.position
                            = SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgCamera.ScreenToWorldPoint(new Vector3(cursorPoint_.x, cursorPoint_.y, 0f));
            }
            mouseIdleTimeBeginning = Time.realtimeSinceStartup;
        }
    }

    public int CurIndex
    {
        set
        {
            // ClampIndex keeps the index inside buttonList's current size; the getter clamps again
            // because buttons can be unregistered after the index was set.
            curIndex = NGUIMath.ClampIndex(value, buttonList.Count);
        }
        get
        {
            curIndex = NGUIMath.ClampIndex(curIndex, buttonList.Count);
            return curIndex;
        }
    }

    /// <summary>
    /// Shows CursorInMsg and starts the idle timer; the UIGeneralUnit singleton must already exist.
    /// </summary>
    public void Init()
    {
        CurIndex = 0;
        SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.gameObject.SetActive(true);
        additionWidth = Screen.width / 50;
        mouseIdleTimeBeginning = Time.realtimeSinceStartup;
    }
    /// <summary>
    ///UI相关获得光标的屏幕坐标
    /// </summary>
    /// <param name="screenPos"></param>
    public void SetCursorPosTo(Vector2 screenPos)
    {
        // Goes through the cursorPoint setter, so the point is clamped, the sprite moves and the
        // idle timer restarts.
        cursorPoint = screenPos;
    }
    /// <summary>
    ///获得光标在ugui上的位置，目前似乎用不到
    /// </summary>
    public void SetCursorPosTo(Vector3 worldPos, CameraType type)
    {
        // Every case breaks without acting, so this overload changes nothing.
        switch (type)
        {
            case CameraType.MENU_UI:
                break;
            case CameraType.HUD:
                break;
            case CameraType.PAUSE:
                break;
            case CameraType.PROMPT_MSG:
                break;

        }
    }

    private KeyCode pressedKey;
    /// <summary>
    /// Assigning the same key again keeps the press start time. Only a change of key, including to
    /// None, restarts it, which is what lets a held key speed up.
    /// </summary>
    private KeyCode PressedKey
    {
        get
        {
            return pressedKey;
        }
        set
        {
            if (value != pressedKey)
            {
                PressedTime = Time.realtimeSinceStartup;
                pressedKey = value;
            }
        }
    }

    private float pressedTime;
    /// <summary>
    /// The getter returns seconds since the current key was first pressed, capped at 1, so the step
    /// ramps linearly from 0 to additionWidth over one second and then stays there.
    /// </summary>
    private float PressedTime
    {
        get
        {
            return Mathf.Clamp01(Time.realtimeSinceStartup - pressedTime);
        }
        set
        {
            pressedTime = value;
        }
    }

    private Vector2 tempPos = Vector2.zero;
    private float mouseIdleTimeBeginning;

    /// <summary>
    /// 每帧通过Cursor获得光标在Msg.Camera下的屏幕坐标，然后通过UICamera.WorldToScreenPoint()转化为UI.Camera的屏幕坐标，
    /// </summary>
    public void Update()
    {
        tempPos = cursorPoint;

        // Only one branch runs per frame, in the order Left, Right, Down, Up, MenuEnter, so a held
        // arrow key keeps MenuEnter from being read that frame. Example: with additionWidth 38 and
        // Left held for 0.25 s, x moves by 9.5 that frame. The step is per frame, with no
        // frame-time factor.
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            PressedKey = KeyCode.LeftArrow;
            tempPos.x -= additionWidth * PressedTime;
            isDirty = true;
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            PressedKey = KeyCode.RightArrow;
            tempPos.x += additionWidth * PressedTime;
            isDirty = true;
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            PressedKey = KeyCode.DownArrow;
            tempPos.y -= additionWidth * PressedTime;
            isDirty = true;
        }
        else if (Input.GetKey(KeyCode.UpArrow))
        {
            PressedKey = KeyCode.UpArrow;
            tempPos.y += additionWidth * PressedTime;
            isDirty = true;
        }
        else if (Input.GetButtonUp("MenuEnter"))
        {
            // The ray comes from the message camera when Base or MsgBase is visible, then from the
            // menu unit's UI camera, then from the HUD camera while the race's pause menu is in
            // Pause, then from the HUD camera in general. Before the menu and pause rays,
            // CursorInUI is placed at fixed offsets from CursorInMsg. If no branch matches, ray
            // keeps its previous value.
            if (SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.activeInHierarchy || SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgBase.activeInHierarchy)
            {
                ray = SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgCamera.ScreenPointToRay(SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgCamera.WorldToScreenPoint(SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.transform.position));
            }
            else if (SingletonMonoBehaviour<UIMenuUnit>.Singleton != null && SingletonMonoBehaviour<UIMenuUnit>.Singleton.UICamera != null)
            {
                SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInUI.transform.localPosition = new Vector3(SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.transform.localPosition.x - 3200, SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.transform.localPosition.y, 0f);
                ray = SingletonMonoBehaviour<UIMenuUnit>.Singleton.UICamera.ScreenPointToRay(SingletonMonoBehaviour<UIMenuUnit>.Singleton.UICamera.WorldToScreenPoint(SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInUI.transform.position));
            }
            else if (SingletonMonoBehaviour<RaceCore>.Singleton != null && SingletonMonoBehaviour<RaceCore>.Singleton.GetComponent<PauseMenu>().Status == PauseMenu.MenuType.Pause)
            {

                SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInUI.transform.localPosition = new Vector3(SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.transform.localPosition.x + 3000, SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.transform.localPosition.y + 1000, 0f);

                ray = UIProxy.Inst.HUD_HUDCamera().ScreenPointToRay(UIProxy.Inst.HUD_HUDCamera().WorldToScreenPoint(new Vector3(SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInUI.transform.position.x - 10, SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInUI.transform.position.y + 999, 0f)));
            }
            else if (UIProxy.Inst.HUD_HUDCamera() != null)
            {
                ray = UIProxy.Inst.HUD_HUDCamera().ScreenPointToRay(UIProxy.Inst.HUD_HUDCamera().WorldToScreenPoint(new Vector3(SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.transform.position.x - 10, SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.transform.position.y + 999, 0f)));
            }




            // Click runs even when no branch above set a new ray.
            Click();
            mouseIdleTimeBeginning = Time.realtimeSinceStartup;
        }
        else
        {
            // Clearing the key on any frame without input means the next press starts the ramp
            // from zero.
            PressedKey = KeyCode.None;
        }

        if (isDirty)
        {
            isDirty = false;
            cursorPoint = tempPos;
        }

        // Three seconds with no cursor move or MenuEnter press hides CursorInMsg; the next move
        // resets the timer and shows it again.
        if (Time.realtimeSinceStartup - mouseIdleTimeBeginning >= 3.0f)
        {
            SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.gameObject.SetActive(false);
        }
        else
        {
            SingletonMonoBehaviour<UIGeneralUnit>.Singleton.CursorInMsg.gameObject.SetActive(true);
        }
    }

    RaycastHit hit;
    Ray ray;
    List<Transform> transList = new List<Transform>(); ///采用list存储射线检测到的对象，有时候这样比较容易思考。最重要的是列表可以改动内容，直接通过修改Array对象的长度似乎不可以吧逻辑，比如降序
    /// <summary>
    /// Raycasts each registered button's collider up to 200 units along ray, and a single hit gets
    /// OnClick through SendMessage. With several hits it starts at the first and switches to a
    /// later one whenever the current pick's collider is enabled and the later collider's center
    /// has a smaller z, so the lowest center.z wins when every hit collider is enabled. Returns
    /// whether any button was hit.
    /// </summary>
    private bool Click()
    {
        transList.Clear();
        for (int i = 0; i < Inst.buttonList.Count; i++)
        {
            if (Inst.buttonList[i].transform.GetBoxCollider().Raycast(ray, out hit, 200))
            {
                Transform trans = hit.collider.GetComponent<Transform>();
                transList.Add(trans);

            }
        }
        if (transList.Count > 0)
        {
            if (transList.Count == 1)
            {
                transList[0].gameObject.SendMessage("OnClick");
                return true;
            }

            Transform transClicked = transList[0];
            for (int i = 1; i < transList.Count; i++)
            {
                if (transClicked.GetComponent<BoxCollider>().enabled)
                {
                    if (transClicked.GetComponent<BoxCollider>().center.z > transList[i].GetComponent<BoxCollider>().center.z)
                    {
                        transClicked = transList[i];
                    }
                }

            }
            transClicked.gameObject.SendMessage("OnClick");
            return true;
        }
        return false;
    }
    #endregion


    ///public for other Pro                                              共享函数部分
    public Vector3 GetMousePos()
    {
        // Position of the button at CurIndex, or Vector3.zero when no buttons are registered.
        if (buttonList.Count > 0)
        {
            return buttonList[CurIndex].transform.position;
        }
        return Vector3.zero;
    }
    /// <summary>
    /// A duplicate registration is logged and ignored, so each GameObject appears at most once in
    /// buttonList.
    /// </summary>
    public void RegButton(GameObject obj)
    {
        if (buttonList.Contains(obj))
        {
            Debuger.Log("[RegButton] you had it " + obj.name);
        }
        else
        {
            buttonList.Add(obj);
            Debuger.Log("[RegButton] button " + obj.name);

        }
    }
    /// <summary>
    /// Removing an object that was never registered only logs a warning.
    /// </summary>
    public void UnRegButton(GameObject obj)
    {
        if (buttonList.Contains(obj))
        {
            buttonList.Remove(obj);
        }
        else
        {
            Debuger.LogWarning("[UnRegButton] button is not exist " + obj.name);
        }
    }
    /// <summary>
    /// index must be a valid buttonList index. For the given arrow it measures signed distance
    /// along one axis only and keeps the smallest positive value among the other active buttons.
    /// Example: current x 100, others at 40, 80 and 150 with LeftArrow give 60, 20 and −50, so the
    /// button at 80 wins. With no candidate, or with a non-arrow key (distance stays 0), it returns
    /// 0, which can be index itself.
    /// </summary>
    public int GetNearestButtonIndex(int index, KeyCode keycode)
    {
        GameObject btnCurSlected = buttonList[index];

        float minDistance = float.MaxValue;
        float distance = 0f;
        int min_index = -1;
        for (int i = 0; i < buttonList.Count; i++)
        {
            if (i == index || !buttonList[i].activeInHierarchy) { continue; }
            switch (keycode)
            {
                case KeyCode.LeftArrow:
                    distance = btnCurSlected.transform.position.x - buttonList[i].transform.position.x;
                    break;
                case KeyCode.RightArrow:
                    distance = buttonList[i].transform.position.x - btnCurSlected.transform.position.x;
                    break;
                case KeyCode.UpArrow:
                    distance = buttonList[i].transform.position.y - btnCurSlected.transform.position.y;
                    break;
                case KeyCode.DownArrow:
                    distance = btnCurSlected.transform.position.y - buttonList[i].transform.position.y;
                    break;
                default:
                    break;
            }
            if (distance > 0f && distance < minDistance)
            {
                minDistance = distance;
                min_index = i;
            }
        }
        if (min_index < 0)
        {
            min_index = 0;
        }
        return min_index;
    }
}
