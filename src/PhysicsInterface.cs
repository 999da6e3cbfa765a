/*
 * Declares P/Invoke bindings into the native SRGameSys library for vehicle physics; the managed
 * side only forwards arguments and reads back results. Most calls take a rectID that picks the
 * vehicle to act on. setPhyMgrType, setCanBumpNPC, setGlobalVelocityScale, resetCar and
 * resetFrontOfPlayer do not take a rectID. Vector results are written into float arrays that the
 * caller allocates before the call.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Every member is a static extern, and no entry point is named, so each method name must match a
/// symbol exported by SRGameSys exactly. Default marshalling passes bool as a 4-byte value. Float
/// arrays are pinned and passed as pointers, so native writes into them land in the caller's array.
/// </summary>
public class PhysicsInterface
{
    /// <summary>
    /// Takes the vehicle type, four level values and the rectID to set up; all arguments pass
    /// through as plain ints, with no range check on this side.
    /// </summary>
    [DllImport ("SRGameSys")]
    public static extern void initPhyPlayer(int motoType, int spdLV, int accLV, int hdlLV, int boostLV, int rectID);

    /// <summary>
    /// Changes handling constants for one rectID; all five values go straight to native code with
    /// no validation here.
    /// </summary>
    [DllImport ("SRGameSys")]
    public static extern void upgradePhyPlaryerHdl(float fSlideConst, float fSelfRotConst, float maxDriftAngle, float reducedRadius, int rectID);

    /// <summary>
    /// Three input arrays for position, up and look. No lengths are passed, so the native side
    /// alone decides how many elements it reads from each.
    /// </summary>
    [DllImport ("SRGameSys")]
    public static extern void setInitPos(float[] pos, float[] up, float[] look, int rectID);

    //强制加速比 范围0.1f～0.6f
    [DllImport ("SRGameSys")]
    public static extern void forceEnableGetaway(float ratio, int rectID);

    //（type:0为gameobject类型（需要挂载Main模式），1为“colplane#colIndex”类型,colindex一般为1，2为“driftdyn#slideindex”类型,slideindex为1/2)
    //(index:主角inex为0,6个NPC的index为1-6)
    [DllImport ("SRGameSys")]
    public static extern void setPhyMgrType(int index, int type);

    //VR参数
    [DllImport ("SRGameSys")]
    public static extern void setVR(float throttle, float camber, float brake, bool delay, int rectID, float delayRatio1, float delayRatio2);

    //触发喷气加速
    [DllImport ("SRGameSys")]
    public static extern void triggerBoost(bool b, int rectID);

    //触发趴下
    [DllImport ("SRGameSys")]
    public static extern void triggerProstrate(bool b, int rectID);

    //自动漂移状态切换
    [DllImport ("SRGameSys")]
    public static extern void setDriftSwitch(int rectID, bool val);

    //车的类型（0摩托，1三轮）
    [DllImport ("SRGameSys")]
    public static extern void setVehicleType(int type, int rectID);

    //设置骑士四角碰撞半径
    [DllImport ("SRGameSys")]
    public static extern void setColCorners(float[] pos, int rectID);

    //设置翻车状态(type: 0侧翻 1正翻 2跳斜坡)
    [DllImport ("SRGameSys")]
    public static extern void setRolloverState(int state, int rectID);

    //结束翻车状态
    [DllImport ("SRGameSys")]
    public static extern void endRolloverState(int rectID);

    //设置增速回复速度 范围2f~10f
    [DllImport ("SRGameSys")]
    public static extern void setBoostMPRecovery(float val, int rectID);

    //设置碰撞无敌时间
    [DllImport ("SRGameSys")]
    public static extern void setColInvincibleTime(float val, int rectID);

    //刹车时间比例 范围0.1f~3.0f
    [DllImport ("SRGameSys")]
    public static extern void setBrakeRatio(float val, int rectID);

    //设置开启摔倒True False
    [DllImport ("SRGameSys")]
    public static extern void setEnableRollover(bool b, int rectID);

    //以速度velocity启动车
    [DllImport ("SRGameSys")]
    public static extern void rollingStart(float velocity, int rectID);

    //静止条件下启动车
    [DllImport ("SRGameSys")]
    public static extern void standingStart(int rectID);

    //燃料值瞬间恢复并清除等待时间
    [DllImport ("SRGameSys")]
    public static extern void resetBoost(int rectID);

    //设置Getaway整体时间
    [DllImport ("SRGameSys")]
    public static extern void setGetawayTime(float f, int rectID);

    //趴下后受到低力时的每帧减速度常数（需乘车速）
    [DllImport ("SRGameSys")]
    public static extern void setProstrateConstLow(float f, int rectID);

    //趴下后受到高力时的每帧减速度常数（需乘车速）
    [DllImport ("SRGameSys")]
    public static extern void setProstrateConstHigh(float f, int rectID);

    //骑士中心位置，越界区域中心点（需要3*64bit空间）
    [DllImport ("SRGameSys")]
    public static extern void getPos(int rectID, float[] pos);

    //骑士的前方向的投影法向（需标准化）（需要3*64bit空间）
    [DllImport ("SRGameSys")]
    public static extern void getLook(int rectID, float[] look);

    //骑士的上方向的投影法向（需标准化）（需要3*64bit空间）
    [DllImport ("SRGameSys")]
    public static extern void getUp(int rectID, float[] up);

    //骑士的右方向（需标准化）（需要3*64bit空间）
    [DllImport ("SRGameSys")]
    public static extern void getSide(int rectID, float[] side);

    //骑士的车身倾斜角
    [DllImport ("SRGameSys")]
    public static extern float getCamber(int rectID);

    //骑士的车身上立角
    [DllImport ("SRGameSys")]
    public static extern float getRiseAngle(int rectID);

    //骑士的漂移角
    [DllImport ("SRGameSys")]
    public static extern float getDriftAngle(int rectID);

    //获得物理计算中利用的当前速度
    [DllImport ("SRGameSys")]
    public static extern float getVel(int rectID);

    //燃料值
    [DllImport ("SRGameSys")]
    public static extern float getBoostMP(int rectID);

    //燃料消耗值（蓄力中用来表示测力计比例）
    [DllImport ("SRGameSys")]
    public static extern float getBoostMPExpense(int rectID);

    //获取发动机转速值
    [DllImport ("SRGameSys")]
    public static extern float getRPM(int rectID);

    //获取发动机UI显示状态(0时计速表，1时为蓄力reboost测力计，2时为喷射，3时为协同喷射parallel boost)
    [DllImport ("SRGameSys")]
    public static extern int getBoostUIState(int rectID);

    //获得当前的翻车状态(0正立，1左翻，2右翻，3上翻，4下翻)
    [DllImport ("SRGameSys")]
    public static extern int getRolloverState(int rectID);

    //骑士是否处于上坡滞空（跳出坡道后，直到着地之前）
    [DllImport ("SRGameSys")]
    public static extern bool getJumpState(int rectID);

    //骑士从撞击开始到伤害持续中，一直到mvel低下一定程度为止，返回true
    [DllImport ("SRGameSys")]
    public static extern int getCollisionState(int rectID);

    //骑士如果处于碰撞状态（getCollisionState!=0），返回碰撞目标对象的ID号（0ーBaikeNum-1为行进规定方向趴下对象，BaikeNum-NPCNum-1为跳车对象，BaikeNum-NPCNum为跳板坡道，未发生碰撞返回-1，碰撞墙壁返回-2）
    [DllImport ("SRGameSys")]
    public static extern int getCollisionObjId(int rectID);

    //骑士处于碰撞状态（getCollisionState）时，返回碰撞位置的DVector3（需要3*64bit）的引用
    [DllImport ("SRGameSys")]
    public static extern void getCollisionPoint(int rectID, float[] point);

    //骑士进行中刹车有效时，返回刹车比例
    [DllImport ("SRGameSys")]
    public static extern float getBrakeVR(int rectID);

    //是否在前轮朝向处于翘起状态wheelie
    [DllImport ("SRGameSys")]
    public static extern bool getWheelieState(int rectID);

    //设置禁止NPC碰撞玩家
    [DllImport ("SRGameSys")]
    public static extern void setCanBumpNPC(bool flag);

    //设置NPC碰撞其它车辆是否触发其它车辆减速
    [DllImport ("SRGameSys")]
    public static extern void setReduceVelForCar(bool flag, int rectID);

    //设置NPC碰撞墙壁是否触发车辆减速
    [DllImport ("SRGameSys")]
    public static extern void setReduceVelForWall(bool flag, int rectID);

    //设置车辆重置在玩家前方位置，dist为重置时距离玩家的距离
    [DllImport ("SRGameSys")]
    public static extern void resetCar(int carId, float vel, float dist);

    //设置车辆重置在玩家前方位置，dist为重置时距离玩家的距离,targetID 要跟在谁后面
    [DllImport ("SRGameSys")]
    public static extern void resetFrontOfPlayer(int carID, int targetID, float vel, float dist);

    //设置碰撞减速比
    [DllImport ("SRGameSys")]
    public static extern void setColReduceVelRatio(float f, int rectID);

    //禁止翻车（微加速连击用）
    [DllImport ("SRGameSys")]
    public static extern void prohibitRollover(int rectID);

    //加速道具（喷气速度上限）
    [DllImport ("SRGameSys")]
    public static extern void enhanceBoostVelMax(float f, int rectID);

    //加速道具（极速上限）
    [DllImport ("SRGameSys")]
    public static extern void enhanceVelMax(float f, int rectID);

    //global scale
    [DllImport ("SRGameSys")]
    public static extern void setGlobalVelocityScale(float f);

    /// <summary>
    /// Paired by name with setColReduceVelRatio, which takes the same rectID.
    /// </summary>
    [DllImport ("SRGameSys")]
    public static extern float getColReduceVelRatio(int rectID);

    /// <summary>
    /// Paired by name with getBoostMPExpense; both are keyed by rectID.
    /// </summary>
    [DllImport ("SRGameSys")]
    public static extern void setBoostMPExpense(float f, int rectID);

    /// <summary>
    /// Paired by name with getEngineTorqueRatio below.
    /// </summary>
    [DllImport ("SRGameSys")]
    public static extern void setEngineTorqueRatio(float f, int rectID);

    /// <summary>
    /// Reads back the torque ratio for one rectID and returns it as a float.
    /// </summary>
    [DllImport ("SRGameSys")]
    public static extern float getEngineTorqueRatio(int rectID);
}
