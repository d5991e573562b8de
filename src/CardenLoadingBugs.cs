/*
 * Animates two or three bug sprites across a loading-screen panel along curved paths. Each bug
 * flies a quadratic Bézier from one side of the panel past its edge to the other, pausing partway
 * to trace a full circle, and gets a new random path after leaving. The paths are timed in
 * unscaled time, so they run while the game is paused. Along the way it drops dashes into a
 * separate trail graphic placed beneath all bugs, and that graphic draws each dash as a quad whose
 * alpha falls to zero over its lifetime.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class CardenLoadingBugs : MonoBehaviour
{
    public Sprite[] bugSprites;

    /// <summary>
    /// Per-bug path state. Times are seconds since the path started, and loopAt is the fraction of
    /// the curve where the circle begins.
    /// </summary>
    sealed class Visitor
    {
        public RectTransform rect;
        public Vector2 start, end, bend, lastTrailPosition;
        public float age, travelTime, loopAt, radius, turn;
        public CardenLoadingBugTrail trail;
    }

    Visitor[] visitors;
    RectTransform area;
    /// <summary>
    /// Duration of the circle inserted into every path, added to travelTime.
    /// </summary>
    const float LoopTime = .65f;

    void Start()
    {
        if (bugSprites == null || bugSprites.Length == 0) return;
        area = (RectTransform)transform;
        // Ensure the panel has its final size before the first path
        // is calculated.
        Canvas.ForceUpdateCanvases();
        // The integer overload excludes the maximum, so this yields two or three bugs.
        visitors = new Visitor[Random.Range(2, 4)];
        for (int index = 0; index < visitors.Length; ++index)
        {
            var bugObject = new GameObject("Loading Bug",
                typeof(RectTransform), typeof(Image));
            bugObject.transform.SetParent(transform, false);
            bugObject.layer = gameObject.layer;
            var image = bugObject.GetComponent<Image>();
            image.sprite = bugSprites[Random.Range(0, bugSprites.Length)];
            image.preserveAspect = true;
            image.raycastTarget = false;

            var bug = new Visitor { rect = (RectTransform)bugObject.transform };
            var trailObject = new GameObject("Loading Bug Dashed Trail",
                typeof(RectTransform), typeof(CardenLoadingBugTrail));
            trailObject.transform.SetParent(transform, false);
            trailObject.layer = gameObject.layer;
            // Beneath every bug, including bugs later in the visitor array.
            trailObject.transform.SetAsFirstSibling();
            bug.trail = trailObject.GetComponent<CardenLoadingBugTrail>();
            bug.trail.raycastTarget = false;
            ((RectTransform)trailObject.transform).sizeDelta = area.rect.size;
            bug.rect.sizeDelta = Vector2.one * Random.Range(48f, 66f);
            visitors[index] = bug;
            // ResetPath sets age to zero; the stagger below then overrides it with a negative
            // start delay.
            ResetPath(bug);
            // Stagger multiple bugs.
            bug.age = -index * .2f;
            bug.rect.anchoredPosition = bug.start;
        }
    }

    /// <summary>
    /// Picks a random direction; the start lies on the opposite edge. Both endpoints sit 80 units
    /// beyond the half-width, so the bug enters and leaves outside the panel.
    /// </summary>
    void ResetPath(Visitor bug)
    {
        float side = Random.value < .5f ? -1f : 1f;
        float halfWidth = area.rect.width * .5f + 80f;
        float height = area.rect.height;
        bug.start = new Vector2(-side * halfWidth, Random.Range(-.34f, .34f) * height);
        bug.end = new Vector2(side * halfWidth, Random.Range(-.34f, .34f) * height);
        // Control point of the curve, which bends the path without reaching it.
        bug.bend = new Vector2(Random.Range(-.2f, .2f) * area.rect.width,
            Random.Range(-.4f, .4f) * height);
        bug.travelTime = Random.Range(2.6f, 3.8f);
        bug.loopAt = Random.Range(.18f, .32f);
        bug.radius = Random.Range(32f, 54f);
        bug.turn = Random.value < .5f ? -1f : 1f;
        bug.age = 0f;
        bug.lastTrailPosition = bug.start;
        bug.trail.ClearTrail();
    }

    /// <summary>
    /// Quadratic Bézier between start and end with bend as control point. Progress is clamped, so
    /// later times stay at the end point.
    /// </summary>
    static Vector2 Flight(Visitor bug, float progress)
    {
        float p = Mathf.Clamp01(progress), inverse = 1f - p;
        return inverse * inverse * bug.start + 2f * inverse * p * bug.bend + p * p * bug.end;
    }

    /// <summary>
    /// Maps elapsed time to a position by holding the curve at loopAt while the circle runs, then
    /// shifting later times back by LoopTime. With travelTime 3 and loopAt 0.25, the circle runs
    /// from 0.75 to 1.4 seconds, and at 2 seconds the curve progress is (2 − 0.65) / 3 = 0.45.
    /// </summary>
    static Vector2 Position(Visitor bug, float time)
    {
        float approach = bug.travelTime * bug.loopAt;
        if (time < approach) return Flight(bug, time / bug.travelTime);
        if (time > approach + LoopTime)
            return Flight(bug, (time - LoopTime) / bug.travelTime);

        // Heading is estimated from a tiny step along the curve, and turn chooses which side the
        // circle bulges toward.
        Vector2 heading = (Flight(bug, bug.loopAt + .001f) - Flight(bug, bug.loopAt)).normalized;
        Vector2 normal = new Vector2(-heading.y, heading.x) * bug.turn;
        float angle = (time - approach) / LoopTime * Mathf.PI * 2f;
        // At angle 0 and 2π both terms vanish, so the circle starts and ends exactly on the curve
        // point and the path stays continuous.
        return Flight(bug, bug.loopAt) + bug.radius *
            (heading * Mathf.Sin(angle) + normal * (1f - Mathf.Cos(angle)));
    }

    void Update()
    {
        if (visitors == null) return;
        foreach (var bug in visitors)
        {
            bug.age += Time.unscaledDeltaTime;
            // The extra 0.35 seconds keeps the bug at its off-panel end point briefly before a new
            // path starts.
            if (bug.age > bug.travelTime + LoopTime + .35f) ResetPath(bug);
            Vector2 position = Position(bug, bug.age);
            float previousAge = Mathf.Max(0f, bug.age - Time.unscaledDeltaTime);
            // One dash every 14 screen pixels. Long frames add all the
            // intervening dashes rather than a single element per frame.
            const float SpacingSeconds = .012f;
            // A 50 ms frame gives ceil(0.05 / 0.012) = 5 sub-samples, capped at the trail's capacity.
            int segments = Mathf.Clamp(
                Mathf.CeilToInt(Time.unscaledDeltaTime / SpacingSeconds), 1, CardenLoadingBugTrail.Capacity);
            // Staggered bugs with negative age drop no dashes until they start moving.
            for (int segment = 1; segment <= segments && bug.age > 0f; ++segment)
            {
                Vector2 footprint = Position(bug, Mathf.Lerp(
                    previousAge, bug.age, segment / (float)segments));
                Vector2 delta = footprint - bug.lastTrailPosition;
                if (delta.sqrMagnitude < 14f * 14f) continue;
                bug.trail.AddDash(footprint, delta.normalized);
                bug.lastTrailPosition = footprint;
            }
            Vector2 forward = Position(bug, bug.age + .005f) - position;
            bug.rect.anchoredPosition = position;
            // Subtracting 90 degrees turns the sprite's local up axis toward the travel direction;
            // near-zero steps keep the previous rotation.
            if (forward.sqrMagnitude > .0001f)
                bug.rect.localRotation = Quaternion.Euler(0f, 0f,
                    Mathf.Atan2(forward.y, forward.x) * Mathf.Rad2Deg - 90f);
        }
    }
}

/// <summary>
/// A dashed trail drawn on the loading-screen canvas. Each dash fades out
/// and expires after a fixed unscaled lifetime.
/// </summary>
public sealed class CardenLoadingBugTrail : MaskableGraphic
{
    /// <summary>
    /// Dashes live in a ring buffer of this size; when full, each new dash overwrites the oldest
    /// slot.
    /// </summary>
    public const int Capacity = 96;
    const float Lifetime = 1.35f;
    readonly Vector2[] positions = new Vector2[Capacity];
    readonly Vector2[] directions = new Vector2[Capacity];
    readonly float[] born = new float[Capacity];
    int next, count;

    public void ClearTrail()
    {
        // Old data stays in the arrays but is ignored once count is zero.
        next = count = 0;
        SetVerticesDirty();
    }

    public void AddDash(Vector2 position, Vector2 direction)
    {
        positions[next] = position;
        directions[next] = direction;
        born[next] = Time.unscaledTime;
        next = (next + 1) % Capacity;
        count = Mathf.Min(count + 1, Capacity);
        SetVerticesDirty();
    }

    void Update()
    {
        // The mesh is rebuilt every frame while any dash is stored, so the alpha fade advances
        // even when no dashes are added.
        if (count > 0) SetVerticesDirty();
    }

    protected override void OnPopulateMesh(VertexHelper mesh)
    {
        mesh.Clear();
        // Slots up to count are always filled, since count grows one slot at a time from zero.
        // Expired dashes stay in the buffer but are skipped here.
        for (int index = 0; index < count; ++index)
        {
            float age = Time.unscaledTime - born[index];
            if (age >= Lifetime) continue;
            // Alpha falls linearly from 190: a dash 0.675 seconds old has alpha 95.
            Color32 color = new Color32(255, 255, 255,
                (byte)(190f * (1f - age / Lifetime)));
            // Each dash is a quad 7 units long along its direction and 2.6 units wide.
            Vector2 tangent = directions[index] * 3.5f;
            Vector2 normal = new Vector2(-directions[index].y,
                directions[index].x) * 1.3f;
            int first = mesh.currentVertCount;
            mesh.AddVert(positions[index] - tangent - normal, color, Vector2.zero);
            mesh.AddVert(positions[index] - tangent + normal, color, Vector2.zero);
            mesh.AddVert(positions[index] + tangent + normal, color, Vector2.zero);
            mesh.AddVert(positions[index] + tangent - normal, color, Vector2.zero);
            mesh.AddTriangle(first, first + 1, first + 2);
            mesh.AddTriangle(first, first + 2, first + 3);
        }
    }
}
