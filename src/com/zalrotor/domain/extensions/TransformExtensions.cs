using UnityEngine;

namespace com.zalrotor.domain.extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Gives the renderers their shaders again by name, as objects loaded from a bundle need;
        /// with children, the whole hierarchy.
        /// </summary>
        public static void AddShadersToObject(this Transform transform, bool children)
        {
            var renderers = children ? transform.GetComponentsInChildren<Renderer>(true) : transform.GetComponents<Renderer>();
            foreach (var r in renderers)
                foreach (var m in r.materials)
                    if (m?.shader != null) m.shader = Shader.Find(m.shader.name);
        }
    }
}
