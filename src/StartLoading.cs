/*
 * Start-up coroutine that turns off auto-rotation, flags the device by whether an object named
 * Ipad2 exists, and then starts loading MainMenu asynchronously.
 */
using UnityEngine;
using System.Collections;

public class StartLoading : MonoBehaviour
{
    IEnumerator Start()
    {
        Common.enableAutoRotate(false);

        GameObject ipadCheck = GameObject.Find("Ipad2");
        if (ipadCheck)
        {
            Common.MyDevice = true;
        }
        else
        {
            Common.MyDevice = false;
        }
        AsyncOperation ao = Application.LoadLevelAsync("MainMenu");
        ao.priority = 0;
        if (ao != null)
        {
            // Yields a single frame if loading is unfinished; it does not loop until the load is
            // done.
            if (!ao.isDone)
            {
                yield return 0;
            }



        }

        DontDestroyOnLoad(this);
    }

	public void progressText(string strText){
	}



    // Update is called once per frame
    void Update()
    {
    }
}
