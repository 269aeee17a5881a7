using UnityEngine;
using System.Collections;
using System.Reflection;

/// <summary>
/// Base of the menus, collectables and bosses: each state X is served by the subclass's methods
/// X_EnterState and X_ExitState (coroutines), X_Update and X_OnTriggerEnter, found by name.
/// </summary>
public class StateMachineBase : MonoBehaviour
{
	private System.Enum state;
	private System.Enum parentState;

	/// <summary>
	/// Assigning another state starts the old state's exit, then makes the new one current and
	/// starts its enter, so an enter that assigns a state itself has the last word.
	/// </summary>
	public System.Enum currentState
	{
		get { return state; }
		set
		{
			if (Equals(state, value))
			{
				return;
			}
			if (state != null)
			{
				StartState(state + "_ExitState");
			}
			state = value;
			StartState(value + "_EnterState");
		}
	}

	/// <summary>
	/// Keeps the current state, to come back to with ExitSubState, and moves to the sub-state.
	/// </summary>
	public void EnterSubState(System.Enum subState)
	{
		parentState = state;
		currentState = subState;
	}

	public void ExitSubState()
	{
		currentState = parentState;
		parentState = null;
	}

	private MethodInfo StateMethod(string methodName)
	{
		return GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	private void StartState(string methodName)
	{
		MethodInfo method = StateMethod(methodName);
		if (method != null)
		{
			StartCoroutine((IEnumerator)method.Invoke(this, null));
		}
	}

	private void Update()
	{
		if (state == null)
		{
			return;
		}
		MethodInfo method = StateMethod(state + "_Update");
		if (method != null)
		{
			method.Invoke(this, null);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (state == null)
		{
			return;
		}
		MethodInfo method = StateMethod(state + "_OnTriggerEnter");
		if (method != null)
		{
			method.Invoke(this, new object[] {other});
		}
	}
}
