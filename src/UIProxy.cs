/*
 * Routes calls from game code to on-screen menus and overlays through one shared UIProxy instance.
 * Most methods ask UiMgr.Inst.GetUi for a screen by its string key, narrow the result with an
 * as-cast to the matching UILogic type, and forward the call only when a screen comes back;
 * otherwise they do nothing or return a fixed fallback such as null, false, 0, -1, an empty string
 * or a zero vector. The lookup runs again on every call and nothing is cached or queued, so a call
 * made while the screen is absent is simply lost. Apart from the singleton, the only state written
 * lives outside the class: UIInGameCameraManager's Book flags in the results methods, MenuCore's
 * m_canChangeState in Msg_ShowMsg, and the novice guide object on UIMenuUnit.
 */
using UnityEngine;

public class UIProxy {
	/// <summary>
	/// The shared instance, created by the static initializer. UIProxy declares no instance fields,
	/// so every instance behaves the same; this one exists only to give callers a common access
	/// point.
	/// </summary>
	static readonly UIProxy inst = new UIProxy();

	public static UIProxy Inst {
		get {
			// Returns the readonly field as is, so the property never yields null and never builds
			// a second instance.
			return inst;
		}
	}


	// Hud
	public Camera HUD_HUDCamera() {
		// Returns the HUD's camera, or null when GetUi has nothing under "UILogicHUD" or the
		// object there is not a UILogicHUD, because the as-cast gives null in that case. Callers
		// must null-check the camera before using it.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj)
			return obj.HUDCamera();
		return null;
	}

	public void HUD_ShowDistanceAccomplish(int dist) {
		// The key string and the cast type have to name the same screen. If they ever diverge, the
		// as-cast gives null and this call and every sibling that uses the same pair quietly
		// become no-ops, with no error logged.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowDistanceAccomplish(dist);
		}
	}
	
	public void HUD_ShowOvertake(int num) {
		// The count passes through unchanged; this layer neither clamps nor formats it, so any
		// range rule belongs to UILogicHUD.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowOvertake(num);
		}
	}
	
	public void HUD_ShowRemindRemainTime(int remainTime) {
		// remainTime is forwarded as an int, so the caller has to round or truncate any fractional
		// time before the call.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowRemindRemainTime(remainTime);
		}
	}
	
	public void HUD_SetSpeed(int num) {
		// Called with a fresh lookup each time, so if the HUD screen is replaced, the next speed
		// update reaches the new instance without any re-binding here.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetSpeed(num);
		}
	}

	public void HUD_SetCountDown(int num) {
		// Like the other setters, a value sent while the HUD is missing is dropped, not stored, so
		// the countdown must be sent again once the HUD exists.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetCountDown(num);
		}
	}

	public void HUD_SetCurRank(int rank) {
		// The current rank and the total rank are set by two separate calls that each do their own
		// lookup; nothing here keeps the two values consistent.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetCurRank(rank);
		}
	}

	public void HUD_SetTotalRank(int rank) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetTotalRank(rank);
		}
	}

	public void HUD_SetNumIconBoss(int num) {
		// HUD_SetNumIconBoss, HUD_SetIconBossPos, HUD_SetIconBossDis and HUD_HideIconBoss all
		// reach the same HUD instance. The last three address one marker by idx, which is passed
		// on unchecked, so any bounds rule is UILogicHUD's.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetNumIconBoss(num);
		}
	}

	public void HUD_SetIconBossPos(Vector3 viewportPoint, int idx) {
		// The Vector3 goes through unconverted; if the HUD expects viewport coordinates, the
		// conversion from world space must happen in the caller.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetIconBossPos(viewportPoint, idx);
		}
	}

	public void HUD_SetIconBossDis(float dis, int idx) {
		// dis is a float and idx selects the marker. Both are forwarded in this order, matching
		// the HUD method's signature.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetIconBossDis(dis, idx);
		}
	}

	public void HUD_HideIconBoss(int idx) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.HideIconBoss(idx);
		}
	}

	public void HUD_SetNumIconGhost(int num) {
		// Ghost markers follow the same count-then-index pattern as the boss markers, with their
		// own methods on the HUD.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetNumIconGhost(num);
		}
	}

	public void HUD_SetIconGhostPos(Vector3 point, int idx) {
		// The position is forwarded without any conversion, as in the boss variant.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetIconGhostPos(point, idx);
		}
	}
	
	public void HUD_SetIconGhostDis(float dis, int idx) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetIconGhostDis(dis, idx);
		}
	}

	public void HUD_SetIconGhostLabel(string text, int idx) {
		// Sets the text of the ghost marker at idx; the string is passed by reference to the HUD
		// and may be null if the caller passes null.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetIconGhostLabel(text, idx);
		}
	}

	public void HUD_HideIconGhost(int idx) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.HideIconGhost(idx);
		}
	}
	
	public void HUD_SetIconRivalPos(Vector3 viewportPoint) {
	}

	public void HUD_ShowNPCMsg(int npcID, float toPlayerDist) {
		// npcID and toPlayerDist go to the HUD together in one call, so the distance belongs to
		// the NPC named in the same call.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowNPCMsg(npcID, toPlayerDist);
		}
	}

	public void HUD_ShowCheckPointTime(string msg, bool colorGreen = true) {
		// colorGreen defaults to true, so a call with only msg asks for the green variant; pass
		// false explicitly for the other one.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowCheckPointTime(msg, colorGreen);
		}
	}

	public void HUD_ShowDirectTip(UILogicHUD.DirTipType dirTipType, bool isShow) {
		// DirTipType is nested in UILogicHUD, so callers of this proxy still depend on the HUD
		// type for the enum, even though they never touch the HUD directly.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowDirectTip(dirTipType, isShow);
		}
	}

	public void HUD_ShowFinalLapTip() {
		// A parameterless trigger: nothing is returned, and the caller cannot tell whether the tip
		// was shown or dropped for lack of a HUD.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowFinalLapTip();
		}
	}

	public void HUD_ShowHurryUpTip() {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowHurryUpTip();
		}
	}

	public void HUD_ShowRivalTakedownTip() {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowRivalTakedownTip();
		}
	}

	public void HUD_SetStarsNum(int num) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetStarsNum(num);
		}
	}

	public void HUD_SetChallengeType(ChallengeType type) {
		// ChallengeType is forwarded so the HUD can pick its layout. HUD_SetGoalValue and
		// HUD_SetSelfValue take the same enum, and callers keep the three consistent.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetChallengeType(type);
		}
	}

	public void HUD_ShowReadyGO() {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowReadyGO();
		}
	}

	public void HUD_SetGoalValue(ChallengeType type, int num) {
		// The goal for a challenge type; pairs with HUD_SetSelfValue, which sends the player's own
		// value for the same type.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetGoalValue(type, num);
		}
	}

	public void HUD_SetSelfValue(ChallengeType type, int num) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetSelfValue(type, num);
		}
	}

	public void HUD_SetTitleRank(bool isRank) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetTitleRank(isRank);
		}
	}

	public void HUD_SetBoostNum(int _num) {
		// _num is forwarded as is; a negative count is not rejected here.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetBoostNum(_num);
		}
	}

	public void HUD_ShowReloadBoost(bool _isShow) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowReloadBoost(_isShow);
		}
	}

    public void HUD_ShowBoost_tips(bool _isShow)
    {
        UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
        if (obj) {
            obj.ShowBoost_tips(_isShow);
        }
    }
	
	public void HUD_ShowBoost(int _num, bool _isShow, float BoostTime) {
		// Count, visibility and duration go in one call, so the HUD receives all three together
		// rather than in separate updates.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowBoost(_num, _isShow, BoostTime);
		}
	}

	public void HUD_ShowLandingEffect(bool isShow, float landingTime) {
		// landingTime is forwarded whether isShow is true or false; on a hide call it is still
		// passed.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowLandingEffect(isShow, landingTime);
		}
	}
	
	public void HUD_ShowWrongWayTip(bool _isShow) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowWrongWayTip(_isShow);
		}
	}
	
	public void HUD_ShowSpeedLine(bool _isShow) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.ShowSpeedLine(_isShow);
		}
	}

	public void HUD_Init() {
		// Forwards Init only if GetUi can already return the HUD. Called earlier, nothing happens
		// and no retry is scheduled, so the caller must invoke it after the HUD screen exists.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.Init();
		}
	}
#region 感應轉機態
	public bool HUD_IsSteerLeftClicked() {
		// The steering and button queries in this region read public fields on the HUD instead of
		// calling methods. When the HUD is absent they return false, so a missing HUD looks the
		// same as an unpressed button.
		var ui = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		// Uses an explicit != null test rather than the bare truth test of the other HUD methods.
		// Either way, the field read is skipped when the lookup or cast produced null.
		if (ui != null) {
			return ui.isLeftClicked;
		}
		return false;
	}

	public bool HUD_IsSteerRightClicked() {
		var ui = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if (ui != null) {
			return ui.isRightClicked;
		}
		return false;
	}
	
	public int HUD_SteerState() {
		// Returns the HUD's isSteerState int untouched. With no HUD the result is 0, so a caller
		// cannot tell a missing HUD from a HUD that reports 0.
		var ui = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if (ui != null) {
			return ui.isSteerState;
		}
		return 0;
	}

	public bool HUD_IsBoostClicked() {
		// A read-only query: it does not clear the HUD's flag, so repeated calls within one frame
		// all see the same value.
		var ui = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if (ui != null) {
			return ui.isBoostClicked;
		}
		return false;
	}

	public bool HUD_IsBrakesClicked() {
		var ui = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if (ui != null) {
			return ui.isBrakesClicked;
		}
		return false;
	}
	
	
	public bool HUD_IsProtectiveCoverClicked() {
		var ui = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if (ui != null) {
			return ui.isProtectiveCoverClicked;
		}
		return false;
	}
	
	public void HUD_SetBoostFlag(bool enable) {
		// Writes the boost flag through a HUD method. It pairs with HUD_IsBoostClicked, which
		// reads isBoostClicked, although whether SetBoostFlag changes that field is up to the HUD.
		var ui = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if (ui != null) {
			ui.SetBoostFlag(enable);
		}
	}

	public void HUD_SetBrakesFlag(bool enable) {
		// Brake counterpart of HUD_SetBoostFlag, using the same lookup and null test.
		var ui = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if (ui != null) {
			ui.SetBrakesFlag(enable);
		}
	}
#endregion

	public void HUD_SetReduceTime(int sec) {
		// sec is whole seconds as an int. Reduce and add are separate HUD calls, so the caller
		// chooses which one to send rather than passing a signed value.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetReduceTime(sec);
		}
	}

	public void HUD_SetAddTime(int sec) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetAddTime(sec);
		}
	}

	public void HUD_ShowThrillingOvertake(bool isShow)
	{
		// Plain show or hide switch; the same bool both shows and hides, so a single call is
		// enough to toggle it off again.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowThrillingOvertake(isShow);
		}
	}

	public void HUD_ShowComboBreak(bool IsShowBreak)
	{
		// IsShowBreak is forwarded directly to ShowComboBreak. The combo count itself is set
		// through HUD_ShowCombo.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowComboBreak(IsShowBreak);
		}
	}
	
	public void HUD_ShowCombo(int num)
	{
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if (obj) {
			obj.ShowCombo(num);
		}
	}

	public void HUD_SetPauseButtonActive(bool _value)
	{
		// Setter paired with HUD_GetPauseButtonActive below. The getter asks the HUD, so it
		// reflects whatever the HUD reports, not a value cached here.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetPauseButtonActive(_value);
		}
	}

	public void HUD_SetBoostButtonActive(bool _value) 
	{
		// Forwards to SetBoostBtnActive, the same HUD method that HUD_SetBoostBtnActive calls, so
		// the two proxy methods have identical effect.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetBoostBtnActive(_value);
		}
	}

	public bool HUD_GetPauseButtonActive()
	{
		// Returns false when the HUD is missing, which reads the same as an inactive pause button.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			return obj.GetPauseButtonActive();
		}
		return false;
	}

	public void HUD_SetBoostBtnActive(bool enable) {
		// Same target as HUD_SetBoostButtonActive; either proxy name reaches SetBoostBtnActive.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			obj.SetBoostBtnActive(enable);
		}
	}
	
	public Vector2 HUD_GetBoostButtonScreenPosition() {
		// Falls back to Vector2.zero without a HUD. Screen space starts at zero in a corner, so a
		// real button there would look the same as the fallback.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			return obj.GetBoostButtonScreenPosition();
		}
		return Vector2.zero;
	}

	public void HUD_ShowRemaimKilometerTip(int num)
	{
		// The kilometre tip takes a number, while the metre tip is a plain switch whose value
		// comes separately from HUD_SetRemaimMeter.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowRemaimKilometerTip(num);
		}
	}

	public void HUD_ShowRemaimMeterTip(bool enable)
	{
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowRemaimMeterTip(enable);
		}
	}
	
	public void HUD_SetRemaimMeter(int num)
	{
		// Sends the metre count; whether it is displayed depends on HUD_ShowRemaimMeterTip having
		// enabled the tip.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.SetRemaimMeter(num);
		}
	}
	
	public void HUD_ShowCumulativeRewardTip()
	{
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowCumulativeRewardTip();
		}
	}

	public void HUD_ShowCumulativeRewardFlowTip(int num)
	{
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowCumulativeRewardFlowTip(num);
		}
	}

	public void HUD_TweenCumulativeReward(int from, int to) {
		// Two overloads reach the HUD: this one passes both ends of the tween, the next passes
		// only the increase and leaves the start value to the HUD.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.TweenCumulativeReward(from, to);
		}
	}

	public void HUD_TweenCumulativeReward(int addition) {
		// Overload that forwards a single addition value to the HUD's one-argument
		// TweenCumulativeReward.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.TweenCumulativeReward(addition);
		}
	}

	public void HUD_ShowExclamationMark(bool enable)
	{
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowExclamationMark(enable);
		}
	}

	public float HUD_GetCumulativeReward() {
		// Returns 0.0f without a HUD, so a missing HUD reads as an empty reward total.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			return obj.GetCumulativeReward();
		}
		return 0.0f;
	}
	
	public Transform HUD_GetRootTransform() {
		// Returns null without a HUD; callers that parent objects under this transform must check
		// for null first.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj) {
			return obj.GetRootTransform();
		}
		return null;
	}

	public void HUD_PlayBumpComboCount(bool enable)	{
		// The four PlayBumpCombo methods each switch one animated part on or off. The matching Set
		// methods below supply the count, fill amount and score they display.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.PlayBumpComboCount(enable);
		}
	}

	public void HUD_PlayBumpComboEf(bool enable) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.PlayBumpComboEf(enable);
		}
	}

	public void HUD_PlayBumpComboFilled(bool enable) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.PlayBumpComboFilled(enable);
		}
	}

	public void HUD_PlayBumpComboScore(bool enable)	{
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.PlayBumpComboScore(enable);
		}
	}
	
	public void HUD_SetBumpComboCount(int count) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.SetBumpComboCount(count);
		}
	}

	public void HUD_SetBumpComboFilled(float fillAmount) {
		// fillAmount is forwarded unclamped, so values outside whatever range the HUD expects are
		// the caller's responsibility.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.SetBumpComboFilled(fillAmount);
		}
	}

	public void HUD_SetBumpComboScore(int score, float ratio) {
		// score and ratio travel together to SetBumpComboScore, so they must describe the same
		// combo state.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.SetBumpComboScore(score, ratio);
		}
	}

	public void HUD_ShowLapsInfoUI(bool isShow) {
		// Lap display is split in three: this switch, HUD_SetMaxLaps for the total and
		// HUD_SetCurLaps for progress. Each is its own lookup and call.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowLapsInfoUI(isShow);
		}
	}

	public void HUD_SetMaxLaps(int num) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.SetMaxLaps(num);
		}
	}
	
	public void HUD_SetCurLaps(int num) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.SetCurLaps(num);
		}
	}

	public void HUD_ShowHideTurnArrow(bool isShow) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowHideTurnArrow(isShow);
		}
	}

	public void HUD_ShowHideBoostButton(bool isShow) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowHideBoostButton(isShow);
		}
	}

	public void HUD_ShowHideProtectiveCoverButton(bool isShow) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowHideProtectiveCoverButton(isShow);
		}
	}

	public void HUD_UpdateJumpBurningBar(int rotationTimes) {
		// rotationTimes is forwarded as the HUD's input; the bar's appearance for a given count is
		// decided in UILogicHUD.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.UpdateJumpBurningBar(rotationTimes);
		}
	}

	public void HUD_UpdateProtectiveCoverTimeBar(float collisionTime) {
		// collisionTime is passed as a float without any checks here, as with the other timer
		// bars.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.UpdateProtectiveCoverTimeBar(collisionTime);
		}
	}
	
	

	public void HUD_SetTotalTimeAtLeftSide(bool isShow, float time = 0) {
		// time defaults to 0, so a hide call can omit it; on a show call, leaving it out sends 0
		// to the HUD.
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.SetTotalTimeAtLeftSide(isShow, time);
		}
	}

	public void HUD_ShowRotationTips(bool isShow) {
		UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
		if(obj){
			obj.ShowRotationTips(isShow);
		}
	}

    public void HUD_ShowHUD(bool isShow)
    {
        // A whole-HUD show or hide. The individual element switches above act on parts, while this
        // acts on the HUD as a whole through ShowHUD.
        UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
        if (obj) {
            obj.ShowHUD(isShow);
        }
    }

    public void HUD_DetachProtectionBtnFunction() {
        // Forwards DetachProtectionBtnFunction; nothing in this class reattaches it, so any
        // reattachment happens elsewhere.
        UILogicHUD obj = UiMgr.Inst.GetUi("UILogicHUD") as UILogicHUD;
        if (obj) {
            obj.DetachProtectionBtnFunction();
        }
    }

	// Results
	public void Results_SetButtonUnactive() {
		// The Results_ methods all target the screen stored under "UILogicResults". Several of
		// them also mirror panel visibility into UIInGameCameraManager's Book flags.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.SetButtonUnactive();
		}
	}

	public void Results_ShowBonus(bool _isShow, string _num) {
		// The bonus amount arrives as a preformatted string in _num, so number formatting is done
		// by the caller.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.ShowBonus(_isShow, _num);
		}
	}

	public void Results_ShowBonusSuccess(bool _isShow, string _num) {
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.ShowBonusSuccess(_isShow, _num);
		}
	}
	
	public void Results_ShowEnd(bool _isShow) {
		// Copies _isShow into UIInGameCameraManager.Singleton.BookEndIsShowing before the panel is
		// shown or hidden. The flag is written only when the results screen was found, and
		// Singleton is used without a null check, so it must exist whenever the results screen
		// does.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			UIInGameCameraManager.Singleton.BookEndIsShowing = _isShow;
			obj.ShowEnd(_isShow);
		}
	}

	public void Results_ShowFail(bool _isShow, StoryMode.EndCheckType gameMode, bool hasBoss, int reward = 0) {
		// Sets BookFailIsShowing the same way as ShowEnd, then forwards the game mode, boss flag
		// and reward. reward defaults to 0, so calls that omit it report no reward.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			UIInGameCameraManager.Singleton.BookFailIsShowing = _isShow;
			obj.ShowFail(_isShow, gameMode, hasBoss, reward);
		}
	}

	public void Results_ShowNewRecord(bool _isShow) {
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			obj.ShowNewRecord(_isShow);
		}
	}
	
	public void Results_ShowPause(bool _isShow) {
		// The pause panel shares this screen, and its visibility is mirrored into
		// BookPauseIsShowing before ShowPause runs.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			UIInGameCameraManager.Singleton.BookPauseIsShowing = _isShow;
			obj.ShowPause(_isShow);
		}
	}

	public Vector2 Results_GetResumeButtonScreenPos() {
		// Returns Vector2.zero when the results screen is missing, which callers cannot tell apart
		// from a button placed at the screen origin.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			return obj.GetResumeButtonScreenPos();
		}
		return Vector2.zero;
	}

	public void Results_ShowSuccess(bool _isShow) {
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			obj.ShowSuccess(_isShow);
		}
	}

	public void Results_ShowSuccessNewStage(bool _isShow) {
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.ShowSuccessNewStage(_isShow);
		}
	}

	public void Results_ShowSuccessNewCar(bool _isShow) {
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.ShowSuccessNewCar(_isShow);
		}
	}
	
	public void Results_ShowStoryResult(bool _isShow, StoryMode.EndCheckType _gameType = StoryMode.EndCheckType.NONE, bool hasBoss = false, 
		string _grad = "", string _reward = "", int _starNum = 0, float _raceTime = 0) {
		// Every parameter after _isShow has a default (NONE, false, empty strings, zeros), so
		// Results_ShowStoryResult(false) hides the panel without supplying result data. It writes
		// BookResultIsShowing, the same flag as Results_ShowTAResult, so hiding either result
		// panel clears the flag even if the other one set it.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			UIInGameCameraManager.Singleton.BookResultIsShowing = _isShow;
			obj.ShowStoryResult(_isShow, _gameType, hasBoss, _grad, _reward, _starNum, _raceTime);
		}
	}

	public void Results_ResetStoryWinResultCoinNum(int num) {
		// Win and lose results have separate coin reset methods; each forwards num to its own
		// UILogicResults method.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.ResetStoryWinResultCoinNum(num);
		}
	}

	public void Results_ResetStoryLoseResultCoinNum(int num) {
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.ResetStoryLoseResultCoinNum(num);
		}
	}
	
	public void Results_ShowTAResult(bool _isShow, string _time = "", string _bestTime = "", string _reward = "", string _area = ""){
		// Forwards to ShowTimeResult, whose name differs from this proxy's. Times, reward and area
		// arrive as strings already formatted by the caller, each defaulting to empty.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			UIInGameCameraManager.Singleton.BookResultIsShowing = _isShow;
			obj.ShowTimeResult(_isShow, _time, _bestTime, _reward, _area);
		}
	}

	public void Results_SetAllPassReward(bool active, UILogicResults.IconType type = UILogicResults.IconType.ACCELERATION_ENHANCED, 
		string reward = "", int num = 0) {
		// type defaults to UILogicResults.IconType.ACCELERATION_ENHANCED, so a call with only
		// active and a reward sends that icon type unless another is given.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			obj.SetAllPassReward(active, type, reward, num);
		}
	}

	public void Results_SetFirstTimeThreeStar(bool active) {
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			obj.SetFirstTimeThreeStar(active);
		}
	}

	public int Results_GetOperatingSelectionTimelineFrame() {
		// Returns -1 when the results screen is missing, which lets callers tell a missing screen
		// from any frame number of 0 or more.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			return obj.GetOperatingSelectionTimelineFrame();
		}
		return -1;
	}

	public void Results_ShowOperatingSelection(bool _isShow) {
		// Mirrors visibility into BookOperatingIsShowing before ShowOperatingSelection.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			UIInGameCameraManager.Singleton.BookOperatingIsShowing = _isShow;
			obj.ShowOperatingSelection(_isShow);
		}
	}

	public void Results_ShowTA_Continue() {
		// Sets BookResultIsExit to true on every call before ShowTA_Continue; no method in this
		// class ever sets it back to false.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if (obj) {
			UIInGameCameraManager.Singleton.BookResultIsExit = true;
			obj.ShowTA_Continue();
		}
	}

	public void Results_SetTAReward(int idx, int icon, int num) {
		// idx, icon and num are all ints passed positionally, so swapping two of them at the call
		// site still compiles and goes through unnoticed.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.SetTAReward(idx, icon, num);
		}
	}

	public void Results_CloseTAScore() {
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.CloseTAScore();
		}
	}

	public void Results_ShowRankUp(bool _isShow) {
		// Mirrors visibility into BookRankUpIsShowing, then shows or hides the rank-up panel.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if (obj) {
			UIInGameCameraManager.Singleton.BookRankUpIsShowing = _isShow;
			obj.ShowRankUp(_isShow);
		}
	}

	public void Results_SetSelfRankUpData(int ranking, string name, int time) {
		// Self and rival rank-up data use the same argument shape and go to separate methods, so
		// the caller decides which row each call fills.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.SetSelfRankUpData(ranking, name, time);
		}
	}

	public void Results_SetRivalRankUpData(int ranking, string name, int time) {
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj){
			obj.SetRivalRankUpData(ranking, name, time);
		}
	}

	public Camera Results_GetCamera() {
		// Returns null when the results screen is missing; callers must check before rendering or
		// raycasting with it.
		UILogicResults obj = UiMgr.Inst.GetUi("UILogicResults") as UILogicResults;
		if(obj) {
			return obj.GetCamera();
		}
		return null;
	}

	// MainMenu
	public void MAINMENU_Show() {
		// Despite its name, this starts the main menu's show timeline via PlayShowTimeline rather
		// than toggling visibility.
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj) {
			obj.PlayShowTimeline();
		}
	}

	public void MAINMENU_SetMissionActive(bool isActive) {
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj) {
			obj.SetMissionActive(isActive);
		}
	}

	public void MAINMENU_Init() {
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj) {
			obj.Init();
		}
	}

	public void MAINMENU_ShowTips(int num) {
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj){
			obj.ShowTips(num);
		}
	}
	
	public bool MAINMENU_IsTimeLineRunuing() {
		// Unlike most getters here, a missing main menu is reported through Debuger.LogError
		// before returning false.
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj) {
			return obj.GetIsTimeLineRunuing();
		} else {
			Debuger.LogError(" UILogicMainMenu == null");
		}
		return false;
	}

	public UILogicMainMenu.State MAINMENU_GetState() {
		// Logs on a missing screen and returns UILogicMainMenu.State.None, so callers can treat
		// None as "no menu available".
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj) {
			return obj.GetState();
		} else {
			Debuger.LogError(" UILogicMainMenu == null");
		}
		return UILogicMainMenu.State.None;
	}

	public void MAINMENU_SetTwoForOneOfferActive(bool _value) {
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj){
			obj.SetTwoForOneOfferActive(_value);
		}
	}

	public void MAINMENU_SetQusetNewRewardActive(bool _value) {
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj){
			obj.SetQusetNewRewardActive(_value);
		}
	}
	
	public void MAINMENU_ShowGlobalRaceTip(bool _isShow) {
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj){
			obj.ShowGlobalRaceTip(_isShow);
		}
	}

	public void MAINMENU_ShowMoneyStageTip(bool _isShow) {
		UILogicMainMenu obj = UiMgr.Inst.GetUi("UILogicMainMenu") as UILogicMainMenu;
		if(obj){
			obj.ShowMoneyStageTip(_isShow);
		}
	}

	public void PLAZA_Init() {
		// The PLAZA_ methods all target the screen stored under "UILogicRemodelFactory".
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.Init();
		}
	}

	public void PLAZA_ReSetItemPlane() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.ReSetPlane();
		}
	}

	public void PLAZA_SetLock(bool isLock, string mainMsg = "", int curStar = 0, int needStar = 0) {
		// Every parameter after isLock has a default, so unlocking can be sent as
		// PLAZA_SetLock(false); locking with a message or star counts needs the rest.
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetLock(isLock, mainMsg, curStar, needStar);
		}
	}

	public void PLAZA_PlayUnLockEffect(string mainMsg, int curStar, int needStar) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.PlayUnLockEffect(mainMsg, curStar, needStar);
		}
	}

	public void PLAZA_SetItem(int idx, Item item, bool isShow) {
		// PLAZA_SetItem and PLAZA_SetColorItem both call SetItem on the screen. C# picks the
		// overload from the static argument type, here Item.
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetItem(idx, item, isShow);
		}
	}

	public void PLAZA_DuplicateRiderItem(int num) {
		// num is forwarded unchanged to DuplicateRiderItem, with no bounds check at this layer.
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.DuplicateRiderItem(num);
		}
	}

	public void PLAZA_SetEquipped(int idx, bool isEquipped) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetEquipped(idx, isEquipped);
		}
	}

	public void PLAZA_ShowBuyBtn(int idx, UILogicFormData.ItemListBtnState state) {
		// ItemListBtnState is defined in UILogicFormData, so this proxy depends on that type as
		// well as on the remodel screen.
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.ShowBuyBtn(idx, state);
		}
	}

	public void PLAZA_SetRiderBtn(int idx, UILogicFormData.ItemListBtnState state) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetRiderBtn(idx, state);
		}
	}

	public void PLAZA_SetColorItem(int idx, ColorItem item, bool isShow) {
		// Same SetItem name as PLAZA_SetItem, but with a ColorItem argument, so overload
		// resolution selects a different SetItem.
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.SetItem(idx, item, isShow);
		}
	}

	public void PLAZA_SetPage1Init() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// Calls CharPage1 directly with a null argument, reaching that method without any
			// source object.
			obj.CharPage1(null);
		}
	}

	public void PLAZA_SetCarPage1Init() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// Car counterpart of PLAZA_SetPage1Init, also passing null to CarPage1.
			obj.CarPage1(null);
		}
	}

	public void PLAZA_CharPageListEnter() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.CharPageListEnter();
		}
	}

	public void PLAZA_InNextStateButton(bool enable) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.InNextStateButton(enable);
		}
	}

	public void PLAZA_SetActiveGiftCantBuyButton(bool isActive) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetActiveGiftCantBuyButton(isActive);
		}
	}
	
	public void PLAZA_SetActiveGPCantBuyButton(bool isActive) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetActiveGPCantBuyButton(isActive);
		}
	}

	public void PLAZA_SetActiveBuyButton(bool isUsingGiftBuy, bool isUsingDiscountBuy, bool isActive, 
		TypeOfPrice type = TypeOfPrice.Gold, int num1 = 0, int num2 = 0) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// Six arguments pass positionally. num1 and num2 default to 0 and type to Gold, so a
			// hide call can stop after isActive.
			obj.SetActiveBuyButton(isUsingGiftBuy, isUsingDiscountBuy, isActive, type, num1, num2);
		}
	}

	public void PLAZA_ShowSelectMotorArrow(bool isActive) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.ShowSelectMotorArrow(isActive);
		}
	}

	public void PLAZA_SetCarUpgradeLevel(string text) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetCarUpgradeLevel(text);
		}
	}
	
	public void PLAZA_SetTime(int H, int M, int S) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// Hours, minutes and seconds go as three ints with no normalisation, so the caller
			// must split the duration before calling.
			obj.SetTime(H, M, S);
		}
	}

	public void PLAZA_SetActiveNextStateButton(bool isActive) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetActiveNextStateButton(isActive);
		}
	}

	public void PLAZA_RefreshPlane() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// Passes null to RefreshPlane, in the same way the page init methods call their page
			// methods.
			obj.RefreshPlane(null);
		}
	}

	public TimeLineJumpBehavior PLAZA_GetJumpBehavior() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// Returns the screen's jump behaviour, or logs and returns null. Callers must check
			// for null before driving the timeline.
			return obj.GetJumpBehavior();
		} else {
			Debuger.LogError(" UILogicRemodelFactory == null");
		}
		return null;
	}

	public GameObject PLAZA_GetCarButton() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// The car and character button getters both log on a missing screen and return null,
			// so they can be told apart from a found screen only by the null.
			return obj.GetCarButton();
		} else {
			Debuger.LogError(" UILogicRemodelFactory == null");
		}
		return null;
	}

	public GameObject PLAZA_GetCharacterButton() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			return obj.GetCharacterButton();
		} else {
			Debuger.LogError(" UILogicRemodelFactory == null");
		}
		return null;
	}
	
	public void PLAZA_SetCarName(string name) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetCarName(name);
		}
	}

	public void PLAZA_SetLvUpgradeToMaxBtn(bool enable, int price = 0) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// price defaults to 0, so a call that only disables the button can omit it.
			obj.SetLvUpgradeToMaxBtn(enable, price);
		}
	}
	
	public void PLAZA_SetCarAbility(CarAbilityType type, float val, float addition) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// A float ability value and its addition for one CarAbilityType per call, so all
			// abilities take one call each.
			obj.SetCarAbility(type, val, addition);
		}
	}

	public void PLAZA_SetMotorMaxSpeedAbility(bool hadBuy, bool isLvUp, int max, int normal, int addition, int value, int valueAdd) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// Max speed, acceleration and handling share one seven-argument shape (two bools, then
			// five ints). All are positional ints, so their order at the call site must match the
			// screen's signature exactly.
			obj.SetMotorMaxSpeedAbility(hadBuy, isLvUp, max, normal, addition, value, valueAdd);
		}
	}

	public void PLAZA_SetMotorAcceleratedAbility(bool hadBuy, bool isLvUp, int max, int normal, int addition, int value, int valueAdd) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetMotorAcceleratedAbility(hadBuy, isLvUp, max, normal, addition, value, valueAdd);
		}
	}

	public void PLAZA_SetMotorHandlingAbility(bool hadBuy, bool isLvUp, int max, int normal, int addition, int value, int valueAdd) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetMotorHandlingAbility(hadBuy, isLvUp, max, normal, addition, value, valueAdd);
		}
	}

	public void PLAZA_SetCurPageNum(int num) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetCurPageNum(num);
		}
	}

	public void PLAZA_SetMaxPageNum(int num) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetMaxPageNum(num);
		}
	}

	public void PLAZA_ShowPrice(int idx, TypeOfPrice type = TypeOfPrice.Gold, int num = 0) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// idx picks the slot; type and num default to Gold and 0, so PLAZA_ShowPrice(idx)
			// sends a zero gold price.
			obj.ShowPrice(idx, type, num);
		}
	}

	public void PLAZA_SetItemExplanation(int idx, string str) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetItemExplanation(idx, str);
		}
	}

	public void PLAZA_SetItemSelected(int idx, bool isSelected) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			obj.SetItemSelected(idx, isSelected);
		}
	}

	public void PLAZA_SetItemLv(int idx, int curLv, int maxLv) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// Current and maximum level go together for slot idx; this layer does not check that
			// curLv does not exceed maxLv.
			obj.SetItemLv(idx, curLv, maxLv);
		}
	}

	public void PLAZA_SetPaintngColor(int idx, Color color) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// Sends one Unity Color for swatch idx. The number of swatches is set separately by
			// PLAZA_SetPaintngNum.
			obj.SetPaintngColor(idx, color);
		}
	}

	public void PLAZA_SetPaintngNum(int num) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.SetPaintngNum(num);
		}
	}

	public void PLAZA_SetUpgradeButtonPrice(string name = "", TypeOfPrice type = TypeOfPrice.Gold, int num = 0) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// All three parameters are optional, so PLAZA_SetUpgradeButtonPrice() sends an empty
			// name and a zero gold price.
			obj.SetUpgradeButtonPrice(name, type, num);
		}
	}
	
	public void PLAZA_ShowUpgradeButton(bool isShow) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.ShowUpgradeButton(isShow);
		}
	}
	
	public void PLAZA_ShowUpgradeLastButton(bool isShow) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// Forwards to ShowUpgradeLast; the proxy name adds "Button" but reaches the same
			// method.
			obj.ShowUpgradeLast(isShow);
		}
	}

	public void PLAZA_ShowUpgradeMAX(bool isShow) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.ShowUpgradeMAX(isShow);
		}
	}

	public void PLAZA_ShowChangeColorBtn(bool isShow) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.ShowChangeColorBtn(isShow);
		}
	}

	public void PLAZA_SetPaintngColorPress(int idx = -1) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// idx defaults to -1, so a call with no argument sends -1 to PaintngColorPress.
			obj.PaintngColorPress(idx);
		}
	}

	public void PLAZA_PressedNextButton() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.PressedNextButton();
		}
	}

	public void PLAZA_SetCarPage(PlazaCar.State state) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// The enum is cast to its underlying int, so the page SetCarPage receives follows
			// PlazaCar.State's numeric values; renumbering that enum changes which page opens.
			obj.SetCarPage((int)state);
		}
	}
	
	public void PLAZA_ChangePlazaPageTo(int idx) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.ChangePlazaPageTo(idx);
		}
	}

	public void PLAZA_CarNameEnter() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.CarNameEnter();
		}
	}
	
	public void PLAZA_SetCarLevel(CarLevelType type) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.SetCarLevel(type);
		}
	}

	public void PLAZA_SetScrollViewCenterTo(int idx, float shift = 0.0f) {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// shift defaults to 0.0f, so centring without an offset needs only the index.
			obj.SetScrollViewCenterTo(idx, shift);
		}
	}

	public Vector3 PLAZA_GetNextStageButtonPosition() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// The next-stage and upgrade button positions fall back to Vector3.zero when the
			// screen is missing.
			return obj.GetNextStageButtonPosition();
		}
		return Vector3.zero;
	}
	
	public Vector3 PLAZA_GetUpgradeButtonPosition() {
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			return obj.GetUpgradeButtonPosition();
		}
		return Vector3.zero;
	}

	#region 機體預覽
	//Motor View
	public bool PLAZA_ClickMotorView()
	{
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if(obj) {
			// Reads the mIsViewMotor field instead of calling a method; without the screen it
			// returns false.
			return obj.mIsViewMotor;
		}
		return false;
	}
	
	public void PLAZA_ResetMotorViewBtn()
	{
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.resetMotorViewBtn();
		}
	}
	
	public void PLAZA_SetRentBtnOn(bool bActive0, bool bActive1, int CurMotor)
	{
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// Two bools and the current motor go together. The names do not say which button each
			// bool drives, so follow the order of SetRentBtnOn's parameters.
			obj.SetRentBtnOn(bActive0, bActive1, CurMotor);
		}
	}
	
	public void PLAZA_ShowRemainRentTime(int H, int M, int S)
	{
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			// Same H, M, S split as PLAZA_SetTime, forwarded without normalisation.
			obj.ShowRemainRentTime(H, M, S);
		}
	}
	
	public GameObject PLAZA_GetViewMotor()
	{
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		// The view motor and touch region getters return null without the screen; check before
		// touching the GameObject.
		if (obj) {
			return obj.GetViewMotor();
		}
		return null;
	}
	
	public GameObject PLAZA_GetTouchRegion()
	{
		UILogicRemodelFactory obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			return obj.GetTouchRegion();
		}
		return null;
	}
	#endregion

	public void PLAZA_ShowBuyTip(bool canShow) {
		// Uses var for the lookup; the as-cast still fixes the static type to
		// UILogicRemodelFactory.
		var obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.ShowBuyTip(canShow);
		}
	}
	
	public void PLAZA_設定戰鬥力顯示值(int 值, int nextValue) {
		// Forwards 值 and nextValue in that order to the screen method of the same name; nothing
		// here compares the two.
		var obj = UiMgr.Inst.GetUi("UILogicRemodelFactory") as UILogicRemodelFactory;
		if (obj) {
			obj.設定戰鬥力顯示值(值, nextValue);
		}
	}

	// Top
	public void TOP_Init() {
		// The TOP_ methods all target the screen stored under "UILogicTop".
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			obj.Init();
		}
	}

	public void TOP_SetDiamond(int numFrom, int numTo = -1) {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			// numTo defaults to -1, so a caller may pass only numFrom. The screen decides what -1
			// means; this layer never replaces it.
			obj.SetDiamond(numFrom, numTo);
		}
	}
	
	public void TOP_SetStar(int num) {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			obj.SetStar(num);
		}
	}
	
	public void TOP_SetMoney(int numFrom, int numTo = -1) {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			// Same from/to pattern and -1 default as TOP_SetDiamond.
			obj.SetMoney(numFrom, numTo);
		}
	}

	public void TOP_SetRentMotorTicket(int numFrom, int numTo = -1) {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			obj.SetRentMotorTicket(numFrom, numTo);
		}
	}
	
	public void TOP_SetHeartInit(int num, int max = 5) {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			// max defaults to 5 here and in TOP_PlayHeartDisappear, so both use the same cap
			// unless a caller overrides one of them.
			obj.SetHeartInit(num, max);
		}
	}
	
	public void TOP_PlayHeartDisappear(int _newNum, int max = 5) {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			obj.PlayHeartDisappear(_newNum, max);
		}
	}
	
	public void TOP_SetTime(string _time) {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			// Takes the time as a string already formatted by the caller.
			obj.SetTime(_time);
		}
	}
	
	public void TOP_SetCharPhoto(int idx) {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			obj.SetCharPhoto(idx);
		}
	}
	
	public void TOP_ButtonsInactive() {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			obj.ButtonsInactive();
		}
	}

	public void TOP_SetBackBtnBright(bool enable) {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if(obj) {
			obj.SetBackBtnBright(enable);
		}
	}
	
	public void TOP_RefreshTopMenuRedTip() {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if (obj) {
			obj.RefreshTopMenuRedTip();
		}
	}
	
	public bool TOP_GetIsOpenFoldingMenu() {
		UILogicTop obj = UiMgr.Inst.GetUi("UILogicTop") as UILogicTop;
		if (obj) {
			// Returns false without the top bar, so a missing bar reads as a closed folding menu.
			return obj.GetIsOpenFoldingMenu();
		}
		return false;
	}

	// Race
	public void Race_Init() {
		// The Race_ methods all target the screen stored under "UILogicRaceMenu".
		UILogicRaceMenu obj = UiMgr.Inst.GetUi("UILogicRaceMenu") as UILogicRaceMenu;
		if(obj) {
			obj.Init();
		}
	}

	public void Race_PlaySelectedClicked(int idx) {
		UILogicRaceMenu obj = UiMgr.Inst.GetUi("UILogicRaceMenu") as UILogicRaceMenu;
		if(obj) {
			obj.PlaySelectedClicked(idx);
		}
	}

	#region 時間挑戰
	public void Race_SetBestRecordTime(string _time, int idx) {
		UILogicRaceMenu obj = UiMgr.Inst.GetUi("UILogicRaceMenu") as UILogicRaceMenu;
		if(obj) {
			// Forwards to SetRecordTime, whose name differs from this proxy's. The time arrives
			// preformatted and idx picks the entry.
			obj.SetRecordTime(_time, idx);
		}
	}

	public void Race_SetNeedDownloadMark(bool need, int idx) {
		UILogicRaceMenu obj = UiMgr.Inst.GetUi("UILogicRaceMenu") as UILogicRaceMenu;
		if (obj) {
			obj.SetNeedDownload(need, idx);
		}
	}

	public void Race_SetTAStageLock(int index, int CurStarNum, int LimitStarNum) {
		UILogicRaceMenu obj = UiMgr.Inst.GetUi("UILogicRaceMenu") as UILogicRaceMenu;
		if (obj) {
			// Current and required star counts go together with the stage index; any comparison
			// between them happens in the race menu.
			obj.SetTAStageLock(index, CurStarNum, LimitStarNum);
		}
	}

	public void Race_PlayTAStageUnLocking(int index) {
		UILogicRaceMenu obj = UiMgr.Inst.GetUi("UILogicRaceMenu") as UILogicRaceMenu;
		if (obj) {
			// Starts the unlocking animation for a stage; Race_SetTAStageUnLocked sets the final
			// unlocked look directly instead.
			obj.PlayTAStageUnLocking(index);
		}
	}

	public void Race_SetTAStageUnLocked(int index) {
		UILogicRaceMenu obj = UiMgr.Inst.GetUi("UILogicRaceMenu") as UILogicRaceMenu;
		if (obj) {
			obj.SetTAStageUnLocked(index);
		}
	}
	#endregion

	#region 挑戰賽
	public void Race_SetGlobalRaceMenu() {
		UILogicRaceMenu obj = UiMgr.Inst.GetUi("UILogicRaceMenu") as UILogicRaceMenu;
		if(obj){
			obj.SetGlobalRaceMenu();
		}
	}
	#endregion

	public void Race_SetPage(int idx) {
		UILogicRaceMenu obj = UiMgr.Inst.GetUi("UILogicRaceMenu") as UILogicRaceMenu;
		if(obj){
			// Race_SetPage, StoryStage_SetPage and Story_SetPage all end in SetSpringPanelTo, each
			// on its own screen.
			obj.SetSpringPanelTo(idx);
		}
	}

	// Challenge Area Menu
	public void StoryArea_Init() {
		// The StoryArea_ methods target the screen stored under "UILogicChallengeMenuArea".
		UILogicChallengeMenuArea obj = UiMgr.Inst.GetUi("UILogicChallengeMenuArea") as UILogicChallengeMenuArea;
		if(obj){
			obj.Init();
		}
	}

	public void StoryArea_SetStarNum(bool isShow, int season, string num) {
		UILogicChallengeMenuArea obj = UiMgr.Inst.GetUi("UILogicChallengeMenuArea") as UILogicChallengeMenuArea;
		if(obj){
			// The star count is forwarded as a string, so any number formatting happens in the
			// caller.
			obj.SetStarNum(isShow, season, num);
		}
	}

	public void StoryArea_ButtonsActive() {
		UILogicChallengeMenuArea obj = UiMgr.Inst.GetUi("UILogicChallengeMenuArea") as UILogicChallengeMenuArea;
		if(obj){
			obj.ButtonsActive();
		}
	}

	public void StoryArea_SetLock(int season, bool _lock, string limiteStar = "", bool showUnlock = false) {
		UILogicChallengeMenuArea obj = UiMgr.Inst.GetUi("UILogicChallengeMenuArea") as UILogicChallengeMenuArea;
		if(obj){
			// limiteStar defaults to empty and showUnlock to false, so a plain lock or unlock
			// needs only season and _lock.
			obj.SetLock(season, _lock, limiteStar, showUnlock);
		}
	}

	public void StoryArea_SetFrameType(int season, int type) {
		UILogicChallengeMenuArea obj = UiMgr.Inst.GetUi("UILogicChallengeMenuArea") as UILogicChallengeMenuArea;
		if(obj) {
			obj.SetFrameType(season, type);
		}
	}

	// Challenge Stage Menu
	public void StoryStage_Init() {
		// The StoryStage_ methods target the screen stored under "UILogicChallengeMenuStage".
		UILogicChallengeMenuStage obj = UiMgr.Inst.GetUi("UILogicChallengeMenuStage") as UILogicChallengeMenuStage;
		if(obj) {
			obj.Init();
		}
	}

	public void StoryStage_UpdateData(int season, ref ChallengeConfig _config, int _idx = -1) {
		UILogicChallengeMenuStage obj = UiMgr.Inst.GetUi("UILogicChallengeMenuStage") as UILogicChallengeMenuStage;
		if(obj) {
			// _config is passed by ref all the way through, so an assignment to it inside
			// UpdateData changes the caller's variable. _idx defaults to -1.
			obj.UpdateData(season, ref _config, _idx);
		}
	}

	public bool StoryStage_IsMove() {
		UILogicChallengeMenuStage obj = UiMgr.Inst.GetUi("UILogicChallengeMenuStage") as UILogicChallengeMenuStage;
		if(obj) {
			// Reads the IsMove property; without the screen it reports false, meaning not moving.
			return obj.IsMove;
		}
		return false;
	}

	public int StoryStage_GetSelectedIdx() {
		UILogicChallengeMenuStage obj = UiMgr.Inst.GetUi("UILogicChallengeMenuStage") as UILogicChallengeMenuStage;
		if(obj) {
			// Returns -1 when the screen is missing, which cannot be confused with a valid index
			// of 0 or more.
			return obj.GetSelectedIdx();
		}
		return -1;
	}

	public void StoryStage_SetIsMove(bool isMove) {
		UILogicChallengeMenuStage obj = UiMgr.Inst.GetUi("UILogicChallengeMenuStage") as UILogicChallengeMenuStage;
		if(obj) {
			// Writes straight to the IsMove property, pairing with StoryStage_IsMove. The write is
			// dropped if the screen is missing.
			obj.IsMove = isMove;
		}
	}
	
	public void StoryStage_PlayCellClicked(int idx) {
		UILogicChallengeMenuStage obj = UiMgr.Inst.GetUi("UILogicChallengeMenuStage") as UILogicChallengeMenuStage;
		if(obj) {
			obj.PlayCellClicked(idx);
		}
	}

	public void StoryStage_SetPage(int idx) {
		UILogicChallengeMenuStage obj = UiMgr.Inst.GetUi("UILogicChallengeMenuStage") as UILogicChallengeMenuStage;
		if(obj){
			obj.SetSpringPanelTo(idx);
		}
	}

	public void StoryStage_Recenter() {
		UILogicChallengeMenuStage obj = UiMgr.Inst.GetUi("UILogicChallengeMenuStage") as UILogicChallengeMenuStage;
		if(obj) {
			obj.Recenter();
		}
	}

	public void StoryStage_ShowTeachingIcon(bool isShow) {
		UILogicChallengeMenuStage obj = UiMgr.Inst.GetUi("UILogicChallengeMenuStage") as UILogicChallengeMenuStage;
		if(obj) {
			obj.ShowTeachingIcon(isShow);
		}
	}

	// Story Menu
	public void Story_Init() {
		// The Story_ methods target the screen stored under "UILogicStoryMenu".
		UILogicStoryMenu obj = UiMgr.Inst.GetUi("UILogicStoryMenu") as UILogicStoryMenu;
		if(obj) {
			obj.Init();
		}
	}

	public void Story_UpdateData(ref ChallengeConfig _config, int _idx = -1) {
		UILogicStoryMenu obj = UiMgr.Inst.GetUi("UILogicStoryMenu") as UILogicStoryMenu;
		if(obj) {
			// Same ref forwarding as StoryStage_UpdateData, but without a season argument.
			obj.UpdateData(ref _config, _idx);
		}
	}

	public int Story_GetCurSelectedState() {
		UILogicStoryMenu obj = UiMgr.Inst.GetUi("UILogicStoryMenu") as UILogicStoryMenu;
		if(obj) {
			// Forwards GetCurSelected and returns -1 when the story menu is missing.
			return obj.GetCurSelected();
		}
		return -1;
	}

	public void Story_SetButton(StoryMenuData.LockMessage type) {
		UILogicStoryMenu obj = UiMgr.Inst.GetUi("UILogicStoryMenu") as UILogicStoryMenu;
		if(obj) {
			obj.SetButton(type);
		}
	}

	public void Story_SetPage(int idx) {
		UILogicStoryMenu obj = UiMgr.Inst.GetUi("UILogicStoryMenu") as UILogicStoryMenu;
		if(obj){
			obj.SetSpringPanelTo(idx);
		}
	}

	public void Pay_Init() {
		// The Pay_ methods target the screen stored under "UILogicPayMenu".
		UILogicPayMenu obj = UiMgr.Inst.GetUi("UILogicPayMenu") as UILogicPayMenu;
		if(obj) {
			obj.Init();
		}
	}
	
	public void Pay_OnClickMonthCardItem() {
		UILogicPayMenu obj = UiMgr.Inst.GetUi("UILogicPayMenu") as UILogicPayMenu;
		if (obj) {
			// Invokes OnClickMonthCardItem with a null argument, so that method runs without a
			// source object.
			obj.OnClickMonthCardItem(null);
		}
	}
	
	
	public void Pay_SetGiftTopMenuUIPriority(bool isShow, GiftName giftName, int priority = 999, bool isPromote = false, bool isFirstPay =false) {
		UILogicPayMenu obj = UiMgr.Inst.GetUi("UILogicPayMenu") as UILogicPayMenu;
		if(obj) {
			// priority defaults to 999, and isPromote and isFirstPay to false, so only visibility
			// and gift name are required.
			obj.SetGiftTopMenuUIPriority(isShow, giftName, priority, isPromote, isFirstPay);
		}
	}
		
	public void Pay_RepositionGiftProduct() {
		UILogicPayMenu obj = UiMgr.Inst.GetUi("UILogicPayMenu") as UILogicPayMenu;
		if(obj) {
			obj.RepositionGiftProduct();
		}
	}

	public void Pay_ChangePage(int pageIdx) {
		UILogicPayMenu obj = UiMgr.Inst.GetUi("UILogicPayMenu") as UILogicPayMenu;
		// Same guard as the other methods, written without braces; only the ChangePage call
		// depends on the check.
		if(obj)
			obj.ChangePage(pageIdx);
	}

	public void Pay_RefreshMonthCardInfo() {
		UILogicPayMenu obj = UiMgr.Inst.GetUi("UILogicPayMenu") as UILogicPayMenu;
		if(obj) {
			obj.RefreshMonthCardInfo();
		}
	}

	public void Props_Init() {
		// The Props_ methods target the screen stored under "UILogicPropsMenu".
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj) {
			obj.Init();
		}
	}

	public void Props_SetAccelerationEnhancedNum(TypeOfPrice _type, int _sellingPrice, int _num) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj) {
			// The five Set…Num methods share one shape: price type, selling price, then count.
			// Both ints are positional, so swapping price and count compiles without notice.
			obj.SetAccelerationEnhancedNum(_type, _sellingPrice, _num);
		}
	}

	public void Props_SetBoostEnhancedNum(TypeOfPrice _type, int _sellingPrice, int _num) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj) {
			obj.SetBoostEnhancedNum(_type, _sellingPrice, _num);
		}
	}

	public void Props_SetIncreaseBoostCountNum(TypeOfPrice _type, int _sellingPrice, int _num) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj) {
			obj.SetIncreaseBoostCountNum(_type, _sellingPrice, _num);
		}
	}

	public void Props_SetStartAccelerationNum(TypeOfPrice _type, int _sellingPrice, int _num) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj) {
			obj.SetStartAccelerationNum(_type, _sellingPrice, _num);
		}
	}

	public void Props_SetProtectiveCoverNum(TypeOfPrice _type, int _sellingPrice, int _num) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj) {
			obj.SetProtectiveCoverNum(_type, _sellingPrice, _num);
		}
	}		

	public void Props_ShowLimitUse(PropsItemType _type, int BuketID) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj){
			// Forwards the item type and the BuketID argument as given.
			obj.ShowLimitUse(_type, BuketID);
		}
	}
	
	public void Props_SetItemSelected(PropsItemType _type, bool isSelected = true) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj){
			// isSelected defaults to true, so Props_SetItemSelected(type) selects the item;
			// deselecting needs an explicit false.
			obj.SetItemSelected(_type, isSelected);
		}
	}
	
	public void Props_SetCostHeartNum(int num) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj){
			obj.SetCostHeartNum(num);
		}
	}
	
	public void Props_SetInstruction(string text) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj) {
			obj.SetInstruction(text);
		}
	}
	
	public void Props_SetButtonEventEnable(bool enable) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj){
			// Passes a single switch to SetButtonEventEnable on the props menu.
			obj.SetButtonEventEnable(enable);
		}
	}

	#region PVP
	public void Props_SetPVPButton(int IconId, int Cost) {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if (obj) {
			// The PVP button's icon id and cost go in one call; Props_ResetPVPButton calls the
			// screen's reset method with no arguments.
			obj.SetPVPButton(IconId, Cost);
		}
	}
	
	public void Props_ResetPVPButton() {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if (obj) {
			obj.ResetPVPButton();
		}
	}

	public Vector3 Props_GetPVPButtonPosition() {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if(obj) {
			// Falls back to Vector3.zero when the props menu is missing.
			return obj.GetPVPButtonPosition();
		}
		return Vector3.zero;
	}

	public void Props_PressedPVPButton() {
		UILogicPropsMenu obj = UiMgr.Inst.GetUi("UILogicPropsMenu") as UILogicPropsMenu;
		if (obj) {
			obj.PressedPVPButton();
		}
	}
	#endregion
	
	// Accomplish
	public void AccomplishTip_ShowTip(bool enable, AccomplishTipType type) {
		// Forwards the switch and the tip type to ShowAccomplishTip on the screen stored under
		// "UILogicAccomplish".
		UILogicAccomplish obj = UiMgr.Inst.GetUi("UILogicAccomplish") as UILogicAccomplish;
		if(obj) {
			obj.ShowAccomplishTip(enable, type);
		}
	}

	// Msg
	public void Msg_ShowMsg(bool isShow, UILogicPromptMsg.PromptMsg msgType = UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, 
		string str = "", string str2 = "", string str3 = "", string str4 = "", string str5 = "") {

		//  the BGCover always on!!!!!!!
		if (UIGeneralUnit.Singleton != null) {
			// This runs before any check on isShow, so the general unit hears both show and hide
			// calls, and it still runs when the prompt screen is missing.
			UIGeneralUnit.Singleton.ShowMsg(isShow);
		}
		
		// Only the show branch touches the prompt screen; a hide call never calls UILogicPromptMsg
		// and changes only the two singletons.
		if(isShow) {
			if (MenuCore.Singleton != null) {
				// Blocks MenuCore state changes while a message is up. The flag is cleared even if
				// the prompt screen lookup that follows fails, so menus stay locked until a hide
				// call.
				MenuCore.Singleton.m_canChangeState = false;
			}
			// msgType defaults to MSG_COIN_NOT_ENOUGH and the five strings to empty, so
			// Msg_ShowMsg(true) alone shows that message with no extra text.
			UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
			if(obj) {
				obj.ShowMsg(msgType, str, str2, str3, str4, str5);
			}
		} else {
			if (MenuCore.Singleton != null) {
				// Hiding re-enables MenuCore state changes. Because show and hide are not counted,
				// one hide unlocks the menu even if several messages were shown.
				MenuCore.Singleton.m_canChangeState = true;
            }
        }
	}

	public void Msg_SetGlobalRaceRewardMsg(RewardMsgBoxContent rmbc) {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			// Passes a RewardMsgBoxContent object to the prompt screen as is.
			obj.SetGlobalRaceRewardMsg(rmbc);
			
		}
	}

	public void Msg_UpdateDownloadingRate(int num) {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			// num is forwarded as an int; any percent formatting happens on the prompt screen.
			obj.UpdateDownloadingRate(num);
		}
	}

	#region 下載牆
	public void Msg_ShowGrayRandomButton(bool show) {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			obj.ShowGrayRandomButton(show);
		}
	}
	#endregion

	public void Msg_ShowFirstPay(bool show) {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			obj.ShowFirstPay(show);
		}
	}

	public void Msg_ShowUploadingIcon() {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			// Forwards to ShowUploading, whose name differs from this proxy's.
			obj.ShowUploading();
		}
	}



	#region MessageBox_NameInput
	public void Msg_SetNameInput() {
		// The overload with no argument clears the name field, while the string overload below
		// sets it.
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			obj.ClearNameInput();
		}
	}

	public void Msg_SetNameInput(string name) {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			obj.SetNameInput(name);
		}
	}

	public string Msg_GetNameInput() {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			// Returns string.Empty without the prompt screen, so an empty result can mean a
			// missing screen as well as an empty input.
			return obj.GetNameInput();
		}
		return string.Empty;
	}

	public int Msg_GetCharacterLimit() {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			// Returns 0 without the prompt screen, so a caller that checks a name against this
			// limit rejects everything.
			return obj.GetCharacterLimit();
		}
		return 0;
	}

	#region MessageBox_PhoneInput
	public string Msg_GetPhoneInput() {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if (obj) {
			// Same empty-string fallback as Msg_GetNameInput.
			return obj.GetPhoneInput();
		}
		return string.Empty;
	}
	#endregion
	#endregion

	public void Msg_SetCloudButton(bool uploadGray, bool downloadGray) {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			// Two switches for the upload and download buttons, forwarded in that order.
			obj.SetCloudButton(uploadGray, downloadGray);
		}
	}

	public void Msg_UpdateHeartRecoverTime(string toNextRemainTime, string fullRemainTime, string duration) {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			// All three times arrive as preformatted strings.
			obj.UpdateHeartRecoverTime(toNextRemainTime, fullRemainTime, duration);
		}
	}
	
	public void Msg_SetMoneyStageResetTime(int HH, int MM, int SS) {
		UILogicPromptMsg obj = UiMgr.Inst.GetUi("UILogicPromptMsg") as UILogicPromptMsg;
		if(obj) {
			obj.SetMoneyStageResetTime(HH, MM, SS);
		}
	}

	// Quest
	public void Quest_RefreshThePanel() {
		// The Quest_ methods target the screen stored under "UILogicMissionPage".
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			obj.RefreshThePanel();
		}
	}
	
	public void Quest_SetAllMissionShow(int missionNum) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			obj.SetAllMissionShow(missionNum);
		}
	}
	
	public void Quest_SetQuestShow(int idx, bool isShow) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			// Forwards to SetMissionShow; the quest and mission names refer to the same screen
			// calls.
			obj.SetMissionShow(idx, isShow);
		}
	}

	public void Quest_SetCheckBox(int idx, bool isReceive) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			obj.SetCheckBox(idx, isReceive);
		}
	}

	public void Quest_SetQuestContent(int idx, string text) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			obj.SetMissionContent(idx, text);
		}	
	}

	public void Quest_SetRewardInfo(int idx, UILogicMissionPage.IconType icon_id, string rewardLabel) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			obj.SetIcon(idx, icon_id);
			// Prepends a plus sign before forwarding, so a rewardLabel of "150" is shown as
			// "+150". The icon is set first, and both calls use the same idx.
			obj.SetRewardLabel(idx, "+" + rewardLabel);
		}
	}

	public void Quest_SetTotalAchieveNum(int curNum, int totalNum) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			obj.SetTotalAchieveNum(curNum, totalNum);
		}
	}

	public void Quest_SetProgress(int idx, int curProgress, int totalProgress) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			// Current and total progress go together; nothing here checks that current is not
			// above total.
			obj.SetProgress(idx, curProgress, totalProgress);
		}
	}

	public void Quest_SetToReceiveBtn(int idx, bool isReceive) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			// Forwards to SetToRecieveBtn with the same idx and bool.
			obj.SetToRecieveBtn(idx, isReceive);
		}
	}

	public void Quest_SetToProgressBar(int idx) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			obj.SetToProgressBar(idx);
		}
	}

	public void Quest_SetScrollViewCenterTo(int idx) {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			obj.SetScrollViewCenterTo(idx);
		}
	}

	public void Quest_CancelScrollBarAutoResize() {
		UILogicMissionPage obj = UiMgr.Inst.GetUi("UILogicMissionPage") as UILogicMissionPage;
		if(obj) {
			obj.CancelScrollBarAutoResize();
		}
	}

	// Profile
	public void Profile_Init() {
		// The Profile_ methods target the screen stored under "UILogicProfile".
		UILogicProfile obj = UiMgr.Inst.GetUi("UILogicProfile") as UILogicProfile;
		if(obj) {
			obj.Init();
		}
	}

	public void Profile_SetPlayerName(string name) {
		UILogicProfile obj = UiMgr.Inst.GetUi("UILogicProfile") as UILogicProfile;
		if(obj) {
			obj.SetPlayerName(name);
		}
	}

	public void Profile_SetPhoneNumber(string number) {
		UILogicProfile obj = UiMgr.Inst.GetUi("UILogicProfile") as UILogicProfile;
		if(obj) {
			obj.SetPhoneNumber(number);
		}
	}
	
	public void Profile_SetGetTotalMotorNum(int curNum, int totalNum) {
		UILogicProfile obj = UiMgr.Inst.GetUi("UILogicProfile") as UILogicProfile;
		if(obj) {
			// Current and total motor counts travel together, like the star counts in the next
			// method.
			obj.SetGetTotalMotorNum(curNum, totalNum);
		}
	}

	public void Profile_SetGetTotalStarNum(int curNum, int totalNum) {
		UILogicProfile obj = UiMgr.Inst.GetUi("UILogicProfile") as UILogicProfile;
		if(obj) {
			obj.SetGetTotalStarNum(curNum, totalNum);
		}
	}

	public void Profile_SetTotalDistance(int distance) {
		UILogicProfile obj = UiMgr.Inst.GetUi("UILogicProfile") as UILogicProfile;
		if(obj) {
			obj.SetTotalDistance(distance);
		}
	}

	public void Profile_SetAccount(string account) {
		UILogicProfile obj = UiMgr.Inst.GetUi("UILogicProfile") as UILogicProfile;
		if(obj) {
			obj.SetAccount(account);
		}
	}

	public void Setting_Init_ALITV() {
		// Uses the "UILogicSettingTVPage" key, a different screen from the one Setting_Init
		// reaches under "UILogicSettingPage".
		UILogicSettingTVPage obj = UiMgr.Inst.GetUi("UILogicSettingTVPage") as UILogicSettingTVPage;
		if(obj) {
			obj.Init();
		}
	}

	public void Setting_ShowOperatingExplanationOnTV(bool _isShow, int _jumpShift = 0) {
		UILogicSettingTVPage obj = UiMgr.Inst.GetUi("UILogicSettingTVPage") as UILogicSettingTVPage;
		if(obj) {
			// _jumpShift defaults to 0 and is forwarded with the show switch.
			obj.ShowOperatingExplanationOnTV(_isShow, _jumpShift);
		}
	}

	public bool Setting_IsOperatingExplanationOnTVTimelineEnd() {
		UILogicSettingTVPage obj = UiMgr.Inst.GetUi("UILogicSettingTVPage") as UILogicSettingTVPage;
		if(obj) {
			// Returns false without the TV settings screen, so a missing screen reads as "timeline
			// not finished"; a caller waiting for true would wait indefinitely.
			return obj.IsOperatingExplanationOnTVTimelineEnd();
		}
		return false;
	}

	public void Setting_Init() {
		// The remaining Setting_ methods use the "UILogicSettingPage" screen.
		UILogicSettingPage obj = UiMgr.Inst.GetUi("UILogicSettingPage") as UILogicSettingPage;
		if(obj) {
			obj.Init();
		}
	}

	public void Setting_SetAudioMusicStartsActive(bool enable) {
		UILogicSettingPage obj = UiMgr.Inst.GetUi("UILogicSettingPage") as UILogicSettingPage;
		if(obj) {
			obj.SetAudioMusicStartsActive(enable);
		}
	}

	public void Setting_SetAudioEffectStartsActive(bool enable) {
		UILogicSettingPage obj = UiMgr.Inst.GetUi("UILogicSettingPage") as UILogicSettingPage;
		if(obj) {
			obj.SetAudioEffectStartsActive(enable);
		}
	}
	
	public void Setting_SetControlStartsActive(bool enable)
	{
		UILogicSettingPage obj = UiMgr.Inst.GetUi("UILogicSettingPage") as UILogicSettingPage;
		if(obj) {
			obj.SetControlStartsActive(enable);
		}
	}

	public void DailyReward_Init() {
		// The DailyReward_ methods target the screen stored under "UILogicLoginReward".
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.Init();
		}
	}

	public void DailyReward_SetDayLabel(int index, string name) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			// Forwards to SetDay, whose name differs from this proxy's.
			obj.SetDay(index, name);
		}
	}

	public void DailyReward_SetReward1Label(int index, string text) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetReward1Label(index, text);
		}
	}

	public void DailyReward_SetReward1Name(int index, string text) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetReward1Name(index, text);
		}
	}

	public void DailyReward_SetReward2Label(int index, string text) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetReward2Label(index, text);
		}
	}

	public void DailyReward_SetSeventhDayMortor(bool enable) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetSeventhDayMortor(enable);
		}
	}

	public void DailyReward_SetSeventhDayMortorPic(int idx) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetSeventhDayMortorPic(idx);
		}
	}

	public void DailyReward_SetPic(int index, int picIndex) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetPic(index, picIndex);
		}
	}

	public void DailyReward_SetConfirmBtnWord(int index) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			// Passes a single index to SetConfirmBtnWord; DailyReward_SetButtonWord takes a bool
			// instead and calls a different method.
			obj.SetConfirmBtnWord(index);
		}
	}

	public void DailyReward_SetBright(int index) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			// SetBright, SetOriginal, SetDarkUnChecked and SetDarkChecked each take only a day
			// index, so one call changes one day's look. Changing several days takes one call per
			// day.
			obj.SetBright(index);
		}
	}

	public void DailyReward_SetOriginal(int index) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetOriginal(index);
		}
	}

	public void DailyReward_SetDarkUnChecked(int index) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetDarkUnChecked(index);
		}
	}

	public Vector3 DailyReward_GetConfirmButtonPosition() {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			// Falls back to Vector3.zero without the login reward screen.
			return obj.GetConfirmButtonPosition();
		}
		return Vector3.zero;
	}

	public void DailyReward_SetDarkChecked(int index) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetDarkChecked(index);
		}
	}

	public void DailyReward_PlayDarkChecked(int index) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			// The Play variant starts the checked animation, while DailyReward_SetDarkChecked sets
			// the checked look directly.
			obj.PlayDarkChecked(index);
		}
	}

	public void DailyReward_SetButtonWord(bool active) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetButtonWord(active);
		}
	}

	public void DailyReward_SetPicButtonActive(int index) {
		UILogicLoginReward obj = UiMgr.Inst.GetUi("UILogicLoginReward") as UILogicLoginReward;
		if(obj) {
			obj.SetPicButtonActive(index);
		}
	}

	public bool GiftMenu_CheckGiftMenuUI() {
		// Only tests whether the gift popup can be found; it calls nothing on the popup.
		UILogicGiftPopup obj = UiMgr.Inst.GetUi("UILogicGiftPopup") as UILogicGiftPopup;
		if(obj) {
			return true;
		}
		return false;
	}

	public void GiftMenu_ShowGiftMenu(bool isShow, int GiftID) {
		UILogicGiftPopup obj = UiMgr.Inst.GetUi("UILogicGiftPopup") as UILogicGiftPopup;
		if(obj) {
			// GiftID is forwarded with the switch, including on hide calls.
			obj.ShowGiftMenu(isShow, GiftID);
		}
	}

	public void GiftMenu_RegistAllButtons() {
		UILogicGiftPopup obj = UiMgr.Inst.GetUi("UILogicGiftPopup") as UILogicGiftPopup;
		if(obj) {
			obj.RegistAllButtons();
		}
	}

	public void GiftMenu_SetTime(int H, int M, int S) {
		UILogicGiftPopup obj = UiMgr.Inst.GetUi("UILogicGiftPopup") as UILogicGiftPopup;
		if(obj) {
			// Same hour, minute and second split as the PLAZA timers, forwarded unchanged.
			obj.SetTime(H, M, S);
		}
	}

	// StoryTeller
	public void StoryTellerNoNPC_Show(bool isShow) {
		UILogicStoryTellerNoNPC obj = UiMgr.Inst.GetUi("UILogicStoryTellerNoNPC") as UILogicStoryTellerNoNPC;
		if(obj){
			// Forwards the switch to Show; when the screen is missing the method just returns.
			obj.Show(isShow);
		} else {
			return;
		}
	}

	public void StoryTellerNPC_Show(bool isShow) {
		UILogicStoryTellerNPC obj = UiMgr.Inst.GetUi("UILogicStoryTellerNPC") as UILogicStoryTellerNPC;
		if(obj){
			// Turns skipping back on before every show or hide, so a caller that wants skipping
			// disabled must call StoryTellerNPC_SkipEnable(false) after this call, not before.
			obj.SkipEnable(true);
			obj.Show(isShow);
		} else {
			return;
		}
	}
	
	public void StoryTellerNPC_SkipEnable(bool enable) {
		UILogicStoryTellerNPC obj = UiMgr.Inst.GetUi("UILogicStoryTellerNPC") as UILogicStoryTellerNPC;
		if(obj) {
			// The only place here that can disable skipping; StoryTellerNPC_Show enables it again
			// on its next call.
			obj.SkipEnable(enable);
		} else {
			return;
		}
	}

	//Game Loading
	public void GameLoading_SetLoadingActive(bool active) {
		// The GameLoading_ methods target the screen stored under "UILogicLoading".
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetLoadingActive(active);
		}
	}

	public void GameLoading_SetStageLoadingActive(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetStageLoadingActive(active);
		}
	}
	
	public void GameLoading_SetHeadingActive(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetHeadingActive(active);
		}
	}
	
	public void GameLoading_SetGameTipBaseActive(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj){
			obj.SetGameTipBaseActive(active);
		}
	}

	public void GameLoading_SetStoryBaseActive(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetStoryBaseActive(active);
		}
	}

	public void GameLoading_SetTABaseActive(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetTABaseActive(active);
		}
	}

	public void GameLoading_SetTABaseEnter(bool play) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj){
			// SetTABaseEnter is called with the play flag; the companion SetTABaseActive switches
			// the same base on or off.
			obj.SetTABaseEnter(play);
		}
	}

	public void GameLoading_SetStoryLoadingLabel(string s1stGoal, string s1stReward, string s2ndGoal, string s2ndReward, 
		string s3rdGoal, string s3rdReward, string goal, string tip, string threeStarsReward, string title, ChallengeType type) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			// Eleven arguments, ten strings and a ChallengeType, pass positionally. Swapping any
			// two strings still compiles, so their order must match SetStoryLoadingLabel.
			obj.SetStoryLoadingLabel(s1stGoal, s1stReward, s2ndGoal, s2ndReward, s3rdGoal, s3rdReward, goal,
			                         tip, threeStarsReward, title, type);
		}
	}

	public void GameLoading_SetGameTipLabel(string title, string explanation) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetGameTipLabel(title, explanation);
		}
	}
	
	public void GameLoading_SetGameTipImage01Active(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetGameTipImage01Active(active);
		}
	}
	
	public void GameLoading_SetGameTipImage02Active(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetGameTipImage02Active(active);
		}
	}
	
	public void GameLoading_SetGameTipImage03Active(bool active, int spriteIdx) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			// The third tip image also takes a sprite index; the first two take only a switch.
			obj.SetGameTipImage03Active(active, spriteIdx);
		}
	}

	public void GameLoading_SetGameTipImage01TVActive(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetGameTipImage01TVActive(active);
		}
	}

	public void GameLoading_SetGameTipImage02TVActive(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetGameTipImage02TVActive(active);
		}
	}

	public void GameLoading_SetGameTipImage03TVActive(bool active) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetGameTipImage03TVActive(active);
		}
	}

	public void GameLoading_SetTAPlayerEnter(int idx, bool play) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			// TA player slots are addressed by idx across the enter, image and name methods. The
			// index goes unchecked here.
			obj.SetTAPlayerEnter(idx, play);
		}
	}

	public void GameLoading_SetTAPlayerImage(int idx, int imageIdx) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetTAPlayerImage(idx, imageIdx);
		}
	}

	public void GameLoading_SetTAPlayerName(int idx, string name) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetTAPlayerName(idx, name);
		}
	}

	public void GameLoading_SetStorySceneTexture(int idx) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.SetStorySceneTexture(idx);
		}
	}

	public void GameLoading_ShowMoneyStageLabel(bool isShow) {
		UILogicLoading obj = UiMgr.Inst.GetUi("UILogicLoading") as UILogicLoading;
		if(obj) {
			obj.ShowMoneyStageLabel(isShow);
		}
	}

	#region Race Rank
	// RankTable
	public void RaceRank_Enter() {
		// The RaceRank_ methods target the screen stored under "UILogicRanking".
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			obj.Enter();
		}
	}

	public void RaceRank_PlayListMoveDown() {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			obj.PlayListMoveDown();
		}
	}

	public void RaceRank_PlayListMoveUp() {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			obj.PlayListMoveUp();
		}
	}

	public bool RaceRank_IsRankEnterPlaying() {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			// Both playing queries return false without the ranking screen, so a caller waiting
			// for an animation to finish moves on immediately.
			return obj.IsRankEnterPlaying();
		}
		return false;
	}
	
	public bool RaceRank_IsRankListPlaying() {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			return obj.IsRankListPlaying();
		}
		return false;
	}
	
	public void RaceRank_SetStageTitle(int curStage) {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			obj.SetStageTitle(curStage);
		}
	}
	#region 獎杯賽
	public void RaceRank_SetTrophyRankData(int idx, int playerImage, string riderName, string motor, int time, bool isSelf) {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			// Six positional arguments describe one row at idx; the row's time is an int, not a
			// preformatted string.
			obj.SetTrophyRankData(idx, playerImage, riderName, motor, time, isSelf);
		}
	}
	#endregion
	
	public void RaceRank_SetRankData(bool isShow, int idx, int ranking, string riderName, string motor, int time, bool isSelf, bool isShowLoadingIcon) {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj){
			// Like the trophy row plus visibility, ranking and a loading-icon switch, forwarded in
			// the same order as given.
			obj.SetRankData(isShow, idx, ranking, riderName, motor, time, isSelf, isShowLoadingIcon);
		}
	}
	
	public void RaceRank_SetTitleSelfRank(int circuitNameIdx, int ranking, int time) {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj){
			obj.SetTitleSelfRank(circuitNameIdx, ranking, time);
		}
	}

    public bool RaceRank_DragRankingTable()
    {
        UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
        if (obj)
        {
            // Reads the onMoving field of the ranking screen; without the screen it reports false.
            return obj.onMoving;
        }
        return false;
    }

	//时间挑战
	public void RaceRank_PlayListMoveCenter() {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			obj.PlayListMoveCenter();
		}
	}

	public void RaceRank_SetResetTime(string time) {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			// Unlike most ranking data, the reset time arrives as a string.
			obj.SetResetTime(time);
		}
	}

	public void RaceRank_SetRaceInformation() {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			obj.SetRaceInformation();
		}
	}

	public void RaceRank_SetScrollViewCenterTo(int idx) {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			obj.SetScrollViewCenterTo(idx);
		}
	}
	
	public void RaceRank_ResetClickNext() {
		UILogicRanking obj = UiMgr.Inst.GetUi("UILogicRanking") as UILogicRanking;
		if(obj) {
			obj.ResetClickNext();
		}
	}
	#endregion
	
	// StoryNote - Daily 資訊站
	public void NoviceGuide_ShowNoviceGuide(UILogicNoviceGuide.NoviceGuideState type) {
		// Activates UIMenuUnit.Singleton.NoviceGuide before the lookup and whether or not the
		// lookup succeeds, so the object is left active even if ShowNoviceGuide is never reached.
		// Singleton is used without a null check.
		UIMenuUnit.Singleton.NoviceGuide.SetActive(true);
		UILogicNoviceGuide obj = UiMgr.Inst.GetUi("UILogicNoviceGuide") as UILogicNoviceGuide;
		if(obj) {
			obj.ShowNoviceGuide(type);
		}
	}

	public void StoryNote_Init() {
		// The StoryNote_ methods target the screen stored under "UILogicStageDescription".
		UILogicStageDescription obj = UiMgr.Inst.GetUi("UILogicStageDescription") as UILogicStageDescription;
		if(obj) {
			obj.Init();
		}	
	}

	public void StoryNote_SetRewardInfo(string threeStarGoal, string threeStarReward, string twoStarGoal, string twoStarReward, 
		string oneStarGoal, string oneStarReward, string goal, string tip, string threeStarsReward, string title, ChallengeType type) {
		UILogicStageDescription obj = UiMgr.Inst.GetUi("UILogicStageDescription") as UILogicStageDescription;
		if(obj) {
			// Forwards eleven arguments in the same shape as GameLoading_SetStoryLoadingLabel, but
			// the parameters here are named from three stars down, so callers must match
			// SetRewardInfo's order rather than the loading method's.
			obj.SetRewardInfo(threeStarGoal, threeStarReward, twoStarGoal, twoStarReward, oneStarGoal, oneStarReward, 
			                  goal, tip, threeStarsReward, title, type);
		}
	}

	public void StoryNote_SetSceneTexture(int spriteId) {
		UILogicStageDescription obj = UiMgr.Inst.GetUi("UILogicStageDescription") as UILogicStageDescription;
		if(obj) {
			obj.SetSceneTexture(spriteId);
		}
	}

	public void StoryNote_ResetNextStepBtn() {
		UILogicStageDescription obj = UiMgr.Inst.GetUi("UILogicStageDescription") as UILogicStageDescription;
		if(obj) {
			obj.ResetNextStepBtn();
		}
	}

	public void StoryNote_ShowMoneyStageLabel(bool isShow) {
		UILogicStageDescription obj = UiMgr.Inst.GetUi("UILogicStageDescription") as UILogicStageDescription;
		if(obj) {
			obj.ShowMoneyStageLabel(isShow);
		}
	}

	// NOVICE
	public void NOVICE_MENU_Initilize() {
		// The NOVICE_MENU_, NOVICE_INGAME_ and NOVICE_INGAME_2_ groups offer the same set of calls
		// on three different screens, each found by its own key.
		UIlogicNovice_Menu obj = UiMgr.Inst.GetUi("UIlogicNovice_Menu") as UIlogicNovice_Menu;
		if(obj) {
			obj.Initilize();
		}
	}

	public void NOVICE_MENU_AttachCallBackFunctions() {
		UIlogicNovice_Menu obj = UiMgr.Inst.GetUi("UIlogicNovice_Menu") as UIlogicNovice_Menu;
		if(obj) {
			// Attach and unattach are separate calls with no counting here, so attaching twice is
			// passed straight to the screen.
			obj.AttachCallBackFunctions();
		}
	}

	public void NOVICE_MENU_UnattachCallBackFunctions() {
		UIlogicNovice_Menu obj = UiMgr.Inst.GetUi("UIlogicNovice_Menu") as UIlogicNovice_Menu;
		if(obj) {
			obj.UnattachCallBackFunctions();
		}
	}

	public void NOVICE_MENU_ShowCutScene(int sceneIdx, bool isShow) {
		UIlogicNovice_Menu obj = UiMgr.Inst.GetUi("UIlogicNovice_Menu") as UIlogicNovice_Menu;
		if (obj) {
			obj.ShowCutScene(sceneIdx, isShow);
		}
	}
	
	public string NOVICE_MENU_GetCutSceneCurBroadcastMsg(int sceneIdx) {
		UIlogicNovice_Menu obj = UiMgr.Inst.GetUi("UIlogicNovice_Menu") as UIlogicNovice_Menu;
		if (obj) {
			// Returns string.Empty when the novice menu is missing, the same value an empty
			// message would give.
			return obj.GetCutSceneCurBroadcastMsg(sceneIdx);
		}
		return string.Empty;
	}

	public int NOVICE_MENU_GetCutSceneNum() {
		UIlogicNovice_Menu obj = UiMgr.Inst.GetUi("UIlogicNovice_Menu") as UIlogicNovice_Menu;
		if(obj) {
			// Returns 0 without the screen, so a loop over cut scenes runs zero times.
			return obj.GetCutSceneNum();
		}
		return 0;
	}
	
	public bool NOVICE_MENU_GotoNextDialog(int sceneIdx) {
		UIlogicNovice_Menu obj = UiMgr.Inst.GetUi("UIlogicNovice_Menu") as UIlogicNovice_Menu;
		if (obj) {
			// Returns false without the screen, so a caller stepping through dialog stops as if
			// the dialog had ended.
			return obj.GotoNextDialog(sceneIdx);
		}
		return false;
	}
	
	// Ingame UI
	public void NOVICE_INGAME_Initilize() {
		UIlogicNovice_Ingame obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
		if(obj) {
			obj.Initilize();
		}
	}

	public void NOVICE_INGAME_SetExitActive(bool isActive) {
		UIlogicNovice_Ingame obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
		if(obj) {
			// Only the in-game novice screen offers SetExitActive; the menu and second in-game
			// groups have no counterpart.
			obj.SetExitActive(isActive);
		}
	}

	public void NOVICE_INGAME_AttachCallBackFunctions() {
		UIlogicNovice_Ingame obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
		if(obj) {
			obj.AttachCallBackFunctions();
		}
	}

	public void NOVICE_INGAME_UnattachCallBackFunctions() {
		UIlogicNovice_Ingame obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
		if(obj) {
			obj.UnattachCallBackFunctions();
		}
	}

	public void NOVICE_INGAME_ShowCutScene(int sceneIdx, bool isShow) {
		UIlogicNovice_Ingame obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
		if (obj) {
			obj.ShowCutScene(sceneIdx, isShow);
		}
	}
	
	public string NOVICE_INGAME_GetCutSceneCurBroadcastMsg(int sceneIdx) {
		UIlogicNovice_Ingame obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
		if (obj) {
			// Same empty-string fallback as the menu group.
			return obj.GetCutSceneCurBroadcastMsg(sceneIdx);
		}
		return string.Empty;
	}

	public int NOVICE_INGAME_GetCutSceneNum() {
		UIlogicNovice_Ingame obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
		if(obj) {
			return obj.GetCutSceneNum();
		}
		return 0;
	}
	
	public bool NOVICE_INGAME_GotoNextDialog(int sceneIdx) {
		UIlogicNovice_Ingame obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame") as UIlogicNovice_Ingame;
		if (obj) {
			// Same false fallback as the menu group, which a caller reads as the end of the
			// dialog.
			return obj.GotoNextDialog(sceneIdx);
		}
		return false;
	}

	// Ingame_2
	public void NOVICE_INGAME_2_Initilize() {
		UIlogicNovice_Ingame_2 obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame_2") as UIlogicNovice_Ingame_2;
		if(obj) {
			// Third novice screen, reached under "UIlogicNovice_Ingame_2", with the same
			// initialise, attach, cut scene and dialog calls.
			obj.Initilize();
		}
	}

	public void NOVICE_INGAME_2_AttachCallBackFunctions() {
		UIlogicNovice_Ingame_2 obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame_2") as UIlogicNovice_Ingame_2;
		if(obj) {
			obj.AttachCallBackFunctions();
		}
	}

	public void NOVICE_INGAME_2_UnattachCallBackFunctions() {
		UIlogicNovice_Ingame_2 obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame_2") as UIlogicNovice_Ingame_2;
		if(obj) {
			obj.UnattachCallBackFunctions();
		}
	}

	public void NOVICE_INGAME_2_ShowCutScene(int sceneIdx, bool isShow) {
		UIlogicNovice_Ingame_2 obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame_2") as UIlogicNovice_Ingame_2;
		if (obj) {
			obj.ShowCutScene(sceneIdx, isShow);
		}
	}
	
	public string NOVICE_INGAME_2_GetCutSceneCurBroadcastMsg(int sceneIdx) {
		UIlogicNovice_Ingame_2 obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame_2") as UIlogicNovice_Ingame_2;
		if (obj) {
			// Empty string when the screen is missing, matching the other two groups.
			return obj.GetCutSceneCurBroadcastMsg(sceneIdx);
		}
		return string.Empty;
	}

	public int NOVICE_INGAME_2_GetCutSceneNum() {
		UIlogicNovice_Ingame_2 obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame_2") as UIlogicNovice_Ingame_2;
		if(obj) {
			return obj.GetCutSceneNum();
		}
		return 0;
	}
	
	public bool NOVICE_INGAME_2_GotoNextDialog(int sceneIdx) {
		UIlogicNovice_Ingame_2 obj = UiMgr.Inst.GetUi("UIlogicNovice_Ingame_2") as UIlogicNovice_Ingame_2;
		if (obj) {
			// False when the screen is missing, matching the other groups.
			return obj.GotoNextDialog(sceneIdx);
		}
		return false;
	}
	#region Daliy Mission
	public void DAILY_MISSION_Init() {
		// Uses a var lookup under "UILogicDailyMission" with an explicit != null test, then calls
		// Init only when the cast succeeded.
		var dailyMission = UiMgr.Inst.GetUi("UILogicDailyMission") as UILogicDailyMission;
		if (dailyMission != null) {
			dailyMission.Init();
		}
	}
	#endregion
}
