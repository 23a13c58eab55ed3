// Stand-in for the engine's Camera: nothing is drawn; Camera.main finds the main camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled Camera on an active scene object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Simulation.SceneObjects)
                {
                    if (go == null || !go.activeInHierarchy || !go.CompareTag("MainCamera"))
                    {
                        continue;
                    }
                    foreach (Camera cam in go.GetComponents<Camera>())
                    {
                        if (cam.enabled)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }
    }
}
