/*
 * Keeps current and previous states for a fixed set of Android key codes and lets callers poll
 * each change once through GetKeyDown, GetKeyUp and GetAnyKeyDown. The states are fed by public
 * setters that parse comma-separated strings. Awake allocates the state arrays and creates a Java
 * ActivityBridge object from Unity's current activity. Pause events then call SDKdeInit or
 * SDKreInit on that object. A key is down when its state is 0 and up when it is 1. Reading a
 * change copies the current state into the previous one, so each change is reported only once.
 */
using UnityEngine;



public class ALiSDKKeyStatus : MonoBehaviour
{
	/// <summary>
	/// Last status text, set by InitKeyStates when the bridge is created and by ShowLog.
	/// </summary>
	public string AliSDKLog="123";

	public string tempLog3 = "__";
	public string tempLog2 = "_";
	/// <summary>
	/// Holds the raw string in SetKeyStates and the resolved slot index in SetKeyState.
	/// </summary>
	public string tempLog = "__";


	#region Const  

	/// <summary>
	/// These are the key codes read from the first field of SetKeyState; each switch case maps one
	/// of them to a KeyState slot.
	/// </summary>
	private const int KeyCode_Back = 4;

	private const int KeyCode_DPAD_UP = 19;
	private const int KeyCode_DPAD_DOWN = 20;
	private const int KeyCode_DPAD_LEFT = 21;
	private const int KeyCode_DPAD_RIGHT = 22;
	private const int KeyCode_DPAD_CENTER = 23;
	private const int KeyCode_BUTTON_A = 96;
	private const int KeyCode_BUTTON_B = 97;
	private const int KeyCode_BUTTON_X = 99;
	private const int KeyCode_BUTTON_Y = 100;
	private const int KeyCode_BUTTON_L1 = 102;
	private const int KeyCode_BUTTON_L2 = 104;
	private const int KeyCode_BUTTON_R1 = 103;
	private const int KeyCode_BUTTON_R2 = 105;
	private const int KeyCode_BUTTON_SELECT = 109;
	private const int KeyCode_BUTTON_START = 108;

	/// <summary>
	/// RELEASED and KEY_DOWN keep the int default of 0, while PRESSED and KEY_UP are 1, so a
	/// pressed key is stored as 0 and a released key as 1.
	/// </summary>
	public static int RELEASED;

	public static int KEY_DOWN;


	public static int PRESSED = 1;

	public static int KEY_UP = 1;


	/// <summary>
	/// mMouseStates is indexed by MouseState and the key arrays by KeyState. mPreKeyStates holds
	/// each slot's value from before its last change, or from the last time that change was read.
	/// </summary>
	public int[] mMouseStates;
	public int[] mPreKeyStates;
	public int[] mKeyStates;
	#endregion

	#region Parameter
	private AndroidJavaObject joAliSDK = null;
	public enum MouseState {
		Left = 0,
		Right,
		Middle,
	}


	/// <summary>
	/// Member order gives the array indices. ANY_KEY is last and mirrors the value most recently
	/// written to any key.
	/// </summary>
	public enum KeyState {
		BACK = 0,
		DPAD_UP,
		DPAD_DOWN,
		DPAD_LEFT,
		DPAD_RIGHT,
		DPAD_CENTER,
		BUTTON_A,
		BUTTON_B,
		BUTTON_X,
		BUTTON_Y,
		BUTTON_L1,
		BUTTON_L2,
		BUTTON_R1,
		BUTTON_R2,
		BUTTON_SETECT,
		BUTTON_START,
		ANY_KEY,
	}
	#endregion

	#region Private
	/// <summary>
	/// Does nothing while the Java bridge is null. Pausing calls SDKdeInit and resuming calls
	/// SDKreInit.
	/// </summary>
	void SDK_DeInit(bool pauseStatus){
		if(joAliSDK != null){
			if(pauseStatus){
				Debug.Log ( "OnApplicationPause true : Call SDKdeInit -- start" );
				joAliSDK.Call ( "SDKdeInit" );
				Debug.Log ( "OnApplicationPause true : Call SDKdeInit -- end" );

			}else{
				Debug.Log ( "OnApplicationPause false : Call SDKreInit -- start" );
				joAliSDK.Call ("SDKreInit");
				Debug.Log ( "OnApplicationPause false : Call SDKreInit -- end" );

			}
		}
    }

    private void OnApplicationFocus(bool pauseStatus) {
    }

	void InitKeyStates(){
		mMouseStates = new int[3];
		// The array length follows the enum member count, 17, so the slots stay aligned with
		// KeyState casts.
		mKeyStates = new int[System.Enum.GetNames(typeof(KeyState)).Length];
		mPreKeyStates = new int[System.Enum.GetNames(typeof(KeyState)).Length];

		for (int i = 0; i < mMouseStates.Length; i++) {
			mMouseStates[i] = RELEASED;
		}
		// Starting every key and its previous state at KEY_UP means no change is reported until a
		// state is written.
		for (int i = 0; i < mKeyStates.Length; i++) {
			mKeyStates[i] = KEY_UP;
			mPreKeyStates[i] = KEY_UP;
		}

		// If creating the bridge throws, joAliSDK stays null, which makes SDK_DeInit do nothing,
		// and AliSDKLog records the failure.
		try {
			#region init joAliSDK
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
					joAliSDK = new AndroidJavaObject ( "com.dalverex.speedrider.ActivityBridge" , currentActivity );

					if(joAliSDK != null){
						Debug.LogError ( "joAliSDK success" );
						AliSDKLog="joAliSDK success";
					}else{
						AliSDKLog="joAliSDK fail";
					}
				}
			}
			#endregion
		} catch (System.Exception) {
			UIManagerTV.bzp.bkl = false;
			AliSDKLog="joAliSDK fail";
		}
	}
	#endregion

	#region public
	public void ShowLog(string log){
		AliSDKLog=log;
	}
	/// <summary>
	/// Expects "index,value"; for example "0,1" sets the Left slot to 1. The index must be 0 to 2.
	/// </summary>
	public void SetMouseStates(string str){
		string[] strArray = str.Split(',');
		mMouseStates [int.Parse(strArray[0])] = int.Parse(strArray[1]);
	}

	/// <summary>
	/// For Init
	/// </summary>
	/// <param name="str">String.</param>
	public void SetKeyStates(string str){
		// Needs at least 11 values. Fields 0 to 9 go to slots BACK through BUTTON_Y in order, and
		// field 10 goes to BUTTON_START, slot 15.
		string[] strArray = str.Split(',');

		tempLog = str;

		SetKey (0, int.Parse (strArray [0]));
		SetKey (1, int.Parse (strArray [1]));
		SetKey (2, int.Parse (strArray [2]));
		SetKey (3, int.Parse (strArray [3]));
		SetKey (4, int.Parse (strArray [4]));

		SetKey (5, int.Parse (strArray [5]));
		SetKey (6, int.Parse (strArray [6]));
		SetKey (7, int.Parse (strArray [7]));
		SetKey (8, int.Parse (strArray [8]));
		SetKey (9, int.Parse (strArray [9]));

		SetKey (15, int.Parse (strArray [10]));
	}

	/// <summary>
	/// Writes only when the value changes, shifting the old value into the previous state. It makes
	/// the same shift on ANY_KEY so GetAnyKeyDown sees the latest change.
	/// </summary>
	public void SetKey(int keystate,int keyvalue){
		if (mKeyStates [keystate] != keyvalue) {
			//0 == KeyState.BACK --Base OS back
			mPreKeyStates [keystate] = mKeyStates [keystate];
			mKeyStates [keystate] = keyvalue;

			mPreKeyStates [(int)KeyState.ANY_KEY] = mKeyStates [(int)KeyState.ANY_KEY];
			mKeyStates [(int)KeyState.ANY_KEY] = keyvalue;
		}
	}

	public void SetKeyState(string str){
		string[] strArray = str.Split(',');
		int keycode = int.Parse(strArray[0]);
		int keyState =int.Parse(strArray[1]);
		// The snapshot is needed because SetArrowKeyUp and SetButtonKeyUp overwrite current states
		// before the key is recorded. Example: with A held (slot 6 at 0), the message "96,1" keeps
		// 0 in the snapshot while the reset writes 1. The key ends with previous 0 and current 1,
		// so GetKeyUp(BUTTON_A) returns true.
		int[] heldStates = (int[])mKeyStates.Clone();
		int nKey = 0;
		// A D-pad code first releases every D-pad slot, and a button code first releases every
		// button slot. BACK releases no other slots. Codes with no case leave nKey at 0 and so
		// write to BACK.
		switch(keycode){
		case KeyCode_Back: //back,menu
			nKey = (int)KeyState.BACK;
			break;

			//dpad
		case KeyCode_DPAD_UP:
			nKey = (int)KeyState.DPAD_UP;
			SetArrowKeyUp ();
			break;
		case KeyCode_DPAD_DOWN:
			nKey = (int)KeyState.DPAD_DOWN;
			SetArrowKeyUp ();
			break;
		case KeyCode_DPAD_LEFT:
			nKey = (int)KeyState.DPAD_LEFT;
			SetArrowKeyUp ();
			break;
		case KeyCode_DPAD_RIGHT:
			nKey = (int)KeyState.DPAD_RIGHT;
			SetArrowKeyUp ();
			break;
		case KeyCode_DPAD_CENTER:
			nKey = (int)KeyState.DPAD_CENTER;
			SetArrowKeyUp ();
			break;

		case KeyCode_BUTTON_A:
			SetButtonKeyUp ();
			nKey = (int)KeyState.BUTTON_A;
			break;
		case KeyCode_BUTTON_B:
			SetButtonKeyUp ();

			nKey = (int)KeyState.BUTTON_B; 
			break;
		case KeyCode_BUTTON_X:
			SetButtonKeyUp ();
			nKey = (int)KeyState.BUTTON_X;
			break;
		case KeyCode_BUTTON_Y:
			SetButtonKeyUp ();
			nKey = (int)KeyState.BUTTON_Y;
			break;
		case KeyCode_BUTTON_L1:
			SetButtonKeyUp ();
			nKey = (int)KeyState.BUTTON_L1;
			break;
		case KeyCode_BUTTON_L2:
			SetButtonKeyUp ();
			nKey = (int)KeyState.BUTTON_L2;
			break;
		case KeyCode_BUTTON_R1:
			SetButtonKeyUp ();
			nKey = (int)KeyState.BUTTON_R1;
			break;
		case KeyCode_BUTTON_R2:
			SetButtonKeyUp ();
			nKey = (int)KeyState.BUTTON_R2;
			break;
		case KeyCode_BUTTON_SELECT:
			SetButtonKeyUp ();
			nKey = (int)KeyState.BUTTON_SETECT;
			break;
		case KeyCode_BUTTON_START:
			SetButtonKeyUp ();
			nKey = (int)KeyState.BUTTON_START;
			break;
		default:
			break;
		}
		tempLog = nKey.ToString();
		mPreKeyStates [nKey] = heldStates [nKey];
		mKeyStates [nKey] = keyState;

		mPreKeyStates [(int)KeyState.ANY_KEY] = mKeyStates [(int)KeyState.ANY_KEY];
		mKeyStates [(int)KeyState.ANY_KEY] = keyState;
	}

	/// <summary>
	/// Returns true when ANY_KEY changes from up to down or when the left mouse button goes down
	/// this frame. On true it marks that change as read and releases all D-pad and button current
	/// states.
	/// </summary>
	public bool GetAnyKeyDown(){
		if ((mPreKeyStates[(int)KeyState.ANY_KEY] == KEY_UP && mKeyStates[(int)KeyState.ANY_KEY] == KEY_DOWN) || Input.GetMouseButtonDown(0) ) { 

			SetAnyKeyDownFalse ();
			return true;
		}
		return false;
	}

	private void SetAnyKeyDownFalse()
	{
		mPreKeyStates [(int)KeyState.ANY_KEY] = mKeyStates [(int)KeyState.ANY_KEY];
		SetArrowKeyUp ();
		SetButtonKeyUp ();
	}

	/// <summary>
	/// Get the keydown.
	/// </summary>
	/// <returns><c>true</c> if Get key down <c>false</c> otherwise.</returns>
	/// <param name="keystate">Index.</param>
	public bool GetKeyDown(KeyState keystate){
		// Returns true once per change from up to down. Copying the current state into the
		// previous one marks the change as read, so later calls return false until the key changes
		// again.
		if (mPreKeyStates[(int)keystate] == KEY_UP && mKeyStates[(int)keystate] == KEY_DOWN) { 

			mPreKeyStates[(int)keystate] = mKeyStates[(int)keystate];

			return true;
		}
		return false;
	}

	/// <summary>
	/// Get the keyup.
	/// </summary>
	/// <returns><c>true</c> if Get key up <c>false</c> otherwise.</returns>
	/// <param name="keystate">Index.</param>
	public bool GetKeyUp(KeyState keystate){
		if (mPreKeyStates[(int)keystate] == KEY_DOWN && mKeyStates[(int)keystate] == KEY_UP) { 
			mPreKeyStates[(int)keystate] = mKeyStates[(int)keystate];
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only current states are cleared, so a key that was down yields one GetKeyUp after this call.
	/// </summary>
	public void SetAllKeyUp ()
	{
		for (int i = 0; i < mKeyStates.Length; i++) {
			mKeyStates[i] = KEY_UP;
		}
	}
	public void SetArrowKeyUp()
	{
		mKeyStates [(int)KeyState.DPAD_UP] = KEY_UP;
		mKeyStates [(int)KeyState.DPAD_DOWN] = KEY_UP;
		mKeyStates [(int)KeyState.DPAD_LEFT] = KEY_UP;
		mKeyStates [(int)KeyState.DPAD_RIGHT] = KEY_UP;
		mKeyStates [(int)KeyState.DPAD_CENTER] = KEY_UP;
	}
	public void SetButtonKeyUp()
	{
		mKeyStates [(int)KeyState.BUTTON_A] = KEY_UP;
		mKeyStates [(int)KeyState.BUTTON_B] = KEY_UP;
		mKeyStates [(int)KeyState.BUTTON_X] = KEY_UP;
		mKeyStates [(int)KeyState.BUTTON_Y] = KEY_UP;
		mKeyStates [(int)KeyState.BUTTON_L1] = KEY_UP;
		mKeyStates [(int)KeyState.BUTTON_L2] = KEY_UP;
		mKeyStates [(int)KeyState.BUTTON_R1] = KEY_UP;
		mKeyStates [(int)KeyState.BUTTON_R2] = KEY_UP;
		mKeyStates [(int)KeyState.BUTTON_SETECT] = KEY_UP;
		mKeyStates [(int)KeyState.BUTTON_START] = KEY_UP;
	}
	#endregion	

	#region unity event
	void OnApplicationPause(bool pauseStatus)
	{
		SDK_DeInit ( pauseStatus );
	}

	/// <summary>
	/// The state arrays are allocated here, so the setters and getters throw if they are called
	/// before Awake runs.
	/// </summary>
	void Awake(){
		InitKeyStates ();

	}
	#endregion
}
