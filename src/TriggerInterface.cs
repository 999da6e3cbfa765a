/*
 * Binds native SRGameSys track queries for distance, lap, place and direction. One managed helper
 * compares the total distances of two cars.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class TriggerInterface
{
    //物理侧寄存的开始车位置
    [DllImport ("SRGameSys")]
    public static extern void initTrigger(string triggerFile, int num);

    [DllImport ("SRGameSys")]
    public static extern void setStartPoint();

    [DllImport ("SRGameSys")]
    public static extern void enableWrongDirWall(bool enable);

    [DllImport ("SRGameSys")]
    public static extern float getCarTotalDis(int rectID);

    [DllImport ("SRGameSys")]
    public static extern int getCarRound(int rectID);

    [DllImport ("SRGameSys")]
    public static extern int getCarPlace(int rectID);

    [DllImport ("SRGameSys")]
    public static extern float getTotalRoadDis();

    [DllImport ("SRGameSys")]
    public static extern int getCarDir(int rectID);

    [DllImport ("SRGameSys")]
    public static extern int getUITrigger(int rectID);

    [DllImport ("SRGameSys")]
    public static extern float getCarRoundDis(int rectID);

    public static float getCarDisBetween(int rectID1, int rectID2)
    {
        // Positive when rectID1 has the larger total distance; for example, 1200 and 950 give 250,
        // and swapping the ids gives -250.
        return getCarTotalDis(rectID1) - getCarTotalDis(rectID2);
    }
}
