/*
 * Declares a cloneable UI event interface with one Do(float) method, plus animation and timeline
 * state enums.
 */
using System.Runtime.ExceptionServices;
using UnityEngine;

public interface IUIBaseEvent : System.ICloneable
{
    void
	Do( float _overTime );
}
public enum UIAnimationState
{
	Init,
	Playing_Forword,
	Playing_Backword,
	Pause,
	End
}
public enum TimeLineShowState
{
	READY,
	APPROACH,
	PERFORM,
	EXIT,
	END
}
