// Stand-in for UnityEngine's rendering types: nothing is drawn. Camera projects points as a pinhole camera
// the size of the screen; meshes, materials, sprites and fonts are blank assets with a name.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Font : Object { }
    public class Material : Object { }
    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>Pixels from the bottom-left; z is the depth, negative behind the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 p = transform.InverseTransformDirection(position - transform.position);
            float f = pixelHeight / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float z = Math.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            return new Vector3(pixelWidth / 2f + p.x * f / z, pixelHeight / 2f + p.y * f / z, p.z);
        }
    }
}
