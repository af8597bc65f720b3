/*
 * Turns members found by name through reflection into typed delegates. A property's getter or
 * setter, non-public ones included, is bound with Delegate.CreateDelegate without a target. The
 * delegate type must therefore fit a static member, or take the instance as its first parameter.
 * The generic overloads only cast the result to F.
 */
using System.Reflection;
using System.Runtime.InteropServices;

public static class ReflectionGetter
{
	const BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static |
								   BindingFlags.NonPublic;
	public static MethodInfo GetPropertyGetter(System.Type type, string name)
	{
		PropertyInfo propConstraint = type.GetProperty(name, bindFlags);
		// A missing property makes GetProperty return null, so this line then throws
		// NullReferenceException.
		MethodInfo getter = propConstraint.GetGetMethod(true);
		
		return getter;
	}
	
	public static object MakePropertyGetter(System.Type type, string name, System.Type fnType )	//2013/04/15 GameCtr.cs
	{
		PropertyInfo propConstraint = type.GetProperty(name, bindFlags);
		MethodInfo getter = propConstraint.GetGetMethod(true);
		return System.Delegate.CreateDelegate(fnType, getter);
	}
	
	public static void MakePropertyGetter<F>(System.Type type, string name, out F fn)
	{
		fn = (F)( MakePropertyGetter(type, name, typeof(F)) );
	}

	public static object MakePropertySetter(System.Type type, string name, System.Type fnType)
	{
		PropertyInfo propConstraint = type.GetProperty(name, bindFlags);
		MethodInfo getter = propConstraint.GetSetMethod(true);
		return System.Delegate.CreateDelegate(fnType, getter);
	}
	
	public static void MakePropertySetter<F>(System.Type type, string name, out F fn)
	{
		fn = (F)( MakePropertySetter(type, name, typeof(F)) );
	}
	
	public static object MakeMethod(System.Type type, string name, System.Type fnType,
									BindingFlags flag)
	{
		MethodInfo getter = type.GetMethod(name, flag);
		return System.Delegate.CreateDelegate(fnType, getter);
	}
	
	/// <summary>
	/// flag defaults to bindFlags when the caller omits it.
	/// </summary>
	public static void MakeMethod<F>(System.Type type, string name, out F fn,
					  [Optional][DefaultParameterValue(bindFlags)]
					  BindingFlags flag)
	{
		fn = (F)(MakeMethod(type, name, typeof(F), flag));
	}
}//'End Class 
