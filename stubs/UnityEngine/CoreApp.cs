// Stand-in for the Unity engine: Application (persistentDataPath from Engine.PersistentDataPath, OpenURL printed,
// Quit sends OnApplicationQuit and sets Engine.QuitRequested), Screen (1080 x 1920), Camera (orthographic;
// Camera.main is the first live enabled camera) and Canvas (plain).
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unity gives a per-platform folder; here it is Engine.PersistentDataPath, created
                // on each read.
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        public static void OpenURL(string pUrl)
        {
            Console.WriteLine("[OpenURL] " + pUrl);
        }

        public static void Quit()
        {
            Engine.Broadcast(pTable => pTable.OnApplicationQuit, null);
            Engine.QuitRequested = true;
        }
    }

    public sealed class Screen
    {
        public static int width
        {
            // Fixed portrait size; Unity reports the real screen.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public sealed class Camera : Behaviour
    {
        private float mOrthographicSize = 5f;
        private bool mOrthographic = true;

        public static Camera main
        {
            get
            {
                // Unity requires the MainCamera tag; this stub takes the first live enabled
                // camera.
                foreach (Camera tCamera in Engine.sCameras)
                {
                    if (!tCamera.mDestroyed && tCamera.mEnabled && tCamera.mGameObject.mActiveInHierarchy)
                    {
                        return tCamera;
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return mOrthographicSize; }
            set { mOrthographicSize = value; }
        }

        public bool orthographic
        {
            get { return mOrthographic; }
            set { mOrthographic = value; }
        }

        // Orthographic, aspect 1080/1920, looking along +z: (0,0) bottom left, (1,1) top right, z the distance.
        public Vector3 WorldToViewportPoint(Vector3 pPosition)
        {
            Vector3 tCamera = transform.position;
            float tHeight = mOrthographicSize * 2f;
            float tWidth = tHeight * Screen.width / Screen.height;
            return new Vector3((pPosition.x - tCamera.x) / tWidth + 0.5f, (pPosition.y - tCamera.y) / tHeight + 0.5f, pPosition.z - tCamera.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
    }
}
