/*
 * Reads and writes the system clipboard through GUIUtility's non-public static systemCopyBuffer
 * property, which is found by reflection on first use and cached in m_systemCopyBufferProperty.
 */
using System;
using System.Reflection;

using UnityEngine;

public class ClipboardHelper
{
    //Simple class to get/set the system clipboard.
	
    #region Static members

	static PropertyInfo m_systemCopyBufferProperty = null;
	static PropertyInfo GetSystemCopyBufferProperty()
	{
		if (m_systemCopyBufferProperty == null)
		{
			System.Type type = typeof(UnityEngine.GUIUtility);
			m_systemCopyBufferProperty = type.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);

			// If the lookup fails, this throws, so every later clipBoard get or set throws the
			// same way.
			if (m_systemCopyBufferProperty == null)
				throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
		}

		return m_systemCopyBufferProperty;
	}

    public static string clipBoard
    {
        get {
			PropertyInfo p = GetSystemCopyBufferProperty();
			// The target is null because the property is static.
			return (string)p.GetValue(null, null);
			} 
        set {
			PropertyInfo p = GetSystemCopyBufferProperty();
			p.SetValue(null, value, null);
			}
    }


      #endregion
}
