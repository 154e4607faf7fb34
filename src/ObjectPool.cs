using System;
using System.Collections.Generic;

/// <summary>
/// Keeps made objects for reuse: Pop hands out a pushed one, and makes allocCount more when none
/// is left.
/// </summary>
public class ObjectPool<T>
{
    private readonly Stack<T> pool = new Stack<T>();
    private readonly short allocCount;
    private readonly Func<T> createFunc;

    public ObjectPool(short firstCount, short allocCount, Func<T> createFunc)
    {
        this.allocCount = allocCount;
        this.createFunc = createFunc;

        alloc(firstCount);
    }

    public T Pop()
    {
        if (pool.Count == 0)
            alloc(allocCount);

        return pool.Pop();
    }

    public void Push(T item)
    {
        pool.Push(item);
    }

    private void alloc(int count)
    {
        for (int i = 0; i < count; i++)
            pool.Push(createFunc());
    }
}
