/*
 * Renders one object on its own into a texture shown by a UI RawImage. The constructor reserves an
 * unused layer and creates a camera that draws only that layer into a new RenderTexture. It then
 * places a copy of the object under the camera and moves the copy's whole hierarchy onto that
 * layer. Dispose destroys the camera, which also removes the copy parented to it, along with the
 * image and texture, and frees the layer for reuse.
 */
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.zalrotor.domain.ui
{
    public class ZalrotorTextureRenderUi
    {
        public GameObject renderedObject;
        public Camera renderCamera;
        public RenderTexture renderTexture;
        public RawImage image;

        private int layer;

        /// <summary>
        /// Layers are shared by all instances, so at most 23 renderers can exist at once.
        /// </summary>
        private static readonly List<int> textureRendererLayers = new List<int>();

        public ZalrotorTextureRenderUi(MonoBehaviour monoref, GameObject obj, Vector3 objOffset, Transform imageParent, Vector2Int? renderTextureSize = null)
        {
            // The default texture size is 2048 × 2048.
            renderTextureSize = renderTextureSize ?? new Vector2Int(2048, 2048);
            layer = GetAvailableLayer();
            
            // If no layer is free, the constructor throws before creating anything.
            if (layer == -1)
                throw new ZalrotorException("No more layers available. Too many objects at once on screen.");

            textureRendererLayers.Add(layer);

            renderCamera = new GameObject("RenderTextureCamera").AddComponent<Camera>();
            renderCamera.transform.position = new Vector3(3000, 3000);
            renderCamera.clearFlags = CameraClearFlags.SolidColor;
            // Sets only the reserved layer's bit, so for layer 31 the mask is 1 << 31.
            renderCamera.cullingMask = 1 << layer;

            renderTexture = new RenderTexture(renderTextureSize.Value.x, renderTextureSize.Value.y, 0) { depth = 24 };
            renderCamera.targetTexture = renderTexture;
            
            image = new GameObject("RenderTexture").AddComponent<RectTransform>().gameObject.AddComponent<RawImage>();
            image.transform.SetParent(imageParent);
            image.transform.localScale = Statics.VECTOR3_ONE;
            image.texture = renderTexture;

            // Without a behaviour, a plain copy is made and no verification runs.
            renderedObject = (monoref != null) 
                ? ZalrotorInstantiator.Instantiate(monoref, obj, renderCamera.transform) 
                : GameObject.Instantiate(obj, renderCamera.transform);

            renderedObject.transform.localPosition = objOffset;

            // The layer is applied after the copy is made and to every descendant, because the
            // camera draws nothing outside that layer.
            ChangeLayersRecursively(renderedObject.transform, layer);
        }

        public void Dispose()
        {
            if (renderCamera != null) GameObject.Destroy(renderCamera.gameObject);
            if (image != null) GameObject.Destroy(image.gameObject);
            if (renderTexture != null) GameObject.Destroy(renderTexture);

            SetAvailableLayer(layer);
        }

        /// <summary>
        /// The sorting order is applied only when overriding. The raycaster lets the image receive
        /// UI pointer events.
        /// </summary>
        public void AddCanvas(bool overrideSorting, int sorting, bool addRaycastTarget)
        {
            var c = image.gameObject.AddComponent<Canvas>();
            c.overrideSorting = overrideSorting;
            if (overrideSorting)
                c.sortingOrder = sorting;
            if (addRaycastTarget)
                image.gameObject.AddComponent<GraphicRaycaster>();
        }

        /// <summary>
        /// Checks layers 31 down to 9. The first instance gets 31 and the second gets 30. After 31
        /// is freed, the next instance gets 31 again.
        /// </summary>
        private int GetAvailableLayer()
        {
            for (int i = 0; i < 23; i++)
            {
                int newLayer = 31 - i;

                if (!textureRendererLayers.Contains(newLayer))
                    return newLayer;
            }

            return -1;
        }

        private void SetAvailableLayer(int layer)
        {
            textureRendererLayers.Remove(layer);
        }

        private void ChangeLayersRecursively(Transform trans, int layer)
        {
            trans.gameObject.layer = layer;

            foreach (Transform child in trans)
            {
                ChangeLayersRecursively(child, layer);
            }
        }
    }
}
