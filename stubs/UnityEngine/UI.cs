/*
 * Engine stand-in (not Unity): the UI pieces the scripts use, with no renderer behind them. A
 * Graphic marked dirty is rebuilt at the end of the frame (or by Canvas.ForceUpdateCanvases) through
 * OnPopulateMesh into its builtMesh, which can be read back. A screen-space overlay canvas at scale
 * one is assumed: a screen point is local to a rect by subtracting the rect's position.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() => Engine.RebuildGraphics();
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public sealed class Camera : Behaviour { }

    public sealed class Sprite : Object { }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera,
            out Vector2 localPoint)
        {
            localPoint = screenPoint - new Vector2(rect.position.x, rect.position.y);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public sealed class VertexHelper
    {
        public readonly List<Vector2> positions = new List<Vector2>();
        public readonly List<Color32> colors = new List<Color32>();
        public readonly List<int> indices = new List<int>();
        public int currentVertCount => positions.Count;
        public int currentIndexCount => indices.Count;

        public void Clear() { positions.Clear(); colors.Clear(); indices.Clear(); }
        public void AddVert(Vector2 position, Color32 color, Vector2 uv0) { positions.Add(position); colors.Add(color); }
        public void AddTriangle(int first, int second, int third) { indices.Add(first); indices.Add(second); indices.Add(third); }
    }

    public abstract class Graphic : MonoBehaviour
    {
        internal bool verticesDirty = true;
        public readonly VertexHelper builtMesh = new VertexHelper();
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;

        public void SetVerticesDirty() => verticesDirty = true;
        public Rect GetPixelAdjustedRect() => rectTransform.rect;
        public virtual bool Raycast(Vector2 screenPoint, Camera eventCamera) => isActiveAndEnabled;
        protected virtual void OnPopulateMesh(VertexHelper mesh) => mesh.Clear();

        internal void Rebuild()
        {
            verticesDirty = false;
            OnPopulateMesh(builtMesh);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public sealed class Image : MaskableGraphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }
}
