/*
 * Wrappers that let Unity's serializer store a List or a Dictionary as a field. SerializeList
 * keeps the list in a serialized field. SerializeDictionary copies its dictionary into parallel
 * key and value lists before serializing, and rebuilds the dictionary from them after
 * deserializing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SerializeList<T> {
  [SerializeField]
  private List<T> target;
  /// <summary>
  /// 获得列表对象
  /// </summary>
  public List<T> ToList() { return target; }
  /// <summary>
  /// 构造函数
  /// </summary>
  /// <param name="target">被序列化的列表对象</param>
  public SerializeList(List<T> target = null) {
    // A null argument gets a new empty list; otherwise the given list is kept by reference.
    this.target = target == null ? new List<T>() : target;
  }
}

[System.Serializable]
public class SerializeDictionary<TKey, TValue> :
       ISerializationCallbackReceiver
{
  [SerializeField]
  List<TKey> keys;
  [SerializeField]
  List<TValue> values;
  /// <summary>
  /// 获得可序列化字典
  /// </summary>
  public Dictionary<TKey, TValue> ToDictionary() { return target; }
  private Dictionary<TKey, TValue> target = new Dictionary<TKey, TValue>();

  /// <summary>
  /// 构造函数
  /// </summary>
  /// <param name="target">被序列化的字典</param>
  public SerializeDictionary(Dictionary<TKey, TValue> target = null) {
    this.target = target == null ?
                  new Dictionary<TKey, TValue>() : target;
  }

    public void OnBeforeSerialize()
    {
        keys = new List<TKey>(target.Keys);
        values = new List<TValue>(target.Values);
    }

    public void OnAfterDeserialize()
    {
        // Only pairs present in both lists are restored, and a repeated key makes Dictionary.Add
        // throw.
        var count = Math.Min(keys.Count, values.Count);
        target = new Dictionary<TKey, TValue>(count);
        for (var i = 0; i < count; ++i)
        {
            target.Add(keys[i], values[i]);
        }
    }
}
