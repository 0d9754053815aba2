// Stand-in for the Unity engine, which hosts these scripts and is not rebuilt here: only the types
// and members that the scripts use, enough for them to build and run as a plain .NET program.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of the scripts attached to objects in a scene.
    /// </summary>
    public class MonoBehaviour
    {
    }

    /// <summary>
    /// Base of the scripts saved as assets.
    /// </summary>
    public class ScriptableObject
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string menuName;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes the message as a line to standard output, where Unity writes it to its console.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder named by the environment variable PERSISTENT_DATA_PATH, else the user's local
        /// application data folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) : path;
            }
        }
    }
}
