/*
 * Draws a round button as a custom UI mesh: a white disc, more opaque when Focused, with a dark
 * left-pointing arrow made of three thick line quads. Pointer hits are limited to that disc rather
 * than the whole rectangle. Changing Focused marks the vertices dirty, so Unity UI rebuilds the
 * mesh through OnPopulateMesh.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class CardGroupBackGraphic : MaskableGraphic
{
    private bool focused;

    public bool Focused
    {
        get => focused;
        set { if (focused != value) { focused = value; SetVerticesDirty(); } }
    }

    protected override void OnPopulateMesh(VertexHelper mesh)
    {
        mesh.Clear();
        Rect rect = GetPixelAdjustedRect();
        Vector2 center = rect.center;
        float radius = Mathf.Min(rect.width, rect.height) * 0.5f;
        // Vertex 0 is the disc centre. Rim vertices follow at indices 1 to 65, and the last one
        // repeats the first angle (2π) so the fan closes without a gap.
        mesh.AddVert(center, new Color(1f, 1f, 1f, focused ? 0.93f : 0.76f), Vector2.zero);
        for (int i = 0; i <= 64; i++)
        {
            float angle = i * Mathf.PI * 2f / 64f;
            mesh.AddVert(center + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius,
                new Color(1f, 1f, 1f, focused ? 1f : 0.9f), Vector2.zero);
            // Each triangle joins the centre to two neighbouring rim vertices: i=1 gives (0,1,2),
            // and i=64 gives the last one, (0,64,65).
            if (i > 0) mesh.AddTriangle(0, i, i + 1);
        }
        Color stroke = new Color(0.39f, 0.34f, 0.28f, 1f);
        // All three strokes start at the tip on the left. The shaft runs right and the two barbs
        // angle up-right and down-right, each 11% of the radius thick.
        Vector2 arrowTip = center + new Vector2(-radius * 0.38f, 0f);
        AddStroke(mesh, arrowTip, center + new Vector2(radius * 0.38f, 0f), radius * 0.11f, stroke);
        AddStroke(mesh, arrowTip, center + new Vector2(-radius * 0.02f, radius * 0.34f), radius * 0.11f, stroke);
        AddStroke(mesh, arrowTip, center + new Vector2(-radius * 0.02f, -radius * 0.34f), radius * 0.11f, stroke);
    }

    private static void AddStroke(VertexHelper mesh, Vector2 start, Vector2 end, float width, Color color)
    {
        // The half-width offset is perpendicular to the segment. The four corners form a rectangle
        // split into two triangles, and a zero-length segment gives a degenerate quad.
        Vector2 normal = new Vector2(-(end - start).normalized.y, (end - start).normalized.x) * width * 0.5f;
        int baseIndex = mesh.currentVertCount;
        mesh.AddVert(start - normal, color, Vector2.zero); mesh.AddVert(start + normal, color, Vector2.zero);
        mesh.AddVert(end + normal, color, Vector2.zero); mesh.AddVert(end - normal, color, Vector2.zero);
        mesh.AddTriangle(baseIndex, baseIndex + 1, baseIndex + 2);
        mesh.AddTriangle(baseIndex, baseIndex + 2, baseIndex + 3);
    }

    public override bool Raycast(Vector2 screenPoint, Camera eventCamera)
    {
        if (!base.Raycast(screenPoint, eventCamera) ||
            !RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera,
                out Vector2 local)) return false;
        // Compares squared distances to avoid a square root; for example, a 100×60 rect accepts
        // points within 30 units of its centre.
        return (local - rectTransform.rect.center).sqrMagnitude <=
               Mathf.Pow(Mathf.Min(rectTransform.rect.width, rectTransform.rect.height) * 0.5f, 2f);
    }
}
