/*
 * Reflection helpers that look up an attribute on a named member and pair each public instance
 * field with its attribute.
 */
namespace Stone {

using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

public static class TypeUtil
{
	
	public static A MemberAttribute<A>(Type type, string fieldName) where A : Attribute
	{
		// Name case is ignored, and only the first matching member is checked.
		var members = type.GetMember(fieldName, BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.NonPublic | BindingFlags.Public );
		if( members.Length > 0 ) {
			return (A) Attribute.GetCustomAttribute(members[0], typeof(A), true);
		}
		return null;
	}

	public static IEnumerable<Pair<FieldInfo, T>> GetFieldsWithAttribute<T>(this Type type) where T:Attribute {
		var infos = type.GetFields( BindingFlags.Public | BindingFlags.Instance ); // means NOT static
		foreach( var info in infos ) {
			// Fields without the attribute are skipped, and pairs are produced lazily during
			// enumeration.
			var attribute = (T) System.Attribute.GetCustomAttribute( info, typeof(T));
			if( attribute == null ) {
				continue;
			}
			yield return new Pair<FieldInfo, T>( info, attribute );
		}
	}
} // TypeUtil

} // Stone
