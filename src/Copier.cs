/*
 * Copies state from one component onto another of the same runtime type by reflection, assigning
 * each writable property and each field read from the source onto the target, then returns the
 * target typed as T.
 */
using UnityEngine;
using Photon;

public static class Copier {
	public static T GetCopyOf<T>(this Component comp, T other) where T : Component {
		System.Type type = comp.GetType();
		// The runtime types must match exactly, so a source that is a subclass or base class of
		// the target yields null and nothing is copied.
		if (type != other.GetType()) return null; // type mis-match
		// DeclaredOnly limits the copy to members declared on the runtime type itself, so members
		// inherited from base classes are left unchanged.
		System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.DeclaredOnly;
		System.Reflection.PropertyInfo[] pinfos = type.GetProperties(flags);
		foreach (var pinfo in pinfos) {
			if (pinfo.CanWrite) {
				try {
					pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
				}
				catch { } // Some properties throw when read or written; those are skipped.
			}
		}
		System.Reflection.FieldInfo[] finfos = type.GetFields(flags);
		foreach (var finfo in finfos) {
			finfo.SetValue(comp, finfo.GetValue(other));
		}
		return comp as T;
	}
}
