using System;
#if UNITY_EDITOR
using UnityEditor;
#endif
namespace PrefabEvolution
{
    public class GameObjectWrapper
    {
        public UnityEngine.GameObject target;
        public GameObjectWrapper(UnityEngine.GameObject target) { this.target = target; }

        public bool m_IsActive { 
            get { 
                return target.activeSelf; 
            } 
            set { 
                if (value)
                {
                    target.SetActive(true);
                }
                else
                {
                    target.SetActive(false);
                }
            } 
        }
    }

    #region helpers
    internal static class PEHideFlagsUtility
    {
        internal static void HideFlagsSet(this UnityEngine.Object obj, UnityEngine.HideFlags flags, bool value)
        {
            if (value)
            {
                AddHideFlags(obj, flags);
            }
            else
            {
                RemoveHideFlags(obj, flags);
            }
        }

        internal static void AddHideFlags(this UnityEngine.Object obj, UnityEngine.HideFlags flags)
        {
            obj.hideFlags |= flags;
        }

        internal static void RemoveHideFlags(this UnityEngine.Object obj, UnityEngine.HideFlags flags)
        {
            obj.hideFlags &= ~flags;
        }
    }

    public static class Utils
    {
        public static T Create<T>() where T : class, new()
        {
            return null;
        }
        public static bool IsBuildingPlayer
        {
            get { return false; }
        }
    #endregion
    }
}
