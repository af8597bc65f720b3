using System;
using System.Collections.Generic;

/// <summary>
/// A growing array (buffer, of which the first Count items are used) for scratch lists: GetList
/// hands out a pooled one and PutList clears it and takes it back, so busy code makes no new lists.
/// </summary>
public class SharedList<T>
{
	public delegate int CompareFunc(T left, T right);

	//! Items 0 to Count - 1; the array may be longer.
	public T[]		buffer	= new T[0];
	int				mSize	= 0;

	static Stack<SharedList<T>>	sPool	= new Stack<SharedList<T>>();

	public static SharedList<T>	GetList()
	{
		return (sPool.Count > 0) ? sPool.Pop() : new SharedList<T>();
	}

	//! The list must not be used after it is put back.
	public static void	PutList(SharedList<T> list)
	{
		list.Clear();
		sPool.Push(list);
	}

	public int	Count
	{
		get { return mSize; }
	}

	public T	this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void	Add(T item)
	{
		if (mSize == buffer.Length)
			Array.Resize(ref buffer, Math.Max(8, buffer.Length * 2));
		buffer[mSize++] = item;
	}

	public void	Clear()
	{
		Array.Clear(buffer, 0, mSize);
		mSize = 0;
	}

	//! Stable: items that compare equal keep their order.
	public void	Sort(CompareFunc comparer)
	{
		for (int i = 1; i < mSize; i++)
		{
			T item	= buffer[i];
			int j	= i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0)
			{
				buffer[j + 1] = buffer[j];
				j--;
			}
			buffer[j + 1] = item;
		}
	}
}
