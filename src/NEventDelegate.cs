using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's callback holder (NGUI EventDelegate style): either a target behaviour and the name
/// of one of its methods, called by reflection, or a plain callback.
/// </summary>
public class NEventDelegate
{
	public delegate void Callback();

	MonoBehaviour m_Target;
	string m_MethodName;
	Callback m_Callback;

	public NEventDelegate() { }

	public NEventDelegate(Callback call)
	{
		Set(call);
	}

	public NEventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	public void Set(Callback call)
	{
		Clear();
		m_Callback = call;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		m_Target = target;
		m_MethodName = methodName;
	}

	public void Clear()
	{
		m_Target = null;
		m_MethodName = null;
		m_Callback = null;
	}

	/// <summary> Calls the callback or the named method; false when there is nothing to call. </summary>
	public bool Execute()
	{
		if (m_Callback != null)
		{
			m_Callback();
			return true;
		}

		if (m_Target == null || string.IsNullOrEmpty(m_MethodName))
			return false;

		MethodInfo method = m_Target.GetType().GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogError("NEventDelegate: " + m_Target.GetType().Name + " has no method " + m_MethodName + "()");
			return false;
		}

		method.Invoke(method.IsStatic ? null : m_Target, null);
		return true;
	}
}
