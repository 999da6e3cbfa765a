/*
 * Runs a native value-protection library behind a lazily created singleton. The constructor sets
 * up a persistent LoadLib component and runs its assembly decryption steps. It then loads a
 * "Wrapper" assembly whose ProtectLibData getters supply every native function delegate. Callers
 * hold VariableProtectStruct shells, and each shell's state picks which delegate family creates,
 * stores, reads, combines or frees the value behind shell.ptr. Reads report through a ref modify
 * flag; when no native function can be reached, the shell's callback runs and a default value
 * comes back. Other members encrypt strings and serialized objects, open protected native
 * libraries, and pass XML, data and assembly decryption on to LoadLib.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Xml;
using System;
using System.Text;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Sealed singleton that can only be reached through Instance, because its constructor is private.
/// Dispose destroys only the LoadLib GameObject. The bound delegates and the singleton instance
/// stay as they are, so any member that goes through loadLib fails after Dispose.
/// </summary>
[ProtectMethod]
public sealed class ProtectLib : System.IDisposable
{
    /// <summary>
    /// Component that loads the Wrapper assembly, decrypts XML, data and assemblies, and releases
    /// native buffers through DeleteString. It is created once in the constructor and never
    /// replaced.
    /// </summary>
    LoadLib loadLib;
    /// <summary>
    /// Host object for loadLib. It is marked to survive scene loads and is destroyed only by
    /// Dispose.
    /// </summary>
    GameObject loadLibObject;

    /// <summary>
    /// Bound from the GetTwoComplement_* getters and selected whenever a shell's state is
    /// TWOCOMPLEMENT. All eight stay null if the Wrapper assembly does not load.
    /// </summary>
    VariableInt_SetValue twoComponent_SetVal;
    VariableInt_GetValue twoComponent_GetVal;
    Variable_Create twoComponent_Create;
    Variable_Delete twoComponent_Delete;
    ShellOperator twoComponent_Add;
    ShellOperator twoComponent_Sub;
    ShellOperator twoComponent_Multiply;
    ShellOperator twoComponent_Div;

    /// <summary>
    /// Family selected for DYNAMICINT shells. It shares the int set, get and operator signatures
    /// with the other two int families, so the dispatch code differs only in which field it picks.
    /// </summary>
    VariableInt_SetValue dynamicInt_SetVal;
    VariableInt_GetValue dynamicInt_GetVal;
    Variable_Create dynamicInt_Create;
    Variable_Delete dynamicInt_Delete;
    ShellOperator dynamicInt_Add;
    ShellOperator dynamicInt_Sub;
    ShellOperator dynamicInt_Multiply;
    ShellOperator dynamicInt_Div;

    /// <summary>
    /// Family selected for DYNAMICFLOAT shells. The float set and get delegate types are used, but
    /// the operators share the ShellOperator type with the int families.
    /// </summary>
    VariableFloat_SetValue dynamicFloat_SetVal;
    VariableFloat_GetValue dynamicFloat_GetVal;
    Variable_Create dynamicFloat_Create;
    Variable_Delete dynamicFloat_Delete;
    ShellOperator dynamicFloat_Add;
    ShellOperator dynamicFloat_Sub;
    ShellOperator dynamicFloat_Multiply;
    ShellOperator dynamicFloat_Div;

    /// <summary>
    /// Family selected for ENCRYPTINT, which is the state VariableShellCreate uses when none is
    /// given.
    /// </summary>
    VariableInt_SetValue encryptDynamicInt_SetVal;
    VariableInt_GetValue encryptDynamicInt_GetVal;
    Variable_Create encryptDynamicInt_Create;
    Variable_Delete encryptDynamicInt_Delete;
    ShellOperator encryptDynamicInt_Add;
    ShellOperator encryptDynamicInt_Sub;
    ShellOperator encryptDynamicInt_Multiply;
    ShellOperator encryptDynamicInt_Div;

    /// <summary>
    /// Family selected for ENCRYPTFLOAT shells.
    /// </summary>
    VariableFloat_SetValue encryptDynamicFloat_SetVal;
    VariableFloat_GetValue encryptDynamicFloat_GetVal;
    Variable_Create encryptDynamicFloat_Create;
    Variable_Delete encryptDynamicFloat_Delete;
    ShellOperator encryptDynamicFloat_Add;
    ShellOperator encryptDynamicFloat_Sub;
    ShellOperator encryptDynamicFloat_Multiply;
    ShellOperator encryptDynamicFloat_Div;

    /// <summary>
    /// ENCRYPTSTRING shells have only set, get, create and delete functions, so no arithmetic
    /// method dispatches to them.
    /// </summary>
    VariableString_SetValue encryptString_SetVal;
    VariableString_GetValue encryptString_GetVal;
    Variable_Create encryptString_Create;
    Variable_Delete encryptString_Delete;

    /// <summary>
    /// These encrypt and decrypt raw byte buffers for ENCRYPTOBJECT shells. EncryptString and
    /// DecryptString also use them when isStatic is false.
    /// </summary>
    DealEncryptObj encryptObj;
    DealDecryptObj decryptObj;
    /// <summary>
    /// These are chosen instead of the pair above only when EncryptString or DecryptString is
    /// called with isStatic set to true.
    /// </summary>
    DealEncryptObj encryptObj_Static;
    DealDecryptObj decryptObj_Static;

    /// <summary>
    /// These drive the ENCRYPTLIBRARY shell lifecycle. LibrarySetVal opens a library from TextAsset
    /// text, LibraryGetVal looks up an export by name, and VariableDelete closes it.
    /// </summary>
    LoadEncryptDLLFile loadEncDLL;
    GetFunction getDLLFunc;
    CloseData closeDLL;

    /// <summary>
    /// Used only by EncryptCSharpDLL. It stays null when the Wrapper assembly does not load, and
    /// EncryptCSharpDLL then does nothing.
    /// </summary>
    CSharpDLLData encryptDLLData;

    /// <summary>
    /// Invoked through AntiSecondaryPackageCallback when it is bound.
    /// </summary>
    NoReturnNoArg detectError;

    /// <summary>
    /// The first read of Instance triggers construction through Nested, so the native setup in the
    /// constructor runs at that point and not at class load.
    /// </summary>
    public static ProtectLib Instance
    {
        [ProtectMethod( true )]
        get { return Nested.instance; }
    }

    /// <summary>
    /// The order of steps matters. LoadLib must exist before any decryption call, the init call
    /// must come before the first DecryptCSharpDLL, and the delegates are bound only after
    /// "ProtectLib" has been processed.
    /// </summary>
    [ProtectMethod( true )]
    private ProtectLib()
    {
        loadLibObject = new GameObject( "LoadLib" );
        loadLib = loadLibObject.AddComponent<LoadLib>();
        // Keeps the LoadLib component alive across scene changes. The singleton holds one
        // reference to it for as long as the process runs.
        GameObject.DontDestroyOnLoad( loadLibObject );

        // Prepares LoadLib's decryption state before the first DecryptCSharpDLL call, which
        // depends on it.
        DecryptCSharpDLLInit();
        DecryptCSharpDLL( "ProtectLib" );

        // Binds every native delegate. InitPtrData also ends by processing "LoadLib", so that step
        // comes last in construction.
        InitPtrData();
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy( loadLibObject );
    }

    /// <summary>
    /// Finds a public method by name, closes it over T, invokes it with no arguments on instance,
    /// and casts the result. The named method must exist and be generic with exactly one type
    /// parameter, or GetMethod and MakeGenericMethod fail before anything is returned. A null
    /// return from the getter yields a null delegate, which the null checks elsewhere then treat as
    /// unbound.
    /// </summary>
    T GetData<T>( Type type, object instance, string methodname ) where T : class
    {
        MethodInfo method = type.GetMethod( methodname );
        MethodInfo method_1 = method.MakeGenericMethod( typeof( T ) );
        return (T)method_1.Invoke( instance, null );
    }

    void InitPtrData()
    {
        // When LoadLibrary returns null, every delegate keeps its null default, and only the
        // trailing DecryptCSharpDLL("LoadLib") runs.
        Assembly assembly = loadLib.LoadLibrary( "Wrapper" );
        if( null != assembly )
        {
            Type type = assembly.GetType( "ProtectLibData" );
            // The created object is the target of every getter call below, so ProtectLibData needs
            // a public parameterless constructor.
            object instance = assembly.CreateInstance( "ProtectLibData" );

            twoComponent_SetVal = GetData<VariableInt_SetValue>( type, instance, "GetTwoComplement_SetValue" );
            twoComponent_GetVal = GetData<VariableInt_GetValue>( type, instance, "GetTwoComplement_GetValue" );
            twoComponent_Create = GetData<Variable_Create>( type, instance, "GetTwoComplement_Create" );
            twoComponent_Delete = GetData<Variable_Delete>( type, instance, "GetTwoComplement_Delete" );
            twoComponent_Add = GetData<ShellOperator>( type, instance, "GetTwoComplement_AddValue" );
            twoComponent_Sub = GetData<ShellOperator>( type, instance, "GetTwoComplement_SubValue" );
            twoComponent_Multiply = GetData<ShellOperator>( type, instance, "GetTwoComplement_MultiplyValue" );
            twoComponent_Div = GetData<ShellOperator>( type, instance, "GetTwoComplement_DivValue" );

            dynamicInt_SetVal = GetData<VariableInt_SetValue>( type, instance, "GetDynamicInt_SetValue" );
            dynamicInt_GetVal = GetData<VariableInt_GetValue>( type, instance, "GetDynamicInt_GetValue" );
            dynamicInt_Create = GetData<Variable_Create>( type, instance, "GetDynamicInt_Create" );
            dynamicInt_Delete = GetData<Variable_Delete>( type, instance, "GetDynamicInt_Delete" );
            dynamicInt_Add = GetData<ShellOperator>( type, instance, "GetDynamicInt_AddValue" );
            dynamicInt_Sub = GetData<ShellOperator>( type, instance, "GetDynamicInt_SubValue" );
            dynamicInt_Multiply = GetData<ShellOperator>( type, instance, "GetDynamicInt_MultiplyValue" );
            dynamicInt_Div = GetData<ShellOperator>( type, instance, "GetDynamicInt_DivValue" );

            dynamicFloat_SetVal = GetData<VariableFloat_SetValue>( type, instance, "GetDynamicFloat_SetValue" );
            dynamicFloat_GetVal = GetData<VariableFloat_GetValue>( type, instance, "GetDynamicFloat_GetValue" );
            dynamicFloat_Create = GetData<Variable_Create>( type, instance, "GetDynamicFloat_Create" );
            dynamicFloat_Delete = GetData<Variable_Delete>( type, instance, "GetDynamicFloat_Delete" );
            dynamicFloat_Add = GetData<ShellOperator>( type, instance, "GetDynamicFloat_AddValue" );
            dynamicFloat_Sub = GetData<ShellOperator>( type, instance, "GetDynamicFloat_SubValue" );
            dynamicFloat_Multiply = GetData<ShellOperator>( type, instance, "GetDynamicFloat_MultiplyValue" );
            dynamicFloat_Div = GetData<ShellOperator>( type, instance, "GetDynamicFloat_DivValue" );

            encryptDynamicInt_SetVal = GetData<VariableInt_SetValue>( type, instance, "GetEncryptDynamicInt_SetValue" );
            encryptDynamicInt_GetVal = GetData<VariableInt_GetValue>( type, instance, "GetEncryptDynamicInt_GetValue" );
            encryptDynamicInt_Create = GetData<Variable_Create>( type, instance, "GetEncryptDynamicInt_Create" );
            encryptDynamicInt_Delete = GetData<Variable_Delete>( type, instance, "GetEncryptDynamicInt_Delete" );
            encryptDynamicInt_Add = GetData<ShellOperator>( type, instance, "GetEncryptDynamicInt_AddValue" );
            encryptDynamicInt_Sub = GetData<ShellOperator>( type, instance, "GetEncryptDynamicInt_SubValue" );
            encryptDynamicInt_Multiply = GetData<ShellOperator>( type, instance, "GetEncryptDynamicInt_MultiplyValue" );
            encryptDynamicInt_Div = GetData<ShellOperator>( type, instance, "GetEncryptDynamicInt_DivValue" );

            encryptDynamicFloat_SetVal = GetData<VariableFloat_SetValue>( type, instance, "GetEncryptDynamicFloat_SetValue" );
            encryptDynamicFloat_GetVal = GetData<VariableFloat_GetValue>( type, instance, "GetEncryptDynamicFloat_GetValue" );
            encryptDynamicFloat_Create = GetData<Variable_Create>( type, instance, "GetEncryptDynamicFloat_Create" );
            encryptDynamicFloat_Delete = GetData<Variable_Delete>( type, instance, "GetEncryptDynamicFloat_Delete" );
            encryptDynamicFloat_Add = GetData<ShellOperator>( type, instance, "GetEncryptDynamicFloat_AddValue" );
            encryptDynamicFloat_Sub = GetData<ShellOperator>( type, instance, "GetEncryptDynamicFloat_SubValue" );
            encryptDynamicFloat_Multiply = GetData<ShellOperator>( type, instance, "GetEncryptDynamicFloat_MultiplyValue" );
            encryptDynamicFloat_Div = GetData<ShellOperator>( type, instance, "GetEncryptDynamicFloat_DivValue" );

            encryptString_SetVal = GetData<VariableString_SetValue>( type, instance, "GetEncryptString_SetValue" );
            encryptString_GetVal = GetData<VariableString_GetValue>( type, instance, "GetEncryptString_GetValue" );
            encryptString_Create = GetData<Variable_Create>( type, instance, "GetEncryptString_Create" );
            encryptString_Delete = GetData<Variable_Delete>( type, instance, "GetEncryptString_Delete" );

            // The device identifier is passed to native code together with its character count as
            // an explicit length.
            SetData deviceId = GetData<SetData>( type, instance, "SetDeviceID" );
            string unique_id = SystemInfo.deviceUniqueIdentifier;
            deviceId.Invoke( unique_id, unique_id.Length );

            SetData setFileDir = GetData<SetData>( type, instance, "SetFileDir" );
            // Reads the current activity's package name through Unity's Java bridge and builds its
            // private files directory. A package named a.b gives "/data/data/a.b/files", and that
            // path and its length go to SetFileDir.
            AndroidJavaClass UnityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );
            string pkname = currentActivity.Call<string>( "getPackageName" );
            string dir = "/data/data/" + pkname + "/files";
            setFileDir.Invoke( dir, dir.Length );


            // The plain and _Static encrypt/decrypt pairs are bound separately. Callers pick
            // between them only through the isStatic flag.
            encryptObj = GetData<DealEncryptObj>( type, instance, "EncryptData" );
            decryptObj = GetData<DealDecryptObj>( type, instance, "DecryptData" );

            encryptObj_Static = GetData<DealEncryptObj>( type, instance, "EncryptData_Static" );
            decryptObj_Static = GetData<DealDecryptObj>( type, instance, "DecryptData_Static" );

            loadEncDLL = GetData<LoadEncryptDLLFile>( type, instance, "GetLoadEncryptDLLFile" );
            getDLLFunc = GetData<GetFunction>( type, instance, "GetFunction" );
            closeDLL = GetData<CloseData>( type, instance, "GetCloseDLL" );

            encryptDLLData = GetData<CSharpDLLData>( type, instance, "GetEncryptCharpData" );

            detectError = GetData<NoReturnNoArg>( type, instance, "GetDetectError" );
        }

        // Runs whether or not the Wrapper assembly loaded, because it sits outside the null check.
        DecryptCSharpDLL( "LoadLib" );
    }

    /// <summary>
    /// Calls the native detectError function when it is bound; otherwise it does nothing.
    /// </summary>
    void AntiSecondaryPackageCallback()
    {
        if( null != detectError )
        {
            detectError();
        }
    }

    /// <summary>
    /// Picks the set function from the three int states. Any other state, or an unbound delegate,
    /// leaves the value untouched and returns true without running the shell's callback. Otherwise
    /// the native setter's own bool result is returned.
    /// </summary>
    public bool IntSetVal( VariableProtectStruct shell, int val )
    {
        VariableInt_SetValue callFunc = null;
        if( VariableProtectState.TWOCOMPLEMENT == shell.state )
        {
            callFunc = twoComponent_SetVal;
        }
        else if( VariableProtectState.DYNAMICINT == shell.state )
        {
            callFunc = dynamicInt_SetVal;
        }
        else if( VariableProtectState.ENCRYPTINT == shell.state )
        {
            callFunc = encryptDynamicInt_SetVal;
        }

        if( null != callFunc )
        {
            return callFunc( shell.ptr, val );
        }
        return true;
    }

    /// <summary>
    /// The ref modify flag goes straight to the native getter, which decides its value. When no
    /// getter applies, for example on a DYNAMICFLOAT shell, the callback runs, modify becomes true
    /// and the result is 0.
    /// </summary>
    public int IntGetVal( VariableProtectStruct shell, ref bool modify )
    {
        VariableInt_GetValue callFunc = null;
        if( VariableProtectState.TWOCOMPLEMENT == shell.state )
        {
            callFunc = twoComponent_GetVal;
        }
        else if( VariableProtectState.DYNAMICINT == shell.state )
        {
            callFunc = dynamicInt_GetVal;
        }
        else if( VariableProtectState.ENCRYPTINT == shell.state )
        {
            callFunc = encryptDynamicInt_GetVal;
        }

        if( null != callFunc )
        {
            return callFunc( shell.ptr, ref modify );
        }
        if( null != shell.callback )
        {
            shell.callback();
        }
        modify = true;
        return 0;
    }

    /// <summary>
    /// Shared by the four int operators. The native operator builds a new protected object from
    /// left.ptr and right.ptr, and getFunc reads it. The same ref modify is passed to both calls,
    /// so the getter's report overwrites the operator's. The temporary object is then freed, so the
    /// inputs stay unchanged and nothing is left allocated. The value is returned only when modify
    /// ends false; otherwise both callbacks run and 0 comes back with modify true.
    /// </summary>
    int GetOperatorResult( ShellOperator o, VariableProtectStruct left, VariableProtectStruct right, VariableInt_GetValue getFunc, ref bool modify )
    {
        if( null != o && null != getFunc )
        {
            IntPtr ptr = o( left.ptr, right.ptr, ref modify );
            int val = getFunc( ptr, ref modify );
            // The temporary shell takes left.state so that VariableDelete picks the matching
            // delete function. It has no callback, so a missing delete function stays silent.
            VariableProtectStruct result = new VariableProtectStruct();
            result.state = left.state;
            result.ptr = ptr;
            VariableDelete( result );
            if( !modify )
            {
                return val;
            }
        }
        if( null != left.callback )
        {
            left.callback();
        }
        if( null != right.callback )
        {
            right.callback();
        }
        modify = true;
        return 0;
    }

    /// <summary>
    /// Both shells must have the same state. For example, a TWOCOMPLEMENT left and a DYNAMICINT
    /// right are logged, and 0 is returned with modify left as it was. Matching float states find
    /// no int function, so GetOperatorResult runs both callbacks and sets modify true.
    /// </summary>
    public int IntAddVal( VariableProtectStruct left, VariableProtectStruct right, ref bool modify )
    {
        if( left.state != right.state )
        {
            Debug.Log( "Operator error int the IntAddVal" );
            return 0;
        }

        ShellOperator callFunc = null;
        VariableInt_GetValue getFunc = null;
        if( VariableProtectState.TWOCOMPLEMENT == left.state )
        {
            callFunc = twoComponent_Add;
            getFunc = twoComponent_GetVal;
        }
        else if( VariableProtectState.DYNAMICINT == left.state )
        {
            callFunc = dynamicInt_Add;
            getFunc = dynamicInt_GetVal;
        }
        else if( VariableProtectState.ENCRYPTINT == left.state )
        {
            callFunc = encryptDynamicInt_Add;
            getFunc = encryptDynamicInt_GetVal;
        }
        return GetOperatorResult( callFunc, left, right, getFunc, ref modify );
    }

    /// <summary>
    /// Same dispatch as IntAddVal, using the Sub members of the three int families.
    /// </summary>
    public int IntSubVal( VariableProtectStruct left, VariableProtectStruct right, ref bool modify )
    {
        if( left.state != right.state )
        {
            Debug.Log( "Operator error int the IntSubVal" );
            return 0;
        }

        ShellOperator callFunc = null;
        VariableInt_GetValue getFunc = null;
        if( VariableProtectState.TWOCOMPLEMENT == left.state )
        {
            callFunc = twoComponent_Sub;
            getFunc = twoComponent_GetVal;
        }
        else if( VariableProtectState.DYNAMICINT == left.state )
        {
            callFunc = dynamicInt_Sub;
            getFunc = dynamicInt_GetVal;
        }
        else if( VariableProtectState.ENCRYPTINT == left.state )
        {
            callFunc = encryptDynamicInt_Sub;
            getFunc = encryptDynamicInt_GetVal;
        }
        return GetOperatorResult( callFunc, left, right, getFunc, ref modify );
    }

    /// <summary>
    /// Same dispatch as IntAddVal, using the Multiply members. The product is computed natively, so
    /// overflow handling is decided there.
    /// </summary>
    public int IntMultiplyVal( VariableProtectStruct left, VariableProtectStruct right, ref bool modify )
    {
        if( left.state != right.state )
        {
            Debug.Log( "Operator error int the IntMultiplyVal" );
            return 0;
        }

        ShellOperator callFunc = null;
        VariableInt_GetValue getFunc = null;
        if( VariableProtectState.TWOCOMPLEMENT == left.state )
        {
            callFunc = twoComponent_Multiply;
            getFunc = twoComponent_GetVal;
        }
        else if( VariableProtectState.DYNAMICINT == left.state )
        {
            callFunc = dynamicInt_Multiply;
            getFunc = dynamicInt_GetVal;
        }
        else if( VariableProtectState.ENCRYPTINT == left.state )
        {
            callFunc = encryptDynamicInt_Multiply;
            getFunc = encryptDynamicInt_GetVal;
        }
        return GetOperatorResult( callFunc, left, right, getFunc, ref modify );
    }

    /// <summary>
    /// Same dispatch as IntAddVal, using the Div members. What happens on a zero right operand is
    /// decided by the native function.
    /// </summary>
    public int IntDivVal( VariableProtectStruct left, VariableProtectStruct right, ref bool modify )
    {
        if( left.state != right.state )
        {
            Debug.Log( "Operator error int the IntDivVal" );
            return 0;
        }

        ShellOperator callFunc = null;
        VariableInt_GetValue getFunc = null;
        if( VariableProtectState.TWOCOMPLEMENT == left.state )
        {
            callFunc = twoComponent_Div;
            getFunc = twoComponent_GetVal;
        }
        else if( VariableProtectState.DYNAMICINT == left.state )
        {
            callFunc = dynamicInt_Div;
            getFunc = dynamicInt_GetVal;
        }
        else if( VariableProtectState.ENCRYPTINT == left.state )
        {
            callFunc = encryptDynamicInt_Div;
            getFunc = encryptDynamicInt_GetVal;
        }
        return GetOperatorResult( callFunc, left, right, getFunc, ref modify );
    }


    /// <summary>
    /// Only DYNAMICFLOAT and ENCRYPTFLOAT shells reach a native setter. With any other state the
    /// callback runs, while the method still returns true.
    /// </summary>
    public bool FloatSetVal( VariableProtectStruct shell, float val )
    {
        VariableFloat_SetValue callFunc = null;
        if( VariableProtectState.DYNAMICFLOAT == shell.state )
        {
            callFunc = dynamicFloat_SetVal;
        }
        else if( VariableProtectState.ENCRYPTFLOAT == shell.state )
        {
            callFunc = encryptDynamicFloat_SetVal;
        }

        if( null != callFunc )
        {
            return callFunc( shell.ptr, val );
        }
        if( null != shell.callback )
        {
            shell.callback();
        }
        return true;
    }

    /// <summary>
    /// Mirrors IntGetVal for the two float states: the native getter sets modify, and when none
    /// applies the callback runs and 0 is returned with modify true.
    /// </summary>
    public float FloatGetVal( VariableProtectStruct shell, ref bool modify )
    {
        VariableFloat_GetValue callFunc = null;
        if( VariableProtectState.DYNAMICFLOAT == shell.state )
        {
            callFunc = dynamicFloat_GetVal;
        }
        else if( VariableProtectState.ENCRYPTFLOAT == shell.state )
        {
            callFunc = encryptDynamicFloat_GetVal;
        }

        if( null != callFunc )
        {
            return callFunc( shell.ptr, ref modify );
        }

        if( null != shell.callback )
        {
            shell.callback();
        }
        modify = true;
        return 0;
    }

    /// <summary>
    /// The flow is the same as the int overload, except that the callbacks run only when o or
    /// getFunc is missing. If the native read sets modify true, the method returns 0 with modify
    /// true without running any callback.
    /// </summary>
    float GetOperatorResult( ShellOperator o, VariableProtectStruct left, VariableProtectStruct right, VariableFloat_GetValue getFunc, ref bool modify )
    {
        if( null != o && null != getFunc )
        {
            IntPtr ptr = o( left.ptr, right.ptr, ref modify );
            float val = getFunc( ptr, ref modify );
            VariableProtectStruct result = new VariableProtectStruct();
            result.state = left.state;
            result.ptr = ptr;
            VariableDelete( result );
            if( !modify )
            {
                return val;
            }
        }
        else
        {
            if( null != left.callback )
            {
                left.callback();
            }
            if( null != right.callback )
            {
                right.callback();
            }
        }

        modify = true;
        return 0;
    }

    /// <summary>
    /// Only the two float states select functions, so float operations on int shells go through
    /// GetOperatorResult with null delegates and end in the callbacks.
    /// </summary>
    public float FloatAddVal( VariableProtectStruct left, VariableProtectStruct right, ref bool modify )
    {
        if( left.state != right.state )
        {
            Debug.Log( "Operator error int the FloatAddVal" );
            return 0;
        }

        VariableFloat_GetValue getFunc = null;
        ShellOperator callFunc = null;
        if( VariableProtectState.DYNAMICFLOAT == left.state )
        {
            callFunc = dynamicFloat_Add;
            getFunc = dynamicFloat_GetVal;
        }
        else if( VariableProtectState.ENCRYPTFLOAT == left.state )
        {
            callFunc = encryptDynamicFloat_Add;
            getFunc = encryptDynamicFloat_GetVal;
        }
        return GetOperatorResult( callFunc, left, right, getFunc, ref modify );
    }

    /// <summary>
    /// Same dispatch as FloatAddVal, using the Sub members.
    /// </summary>
    public float FloatSubVal( VariableProtectStruct left, VariableProtectStruct right, ref bool modify )
    {
        if( left.state != right.state )
        {
            Debug.Log( "Operator error int the FloatSubVal" );
            return 0;
        }

        VariableFloat_GetValue getFunc = null;
        ShellOperator callFunc = null;
        if( VariableProtectState.DYNAMICFLOAT == left.state )
        {
            callFunc = dynamicFloat_Sub;
            getFunc = dynamicFloat_GetVal;
        }
        else if( VariableProtectState.ENCRYPTFLOAT == left.state )
        {
            callFunc = encryptDynamicFloat_Sub;
            getFunc = encryptDynamicFloat_GetVal;
        }
        return GetOperatorResult( callFunc, left, right, getFunc, ref modify );
    }

    /// <summary>
    /// Same dispatch as FloatAddVal, using the Multiply members.
    /// </summary>
    public float FloatMultiplyVal( VariableProtectStruct left,VariableProtectStruct right, ref bool modify )
    {
        if( left.state != right.state )
        {
            Debug.Log( "Operator error int the FloatMultiplyVal" );
            return 0;
        }

        VariableFloat_GetValue getFunc = null;
        ShellOperator callFunc = null;
        if( VariableProtectState.DYNAMICFLOAT == left.state )
        {
            callFunc = dynamicFloat_Multiply;
            getFunc = dynamicFloat_GetVal;
        }
        else if( VariableProtectState.ENCRYPTFLOAT == left.state )
        {
            callFunc = encryptDynamicFloat_Multiply;
            getFunc = encryptDynamicFloat_GetVal;
        }
        return GetOperatorResult( callFunc, left, right, getFunc, ref modify );
    }

    /// <summary>
    /// Same dispatch as FloatAddVal, using the Div members.
    /// </summary>
    public float FloatDivVal( VariableProtectStruct left, VariableProtectStruct right, ref bool modify )
    {
        if( left.state != right.state )
        {
            Debug.Log( "Operator error int the FloatDivVal" );
            return 0;
        }

        VariableFloat_GetValue getFunc = null;
        ShellOperator callFunc = null;
        if( VariableProtectState.DYNAMICFLOAT == left.state )
        {
            callFunc = dynamicFloat_Div;
            getFunc = dynamicFloat_GetVal;
        }
        else if( VariableProtectState.ENCRYPTFLOAT == left.state )
        {
            callFunc = encryptDynamicFloat_Div;
            getFunc = encryptDynamicFloat_GetVal;
        }
        return GetOperatorResult( callFunc, left, right, getFunc, ref modify );
    }

    /// <summary>
    /// Only an ENCRYPTSTRING shell with a bound setter reaches native code, and val is handed to it
    /// unchanged.
    /// </summary>
    public bool StringSetVal( VariableProtectStruct shell, string val )
    {
        VariableString_SetValue callFunc = null;
        if( VariableProtectState.ENCRYPTSTRING == shell.state )
        {
            callFunc = encryptString_SetVal;
        }

        if( null != callFunc )
        {
            return callFunc( shell.ptr, val );
        }
        if( null != shell.callback )
        {
            shell.callback();
        }
        return true;
    }

    /// <summary>
    /// The native getter returns a buffer pointer and writes its byte length into len.
    /// IntPtrToString copies those bytes, frees the buffer and decodes it as UTF-8, so a zero
    /// pointer still yields an empty string.
    /// </summary>
    public string StringGetVal( VariableProtectStruct shell, ref bool modify )
    {
        VariableString_GetValue callFunc = null;
        if( VariableProtectState.ENCRYPTSTRING == shell.state )
        {
            callFunc = encryptString_GetVal;
        }

        if( null != callFunc )
        {
            int len = 0;
            IntPtr ptr = callFunc( shell.ptr, ref len, ref modify );
            return IntPtrToString( ptr, len );
        }
        if( null != shell.callback )
        {
            shell.callback();
        }
        modify = true;
        return string.Empty;
    }

    /// <summary>
    /// Serializes with BinaryFormatter, so obj and everything it references must be serializable. A
    /// null obj returns null without touching the formatter.
    /// </summary>
    byte[] ObjectToByteArray( object obj )
    {
        if( null == obj )
        {
            return null;
        }
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter
            = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        formatter.Serialize( ms, obj );
        return ms.ToArray();
    }

    /// <summary>
    /// Seek back to the start is needed because Write leaves the stream position at the end, and
    /// Deserialize reads from the current position.
    /// </summary>
    object ByteArrayToObject( byte[] arrBytes )
    {
        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binForm
            = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        memStream.Write( arrBytes, 0, arrBytes.Length );
        memStream.Seek( 0, System.IO.SeekOrigin.Begin );
        object obj = binForm.Deserialize( memStream );
        return obj;
    }

    /// <summary>
    /// Any earlier buffer held in shell.ptr is freed first, so setting a value again releases the
    /// one before it. encryptObj then returns a new native buffer and writes its encrypted length
    /// into shell.len, which ObjectGetVal later passes back to decryptObj.
    /// </summary>
    public bool ObjectSetVal( VariableProtectStruct shell, object val )
    {
        if( null != encryptObj )
        {
            if( IntPtr.Zero != shell.ptr )
            {
                VariableDelete( shell );
            }
            byte[] data = ObjectToByteArray( val );
            shell.ptr = encryptObj( data, data.Length, ref shell.len );
            if( IntPtr.Zero != shell.ptr )
            {
                return false;
            }
        }
        if( null != shell.callback )
        {
            shell.callback();
        }
        return true;
    }

    /// <summary>
    /// Encrypts the bytes as given, with no serialization, so ObjectGetVal_ByteArray returns them
    /// unchanged and ObjectGetVal would try to deserialize them.
    /// </summary>
    public bool ObjectSetVal( VariableProtectStruct shell, byte[] val )
    {
        if( null != encryptObj )
        {
            shell.ptr = encryptObj( val, val.Length,ref shell.len );
            if( IntPtr.Zero != shell.ptr )
            {
                return false;
            }
        }
        if( null != shell.callback )
        {
            shell.callback();
        }
        return true;
    }

    /// <summary>
    /// Decrypts len bytes out of the stored buffer and copies them into a managed array. The native
    /// output is freed before deserializing, so the pointer is never used after DeleteString. With
    /// a zero shell.ptr or no decryptObj, the callback runs and null is returned with modify true.
    /// </summary>
    public object ObjectGetVal( VariableProtectStruct shell, ref bool modify )
    {
        if( null != decryptObj && IntPtr.Zero != shell.ptr )
        {
            int len = 0;
            IntPtr ptr = decryptObj( shell.ptr,shell.len, ref len );
            if( IntPtr.Zero != ptr )
            {
                byte[] data = new byte[len];
                Marshal.Copy( ptr, data, 0, len );
                DeleteString( ptr );
                modify = false;
                return ByteArrayToObject( data );
            }
        }
        if( null != shell.callback )
        {
            shell.callback();
        }
        modify = true;
        return null;
    }

    /// <summary>
    /// Same decrypt path as ObjectGetVal, returning the raw bytes. On failure it returns an empty
    /// array rather than null, so callers can read Length without a null check.
    /// </summary>
    public byte[] ObjectGetVal_ByteArray( VariableProtectStruct shell, ref bool modify )
    {
        if( null != decryptObj && IntPtr.Zero != shell.ptr )
        {
            int len = 0;
            IntPtr ptr = decryptObj( shell.ptr, shell.len,ref len );
            if( IntPtr.Zero != ptr )
            {
                byte[] data = new byte[len];
                Marshal.Copy( ptr, data, 0, len );
                DeleteString( ptr );
                modify = false;
                return data;
            }
        }
        if( null != shell.callback )
        {
            shell.callback();
        }
        modify = true;
        return new byte[0];
    }

    /// <summary>
    /// Copies exactly len bytes and decodes them as UTF-8. With deleteIntPtr false the caller keeps
    /// ownership of p, which is how GetEncryptStr reads a shell's buffer without freeing it. A zero
    /// pointer gives an empty string and len is ignored.
    /// </summary>
    string IntPtrToString( IntPtr p, int len, bool deleteIntPtr = true )
    {
        if( IntPtr.Zero != p )
        {
            byte[] data = new byte[len];
            Marshal.Copy( p, data, 0, len );
            if( deleteIntPtr )
            {
                DeleteString( p );
            }
            return Encoding.UTF8.GetString( data );
        }
        return string.Empty;
    }

    /// <summary>
    /// modify is set to true before any check and is never cleared. Only an ENCRYPTOBJECT shell
    /// with a non-zero pointer produces text; it is built from shell.len bytes of the stored
    /// buffer, which stays owned by the shell.
    /// </summary>
    public string GetEncryptStr(VariableProtectStruct shell,ref bool modify )
    {
        modify = true;
        if( VariableProtectState.ENCRYPTOBJECT == shell.state && IntPtr.Zero != shell.ptr )
        {
            return  IntPtrToString( shell.ptr, shell.len, false );
        }
        return string.Empty;
    }

    /// <summary>
    /// The string is encoded as UTF-8, encrypted natively, and copied into a managed array. The
    /// native result is freed and the array is Base64-encoded. For example, "ab" passes 2 bytes in,
    /// and the returned text holds however many bytes encFunc reported in len. Base64 keeps the
    /// output plain ASCII, so DecryptString can take it back.
    /// </summary>
    public string EncryptString( string val, ref bool modify, Action callback = null, bool isStatic = false )
    {
        DealEncryptObj encFunc = isStatic ? encryptObj_Static : encryptObj;
        if( null != encFunc )
        {
            byte[] valData = Encoding.UTF8.GetBytes( val );
            int len = 0;
            IntPtr encryContentPtr = encFunc( valData, valData.Length, ref len );
            if( IntPtr.Zero != encryContentPtr )
            {
                byte[] encryContent = new byte[len];
                Marshal.Copy( encryContentPtr, encryContent, 0, len );
                DeleteString( encryContentPtr );
                modify = false;
                return Convert.ToBase64String( encryContent );
            }
        }

        if( null != callback )
        {
            callback();
        }
        modify = true;
        return string.Empty;
    }

    /// <summary>
    /// decFunc is chosen by isStatic the same way EncryptString chooses encFunc.
    /// Convert.FromBase64String throws FormatException on text that is not valid Base64.
    /// </summary>
    public string DecryptString( string encryptStr, ref bool modify, Action callback = null, bool isStatic = false )
    {
        DealDecryptObj decFunc = isStatic ? decryptObj_Static : decryptObj;
        if( null != decFunc )
        {
            int len = 0;
            byte[] encrytData = Convert.FromBase64String( encryptStr );
            // The array is pinned so the garbage collector cannot move it while native code reads
            // it through the raw address. The handle is freed right after the call so the array is
            // not pinned any longer than needed.
            GCHandle handler = GCHandle.Alloc( encrytData, GCHandleType.Pinned );
            IntPtr decryContentPtr = decFunc( handler.AddrOfPinnedObject(), encrytData.Length, ref len );
            handler.Free();
            if( IntPtr.Zero != decryContentPtr )
            {
                modify = false;
                return IntPtrToString( decryContentPtr, len );
            }
        }

        if( null != callback )
        {
            callback();
        }
        modify = true;
        return string.Empty;
    }

    /// <summary>
    /// A library already held in shell.ptr is closed through VariableDelete before the new one is
    /// opened. The asset's text and its character count are what loadEncDLL receives.
    /// </summary>
    public bool LibrarySetVal( VariableProtectStruct shell, TextAsset textAsset )
    {
        if( null != loadEncDLL )
        {
            if( IntPtr.Zero != shell.ptr )
            {
                VariableDelete( shell );
            }
            shell.ptr = loadEncDLL( textAsset.text, textAsset.text.Length );
            if( IntPtr.Zero != shell.ptr )
            {
                return false;
            }
        }
        if( null != shell.callback )
        {
            shell.callback();
        }
        return true;
    }

    /// <summary>
    /// Get the delegate function from library.
    /// </summary>
    /// <returns>If not get the function,retrun null.</returns>
    /// <param name="funcname">This paramater is the function's name.</param>
    /// <param name="t">This paramater is the type of the delegate you want get.</param>
    public Delegate LibraryGetVal( VariableProtectStruct shell, string funcname, Type t, ref bool modify )
    {
        // modify becomes false whenever getDLLFunc is bound, even when the lookup fails. A null
        // result with modify false therefore means the export was not found, while modify true
        // means no lookup function was available.
        if( null != getDLLFunc )
        {
            // A non-zero function pointer goes to GetDelegateForFunctionPointer. The
            // type t must be a non-generic delegate type whose signature matches the native
            // export.
            IntPtr p = getDLLFunc( shell.ptr, funcname );
            modify = false;
            return IntPtr.Zero == p ? null : Marshal.GetDelegateForFunctionPointer( p, t );
        }

        if( null != shell.callback )
        {
            shell.callback();
        }
        modify = true;
        return null;
    }

    /// <summary>
    /// Creates the variable shell.
    /// </summary>
    /// <returns>The variable shell.</returns>
    /// <param name="state">This paramater is the type of object you want create.</param>
    /// <param name="callBack">This function will be call the protect object create failed. </param> 
    public VariableProtectStruct VariableShellCreate( VariableProtectState state = VariableProtectState.ENCRYPTINT, Action callBack = null )
    {
        // ENCRYPTOBJECT and ENCRYPTLIBRARY shells allocate nothing here; their ptr is filled later
        // by ObjectSetVal or LibrarySetVal. For every state the callback runs only when the needed
        // delegate is missing, never on a native failure.
        VariableProtectStruct shell = new VariableProtectStruct();
        shell.callback = callBack;
        shell.state = state;
        switch( state )
        {
            case VariableProtectState.DYNAMICFLOAT:
                if( null != dynamicFloat_Create )
                {
                    shell.ptr = dynamicFloat_Create();
                }
                else if( null != callBack)
                {
                    callBack();
                }
                break;
            case VariableProtectState.DYNAMICINT:
                if( null != dynamicInt_Create )
                {
                    shell.ptr = dynamicInt_Create();
                }
                else if( null != callBack )
                {
                    callBack();
                }
                break;
            case VariableProtectState.ENCRYPTFLOAT:
                if( null != encryptDynamicFloat_Create )
                {
                    shell.ptr = encryptDynamicFloat_Create();
                }
                else if( null != callBack )
                {
                    callBack();
                }
                break;
            case VariableProtectState.ENCRYPTINT:
                if( null != encryptDynamicInt_Create )
                {
                    shell.ptr = encryptDynamicInt_Create();
                }
                else if( null != callBack )
                {
                    callBack();
                }
                break;
            case VariableProtectState.ENCRYPTSTRING:
                if( null != encryptString_Create )
                {
                    shell.ptr = encryptString_Create();
                }
                else if( null != callBack )
                {
                    callBack();
                }
                break;
            case VariableProtectState.TWOCOMPLEMENT:
                if( null != twoComponent_Create )
                {
                    shell.ptr = twoComponent_Create();
                }
                else if( null != callBack )
                {
                    callBack();
                }
                break;
            case VariableProtectState.ENCRYPTOBJECT:
                if( null == encryptObj && null != callBack )
                {
                    callBack();
                }
                break;
            case VariableProtectState.ENCRYPTLIBRARY:
                // A library shell needs all three of open, lookup and close, so the callback runs
                // if any one of them is unbound.
                if( ( null == loadEncDLL || null == getDLLFunc || null == closeDLL ) && null != callBack )
                {
                    callBack();
                }
                break;
        }
        return shell;
    }

    /// <summary>
    /// delete the protect tpye object.
    /// </summary>
    /// <param name="shell">Shell.</param>
    public void VariableDelete( VariableProtectStruct shell )
    {
        // shell.ptr is not cleared, so the shell still holds the released address afterwards.
        // ENCRYPTOBJECT buffers always go to DeleteString, even at zero, while a library handle is
        // closed only when it is non-zero.
        switch( shell.state )
        {
            case VariableProtectState.DYNAMICFLOAT:
                if( null != dynamicFloat_Delete )
                {
                    dynamicFloat_Delete( shell.ptr );
                }
                else if( null != shell.callback )
                {
                    shell.callback();
                }
                break;
            case VariableProtectState.DYNAMICINT:
                if( null != dynamicInt_Delete )
                {
                    dynamicInt_Delete( shell.ptr );
                }
                else if( null != shell.callback )
                {
                    shell.callback();
                }
                break;
            case VariableProtectState.ENCRYPTFLOAT:
                if( null != encryptDynamicFloat_Delete )
                {
                    encryptDynamicFloat_Delete( shell.ptr );
                }
                else if( null != shell.callback )
                {
                    shell.callback();
                }
                break;
            case VariableProtectState.ENCRYPTINT:
                if( null != encryptDynamicInt_Delete )
                {
                    encryptDynamicInt_Delete( shell.ptr );
                }
                else if( null != shell.callback )
                {
                    shell.callback();
                }
                break;
            case VariableProtectState.ENCRYPTSTRING:
                if( null != encryptString_Delete )
                {
                    encryptString_Delete( shell.ptr );
                }
                else if( null != shell.callback )
                {
                    shell.callback();
                }
                break;
            case VariableProtectState.TWOCOMPLEMENT:
                if( null != twoComponent_Delete )
                {
                    twoComponent_Delete( shell.ptr );
                }
                else if( null != shell.callback )
                {
                    shell.callback();
                }
                break;
            case VariableProtectState.ENCRYPTOBJECT:
                // Object buffers are released through LoadLib's DeleteString, the same routine
                // used for decrypted output buffers.
                DeleteString( shell.ptr );
                break;
            case VariableProtectState.ENCRYPTLIBRARY:
                if( null != closeDLL )
                {
                    if( IntPtr.Zero != shell.ptr )
                    {
                        closeDLL( shell.ptr );
                    }
                }
                else if( null != shell.callback )
                {
                    shell.callback();
                }
                break;
        }

    }

    /// <summary>
    /// load the xml file
    /// </summary>
    /// <returns>the xmlreader object.</returns>
    /// <param name="filename">File name.</param>
    /// <param name="callback">Callback.</param>
    public XmlReader DecryptXml( string filename, Action callback = null )
    {
        // The file name goes straight to LoadLib. The callback runs only when the result is null,
        // and no retry is made here.
        XmlReader val = loadLib.LoadXml( filename );
        if( null == val && null !=callback)
        {
            callback();
        }
        return val;
    }
    public XmlReader DecryptXml( TextAsset textAsset, Action callback = null )
    {
        // Same behavior as the file-name overload, reading from the asset instead.
        XmlReader val = loadLib.LoadXml( textAsset );
        if( null == val && null !=callback)
        {
            callback();
        }
        return val;
    }
	/// <summary>
    /// Decrypt data.
	/// </summary>
    /// <returns>The decrypt data.</returns>
    /// <param name="textAsset">Text asset.</param>
    /// <param name="callback">If decrypt data is null,you can try recall it again.</param>
    public byte[] DecryptData( TextAsset textAsset, Action callback = null )
    {
        // A null result triggers the callback and is still returned, so callers must check for
        // null themselves.
        byte[] val = loadLib.DecryptData( textAsset );
        if( null == val && null != callback )
        {
            callback();
        }
        return val;
    }

    /// <summary>
    /// Single release point for native buffers returned by the decrypt, encrypt and string-get
    /// calls, always through loadLib.
    /// </summary>
    void DeleteString( IntPtr ptr )
    {
        loadLib.DeleteString( ptr );
    }

    [ProtectMethod( true )]
    void DecryptCSharpDLLInit()
    {
        // Must run before any DecryptCSharpDLL call. The constructor is the only caller shown, and
        // it keeps that order.
        loadLib.DecryptDLLInit();
    }

    [ProtectMethod( true )]
    public void DecryptCSharpDLL( string classname )
    {
        // Assembly-CSharp.dll is the default target assembly, so only the class name is needed.
        DecryptCSharpDLL( "Assembly-CSharp.dll", classname );
    }

    [ProtectMethod( true )]
    public void DecryptCSharpDLL( string filename, string classname )
    {
        // Both arguments pass through to LoadLib unchanged.
        loadLib.DecryptDLLData( filename, classname );
    }

    public void EncryptCSharpDLL( string classname )
    {
        // Uses the same default assembly as DecryptCSharpDLL.
        EncryptCSharpDLL( "Assembly-CSharp.dll", classname );
    }

    public void EncryptCSharpDLL( string filename, string classname )
    {
        // This goes through a native delegate rather than LoadLib, so it does nothing when the
        // Wrapper assembly did not provide the function.
        if( null != encryptDLLData )
        {
            encryptDLLData( filename, classname );
        }
    }

    public void SecondaryPackageCheck( System.Action callback = null )
    {
    }

    /// <summary>
    /// The empty static constructor stops the runtime from marking Nested as beforefieldinit.
    /// ProtectLib is therefore built on the first read of Instance, and CLR type initialization
    /// makes that happen exactly once, even across threads.
    /// </summary>
    private class Nested
    {
        static Nested()
        {
        }

        internal static readonly ProtectLib instance = new ProtectLib();
    }
}
