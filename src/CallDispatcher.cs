/*
 * Finds, once, every non-public method in the assembly marked with BodyAttribute and calls it by
 * that key; an instance method takes its target from the first argument, and ref results come back
 * in the caller's array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

[AttributeUsage(AttributeTargets.Method)]
internal sealed class BodyAttribute : Attribute
{
	public readonly string Key;

	public BodyAttribute(string key)
	{
		Key = key;
	}
}

internal sealed class CallDispatcher
{
	private readonly Dictionary<string, MethodInfo> _bodies = new Dictionary<string, MethodInfo>();

	public CallDispatcher()
	{
		foreach (Type type in typeof(CallDispatcher).Assembly.GetTypes())
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				BodyAttribute body = (BodyAttribute)Attribute.GetCustomAttribute(method, typeof(BodyAttribute));
				if (body != null)
				{
					_bodies.Add(body.Key, method);
				}
			}
		}
	}

	public object agw(Stream stream, string key, object[] args)
	{
		MethodInfo method = _bodies[key];
		object target = null;
		object[] parameters = args;
		if (!method.IsStatic)
		{
			target = args[0];
			parameters = new object[args.Length - 1];
			Array.Copy(args, 1, parameters, 0, parameters.Length);
		}
		try
		{
			return method.Invoke(target, parameters);
		}
		catch (TargetInvocationException exception)
		{
			// Rethrows the called method's own exception with its stack trace, not the reflection
			// wrapper.
			ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
			throw;
		}
		finally
		{
			// Invoke stores ref results in parameters, and this copies them to the tail of args:
			// for example, [form, a, b] gets a and b back at 1 and 2. For a static method it
			// copies the array onto itself.
			Array.Copy(parameters, 0, args, args.Length - parameters.Length, parameters.Length);
		}
	}

	public void bcd(Stream stream, string key, object[] args)
	{
		agw(stream, key, args);
	}
}
