/*
 * Binds the native SRGameSys system and utility calls: power on and off, data path, per-session
 * init and release, per-frame update and end, and profiler output. It also binds word filtering,
 * MD5 checks and key retrieval.
 */
using System;
using System.Runtime.InteropServices;
using ProtoBuf;

public class SRGSInterface
{
    [DllImport( "SRGameSys" )]
    public static extern bool SRGS_powerOn();

    [DllImport( "SRGameSys" )]
    public static extern void SRGS_powerOff();

    [DllImport( "SRGameSys" )]
    public static extern void SRGS_setDataPath( string path );
    /// <summary>
    /// For a string return, the marshaller copies the native text and then frees the pointer with
    /// CoTaskMemFree, so the native side must allocate it in a compatible way.
    /// </summary>
    [DllImport( "SRGameSys" )]
    public static extern System.String SRGS_getDataPath();

    [DllImport( "SRGameSys" )]
    public static extern bool SRGS_init( int vehicleNum, int sceneIndex, int gameMode );

    [DllImport( "SRGameSys" )]
    public static extern void SRGS_release();

    [DllImport( "SRGameSys" )]
    public static extern void SRGS_update( float frameTime );

    [DllImport( "SRGameSys" )]
    public static extern void SRGS_end( float frameTime ); //dll侧更新＆将轨迹数据返回

    /// <summary>
    /// Returns a raw IntPtr, so unlike the string getters nothing is copied or freed by the
    /// marshaller.
    /// </summary>
    [DllImport( "SRGameSys" )]
    public static extern System.IntPtr SRGS_getProfilerLastFrameResult();

    //调教聊天屏蔽系统，file要保证硬盘上（desktop）有
    [DllImport( "SRGameSys" )]
    public static extern void loadFilterFile( string file );

    //需要在dll侧保存一份imput word过了，刚才得返回是false的时候check用的是之前一次的input word
    [DllImport( "SRGameSys" )]
    public static extern bool checkWord( string word );

    //file:物品路径，其中包含了名字,物理叫法subkey，返回file是否有效
    [DllImport( "SRGameSys" )]
    public static extern bool checkMd5( string subkey, string file );

    //物理侧的一个标签，服务器通信时可以检测一部分违法行为
    [DllImport( "SRGameSys" )]
    public static extern bool getMd5CheckErrorFlag();

    //返回文件路径下的md5，有问题，返回值可以看出来
    [DllImport( "SRGameSys" )]
    public static extern System.String getFileMd5( string file );

    //处理outKey，outIV的字符串，派发给各不同平台的通信层
    [DllImport( "SRGameSys" )]
    public static extern int getDataGate( [In, Out] int[] outKey, int outKeySize, [In, Out] int[] outIV, int outIVSize );
}
