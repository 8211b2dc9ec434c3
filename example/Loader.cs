using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The mod loader's part: finds the plugin class in the plugin's assembly, creates it on a
    /// GameObject (which runs its Awake) and destroys that object to unload it (OnDestroy).
    /// </summary>
    public static class Loader
    {
        public const string PluginAssembly = "JALVATOR.StationUpgrade";

        public static BaseUnityPlugin Load(string configPath)
        {
            Paths.ConfigPath = configPath;
            Type type = Assembly.Load(PluginAssembly).GetTypes()
                .First(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && t.GetCustomAttribute<BepInPlugin>() != null);
            var manager = new GameObject("BepInEx_Manager");
            return (BaseUnityPlugin)manager.AddComponent(type);
        }

        public static void Unload(BaseUnityPlugin plugin)
        {
            if (plugin != null)
            {
                UnityEngine.Object.Destroy(plugin.gameObject);
            }
        }
    }
}
