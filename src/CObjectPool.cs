/*
 * Hands out IRecyclable objects, reusing the most recently recycled one first and creating a fresh
 * instance of the stored type through reflection when the pool is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CObjectPool
{
	private int m_nMax;
	private Type m_Type;
	private List<IRecyclable> m_ObjPool;
	public CObjectPool(Type t, int nMax)
	{
		m_Type = t;
		m_nMax = nMax;
		// nMax only sets the list's starting capacity; RecycleInstance adds entries without
		// checking it.
		m_ObjPool = new List<IRecyclable>(m_nMax);
	}
	
	public IRecyclable NewInstance()
	{
		try
		{
			if (m_ObjPool.Count == 0)
			{
				return (IRecyclable)Activator.CreateInstance(m_Type);
			}
			
			IRecyclable obj = m_ObjPool[m_ObjPool.Count - 1];
			m_ObjPool.RemoveAt(m_ObjPool.Count - 1);
			return obj;
		}
		catch (Exception e)
		{
			// A failed creation, such as a type that lacks a parameterless constructor or is not
			// IRecyclable, gives null.
			Console.WriteLine(e.Message);
			return null;
		}
	}
	
	public bool RecycleInstance(IRecyclable obj)
	{
		if (!obj.IsValid)
		{
			return false;
		}
		m_ObjPool.Add (obj);
		return true;
	}
}
