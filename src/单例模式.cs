/*
 * Creates one shared instance of T the first time 单例 is read and returns that same instance on
 * every later read.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class 单例模式<T> where T : new()
{
    private static T _单例;
    public static T 单例
    {
        get
        {
            if (null == _单例)
                _单例 = new T();
            return _单例;
        }
    }
}
