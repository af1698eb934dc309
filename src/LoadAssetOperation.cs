using UnityEngine;
using System;

// Asynchrony or Synchrony Load Class
public abstract class LoadAssetOperation : LoadOperation
{
    /// <summary>
    /// Returns null until the load has finished, or if the loaded object is not a T.
    /// </summary>
    public abstract T GetAsset<T>() where T : UnityEngine.Object;

    protected LoadAssetOperation()
    {
    }
}
