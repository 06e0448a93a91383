// Stand-in for small UnityEngine pieces (engine): Screen, Application, SystemInfo, Debug, attributes, renderers, materials, cameras.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// The size is fixed in this stub, while Unity reports the real screen or window size in
        /// pixels.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        // Saves PlayerPrefs and asks the start's loop to end.
        public static void Quit()
        {
            PlayerPrefs.Save();
            EngineLoop.RequestQuit();
        }
        // Level content is engine content that does not exist here: nothing is loaded.
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => new AsyncOperation();
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public static class SystemInfo
    {
        static string id;
        // Stable per machine: hex SHA1 of the machine id (or the host name).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id != null) return id;
                string src = null;
                try { if (File.Exists("/etc/machine-id")) src = File.ReadAllText("/etc/machine-id").Trim(); } catch (IOException) { }
                if (string.IsNullOrEmpty(src)) src = Environment.MachineName;
                return id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(src))).ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Errors go to standard output like plain messages here, while Unity logs them at error
        /// level.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Mesh : Object { }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; mainTextureOffset = source.mainTextureOffset; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        /// <summary>
        /// Only "_MainTex" is honoured here and other property names are ignored, while Unity sets
        /// the offset of whichever texture property is named.
        /// </summary>
        public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; }
    }

    // material/materials give the renderer's own material (made on first use), as the engine does.
    public class Renderer : Behaviour
    {
        Material[] mats;
        public Material material { get => materials[0]; set => mats = new[] { value }; }
        public Material[] materials { get => mats ??= new[] { new Material { name = name + " (Instance)" } }; set => mats = value; }
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapTilingOffset { get; set; }
    }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float farClipPlane { get; set; } = 1000f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public bool isOrthoGraphic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        // The camera of the first active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineLoop.objects)
                    if (g.activeInHierarchy && g.tag == "MainCamera")
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
    }
}
