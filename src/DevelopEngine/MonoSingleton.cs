/*
 * Gives each subclass T one shared instance through Instance. Instance first reuses a component
 * already in the scene, and otherwise creates a GameObject named "_" plus the type name that
 * survives scene loads. CreateInstance goes through Instance and then runs the OnCreate hook.
 */
using UnityEngine;
namespace DevelopEngine
{
    /// <summary>
    /// 全局自动创建对象.
    /// Singleton pattern. 
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        /// <summary>
        /// One static field exists per closed type, so each subclass T has its own instance.
        /// </summary>
        private static T instance;
        /// <summary>
        /// 供单例对象初始化
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(T)) as T;

                    if (instance == null)
                    {
                        // 创建 GameObject 挂载脚本组件.
                        instance = new GameObject("_" + typeof(T).Name).AddComponent<T>();
                        //脚本不随着场景转换而销毁
                        DontDestroyOnLoad(instance);
                    }

                    if (instance == null)
                        Debug.LogError("Failed to create instance of " + typeof(T).FullName + ".");
                }

                return instance;
            }
        }
        private void OnApplicationQuit()
        {
            // After quit the cached reference is dropped, so a later Instance access searches or
            // creates again.
            if (instance != null) instance = null;
        }
        public static T CreateInstance()
        {
            // OnCreate runs on every CreateInstance call, not only the first.
            if (Instance != null) Instance.OnCreate();

            return Instance;
        }

        protected virtual void OnCreate()
        {
        }

    }
}
