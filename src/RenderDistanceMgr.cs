/*
 * Supplies per-layer distances for a scene by filling one shared static 32-slot array, one slot
 * per Unity layer, and returning it. Layers 20 to 25 get scene-specific values, layers 1, 26 and
 * 27 get fixed values, and the other slots stay 0. Every call returns the same array, so a later
 * call overwrites what earlier callers hold.
 */
using UnityEngine;

public class RenderDistanceMgr
{
    static System.Collections.Generic.Dictionary<string, int> gw;	

    /// <summary>
    /// Shared by all calls; slots that getDistances never assigns stay 0.
    /// </summary>
    static float[] distances = new float[32];


    public static float[] getDistances(string _sceneName)
    {
        // Each case writes all six slots 20 to 25, so nothing carries over from a previous scene,
        // and unknown names set them to 0. For example, "taipei" gives layer 22 a distance of 300.
        switch (_sceneName)
        {
            case "greatdam":	//20140212 update.
				distances[20] = 100;  // 刚好绕一圈，但是视野不好		
			    distances[21] = 300;                            
			    distances[22] = 500;                           
			    distances[23] = 700;                   
			    distances[24] = 1000;
			    distances[25] = 1500;

                break;
            case "greatdamA":	//20140212 update.
				distances[20] = 100;  // 刚好绕一圈，但是视野不好		
			    distances[21] = 300;                            
			    distances[22] = 500;                           
			    distances[23] = 700;                   
			    distances[24] = 1000;
			    distances[25] = 1500;

                break;
			case "taipei":				//20140212 update.
				distances[20] = 100;	// 刚好绕一圈，视野较好		
				distances[21] = 200;                            
		     	distances[22] = 300;                           
				distances[23] = 500;                   
				distances[24] = 700;
				distances[25] = 1000;
                break;
            case "taipeiA":				//20140212 update.
                distances[20] = 100;	// 刚好绕一圈，视野较好		
                distances[21] = 200;                            
                distances[22] = 300;                           
                distances[23] = 500;                   
                distances[24] = 700;
                distances[25] = 1000;
                break;

            case "heylong":
			    distances[20] = 100;
				distances[21] = 500;
                distances[22] = 1000;
                distances[23] = 1500;
				distances[24] = 2000;
				distances[25] = 3000;
                break;
            case "heylongA":
                distances[20] = 100;
                distances[21] = 500;
                distances[22] = 1000;
                distances[23] = 1500;
                distances[24] = 2000;
                distances[25] = 3000;
                break;
            case "shanghai":
				distances[20] = 100;
				distances[21] = 200;
                distances[22] = 300;
                distances[23] = 500;
                distances[24] = 700;
                distances[25] = 1000;
                break;
            // Unlike the other A variants, shanghaiA does not match its base scene; its values
            // equal greatdam's.
            case "shanghaiA":
                distances[20] = 100;
                distances[21] = 300;
                distances[22] = 500;
                distances[23] = 700;
                distances[24] = 1000;
                distances[25] = 1500;
                break;

            default:
                distances[20] = 0;
                distances[21] = 0;
                distances[22] = 0;
                distances[23] = 0;
                distances[24] = 0;
                distances[25] = 0;
                break;
        }
        // Set after the switch, so these layers get the same values whatever the scene name.
        distances[1] = 100;			//#define layer:1, 地形加载&&路上障碍
		distances[26] = 150;			//#define layer:26 npc,
		distances[27] = 150;			//#define layer:27 player,
		return distances;
    }
}
